using System.Collections.Generic;

// A mail of the mailbox (MailSystem.m_mails). Mails without attachments are kept on the device (Mail.data,
// through MailSave), so m_save says whether this one must be written there; a mail read from there has none.
public class MailModel
{
    public string m_mail_id = string.Empty;
    public string m_sender = string.Empty;
    public string m_title = string.Empty;
    public string m_content = string.Empty;
    public int m_send_ts;
    public int m_expire_ts;
    // item id -> count
    public Dictionary<int, int> m_attachment = new Dictionary<int, int>();
    // shown as new
    public bool m_tips;
    public bool m_save;

    public MailModel(SprotoType.player.Mail mail)
    {
        m_mail_id = mail.mail_id;
        m_sender = mail.sender;
        m_title = mail.title;
        m_content = mail.content;
        m_send_ts = (int)mail.send_ts;
        m_expire_ts = (int)mail.expire_ts;
        if (mail.HasAttachment && mail.attachment != null)
        {
            foreach (SprotoType.player.Item item in mail.attachment)
            {
                int id = (int)item.id;
                if (m_attachment.ContainsKey(id))
                    m_attachment[id] += (int)item.count;
                else
                    m_attachment.Add(id, (int)item.count);
            }
        }
        m_tips = true;
        m_save = m_attachment.Count == 0;
    }

    public MailModel(MailSave save)
    {
        m_mail_id = save.id;
        m_sender = save.sender;
        m_title = save.title;
        m_content = save.content;
        m_send_ts = save.sendts;
        m_expire_ts = save.expirets;
        m_tips = false;
        m_save = false;
    }

    public MailSave GetMailSave()
    {
        MailSave save = new MailSave();
        save.id = m_mail_id;
        save.sender = m_sender;
        save.title = m_title;
        save.content = m_content;
        save.sendts = m_send_ts;
        save.expirets = m_expire_ts;
        return save;
    }

    // seconds since it was sent
    public int TimeAgo()
    {
        return GameTime.GameSystemTime - m_send_ts;
    }

    // seconds until it expires
    public int TimeExpire()
    {
        return m_expire_ts - GameTime.GameSystemTime;
    }
}
