/*
 * Sends shared text out through an Android activity call and opens received battle records once
 * the main screen is ready. ShareText and ShareRecord wrap their text in a localized template
 * before making the call. OnReceiveRid starts a coroutine that polls until loading has finished
 * and the Main panel is open, then hands the record id to the main controller's record window.
 */
using System.Collections;
using UnityEngine;

public class ShareManager : MonoBehaviour
{
    private static ShareManager mInstance = null;

    public static ShareManager Ins
    {
        get { return mInstance; }
    }
    
    public void Awake()
    {
        mInstance = this;
    }

    public void ShareText(string text)
    {
        string fullText = Zalsatra.UILocalize.Get("Activity_Recruit_Button_Share", text);
        AndroidProxyUtils.CallActivityFunc("ShareText", fullText);    
    }

    public void ShareRecord(string rid, bool is_pvp)
    {
        if (rid.Length == 0)
        {
            Debug.Log("录像id是空");
            return;
        }
        
        // The id gets a one-letter mode prefix, so PvP record 123 is shared as "p123" and any
        // other record as "e123".
        rid = (is_pvp ? "p" : "e") + rid;
        Debug.Log("ShareRecord : " + rid);
        string text = Zalsatra.UILocalize.Get("Battle_Share_Info", rid, (int)SaveManager.Instance.m_setting.Language, rid);
        AndroidProxyUtils.CallActivityFunc("ShareText", text);
    }

    public void OnReceiveRid(string rid)
    {
        Debug.Log("OnReceiveRid : " + rid);
        StartCoroutine(ShowRecPanel(rid));
    }

    private IEnumerator ShowRecPanel(string rid)
    {
        // Checks every 0.3 seconds, so a record id received during startup waits until the UI can
        // show it.
        while (LoadingController.m_current_stage != LoadingStage.Finished || !UIManager.Instance.IsOpened(UIPanel.Main))
        {
            yield return new WaitForSeconds(0.3f);
        }
        MainController contro = UIManager.GetUI<MainController>(UIPanel.Main);
        contro.m_win_rec.Open(rid);
    }
}
