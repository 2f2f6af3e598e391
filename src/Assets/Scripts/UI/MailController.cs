/*
 * Mailbox panel that mirrors MailSystem's mails as cloned MailIcon rows keyed by mail id. Each
 * open adds rows for new mails, refreshes existing ones, orders rows by send time and clears
 * MailSystem's new-mail flag. Claiming a mail opens its attachments through ChestHelper before
 * MailSystem records the claim, and expired rows are destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MailController : UIController
{
    public Button m_button_background;
    public Button m_button_close;
    public GameObject m_obj_empty;

    public MailIcon m_mail_icon;
    /// <summary>
    /// Rows persist between openings; an id leaves only through OnExprire.
    /// </summary>
    Dictionary<string, MailIcon> m_mails = new Dictionary<string, MailIcon>();

    ChestHelper chestHelper;

    void Awake()
    {
        chestHelper = XUtility.AddMissingComponent<ChestHelper>(gameObject);
    }
    // Use this for initialization
    void Start()
    {
        m_button_background.onClick.AddListener(OnclickClose);
        m_button_close.onClick.AddListener(OnclickClose);
        m_mail_icon.gameObject.SetActive(false);
    }

    public override void Open()
    {
        base.Open();
        InitMail();
        MailSystem.Instance.m_new = false;
    }

    public override void Close()
    {
        base.Close();
    }

    public override void OnClickEscape()
    {
        UIManager.Close(this);
    }

    void OnclickClose()
    {
        UIManager.Close(this);
    }

    public void InitMail()
    {
        Dictionary<string, int> dis = new Dictionary<string, int>();
        foreach (var v in MailSystem.Instance.m_mails.Values)
        {
            if (!m_mails.ContainsKey(v.m_mail_id))
            {
                var icon = UIManager.CloneChildren<MailIcon>(m_mail_icon);
                icon.InitMail(v);
                m_mails.Add(v.m_mail_id, icon);
            }
            else
            {
                m_mails[v.m_mail_id].UpdateTips();
            }
            dis.Add(v.m_mail_id, v.m_send_ts);
        }
        // Each row in the returned order is moved to the end, so the final sibling order follows
        // that list.
        List<string> sort_ids = Common.Sort(dis, true);
        foreach (var v in sort_ids)
        {
            MailIcon mail = m_mails[v];
            mail.transform.SetAsLastSibling();
        }
        // The empty notice follows the number of rows.
        m_obj_empty.SetActive(m_mails.Count == 0);
    }

    public void OnReceiveMail(string mail_id)
    {
        // The indexer throws if the id is no longer held by MailSystem.
        MailModel mail = MailSystem.Instance.m_mails[mail_id];
        mail.m_tips = false;
        List<ItemModel> items = new List<ItemModel>();
        foreach (int v in mail.m_attachment.Keys)
        {
            items.Add(new ItemModel(v, mail.m_attachment[v]));
        }
        chestHelper.SetItems(items);
        // The items are shown through the chest before ReceiveMail is told, and the row is
        // refreshed last.
        chestHelper.UseNotInChestItems();
        chestHelper.OpenChest(true, null);

        MailSystem.Instance.ReceiveMail(mail_id);
        m_mails[mail_id].UpdateMail();
    }

    public void OnExprire(MailIcon icon)
    {
        m_mails.Remove(icon.m_mail.m_mail_id);
        // Detaching removes the row from the list at once, since Destroy only takes effect at the
        // end of the frame.
        icon.transform.parent = null;
        Destroy(icon.gameObject);

        MailSystem.Instance.OnExpireMail();
    }
}
