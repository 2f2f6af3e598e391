/*
 * Fills one row of the PVE leaderboard with a player's avatar, name, time since the record and the
 * hero, stars and towers taken from the record's battle log. InitIcon copies the rank data, builds
 * a LogInfoModel from its battle log and clones the star and tower templates once per entry. The
 * replay button and the mail-to control depend on whether the log's version matches
 * Setting.RepVersion. Clicking the avatar asks PlayerSystem to visit that player, and clicking
 * replay requests the battle log from PvpSystem.
 */
using System;
using System.Collections.Generic;
using static SprotoType.pvp;
using UnityEngine;
using UnityEngine.UI;

public class PveRank : MonoBehaviour
{
    #region UI Component

    /// <summary>
    /// 头像
    /// </summary>
    public RawImage m_image_photo;

    /// <summary>
    /// 玩家名
    /// </summary>
    public Text m_text_name;

    /// <summary>
    /// 登陆时间
    /// </summary>
    public Text m_text_login_time;

    /// <summary>
    /// 回放按钮
    /// </summary>
    public Button m_button_replay;

    /// <summary>
    /// 回放按钮图标
    /// </summary>
    public Image m_image_button_replay;

    /// <summary>
    /// 英雄
    /// </summary>
    public CommonIcon m_icon_hero;

    /// <summary>
    /// 星星模型
    /// </summary>
    public GameObject m_obj_star_model;

    /// <summary>
    /// 塔模型
    /// </summary>
    public CommonIcon m_icon_tower_model;

    /// <summary>
    /// 邮件
    /// </summary>
    public MailTo m_mail_to;
    #endregion

    /// <summary>
    /// 排行榜数据
    /// </summary>
    private SprotoType.pvp.PveRank m_rank;

    /// <summary>
    /// 星星
    /// </summary>
    private List<GameObject> m_starts = new List<GameObject>();

    /// <summary>
    /// 塔
    /// </summary>
    private List<CommonIcon> m_towers = new List<CommonIcon>();

    /// <summary>
    /// Awake replaces any Inspector value of m_image_button_replay with the Image on the replay
    /// button, so the graying below always targets that button.
    /// </summary>
    private void Awake()
    {
        m_button_replay.onClick.AddListener(OnclickReplay);
        m_image_button_replay = m_button_replay.transform.GetComponent<Image>();
        m_image_photo.GetComponent<Button>().onClick.AddListener(OnclickIcon);
    }

    /// <summary>
    /// m_rank is stored first because both click handlers read it later; the row must be
    /// initialised before it is clicked.
    /// </summary>
    public void InitIcon(SprotoType.pvp.PveRank rank)
    {
        m_rank = rank;

        FriendSystem.Instance.SetFriendIcon(m_image_photo, (int)m_rank.player.uid);
        m_text_name.text = m_rank.player.name;
        // The elapsed value is the current game system time minus the record's ts, formatted by
        // Common.TimeShow and inserted into the localized "Time_Ago" text.
        m_text_login_time.text = Zalsatra.UILocalize.Get("Time_Ago", Common.TimeShow(GameTime.GameSystemTime - (int)m_rank.ts, true));

        LogInfoModel log_info = new LogInfoModel(m_rank.battle_log);
        //更新英雄
        table.HeroDefine hero = ResManager.Config.GetHeroByid(log_info.m_hero.m_hero_id);
        // The hero's level is shown as the icon's text by appending an empty string to the number.
        m_icon_hero.Init(hero.Icon, log_info.m_hero.m_level + string.Empty, string.Empty, null);

        //更新星星
        m_obj_star_model.gameObject.SetActive(false);
        // One clone of the hidden star template is made per hero star, so a 3-star hero adds three
        // star objects to m_starts.
        for (int i = 0; i < log_info.m_hero.m_star; i++)
        {
            GameObject star = UIManager.CloneChildren(m_obj_star_model);
            m_starts.Add(star);
        }

        //更新塔
        m_icon_tower_model.gameObject.SetActive(false);
        // Each tower's icon comes from its level-1 definition for that tower type, while its
        // actual level from the log is shown as text.
        foreach (var item in log_info.m_towers)
        {
            CommonIcon icon = UIManager.CloneChildren<CommonIcon>(m_icon_tower_model);
            table.TowerDefine tower = ResManager.Config.GetTowerByTypeAndLevel(item.m_tower_type, 1);
            icon.Init(tower.Icon, item.m_tower_level + string.Empty, string.Empty, null);
            m_towers.Add(icon);
        }

        // A log whose version differs from Setting.RepVersion grays the replay button and hides
        // the mail control. A matching log un-grays the button and sets up the mail control as a
        // report-video mail for this player and log.
        if (m_rank.battle_log.version != Setting.RepVersion)
        {
            UIManager.GrayTo(m_image_button_replay);
            m_mail_to.gameObject.SetActive(false);
        }
        else
        {
            UIManager.GrayBack(m_image_button_replay);
            m_mail_to.gameObject.SetActive(true);
            m_mail_to.Type = MailTo.MailType.ReportVideo;
            m_mail_to.SetAttribute(m_rank.player.name, m_rank.player.uid, m_rank.battle_log.log_id);
        }
    }

    /// <summary>
    /// 点击回放
    /// </summary>
    private void OnclickReplay()
    {
        // The version is checked again on click, so a mismatched log shows a red tip and no battle
        // log request is sent.
        if (m_rank.battle_log.version != Setting.RepVersion)
        {
            UIManager.Instance.Tips.TipsRed(Zalsatra.UILocalize.Get("Battle_Error_Version_Video"));
            return;
        }
        PvpSystem.Instance.CSGetBattleLog(m_rank.battle_log.log_id, BattleType.Pve);
    }

    /// <summary>
    /// 玩家点击头像
    /// </summary>
    private void OnclickIcon()
    {
        // The waiting indicator is turned on after the visit request starts, and the callback
        // turns it off whatever player it returns.
        PlayerSystem.Instance.VisitPlayer((int)m_rank.player.uid, (player) =>
        {
            UIManager.Instance.SetActiveWaiting(false);
        });
        UIManager.Instance.SetActiveWaiting(true);
    }
}
