using UnityEngine;
using UnityEngine.UI;

// The battle speed button: each click takes the next of the speeds Spds (GM SetSpd changes the current one).
// A paused battle keeps its clock stopped; the speed applies again on resume.
public class BattlePauseSpeed : MonoBehaviour
{
    public Button SpeedButton;
    public Text SpeedText;
    public float[] Spds = new float[] { 1f, 2f };
    public int spd;

    BattleController battleController;
    bool wired;

    public void Init(BattleController battleController)
    {
        this.battleController = battleController;
        if (!wired)
        {
            wired = true;
            SpeedButton.onClick.AddListener(OnClickSpeed);
        }
        spd = 0;
        RefeshSpd();
    }

    void OnClickSpeed()
    {
        spd = (spd + 1) % Spds.Length;
        RefeshSpd();
    }

    // the battle goes on (its pause menu or a pokedex page closed), at the speed it had
    public void OnResume()
    {
        battleController.battle.Pause = false;
        RefeshSpd();
    }

    public void RefeshSpd()
    {
        SpeedText.text = "x" + Spds[spd];
        Battle battle = battleController != null ? battleController.battle : null;
        if (battle == null || !battle.Pause)
        {
            Time.timeScale = Spds[spd];
        }
    }
}
