/*
 * Replays a battle up to its LastFrameID at high speed behind a progress overlay. Open sets
 * timeScale to 32, mutes battle sound and turns on InnerUpdate. Each Update maps Frame/LastFrameID
 * to the slider, percentage and tip; near the end it fades the overlay, slows time and places the
 * camera. Close restores time, sound and update mode.
 */
using UnityEngine;
using DG.Tweening;

public class BattleReplayLoadController : UIController
{
    public UnityEngine.UI.Slider Slider;
    public UnityEngine.UI.Text ProgressText;
    public UnityEngine.UI.Text TipsText;

    public UnityEngine.UI.Image BlackImg;
    public CanvasGroup progressCanvas;

    Battle battle;
    BattleUpdate battleUpdate;

    public override void Open()
    {
        base.Open();

        Time.timeScale = 32;

        battle = Contexts[0] as Battle;
        battleUpdate = Contexts[1] as BattleUpdate;

        if (battle.BattleInfo.LastFrameID == 0)
        {
            Debug.LogError("continue frameID == 0");
        }

        SetTips(0);
        step = 0;

        soundOn = AudioManager.Instance.m_battle_sound_on;
        AudioManager.Instance.m_battle_sound_on = false;
        battleUpdate.InnerUpdate = true;
    }

    /// <summary>
    /// Picks the first i with nowProgress &lt;= i/6. Example: 0.3 passes 0 and 0.167 and stops at
    /// 0.333, giving Battle_reload_Tips2.
    /// </summary>
    void SetTips(float nowProgress)
    {
        int count = 6;
        float span = 1 / (float)count;
        float temp = 0;
        for (int i = 0; i <= count; ++i)
        {
            if (nowProgress <= temp)
            {
                TipsText.text = Zalsatra.UILocalize.Get(string.Format("Battle_reload_Tips{0}", i, nowProgress));
                break;
            }
            temp += span;
        }
    }

    int step;
    bool soundOn;
    void Update()
    {
        float progess = (float)battle.Frame / (float)battle.BattleInfo.LastFrameID;
        progess = Mathf.Clamp(progess, 0, 1);

        Slider.value = progess;
        ProgressText.text = string.Format("{0:P0}", progess);
        SetTips(progess);

        // Fires once (step guard) when under 5 units of frame time remain. Example: 60 frames left
        // with FrameLen 0.05 gives 3, so each fade lasts 1.5.
        if (((battle.BattleInfo.LastFrameID - battle.Frame) * BattleDefine.FrameLen < 5) && step == 0)
        {
            float delay = (float)((battle.BattleInfo.LastFrameID - battle.Frame) * BattleDefine.FrameLen);
            float fadeTime = delay * 0.5f;
            Time.timeScale = battle.BattleInfo.IsPvp?4:0.5f;
            AudioManager.Instance.m_battle_sound_on = soundOn;
            BlackImg.DOFade(0, fadeTime).OnComplete(() =>
            {
                // SetUpdate(true) runs this tween on unscaled time, so it keeps pace while it
                // changes timeScale.
                var tw = DOTween.To(v => Time.timeScale = v, 0.5f, 1, fadeTime);
                tw.SetUpdate(true);

                RtsCamera rts = battle.GameCamera.GetComponent<RtsCamera>();
                rts.MinBounds = new Vector3(0, 0, 0);
                rts.MaxBounds = new Vector3(battle.Map.mapInfo.MapX, 0, battle.Map.mapInfo.MapY);
                rts.Follow(battle.Hero.View.transform, false);
                rts.Rotation = Mathf.Lerp(rts.MaxRotation, rts.MinRotaion, 0.5f);
            });
            progressCanvas.DOFade(0, fadeTime);
            step = 1;
        }
        
        // && binds tighter than ||, so PvP closes at Frame == LastFrameID and other battles close
        // one frame later.
        if (battle.BattleInfo.IsPvp && battle.Frame >= battle.BattleInfo.LastFrameID || battle.Frame > battle.BattleInfo.LastFrameID)
        {
            UIManager.Close(this);
            return;
        }

        if(battle.IsOver)
        {
            UIManager.Close(this);
            return;
        }
    }

    public override void Close()
    {
        base.Close();

        Time.timeScale = 1;
        AudioManager.Instance.m_battle_sound_on = soundOn;
        battleUpdate.InnerUpdate = false;
    }
}
