/*
 * Shows the login notice text held by OperationSystem and closes on OK or escape. When the panel
 * is disabled with the auto toggle on, it stores today's day of the month in the saved settings.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoginNoticeController : UIController
{
    public Text m_text_content;
    public Toggle m_toggle_auto;
    public Button m_button_ok;

    void Start()
    {
        m_button_ok.onClick.AddListener(OnclickOk);
    }

    public override void Open()
    {
        base.Open();
        m_text_content.text = OperationSystem.Instance.m_login_notice;
    }

    public override void Close()
    {
        base.Close();
    }

    public override void OnClickEscape()
    {
        UIManager.Close(this);
    }

    void OnclickOk()
    {
        UIManager.Close(UIPanel.LoginNotice);
    }

    /// <summary>
    /// Saves only when the stored day differs. Only the day of the month is kept, so a notice
    /// marked on the 5th also matches the 5th of any later month.
    /// </summary>
    void OnDisable()
    {
        if (m_toggle_auto.isOn)
        {
            if (SaveManager.Instance.m_setting.NoticeDay != System.DateTime.Now.Day)
            {
                SaveManager.Instance.m_setting.NoticeDay = System.DateTime.Now.Day;

                SaveManager.Instance.Save();
            }
        }
    }
}
