/*
 * Keeps three kinds of player data in persistent files as LitJson text: settings, mails and
 * endless-mode card sets. Awake publishes the static Instance and loads settings. Mails load only
 * when LoadMails is called, and are then handed on to MailSystem. Card sets load on the first
 * GetEndlessCardSet call. Each loader writes a fresh default file when the stored text is missing
 * or empty, and each Save method rewrites the whole file from the object in memory.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SaveManager : MonoBehaviour
{
    public static SaveManager Instance;
    
    /// <summary>
    /// When true, loading settings does not push the stored language into UILocalize.
    /// </summary>
    public bool bPreload;
    public SettingSave m_setting;
    public MailsSave   m_mails;

    /// <summary>
    /// Null until GetEndlessCardSet first loads it; SetEndlessCardSet and SaveEndlessCardSet do
    /// nothing while it is null.
    /// </summary>
    private EndlessCardSet endlessCardSet;

	private string saved_file_name   = "Saved.data";
    private string saved_mail_name   = "Mail.data";
    private string endlessCardsetName = "CardSet.data";

    public void Awake()
    {
        Instance = this;
        
        LoadSetting();
    }
    
    private void LoadSetting()
    {
        string fileContent = XFile.LoadPersisitentFile(saved_file_name);

        if (string.IsNullOrEmpty(fileContent))
        {
            Debug.Log("fileContent is empty");
            m_setting = new SettingSave();

            // A first run has no file, so the language comes from the device's Unity language and
            // is written out at once.
            m_setting.Language = Common.GetDefaultByUnityLanguage();
            Save();
        }
        else
        {
            m_setting = LitJson.JsonMapper.ToObject<SettingSave>(fileContent);
        }

        Debug.Log("设置语言:" + m_setting.Language);
        if (!bPreload) Zalsatra.UILocalize.SetLanguage((Zalsatra.Localize_language)m_setting.Language);
        // A QualityLevel of 0 means none has been chosen yet, so it is replaced by the level
        // DeviceController detects and saved; detection runs only until a nonzero level is stored.
        if (m_setting.QualityLevel == 0)
        {
            DeviceController dev = new DeviceController();
            Instance.m_setting.QualityLevel = dev.getDeviceLevel();
            Save();
        }
    }

    public void Save()
    {
        string strSave = LitJson.JsonMapper.ToJson(m_setting);
        XFile.CreatePersisitentFile(saved_file_name, strSave);
    }
    
    public void LoadMails()
    {
        string fileContent = XFile.LoadPersisitentFile(saved_mail_name);
        if (string.IsNullOrEmpty(fileContent))
        {
            Debug.Log("fileContent is empty");
            m_mails = new MailsSave();
            SaveMails();
        }
        else
        {
            m_mails = LitJson.JsonMapper.ToObject<MailsSave>(fileContent);

            // 清理过期，生成最新邮件
            List<string> exists = new List<string>();
            // Walking backwards keeps the last entry of each id, and expired mails are dropped as
            // well. For ids [1, 2, 1], index 2 and index 1 are kept and index 0 is dropped because
            // 1 is already in exists. The cleaned list stays only in memory until SaveMails runs.
            for (int i = m_mails.mails.Count - 1; i >= 0; i--)
            {
                MailSave save = m_mails.mails[i];
                if (save.IsExpire() || exists.Contains(save.id))
                {
                    m_mails.mails.Remove(save);
                }
                exists.Add(save.id);
            }

            // A mail whose id MailSystem already holds is left as it is there, so calling
            // LoadMails again adds no duplicates.
            foreach (var save in m_mails.mails)
            {
                MailModel mail = new MailModel(save);
                if (!MailSystem.Instance.m_mails.ContainsKey(mail.m_mail_id))
                {
                    MailSystem.Instance.m_mails.Add(mail.m_mail_id, mail);
                }
            }
        }
    }
    
    public void SaveMails()
    {
        string strSave = LitJson.JsonMapper.ToJson(m_mails);
        XFile.CreatePersisitentFile(saved_mail_name, strSave);
    }
    #region endlesspvecardset
    void LoadEndlessCardSet()
    {
        string fileContent = XFile.LoadPersisitentFile(endlessCardsetName);
        if (string.IsNullOrEmpty(fileContent))
        {
            Debug.Log("fileContent is empty");
            endlessCardSet = new EndlessCardSet();
            endlessCardSet.version = Setting.RepVersion;//初始化版本为当前版本
            SaveEndlessCardSet();
        }
        else
        {
           
            endlessCardSet = LitJson.JsonMapper.ToObject<EndlessCardSet>(fileContent);
            // A file written under another RepVersion is discarded whole and replaced by an empty
            // set, so stored card sets do not carry over a version change.
            if (endlessCardSet.version != Setting.RepVersion)
            {
                endlessCardSet = new EndlessCardSet();
                endlessCardSet.version = Setting.RepVersion;//初始化版本为当前版本
                SaveEndlessCardSet();  
            }
        }
    }
    public void SaveEndlessCardSet()
    {
        if (endlessCardSet == null)
            return;
        string strSave = LitJson.JsonMapper.ToJson(endlessCardSet);
        XFile.CreatePersisitentFile(endlessCardsetName, strSave);
    }


    /// <summary>
    /// Loads the file on first use, then returns null when no set is stored for pid. Keys are pid's
    /// decimal string, so pid 7 is looked up as "7".
    /// </summary>
    public CardSetModel GetEndlessCardSet(int pid)
    {
        if (endlessCardSet == null)
            LoadEndlessCardSet();
        if (!endlessCardSet.CardSet.ContainsKey(pid.ToString()))
        {
            return null;
        }
        CardSetSave save = endlessCardSet.CardSet[pid.ToString()];
        CardSetModel model = new CardSetModel()
        {
            m_hero = save.hero,
            m_towers = save.towers
        };
        return model;
    }

    /// <summary>
    /// Overwrites any set already stored for pid and rewrites the whole file at once.
    /// </summary>
    public void SetEndlessCardSet(int pid, CardSetModel cardsetModel)
    {
        if (endlessCardSet == null)
            return ;
        CardSetSave save = new CardSetSave() ;
        save.hero = cardsetModel.m_hero;
        save.towers = cardsetModel.m_towers;
        endlessCardSet.CardSet[pid.ToString()] = save;
        SaveEndlessCardSet();
    }
    #endregion
}
