/*
 * Fills one row of the PVE branch leaderboard with rank, medal image, avatar, name, wave, score,
 * hero, stars and towers. The hero, stars and towers come from a LogInfoModel built from the
 * entry's battle log. InitIcon stores the entry for the two click handlers: the avatar visits the
 * player and the replay button requests the battle log. The replay button is shown only on the
 * local player's own row.
 */
using System.Collections.Generic;
using static SprotoType.pvp;
using UnityEngine;
using UnityEngine.UI;

public class PveBranchRank : MonoBehaviour
{
    /// <summary>
    /// 冠军
    /// </summary>
    public Image m_image_top;

    /// <summary>
    /// 排名
    /// </summary>
    public Text m_text_rank;

    /// <summary>
    /// 头像
    /// </summary>
    public RawImage m_image_photo;

    /// <summary>
    /// 玩家名称
    /// </summary>
    public Text m_text_name;

    /// <summary>
    /// 波数
    /// </summary>
    public Text m_text_wave;

    /// <summary>
    /// 积分
    /// </summary>
    public Text m_text_score;

    /// <summary>
    /// 出战英雄
    /// </summary>
    public CommonIcon m_icon_hero;

    /// <summary>
    /// 星星
    /// </summary>
    public GameObject m_obj_star_model;

    /// <summary>
    /// 出站塔
    /// </summary>
    public CommonIcon m_icon_tower_model;

    /// <summary>
    /// 回放按钮
    /// </summary>
    public Button m_button_rep;

    /// <summary>
    /// 排行榜
    /// </summary>
    private SprotoType.pvp.PveBranchRank m_rank;

    /// <summary>
    /// 被选中的星
    /// </summary>
    private List<GameObject> m_starts = new List<GameObject>();

    /// <summary>
    /// 被选中的塔
    /// </summary>
    private List<CommonIcon> m_towers = new List<CommonIcon>();

    /// <summary>
    /// Both listeners read m_rank, so clicks are only meaningful after InitIcon.
    /// </summary>
    private void Awake()
    {
        m_image_photo.GetComponent<Button>().onClick.AddListener(OnclickIcon);
        m_button_rep.onClick.AddListener(OnclickRep);
    }

    /// <summary>
    /// Ranks 1, 2 and 3 pick the sprites "top1", "top2" and "top3". Any other rank hides the medal
    /// image, and the numeric rank is shown in every case.
    /// </summary>
    public void InitIcon(SprotoType.pvp.PveBranchRank rank)
    {
        m_rank = rank;
        //更新排名
        if (m_rank.rank == 1)
        {
            m_image_top.sprite = UIManager.GetSprite("top1");
        }
        else if (m_rank.rank == 2)
        {
            m_image_top.sprite = UIManager.GetSprite("top2");
        }
        else if (m_rank.rank == 3)
        {
            m_image_top.sprite = UIManager.GetSprite("top3");
        }
        else
        {
            m_image_top.gameObject.SetActive(false);
        }

        m_text_rank.text = m_rank.rank + string.Empty;

        //更新头像
        FriendSystem.Instance.SetFriendIcon(m_image_photo, (int)m_rank.player.uid);

        //更新玩家名称
        m_text_name.text = m_rank.player.name;

        //更新波数
        m_text_wave.text = m_rank.wave + string.Empty;

        //更新积分
        m_text_score.text = m_rank.score + string.Empty;

        // The tower template is hidden before cloning, so only the clones made below are visible.
        LogInfoModel log_info = new LogInfoModel(m_rank.battle_log);
        m_icon_tower_model.gameObject.SetActive(false);

        //更新出战英雄
        table.HeroDefine hero = ResManager.Config.GetHeroByid(log_info.m_hero.m_hero_id);
        m_icon_hero.Init(hero.Icon, log_info.m_hero.m_level + string.Empty, string.Empty, null);

        //更新星星
        m_obj_star_model.gameObject.SetActive(false);
        // One clone of the star template is made per hero star. For example, m_star = 2 adds two
        // objects to m_starts.
        for (int i = 0; i < log_info.m_hero.m_star; i++)
        {
            GameObject star = UIManager.CloneChildren(m_obj_star_model);
            m_starts.Add(star);
        }

        //更新塔
        foreach (var item in log_info.m_towers)
        {
            // The icon comes from the tower type's level-1 definition, and the log's real tower
            // level is shown as the icon text.
            CommonIcon icon = UIManager.CloneChildren<CommonIcon>(m_icon_tower_model);
            table.TowerDefine tower = ResManager.Config.GetTowerByTypeAndLevel(item.m_tower_type, 1);
            icon.Init(tower.Icon, item.m_tower_level + string.Empty, string.Empty, null);
            m_towers.Add(icon);
        }

        // The uid is cast to int and compared with the local player's id, so replay is offered
        // only on the player's own entry.
        m_button_rep.gameObject.SetActive((int)m_rank.player.uid == PlayerSystem.Instance.m_player.m_player_id);
    }

    private void OnclickIcon()
    {
        PlayerSystem.Instance.VisitPlayer((int)m_rank.player.uid, (player) =>
        {
            UIManager.Instance.SetActiveWaiting(false);
        });
        UIManager.Instance.SetActiveWaiting(true);
    }

    private void OnclickRep()
    {
        // A log whose version is not Setting.RepVersion cannot be replayed; the player gets a red
        // tip and no request is sent.
        if (m_rank.battle_log.version != Setting.RepVersion)
        {
            UIManager.Instance.Tips.TipsRed(Zalsatra.UILocalize.Get("Battle_Error_Version_Video"));
            return;
        }
        PvpSystem.Instance.CSGetBattleLog(m_rank.battle_log.log_id, BattleType.Pve);
    }
}
