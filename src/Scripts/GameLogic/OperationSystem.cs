/*
 * Handles account-side operations: it registers the device's push token with the server once the
 * player is loaded, fetches a per-language login notice text unless NoticeDay matches today's day
 * of the month, and opens an external questionnaire page.
 */
using System;
using SprotoType;
using UnityEngine;

public class OperationSystem : MonoBehaviour
{
    public static OperationSystem Instance;

    public string m_login_notice = string.Empty;

    public void Awake()
    {
        Instance = this;
        PlayerSystem.Instance.m_on_player_loaded.AddListener(OnPlayerLoad);
    }

    void OnPlayerLoad()
    {
        CSPushRegist();
    }

    /// <summary>
    /// Compares only the day of the month with NoticeDay, which this method does not update. The
    /// last path segment is dropped: a url ending in /list.json becomes its folder plus /1/2.txt
    /// when Language is 2. Load failures are ignored.
    /// </summary>
    public void GetLoginNotice(string url)
    {
        if (SaveManager.Instance.m_setting.NoticeDay == DateTime.Now.Day)
        {
            return;
        }

        url = url.Substring(0, url.LastIndexOf("/"));
        string url_new = string.Format(url + "/1/{0}.txt", (int)Setting.Language);
        ResManager.Instance.LoadTextUrl(url_new, (content) =>
        {
            m_login_notice = content;
            // An empty text opens nothing.
            if(m_login_notice.Length>0)
            {
                UIManager.Open(UIPanel.LoginNotice);
            }
        }, (code, error) =>
        {

        });
    }

    public void OpenQuestionnaire()
    {
        Application.OpenURL("https://survey.example/s/questionnaire/");
    }

    /// <summary>
    /// Sends only when NotificationManager holds a token; otherwise it just logs, with no retry
    /// here.
    /// </summary>
    void CSPushRegist()
    {
        if (NotificationManager.Ins.m_token.Length > 0)
        {
            PushRegister.request request = new PushRegister.request();
            request.device_token = NotificationManager.Ins.m_token;
            request.platform = Common.PlatFormString;

            NetManager.Instance.SendToServer(request, (int)SprotoRpc.RPC_Request.pushtoken);
        }
        else
        {
            Debug.Log("推送没有初始化成功!");
        }
    }
}
