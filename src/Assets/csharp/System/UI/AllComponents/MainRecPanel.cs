/*
 * Lets the player type a battle record id and asks the server for that battle log. The first
 * character picks the kind of log and the rest of the text is the id.
 */
using SprotoType;
using UnityEngine;
using UnityEngine.UI;

public class MainRecPanel : MonoBehaviour
{
    public InputField m_input_rid;
    public Button m_button_cancel;
    public Button m_button_watch;

    private void Start()
    {
        m_button_cancel.onClick.AddListener(() =>
        {
            gameObject.SetActive(false);
        });
        m_button_watch.onClick.AddListener(OnclickWatch);
    }

    public void Open(string rid = "")
    {
        gameObject.SetActive(true);
        m_input_rid.text = rid;
    }

    private void OnclickWatch()
    {
        // "p123" sends a PvP log request with id 123, and "x123" sends a normal battle log request
        // with id 123. An empty field sends nothing.
        if (m_input_rid.text.Length > 0)
        {
            string ch = m_input_rid.text.Substring(0, 1);
            string har_id = m_input_rid.text.Substring(1, m_input_rid.text.Length - 1);
            if (ch.Equals("p"))
            {
                GetPvpBattleLog.request send = new GetPvpBattleLog.request();
                send.log_id = har_id;
                NetManager.Instance.SendToServer(send, 212);
            }
            else
            {
                GetBattleLog.request send = new GetBattleLog.request();
                send.log_id = har_id;
                NetManager.Instance.SendToServer(send, 119);
            }
        }
    }
}
