/*
 * Single-button message popup. Contexts[0] must be the message string and an optional Contexts[1]
 * an Action run once on OK. Escape is handled the same as OK.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// 带"确定"按钮的弹窗
/// </summary>
public class WinTipsOneButtonController : UIController
{
    public Text m_text_content;

    public Button m_button_ok;

    private System.Action m_action_ok;



    // Use this for initialization
    void Start()
    {
        m_button_ok.onClick.AddListener(OnclickOk);
    }

    public override void Open()
    {
        base.Open();
        
        string desc = (string)Contexts[0];
        if (Contexts.Length > 1)
        {
            // Kept until OK runs it; Open does not clear it when only one context is passed.
            m_action_ok = (System.Action)Contexts[1];
        }
        m_text_content.text = desc;
    }

    public override void Close()
    {
        base.Close();
    }

    public override void OnClickEscape()
    {
        OnclickOk();
    }

    private void OnclickOk()
    {
        if (m_action_ok != null)
        {
            // Runs before the popup closes, then is cleared so a later OK does not repeat it.
            m_action_ok();
            m_action_ok = null;
        }
        UIManager.Close(this);
    }
}
