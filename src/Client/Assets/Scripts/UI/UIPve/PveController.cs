/*
 * Drives the checkpoint panel for one PVE level, which has three tabs: a star mode and two cup
 * modes. Each tab is backed by entry 1, 2 or 3 of the level's checkpoint list. Open reads the
 * level from Contexts[0], hides the main panel if it was showing, reads saved progress into
 * m_star_now, requests the ranking if none is cached, selects the star tab, shows the ranking and
 * checks the "new" marker. LoadByToggle does most of the work. For the chosen tab it shows the
 * medal objects, builds the reward list from the rewards not yet earned plus the repeat rewards,
 * and enables the Fight button only when progress allows. It then reloads map info, whose callback
 * builds the monster and restriction icons and renders the map. The tab logic treats progress 1 to
 * 3 as stars and 4 and 5 as the two cups being won.
 */
using System.Collections.Generic;
using table;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PveController : UIController {
    public Button m_button_close;

    public Toggle m_toggle_star;
    public Toggle m_toggle_cup_1;
    public Toggle m_toggle_cup_2;
    public GameObject m_obj_cup_1_new;

    public Text m_text_level;
    public Text m_text_name;
    public Button m_button_desc;
    public Text m_text_desc;
    public GameObject m_obj_desc;
    public Button m_button_desc_close;

    public GameObject m_obj_loading;
    public PveMapUITouch m_map_touch;
    public CommonIcon m_icon_monster;
    /// <summary>
    /// Keyed by monster icon name, so monsters that share an icon get one entry.
    /// </summary>
    Dictionary<string, CommonIcon> m_monster_icons = new Dictionary<string, CommonIcon>();

    public ItemIcon m_reward_model;
    List<ItemIcon> m_rewards_icon = new List<ItemIcon>();


    public GameObject m_condition_root;
    public CommonIcon m_icon_condition;
    /// <summary>
    /// Restriction icons, cleared both in OnLoadMapInfo and when the third tab is loaded.
    /// </summary>
    List<CommonIcon> m_conditions = new List<CommonIcon>();

    public GameObject m_obj_star_root;
    public GameObject m_obj_star_1;
    public GameObject m_obj_star_2;
    public GameObject m_obj_star_3;

    public Text m_text_score;
    public GameObject m_obj_no_rep;
    public PveRank m_rank_model;
    /// <summary>
    /// Rank rows are keyed by the entry's ts cast to int, not by player. LoadRankInfo also orders
    /// the rows by that same key.
    /// </summary>
    Dictionary<int, PveRank> m_ranks_icon = new Dictionary<int, PveRank>();

    public GameObject m_obj_cup_1_root;
    public GameObject m_obj_cup_1_none;
    public GameObject m_obj_cup_1;
    public GameObject m_obj_cup_2_root;
    public GameObject m_obj_cup_2;

    public Text m_text_gray_tips;
    public Button m_button_fight;
    public Button m_button_help;
    int m_pve_level;
    /// <summary>
    /// Saved progress for the level, or 0 when PveSystem has no record of it.
    /// </summary>
    int m_star_now;
    CheckPointModel m_model;
    CheckPointDefine m_check_point;
    MapInfo m_map_info;
    bool open_main = false;
    /// <summary>
    /// Levels whose cup-1 "new" marker has already been cleared. The list is held only in memory on
    /// this instance, so it lasts across Open calls as long as the instance lives.
    /// </summary>
    List<int> m_pve_level_tipsed = new List<int>();

    void Start ()
    {
        m_button_close.onClick.AddListener(OnclickClose);

        m_button_desc.onClick.AddListener(() => {
            m_obj_desc.SetActive(true);
        });
        m_button_desc_close.onClick.AddListener(() => {
            m_obj_desc.SetActive(false);
        });

        m_toggle_star.onValueChanged.AddListener(OntoggleStarChanged);
        m_toggle_cup_1.onValueChanged.AddListener(OntoggleCup1Changed);
        m_toggle_cup_2.onValueChanged.AddListener(OntoggleCup2Changed);


        m_button_fight.onClick.AddListener(OnclickFight);

        // Templates are hidden because only their clones are shown.
        m_icon_monster.gameObject.SetActive(false);
        m_icon_condition.gameObject.SetActive(false);
        m_reward_model.gameObject.SetActive(false);
        m_rank_model.gameObject.SetActive(false);

        m_map_touch.Init();
    }

    public override void Open ()
    {
        base.Open();

        // Contexts[0] must be a boxed int, or the cast throws.
        m_pve_level = (int)Contexts[0];
        m_obj_loading.SetActive(true);
        m_obj_cup_1_new.SetActive(false);
        var main = UIManager.GetUI(UIPanel.Main);
        if (main.gameObject.activeInHierarchy) {
            open_main = true;
            UIManager.Close(UIPanel.Main);
        }

        if (PveSystem.Instance.m_check_points.ContainsKey(m_pve_level)) {
            m_model = PveSystem.Instance.m_check_points[m_pve_level];
            m_star_now = m_model.m_star;
        } else {
            m_model = null;
            m_star_now = 0;
        }

        //切换网络状态时，为判断是否需要再次发送协议（走正常流程不发送协议）
        if (!PveSystem.Instance.m_ranks.ContainsKey(m_pve_level)) {
            PveSystem.Instance.CSGetPveRank(m_pve_level);
        }

        m_text_level.text = Zalsatra.UILocalize.Get("Pve_Checkpoint", m_pve_level);

        // A Toggle raises no event when it is set to its current value, so an already-on star tab
        // is loaded directly. Otherwise switching it on fires OntoggleStarChanged, which calls
        // LoadByToggle(1).
        if (m_toggle_star.isOn) {
            LoadByToggle(1);
        } else {
            m_toggle_star.isOn = true;
        }

        ShowRank();
        // CheckNews depends on m_star_now, which was set above.
        CheckNews();
    }

    public override void Close ()
    {
        base.Close();
        UIManager.Instance.MapPveLoader.ClearMap();
    }
    public override void OnClickEscape()
    {
        OnclickClose();
    }

    /// <summary>
    /// The toggle number also indexes the level's checkpoint list, so m_check_point, and with it
    /// the map and the Fight target, changes with the tab.
    /// </summary>
    void LoadByToggle (int toggle)
    {
        m_obj_star_root.SetActive(false);
        m_obj_cup_1_root.SetActive(false);
        m_obj_cup_2_root.SetActive(false);

        m_check_point = ResManager.Config._check_point_levels[m_pve_level][toggle];
        m_text_name.text = Zalsatra.UILocalize.Get(m_check_point.Name);
        m_text_desc.text = Zalsatra.UILocalize.Get(m_check_point.Desc);

        if (toggle == 1) {
            m_obj_star_root.SetActive(true);
            m_obj_star_1.SetActive(m_star_now >= 1);
            m_obj_star_2.SetActive(m_star_now >= 2);
            m_obj_star_3.SetActive(m_star_now >= 3);
            m_text_score.text = m_model == null ? "0" : m_model.m_score + "";

            // Lists only the star tiers not yet earned, plus the repeat rewards, merged with
            // ItemSystem.AdditionItems. With 1 star this gives reward_2, reward_3 and the repeat
            // rewards; any progress of 3 or more, including the cup values, gives only the repeat
            // rewards.
            Dictionary<int, ItemModel> reward = new Dictionary<int, ItemModel>();
            if (m_star_now == 0) {
                reward = ItemSystem.AdditionItems(reward, ResManager.Config._check_point_levels[m_pve_level][1].reward_1_items);
                reward = ItemSystem.AdditionItems(reward, ResManager.Config._check_point_levels[m_pve_level][1].reward_2_items);
                reward = ItemSystem.AdditionItems(reward, ResManager.Config._check_point_levels[m_pve_level][1].reward_3_items);
                reward = ItemSystem.AdditionItems(reward, ResManager.Config._check_point_levels[m_pve_level][1].reward_repeate);
            } else if (m_star_now == 1) {
                reward = ItemSystem.AdditionItems(reward, ResManager.Config._check_point_levels[m_pve_level][1].reward_2_items);
                reward = ItemSystem.AdditionItems(reward, ResManager.Config._check_point_levels[m_pve_level][1].reward_3_items);
                reward = ItemSystem.AdditionItems(reward, ResManager.Config._check_point_levels[m_pve_level][1].reward_repeate);
            } else if (m_star_now == 2) {
                reward = ItemSystem.AdditionItems(reward, ResManager.Config._check_point_levels[m_pve_level][1].reward_3_items);
                reward = ItemSystem.AdditionItems(reward, ResManager.Config._check_point_levels[m_pve_level][1].reward_repeate);
            } else {
                reward = ItemSystem.AdditionItems(reward, ResManager.Config._check_point_levels[m_pve_level][1].reward_repeate);
            }
            ShowReward(reward);

            m_condition_root.SetActive(false);
            // The star tab can always be fought, and the locked-tip box is hidden.
            m_button_fight.gameObject.SetActive(true);

            m_text_gray_tips.transform.parent.gameObject.SetActive(false);
        } else if (toggle == 2) {
            m_obj_cup_1_root.SetActive(true);
            m_obj_cup_1_none.SetActive(m_star_now < 4);
            m_obj_cup_1.SetActive(m_star_now >= 4);
            Dictionary<int, ItemModel> reward = new Dictionary<int, ItemModel>();
            // The cup-1 reward stays listed until progress reaches 4.
            if (m_star_now <= 3) {
                reward = ItemSystem.AdditionItems(reward, ResManager.Config._check_point_levels[m_pve_level][2].reward_4_items);
                reward = ItemSystem.AdditionItems(reward, ResManager.Config._check_point_levels[m_pve_level][2].reward_repeate);
            } else {
                reward = ItemSystem.AdditionItems(reward, ResManager.Config._check_point_levels[m_pve_level][2].reward_repeate);
            }
            ShowReward(reward);

            m_condition_root.SetActive(true);

            // Cup 1 unlocks at 3 stars. Below that, the Fight button is hidden and the tip box
            // shows a localized hint instead.
            if (m_star_now >= 3) {
                m_button_fight.gameObject.SetActive(true);
            } else {
                m_button_fight.gameObject.SetActive(false);

                m_text_gray_tips.transform.parent.gameObject.SetActive(true);
                m_text_gray_tips.text = Zalsatra.UILocalize.Get("Pve_Pass_122");
            }
            // Opening the cup-1 tab records the level as seen, which stops CheckNews from showing
            // its marker again.
            CloseNews();
        } else {
            m_obj_cup_2_root.SetActive(true);
            m_obj_cup_2.SetActive(m_star_now >= 5);
            Dictionary<int, ItemModel> reward = new Dictionary<int, ItemModel>();
            // The cup-2 reward stays listed until progress reaches 5.
            if (m_star_now <= 4) {
                reward = ItemSystem.AdditionItems(reward, ResManager.Config._check_point_levels[m_pve_level][3].reward_5_items);
                reward = ItemSystem.AdditionItems(reward, ResManager.Config._check_point_levels[m_pve_level][3].reward_repeate);
            } else {
                reward = ItemSystem.AdditionItems(reward, ResManager.Config._check_point_levels[m_pve_level][3].reward_repeate);
            }
            ShowReward(reward);

            m_condition_root.SetActive(true);
            UIManager.ClearChildren(m_conditions);
            // Cup 2 unlocks once progress reaches 4, meaning cup 1 is won.
            if (m_star_now >= 4) {
                m_button_fight.gameObject.SetActive(true);
            } else {
                m_button_fight.gameObject.SetActive(false);

                m_text_gray_tips.transform.parent.gameObject.SetActive(true);
                m_text_gray_tips.text = Zalsatra.UILocalize.Get("Pve_Pass_223");
            }
        }
        // Reloads the map for the tab's checkpoint, since each tab's entry has its own MapInfo.
        InitMapInfo();
    }

    /// <summary>
    /// Removes the previous clones, then adds one icon per merged item entry.
    /// </summary>
    void ShowReward (Dictionary<int, ItemModel> reward)
    {
        UIManager.ClearChildren(m_rewards_icon);
        foreach (var item in reward.Values) {
            ItemIcon icon = UIManager.CloneChildren(m_reward_model);
            icon.UpdateIcon(item);
            m_rewards_icon.Add(icon);
        }
    }

    /// <summary>
    /// If the ranking isn't cached, the assignment replaces any earlier callback on PveSystem. The
    /// callback ignores responses that belong to another level.
    /// </summary>
    void ShowRank ()
    {
        UIManager.ClearChildren(m_ranks_icon);
        if (PveSystem.Instance.m_ranks.ContainsKey(m_pve_level)) {
            LoadRankInfo();
        } else {
            PveSystem.Instance.m_action_on_rank_load = (pve_level) => {
                if (pve_level == m_pve_level) {
                    LoadRankInfo();
                }
            };
        }
    }

    /// <summary>
    /// Builds one row per distinct ts; a repeated ts logs an error and is skipped. It then collects
    /// the distinct ts values, sorts them with Common.Sort and moves each row to the last sibling
    /// in that order. For a sorted list [a,b,c], the rows therefore end up in the order a, b, c
    /// under their parent.
    /// </summary>
    void LoadRankInfo ()
    {
        SprotoType.GetPveRank.response ranks = PveSystem.Instance.m_ranks[m_pve_level];
        foreach (var rank_info in ranks.rank_player) {
            if (!m_ranks_icon.ContainsKey((int)rank_info.ts)) {
                PveRank rank = UIManager.CloneChildren(m_rank_model);
                rank.InitIcon(rank_info);
                m_ranks_icon.Add((int)rank_info.ts, rank);
            } else {
                Debug.LogError("服务器发送了相同的数据(可以正常游戏)");
            }
        }
        Dictionary<int, int> keys = new Dictionary<int, int>();
        foreach (var tmp in ranks.rank_player) {
            if (!keys.ContainsKey((int)tmp.ts)) {
                keys.Add((int)tmp.ts, (int)tmp.ts);
            }
        }
        List<int> sorts = Common.Sort(keys, true);
        foreach (var tmp in sorts) {
            PveRank r = m_ranks_icon[tmp];
            r.transform.SetAsLastSibling();
        }
        m_obj_no_rep.SetActive(m_ranks_icon.Count == 0);
    }

    void InitMapInfo ()
    {
        UIManager.Instance.LoadMapInfo(m_check_point.MapInfo, OnLoadMapInfo, true);
    }

    void OnLoadMapInfo (MapInfo map_info)
    {
        m_map_info = map_info;
        UIManager.ClearChildren(m_monster_icons);
        UIManager.ClearChildren(m_conditions);

        List<int> mids = new List<int>();
        int boss_id = m_map_info.MapId;
        foreach (var tmp in m_map_info.MapEnemyInfos.EnemyInfoList) {
            var ids = tmp.MonsterID;
            foreach (var m in ids) {
                if (!mids.Contains(m)) {
                    mids.Add(m);
                }
            }
        }

        foreach (var m in mids) {
            var monster = ResManager.Config.GetMonsterByid(m);
            if (!m_monster_icons.ContainsKey(monster.Icon)) {
                CommonIcon icon = UIManager.CloneChildren(m_icon_monster);
                icon.Init(monster.Icon, Zalsatra.UILocalize.Get(monster.Name), "");
                icon.GetComponent<PokedexInfoButton>().Init(monster.PokexdexId);
                m_monster_icons.Add(monster.Icon, icon);
            }
        }

        // Restriction icons appear only when the map has a ConfigTableLimit entry. Each LimitPara
        // item is a boxed long, so it is unboxed as long and then narrowed to int for the config
        // lookup.
        if (m_map_info.MapLimitInfos.LimitDataDic.ContainsKey(EnumLimitType.ConfigTableLimit)) {
            LimitInfo li = m_map_info.MapLimitInfos.LimitDataDic[EnumLimitType.ConfigTableLimit];
            foreach (var tmp in li.LimitPara) {
                var map_limit = ResManager.Config.GetMapLimitByID((int)(long)tmp);
                CommonIcon icon = UIManager.CloneChildren(m_icon_condition);
                icon.Init(map_limit.Icon, Zalsatra.UILocalize.Get(map_limit.Name), Zalsatra.UILocalize.Get(map_limit.Desc));
                m_conditions.Add(icon);
            }
        }

        // The loading overlay is hidden only after the map render completes.
        UIManager.Instance.MapPveLoader.LoadMap(m_check_point.MapInfo, m_map_touch, () => {
            m_obj_loading.SetActive(false);
        });
    }

    void OntoggleStarChanged (bool value)
    {
        if (value) {
            LoadByToggle(1);
        }
    }

    void OntoggleCup1Changed (bool value)
    {
        if (value) {
            LoadByToggle(2);
        }
    }

    void OntoggleCup2Changed (bool value)
    {
        if (value) {
            LoadByToggle(3);
        }
    }

    /// <summary>
    /// When the guide's SkipEditTeam flag is set, the battle starts straight away with the current
    /// tab's checkpoint. Otherwise the team editor opens with that checkpoint and the loaded map
    /// info.
    /// </summary>
    void OnclickFight ()
    {
        if (GuideManager.Instance.SkipEditTeam) {
            BattleSystem.Instance.StartBattlePve(m_check_point);
        } else {
            UIManager.Open(UIPanel.EditTeam, BattleType.Pve, m_check_point.id, m_map_info);
        }
    }

    /// <summary>
    /// Reopens the main panel only if Open was the one that closed it.
    /// </summary>
    void OnclickClose ()
    {
        UIManager.Close(UIPanel.Pve);
        if (open_main) {
            UIManager.Open(UIPanel.Main);
        }
    }

    private void CheckNews()
    {
        // Shows the cup-1 "new" marker only at exactly 3 stars, the progress at which cup 1
        // unlocks, and only while the level is not yet in m_pve_level_tipsed.
        if(m_star_now == 3 && !m_pve_level_tipsed.Contains(m_pve_level)) {
            m_obj_cup_1_new.SetActive(true);
        }
    }

    private void CloseNews()
    {
        m_pve_level_tipsed.Add(m_pve_level);
        m_obj_cup_1_new.SetActive(false);
    }
}
