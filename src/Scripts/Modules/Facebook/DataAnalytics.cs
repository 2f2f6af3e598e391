using System.Collections.Generic;
using UnityEngine;
using System;

public class DataAnalytics : MonoBehaviour
{
    static DataAnalytics m_instance;
    public static DataAnalytics Instance
    {
        get
        {
            return m_instance;
        }
    }

    const string TalkingDataAppId = "YOUR_TALKINGDATA_APP_ID";
    int m_time_match_start;
    float m_save_time;
    bool m_has_save;

    bool Analytics
    {
        get
        {
            bool analytics = false;

            analytics = true;

            return analytics;
        }
    }

    public string ChannelValue
    {
        get
        {
#if UNITY_EDITOR
            return "UNITY";
#endif
            return Setting.ChannelType == ChannelType.DUODUO ? "自营" : Setting.ChannelType.ToString();
        }
    }


    void Awake()
    {
        m_instance = this;
    }

    void Update()
    {
        m_save_time -= Time.deltaTime;
        if(m_save_time < 0 && m_has_save)
        {
            SaveManager.Instance.Save();
            m_has_save = false;
        }
    }

#region Unity生命周期监听

    void OnApplicationPause(bool value)
    {
        if (!value)
            OnGameAwake();
        else
            OnGameBackground();
    }

    void OnApplicationFocus(bool value)
    {
        
    }

    void OnApplicationQuit()
    {
        if (m_has_save)
        {
            SaveManager.Instance.Save();
        }
    }

#endregion

#region 内部调用

    public void OnNewAccount(string uid)
    {
        if (!Analytics)
            return;

        GameAnalyticsSDK.GameAnalytics.SetCustomId("user" + uid);

        TDGAAccount.SetAccount("user" + uid);
    }

    public void OnMatchStart(int medal)
    {
        if (!Analytics)
            return;

        int group = (medal / 100);
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("medal", (group * 100) + " ~ " + ((group + 1) * 100));
        TalkingDataGA.OnEvent("match_start", data);
        
        m_time_match_start = GameTime.GameSystemTime;
    }
    public void OnMatchEnd(int code)
    {
        if (!Analytics)
            return;

        string string_code = "cancel";

        if (code == 0)
            string_code = "failed";
        else if (code == 1)
            string_code = "success";

        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("result", string_code);
        if (code == 1)
        {
            int group = (GameTime.GameSystemTime - m_time_match_start) / 10;
            data.Add("time", (group * 10) + " ~ " + ((group + 1) * 10));
        }

        TalkingDataGA.OnEvent("match_end", data);
    }

    public void OnBattleStart(BattleType type)
    {
        if (!Analytics)
            return;

        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("type", type == BattleType.Pvp ? "pvp" : "pve");
        TalkingDataGA.OnEvent("battle_start", data);
    }
    public void OnBattleEnd(BattleResult result)
    {
        if (!Analytics)
            return;

        int time = (result.m_ts_end - result.m_ts_start) / 60;

        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("star", result.Star);
        data.Add("time", time);
        TalkingDataGA.OnEvent("battle_end", data);
    }

    void OnGameAwake()
    {
        if (!Analytics)
            return;

        TalkingDataGA.OnStart(TalkingDataAppId, ChannelValue);
    }
    void OnGameBackground()
    {
        if (!Analytics)
            return;

        TalkingDataGA.OnEnd();
    }

    public void GuideExcute(int guide_id, int step)
    {
        if (!Analytics)
            return;

        while(SaveManager.Instance.m_setting.GstepSave.Count <= guide_id)
        {
            SaveManager.Instance.m_setting.GstepSave.Add(0);
        }
        int s = SaveManager.Instance.m_setting.GstepSave[guide_id - 1];
        if (step > s)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("id_" + guide_id, step);
            TalkingDataGA.OnEvent("guide_excute", data);
            SaveManager.Instance.m_setting.GstepSave[guide_id - 1] = step;

            m_has_save = true;
            m_save_time = 2f;
        }
    }
    public void GuidePass(int guide_id)
    {
        if (!Analytics)
            return;

        if (guide_id > SaveManager.Instance.m_setting.GidSave)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("id", guide_id);
            TalkingDataGA.OnEvent("guide_pass", data);
            SaveManager.Instance.m_setting.GidSave = guide_id;

            m_has_save = true;
            m_save_time = 2f;
        }
    }

#endregion
}
