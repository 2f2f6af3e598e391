/*
 * Shows one mail: title, content, age and time to expiry, a new marker from the model's tips flag,
 * and one cloned ItemIcon per attachment. The get button asks MailController to receive the mail.
 * Update refreshes the time texts every five seconds and tells MailController when the expiry time
 * has run out. UpdateMail, UpdateTips and the click all need InitMail to have set m_mail first.
 */
using Zalsatra;
using SprotoType;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MailIcon : MonoBehaviour
{
    public Text m_text_title;
    public Text m_text_content;
    public Text m_text_time_ago;
    public Text m_text_time_after;

    public ItemIcon m_item_icon;
    public Button m_button_get;

    public GameObject m_obj_new;
    [HideInInspector]
    public MailModel m_mail;

    /// <summary>
    /// Counts down to the next time refresh. Because it starts at 0, the first Update refreshes at
    /// once.
    /// </summary>
    private float m_update_time_left;
    private List<ItemIcon> m_item_icons = new List<ItemIcon>();

    private void Start()
    {
        m_button_get.onClick.AddListener(OnclickGet);
        m_item_icon.gameObject.SetActive(false);
    }

    private void Update()
    {
        m_update_time_left -= Time.deltaTime;
        if(m_update_time_left > 0)
        {
            return;
        }
        m_update_time_left = 5.0f;

        if (m_mail != null)
        {
            m_text_time_ago.text = UILocalize.Get("Mail_Time_Start", Common.TimeShow(m_mail.TimeAgo()));
            int delt = m_mail.TimeExpire();
            m_text_time_after.text = UILocalize.Get("Mail_Time_End", Common.TimeShow(delt));
            // This runs again at every five-second refresh while the mail stays expired, so
            // OnExprire can be called more than once for the same icon.
            if (delt <= 0)
            {
                UIManager.GetUI<MailController>(UIPanel.Mail).OnExprire(this);
            }
        }
    }

    public void InitMail(MailModel mail)
    {
        m_mail = mail;
        m_text_title.text = mail.m_title;
        m_text_content.text = mail.m_content;
        m_text_time_ago.text = UILocalize.Get("Mail_Time_Start", Common.TimeShow(m_mail.TimeAgo()));
        m_text_time_after.text = UILocalize.Get("Mail_Time_End", Common.TimeShow(m_mail.TimeExpire()));

        m_obj_new.SetActive(m_mail.m_tips);

        // Attachments map item id to count, and each pair becomes a clone of the hidden
        // m_item_icon template.
        if (m_mail.m_attachment.Count > 0)
        {
            m_item_icon.transform.parent.gameObject.SetActive(true);
            m_button_get.transform.parent.gameObject.SetActive(true);
            foreach (int key in m_mail.m_attachment.Keys)
            {
                int num = m_mail.m_attachment[key];
                var icon = UIManager.CloneChildren(m_item_icon);
                icon.UpdateIcon(key, num);
                m_item_icons.Add(icon);
            }
        }
        else
        {
            m_item_icon.transform.parent.gameObject.SetActive(false);
            m_button_get.transform.parent.gameObject.SetActive(false);
            // A mail without attachments has its tips flag cleared in the model. The new marker
            // has already been set from the old value by this point.
            m_mail.m_tips = false;
        }
    }

    public void UpdateMail()
    {
        // Removes the existing clones first, so the attachment list is rebuilt from the model's
        // current contents.
        UIManager.ClearChildren(m_item_icons);
        m_item_icons.Clear();
        if (m_mail.m_attachment.Count > 0)
        {
            m_item_icon.transform.parent.gameObject.SetActive(true);
            m_button_get.transform.parent.gameObject.SetActive(true);
            foreach (int key in m_mail.m_attachment.Keys)
            {
                int num = m_mail.m_attachment[key];
                var icon = UIManager.CloneChildren(m_item_icon);
                icon.UpdateIcon(key, num);
                m_item_icons.Add(icon);
            }
        }
        else
        {
            m_item_icon.transform.parent.gameObject.SetActive(false);
            m_button_get.transform.parent.gameObject.SetActive(false);
        }
        
        m_obj_new.SetActive(m_mail.m_tips);
    }

    public void UpdateTips()
    {
        m_obj_new.SetActive(m_mail.m_tips);
    }

    /// <summary>
    /// A once-per-second version of the refresh in Update. It stops after reporting expiry once.
    /// </summary>
    private IEnumerator UpdateTime()
    {
        while (true)
        {
            m_text_time_ago.text = UILocalize.Get("Mail_Time_Start", Common.TimeShow(m_mail.TimeAgo()));
            int delt = m_mail.TimeExpire();
            m_text_time_after.text = UILocalize.Get("Mail_Time_End", Common.TimeShow(delt));
            if(delt <= 0)
            {
                UIManager.GetUI<MailController>(UIPanel.Mail).OnExprire(this);
                break;
            }
            yield return new WaitForSeconds(1.0f);
        }
    }

    private void OnclickGet()
    {
        UIManager.GetUI<MailController>(UIPanel.Mail).OnReceiveMail(m_mail.m_mail_id);
    }
}
