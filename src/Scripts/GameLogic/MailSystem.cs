/*
 * Keeps the mailbox keyed by mail id, filled from the server's mailbox reply and from pushed
 * notifications. Mails flagged for saving are mirrored into SaveManager's local mail list. Awake
 * loads the saved list and, once the player is loaded, requests the mailbox. m_new and m_unreceive
 * tell the UI whether mail arrived and whether any unexpired mail still holds attachments;
 * on_mail_changed fires only for pushed mail.
 */
using System.Collections.Generic;
using SprotoType;
using table;
using UnityEngine;
using UnityEngine.Events;

public class MailSystem : MonoBehaviour
{
    public static MailSystem Instance;


    /// <summary>
    /// Keyed by the mail id string. Entries stay after receipt and after expiry; only their
    /// attachments are cleared.
    /// </summary>
    public Dictionary<string, MailModel> m_mails = new Dictionary<string, MailModel>();

    public bool m_new;

    public bool m_unreceive;

    public UnityEvent on_mail_changed = new UnityEvent();

    /// <summary>
    /// Needs the SaveManager and PlayerSystem instances to be set before this Awake runs.
    /// </summary>
    public void Awake()
    {
        Instance = this;
        SaveManager.Instance.LoadMails();
        PlayerSystem.Instance.m_on_player_loaded.AddListener(OnPlayerLoad);
    }

    void OnPlayerLoad()
    {
        MailSystem.Instance.CSLoadMail(PlayerSystem.Instance.m_player.m_player_id);
    }

    /// <summary>
    /// Attachments are cleared locally before the server request is sent, so m_unreceive updates at
    /// once. The mail's save record is appended to the local list and written to disk before the
    /// request. An unknown id throws KeyNotFoundException.
    /// </summary>
    public void ReceiveMail(string mail_id)
    {
        var mail = m_mails[mail_id];
        mail.m_attachment.Clear();
        //本地储存
        SaveManager.Instance.m_mails.mails.Add(mail.GetMailSave());
        SaveManager.Instance.SaveMails();
        CSMailReceive(mail_id);
        UpdateUnreceive();
    }

    /// <summary>
    /// Becomes true as soon as one mail has attachments and a positive TimeExpire; an empty mailbox
    /// gives false.
    /// </summary>
    void UpdateUnreceive()
    {
        foreach (var mail in m_mails.Values)
        {
            if (mail.m_attachment.Count > 0 && mail.TimeExpire() > 0)
            {
                m_unreceive = true;
                return;
            }
        }
        m_unreceive = false;
    }

    //过期
    public void OnExpireMail()
    {
        // Rebuilds the saved list from scratch, keeping only mails whose TimeExpire is still
        // positive, then writes it. The in-memory mailbox keeps the expired mails.
        SaveManager.Instance.m_mails.mails.Clear();
        foreach (var mail in m_mails.Values)
        {
            if (mail.TimeExpire() > 0)
            {
                SaveManager.Instance.m_mails.mails.Add(mail.GetMailSave());
            }
        }
        SaveManager.Instance.SaveMails();
    }

    //cs
    public void CSLoadMail(int uid)
    {
        LoadMail.request request = new LoadMail.request();
        request.uid = uid;
        NetManager.Instance.SendToServer(request, (int)SprotoRpc.RPC_Request.mailbox);
    }

    /// <summary>
    /// A mail already present is replaced by the server's version. Only mails with m_save are
    /// appended to the saved list, and the file is written once after the loop. An empty reply
    /// clears m_new but leaves existing mail in place.
    /// </summary>
    public void SCLoadMail(Sproto.SprotoTypeBase body)
    {
        LoadMail.response response = (LoadMail.response)body;

        if (response.HasMails && response.mails.Count > 0)
        {
            bool save = false;
            foreach (SprotoType.player.Mail mail in response.mails.Values)
            {
                MailModel mailmodel = new MailModel(mail);
                if (m_mails.ContainsKey(mailmodel.m_mail_id))
                {
                    m_mails.Remove(mailmodel.m_mail_id);
                }

                m_mails.Add(mailmodel.m_mail_id, mailmodel);
                //保存
                if (mailmodel.m_save)
                {
                    SaveManager.Instance.m_mails.mails.Add(mailmodel.GetMailSave());
                    save = true;
                }
            }
            if (save)
            {
                SaveManager.Instance.SaveMails();
            }
            m_new = true;
            UpdateUnreceive();
        }
        else
        {
            m_new = false;
        }
    }

    /// <summary>
    /// Unlike SCLoadMail, a pushed mail whose id is already known is logged and ignored, not
    /// replaced. Each saved mail writes the file immediately. m_new is set and listeners are
    /// notified even when every mail was a duplicate.
    /// </summary>
    public void SCMailNotify(Sproto.SprotoTypeBase body)
    {
        MailNotify.request response = (MailNotify.request)body;
        foreach (SprotoType.player.Mail mail in response.mails.Values)
        {
            MailModel mailmodel = new MailModel(mail);
            if (!m_mails.ContainsKey(mailmodel.m_mail_id))
            {
                m_mails.Add(mailmodel.m_mail_id, mailmodel);
                if (mailmodel.m_save)
                {
                    SaveManager.Instance.m_mails.mails.Add(mailmodel.GetMailSave());
                    SaveManager.Instance.SaveMails();
                }
            }
            else
            {
                Debug.Log("重复的邮件id");
            }
        }
        m_new = true;
        UpdateUnreceive();
        on_mail_changed.Invoke();
    }

    public void CSMailReceive(string mail_id)
    {
        MailReceive.request request = new MailReceive.request();
        request.mail_id = mail_id;
        NetManager.Instance.SendToServer(request, (int)SprotoRpc.RPC_Request.mailboxrvc);
    }

}
