/*
 * Generic icon with an optional image, name and info field, plus a click action set by each Init
 * call.
 */
using UnityEngine;
using UnityEngine.UI;

public class CommonIcon : MonoBehaviour {
    public Image m_image_icon;
    public Text m_text_name;
    public Text m_text_info;
    public Button m_button_icon;

    private System.Action on_click_button;

    /// <summary>
    /// Clicks come from m_button_icon when it is assigned, otherwise from a Button on the same
    /// object. With neither, the icon cannot be clicked.
    /// </summary>
    public void Awake() {
        if (m_button_icon != null) {
            m_button_icon.onClick.AddListener(OnClickIcon);
        }
        else {
            Button button = GetComponent<Button>();
            if(button != null) {
                button.onClick.AddListener(OnClickIcon);
            }
        }
    }

    /// <summary>
    /// Unassigned fields are skipped. Each call replaces the click action, and the default null
    /// makes clicks do nothing.
    /// </summary>
    public void Init(string icon_name, string text, string info = "", System.Action action = null) {
        if (m_image_icon != null) {
            m_image_icon.sprite = UIManager.GetSprite(icon_name);
        }
        if (m_text_name != null) {
            m_text_name.text = text;
        }
        if (m_text_info != null) {
            m_text_info.text = info;
        }
        on_click_button = action;
    }

    private void OnClickIcon() {
        if(on_click_button != null) {
            on_click_button();
        }
    }
}
