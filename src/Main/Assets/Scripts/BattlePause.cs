/*
 * Pause panel whose Init refreshes the restart button and the music and sound icons, then hides it
 * until the option button shows it. Every button action hides the panel and sets Time.timeScale to
 * 1 before acting. The music and sound switches write AudioManager's flags directly and redraw
 * from them.
 */
using UnityEngine;
using UnityEngine.UI;

// The pause panel that the battle's option button shows (BattleController.OnClickOption pauses the battle and
// the clock first): resume, restart, quit, and the music and sound switches.
public class BattlePause : MonoBehaviour
{
    public Button ResumeButton;
    public Button RestartButton;
    public Button QuitButton;
    public Button MusicButton;
    public Button SoundButton;
    public GameObject MusicOn;
    public GameObject MusicOff;
    public GameObject SoundOn;
    public GameObject SoundOff;

    BattleController battleController;
    bool wired;

    public void Init(BattleController battleController)
    {
        this.battleController = battleController;
        // Listeners are added only on the first Init, so re-initialising for a new battle does not
        // stack duplicate handlers.
        if (!wired)
        {
            wired = true;
            ResumeButton.onClick.AddListener(OnClickResume);
            RestartButton.onClick.AddListener(OnClickRestart);
            QuitButton.onClick.AddListener(OnClickQuit);
            MusicButton.onClick.AddListener(OnClickMusic);
            SoundButton.onClick.AddListener(OnClickSound);
        }
        // a live PvP battle cannot be played again
        BattleInfo info = battleController.battle.BattleInfo;
        // Replays hide the restart button too, whatever their mode.
        RestartButton.gameObject.SetActive(!info.IsPvp && !info.IsReplay);
        RefreshSoundMusic();
        gameObject.SetActive(false);
    }

    public void RefreshSoundMusic()
    {
        // Each on/off pair shows exactly one of its two objects, taken from the current flag.
        bool music = AudioManager.Instance.m_battle_music_on;
        bool sound = AudioManager.Instance.m_battle_sound_on;
        MusicOn.SetActive(music);
        MusicOff.SetActive(!music);
        SoundOn.SetActive(sound);
        SoundOff.SetActive(!sound);
    }

    // the battle goes on at the speed the HUD had
    public void OnClickResume()
    {
        gameObject.SetActive(false);
        Battle battle = battleController.battle;
        // Only a solo battle or a replay is unpaused here; a live PvP battle (opponentBattle set,
        // not a replay) keeps its Pause flag as it is.
        if (battleController.opponentBattle == null || battle.BattleInfo.IsReplay)
        {
            battle.Pause = false;
        }
        // The clock is reset to 1 before BattleCommonUI.OnResume runs.
        Time.timeScale = 1;
        battleController.BattleCommonUI.OnResume();
    }

    void OnClickRestart()
    {
        gameObject.SetActive(false);
        Time.timeScale = 1;
        battleController.Restart();
    }

    void OnClickQuit()
    {
        gameObject.SetActive(false);
        Time.timeScale = 1;
        // Any battle flagged IsPvp, live or replay, leaves through ExitToPvp; all others through
        // Exit.
        if (battleController.battle.BattleInfo.IsPvp)
        {
            battleController.ExitToPvp();
        }
        else
        {
            battleController.Exit();
        }
    }

    void OnClickMusic()
    {
        // The flag is flipped first so RefreshSoundMusic redraws from the new value.
        AudioManager.Instance.m_battle_music_on = !AudioManager.Instance.m_battle_music_on;
        RefreshSoundMusic();
    }

    void OnClickSound()
    {
        AudioManager.Instance.m_battle_sound_on = !AudioManager.Instance.m_battle_sound_on;
        RefreshSoundMusic();
    }
}
