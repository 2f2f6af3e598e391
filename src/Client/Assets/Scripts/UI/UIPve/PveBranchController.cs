/*
 * Drives the panel for one level's branch checkpoint. Open reads the level from the first context
 * argument and hides the main panel if it was showing. It requests the global and friend rankings
 * when PveSystem says they still need loading, then fills in the player's best wave and score, the
 * monster list, the rendered map and a wave-reward track. Map data arrives asynchronously in
 * OnLoadMapInfo, which builds the monster icons and then starts the map render that hides the
 * loading overlay. ShowRank either reads the cached ranking responses at once or leaves a callback
 * on PveSystem that fires when the matching level's response arrives.
 */
using Zalsatra;
using System;
using System.Collections.Generic;
using table;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PveBranchController : UIController {
    public Button m_button_close;
    public Text m_text_level;
    public Text m_text_name;
    public Button m_button_desc;
    public Text m_text_desc;
    public GameObject m_obj_desc;
    public Button m_button_desc_close;
    public GameObject m_obj_loading;
    public PveMapUITouch m_map_touch;
    
    public Text m_text_wave;
    public Text m_text_score;
    public CommonIcon m_icon_monster;

    /// <summary>
    /// Keyed by monster icon name, so monsters that share an icon get a single entry.
    /// </summary>
    Dictionary<string, CommonIcon> m_monster_icons = new Dictionary<string, CommonIcon>();

    public Toggle m_toggle_friends;
    public Toggle m_toggle_global;
    public GameObject m_obj_no_rep;
    public PveBranchRank m_rank_model;
    /// <summary>
    /// Cloned rank rows keyed by player uid cast to int, with one dictionary per tab so that
    /// ShowRank can clear both before filling either.
    /// </summary>
    Dictionary<int, PveBranchRank> m_ranks_icon = new Dictionary<int, PveBranchRank>();
    Dictionary<int, PveBranchRank> m_ranks_friend_icon = new Dictionary<int, PveBranchRank>();

    public Button m_button_fight;

    public Text m_text_wave_reward;
    public Slider m_slider_wave_reward;
    public Transform m_tf_slider_l;
    public Transform m_tf_slider_r;
    public PveBranchRewardIcon m_icon_reward;
    /// <summary>
    /// Reward markers keyed by the wave threshold taken from reward_branch.
    /// </summary>
    Dictionary<int, PveBranchRewardIcon> m_wave_rewards = new Dictionary<int, PveBranchRewardIcon>();

    int m_pve_level;

    /// <summary>
    /// Set in Open from entry 0 of the level's checkpoint list. The name, description, map, rewards
    /// and the Fight button all read it.
    /// </summary>
    CheckPointDefine m_check_point;
    MapInfo m_map_info;

    CheckPointModel m_cp;
    int m_wave;
    int m_score;
    /// <summary>
    /// Records that Open closed the main panel, so that OnclickClose reopens it only in that case.
    /// </summary>
    bool open_main = false;
    void Awake ()
    {
        m_button_close.onClick.AddListener(OnclickClose);
        m_button_fight.onClick.AddListener(OnclickFight);

        m_button_desc.gameObject.SetActive(false);
        m_button_desc.onClick.AddListener(() => {
            m_obj_desc.SetActive(true);
        });
        m_button_desc_close.onClick.AddListener(() => {
            m_obj_desc.SetActive(false);
        });

        m_toggle_friends.onValueChanged.AddListener(OntoggleRankFriend);
        m_toggle_global.onValueChanged.AddListener(OntoggleRankGlobal);

        // The three templates are hidden because only their clones from UIManager.CloneChildren
        // are meant to be seen.
        m_icon_monster.gameObject.SetActive(false);
        m_rank_model.gameObject.SetActive(false);
        m_icon_reward.gameObject.SetActive(false);

        m_map_touch.Init();
    }

    public override void Open ()
    {
        base.Open();

        m_obj_loading.SetActive(true);

        // Contexts[0] must hold a boxed int, or this unboxing cast throws.
        m_pve_level = (int)Contexts[0];

        var main = UIManager.GetUI(UIPanel.Main);
        if (main.gameObject.activeInHierarchy) {
            open_main = true;
            UIManager.Close(UIPanel.Main);
        }

        m_check_point = ResManager.Config._check_point_levels[m_pve_level][0];
        //切换网络状态时，为判断是否需要再次发送协议（走正常流程不发送协议）
        if (PveSystem.Instance.IsNeedLoadBranchRank(m_pve_level)) {
            PveSystem.Instance.CSGetPveBranchRank(m_pve_level);
        }
        if (PveSystem.Instance.IsNeedLoadBranchFriendRank(m_pve_level)) {
            PveSystem.Instance.CSGetPveBranchFriendRank(m_pve_level);
        }
        m_text_level.text = Zalsatra.UILocalize.Get("Pve_Checkpoint", m_pve_level);
        m_text_name.text = Zalsatra.UILocalize.Get(m_check_point.Name);
        m_text_desc.text = Zalsatra.UILocalize.Get(m_check_point.Desc);

        // With no saved record for the level, the panel shows wave 0 and score 0 and m_cp is null.
        if(PveSystem.Instance.m_check_points.ContainsKey(m_pve_level)) {
            m_cp = PveSystem.Instance.m_check_points[m_pve_level];
            m_wave = m_cp.m_star;
            m_score = m_cp.m_score;
        } else {
            m_cp = null;
            m_wave = 0;
            m_score = 0;
        }
        // m_wave and m_score must be set before these calls, because InitMyInfo and LoadWaveReward
        // read them.
        InitMyInfo();
        InitMapInfo();
        LoadWaveReward();

        // Setting a Toggle to the value it already has raises no change event. So when global is
        // already on, ShowRank is called directly; otherwise switching global on fires
        // OntoggleRankGlobal, which calls ShowRank(2).
        if (!m_toggle_global.isOn) {
            m_toggle_friends.isOn = false;
            m_toggle_global.isOn = true;
        } else {
            ShowRank();
        }
    }

    public override void Close ()
    {
        base.Close();
        // Also clears the map that OnLoadMapInfo started loading.
        UIManager.Instance.MapPveLoader.ClearMap();
    }
    public override void OnClickEscape()
    {
        OnclickClose();
    }

    private void InitMyInfo()
    {
        m_text_wave.text = m_wave+"";
        m_text_score.text = m_score + "";
    }

    /// <summary>
    /// rank_id 2 selects the global list and any other value the friend list. When the data isn't
    /// loaded yet, the assignment replaces any earlier callback, and the callback ignores responses
    /// whose pve_id belongs to another level.
    /// </summary>
    void ShowRank (int rank_id = 2)
    {
        UIManager.ClearChildren (m_ranks_icon);
        UIManager.ClearChildren(m_ranks_friend_icon);
        if (rank_id == 2) {
            if (!PveSystem.Instance.IsNeedLoadBranchRank(m_pve_level)) {
                LoadRankInfo(rank_id);
            } else {
                PveSystem.Instance.m_action_on_rank_branch_load = (pve_id) => {
                    if (pve_id == m_pve_level) {
                        LoadRankInfo(rank_id);
                    }
                };
            }
        } else {
            if (!PveSystem.Instance.IsNeedLoadBranchFriendRank(m_pve_level)) {
                LoadRankInfo(rank_id);
            } else {
                PveSystem.Instance.m_action_on_rank_branch_friend_load = (pve_id) => {
                    if (pve_id == m_pve_level) {
                        LoadRankInfo(rank_id);
                    }
                };
            }
        }
    }

    void InitMapInfo ()
    {
        UIManager.ClearChildren (m_monster_icons);

        // Map info loads asynchronously, and the work continues in OnLoadMapInfo.
        UIManager.Instance.LoadMapInfo(m_check_point.MapInfo, OnLoadMapInfo, false);
    }

    void OnLoadMapInfo (MapInfo map_info)
    {
        m_map_info = map_info;
        UIManager.ClearChildren(m_monster_icons);

        // Collects distinct monster ids across all enemy groups in first-seen order. For example,
        // groups [3,5] and [5,7] give [3,5,7].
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

        // The loading overlay is hidden only once the map render reports completion.
        UIManager.Instance.MapPveLoader.LoadMap(m_check_point.MapInfo, m_map_touch, () => {
            m_obj_loading.SetActive(false);
        }
        );
    }

    void LoadRankInfo (int rank_id)
    {
        if (rank_id == 2) {
            // The global branch indexes the cache without a ContainsKey check. It is reached only
            // after ShowRank found the data loaded or the load callback fired for this level.
            SprotoType.GetPveBranchRank.response ranks = PveSystem.Instance.m_ranks_branch[m_pve_level];
            if (ranks.rank_player != null) {
                foreach (var rank_info in ranks.rank_player) {
                    PveBranchRank rank = UIManager.CloneChildren(m_rank_model);
                    rank.InitIcon(rank_info);
                    m_ranks_icon.Add((int)rank_info.player.uid, rank);
                }
            }
            // The "no records" object shows exactly when no rows were built for the chosen tab.
            m_obj_no_rep.SetActive(m_ranks_icon.Count == 0);
        } else {
            if(PveSystem.Instance.m_ranks_branch_friend.ContainsKey(m_pve_level)) {
                SprotoType.GetPveBranchFriendRank.response ranks = PveSystem.Instance.m_ranks_branch_friend[m_pve_level];
                if (ranks.rank_friend != null) {
                    foreach (var rank_info in ranks.rank_friend) {
                        PveBranchRank rank = UIManager.CloneChildren(m_rank_model);
                        rank.InitIcon(rank_info);
                        m_ranks_friend_icon.Add((int)rank_info.player.uid, rank);
                    }
                }
            }
            m_obj_no_rep.SetActive(m_ranks_friend_icon.Count == 0); 
        }
    }

    private void LoadWaveReward()
    {
        m_text_wave_reward.text = Zalsatra.UILocalize.Get("Pve_Endless_Wave", m_wave);
        float x_l = m_tf_slider_l.localPosition.x;
        float x_r = m_tf_slider_r.localPosition.x;
        // number becomes the largest wave key, and the slider shows m_wave as a fraction of it.
        // For example, keys 5, 10 and 20 with wave 8 give 8/20 = 0.4.
        int number = 0;
        foreach(var key in m_check_point.reward_branch.Keys) {
            if(key > number) {
                number = key;
            }
        }
        m_slider_wave_reward.value = m_wave * 1.0f / number;

        UIManager.ClearChildren(m_wave_rewards);
        foreach (int key in m_check_point.reward_branch.Keys) {
            PveBranchRewardIcon icon = UIManager.CloneChildren(m_icon_reward);
            // A marker counts as reached once m_wave is at or above its key.
            icon.Init(key, m_wave >= key, m_check_point);
            // Markers are spaced linearly between the left and right anchors. With number 20, key
            // 10 sits halfway between x_l and x_r, and key 20 sits on x_r.
            icon.transform.localPosition = new Vector3(x_l + (x_r - x_l) * key / number, icon.transform.localPosition.y, icon.transform.localPosition.z);
            m_wave_rewards.Add(key, icon);
        }
    }

    /// <summary>
    /// Only switching a toggle on does anything; switching the other toggle off is ignored.
    /// </summary>
    void OntoggleRankFriend (bool value)
    {
        if (value) {
            ShowRank(1);
        }
    }

    void OntoggleRankGlobal (bool value)
    {
        if (value) {
            ShowRank(2);
        }
    }

    void OnclickClose ()
    {
        UIManager.Close(UIPanel.PveBranch);
        if (open_main) {
            UIManager.Open(UIPanel.Main);
        }
    }
    public void OnclickReward(int wave)
    {
    }

    /// <summary>
    /// Opens the team editor with the Pve battle type, the checkpoint id and the map info that
    /// OnLoadMapInfo stored.
    /// </summary>
    void OnclickFight ()
    {
        UIManager.Open(UIPanel.EditTeam, BattleType.Pve, m_check_point.id, m_map_info);
    }
}
