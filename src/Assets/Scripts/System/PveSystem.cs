/*
 * Tracks the player's PVE check-point progress, the PVE world-map icons, rank caches and invade
 * events, and sends the matching battle messages to the server. Progress lives in the player's own
 * check-point dictionary: battle-end updates write stars and scores into it, build reward
 * dictionaries from the config tables, recompute the furthest cleared level and raise
 * on_pve_changed. The map is a scene loaded additively; Update polls each frame until a "PveMap"
 * object appears, then builds every icon once, subscribes the map to progress events and replays
 * any invade notice that arrived earlier. Rank replies fill per-level caches and fire one-shot
 * callbacks. Invade state is kept in public fields that the battle and UI code read.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using System.Collections.Generic;
using SprotoType;
using Sproto;
using System;
using Fix64Math = FixMath.NET.Fix64;

/// <summary>
/// Singleton component: Awake stores itself in Instance, so a second instance in a scene would
/// replace the first as the one other systems reach.
/// </summary>
public class PveSystem : MonoBehaviour
{
    public static  PveSystem Instance;
    /// <summary>
    /// Raised with the check-point level only when a main-line battle raises that level's star
    /// count; LoadIcon subscribes OnPveChanged, so map icons react only after the map has been
    /// built.
    /// </summary>
    public UnityAction<int> on_pve_changed;
    // 排行榜数据
    public System.Action<int> m_action_on_rank_load;
    /// <summary>
    /// Keyed by pve level; SCGetPveRank keeps the first response for a level and ignores later
    /// ones.
    /// </summary>
    public Dictionary<int, GetPveRank.response> m_ranks = new Dictionary<int, GetPveRank.response>();
    // 支线排行榜数据
    public System.Action<int> m_action_on_rank_branch_load;
    /// <summary>
    /// Keyed by pve level; each new response replaces the stored one.
    /// </summary>
    public Dictionary<int, GetPveBranchRank.response> m_ranks_branch = new Dictionary<int, GetPveBranchRank.response>();

    // 支线好友排行榜数据
    public System.Action<int> m_action_on_rank_branch_friend_load;
    /// <summary>
    /// Keyed by pve level; each new response replaces the stored one.
    /// </summary>
    public Dictionary<int, GetPveBranchFriendRank.response> m_ranks_branch_friend = new Dictionary<int, GetPveBranchFriendRank.response>();

    // 当前通关到的最大关卡
    public CheckPointModel m_last_check_point = null;
    /// <summary>
    /// Branch check points keyed by big level; UpdateMaxLevel keeps the first one it meets for each
    /// big level.
    /// </summary>
    public Dictionary<int, CheckPointModel> m_rank_level = new Dictionary<int, CheckPointModel>();
    // 可获得的关卡保存关卡数据
    public Dictionary<int, CheckPointModel> m_check_points
    {
        // No separate storage: returns the player's dictionary, so every add or star change made
        // here writes straight into player data.
        get
        {
            return PlayerSystem.Instance.m_player.m_check_points;
        }
    }

    /// <summary>
    /// Keyed by check-point id; filled once in LoadIcon, and most map methods index it directly, so
    /// a missing id throws.
    /// </summary>
    private Dictionary<int, CheckPointIcon> m_icons = new Dictionary<int, CheckPointIcon>();
    /// <summary>
    /// Keyed 1 to 5, one per mainland object under the map.
    /// </summary>
    private Dictionary<int, BigLevelIcon> m_big_icons = new Dictionary<int, BigLevelIcon>();
    private Dictionary<int, Transform> m_view_centers = new Dictionary<int, Transform>();
    /// <summary>
    /// Friend avatar objects keyed by the friend's player id.
    /// </summary>
    private Dictionary<int, GameObject> m_friend_icons = new Dictionary<int, GameObject>();
    /// <summary>
    /// Friend avatar objects grouped by the level whose icon they sit on.
    /// </summary>
    private Dictionary<int, List<GameObject>> m_level_icons = new Dictionary<int, List<GameObject>>();
    /// <summary>
    /// Stays null until Update finds the "PveMap" object; several methods treat null as "map not
    /// built yet".
    /// </summary>
    private GameObject m_map_root;
    public PveMapTouch m_map_touch;

    // 相机模糊
    private UnityStandardAssets.ImageEffects.Blur m_camera_blur;

    private UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration m_camera_anjiao;

    public void Awake()
    {
        Instance = this;

        // PlayerSystem.Instance must already exist when this Awake runs, or the listener cannot be
        // registered.
        PlayerSystem.Instance.m_on_player_loaded.AddListener(OnPlayerLoad);
    }

    private void OnPlayerLoad()
    {
        Instance.UpdateMaxLevel();
    }

    public void Update()
    {
        // GameObject.Find runs every frame while the root is null; once found, the root is
        // non-null and LoadIcon is not called again.
        if(m_map_root == null)
        {
            m_map_root = GameObject.Find("PveMap");
            if(m_map_root != null)
            {
                LoadIcon();
            }
        }
    }

    /// <summary>
    /// Scans every saved check point. Example: entries at big 1 small 3 and big 2 small 1, both
    /// with stars, leave m_last_check_point at big 2 small 1, because big level is compared first.
    /// </summary>
    public void UpdateMaxLevel()
    {
        foreach(CheckPointModel cp in m_check_points.Values)
        {
            // The config table is keyed by level and then by difficulty; a level with a
            // difficulty-0 row is treated as a branch level, matching the branch prefab choice in
            // LoadIcon. A saved level absent from the config throws here.
            if(ResManager.Config._check_point_levels[cp.m_level].ContainsKey(0))
            {
                if(!m_rank_level.ContainsKey(cp.m_big_level))
                {
                    m_rank_level.Add(cp.m_big_level, cp);
                }
            }
            else
            {
                // Zero-star entries, such as the one UpdatePveData creates after a lost battle,
                // never become the last cleared check point.
                if(cp.m_star > 0)
                {
                    if(m_last_check_point == null)
                    {
                        m_last_check_point = cp;
                    }
                    else
                    {
                        if(cp.m_big_level > m_last_check_point.m_big_level)
                        {
                            m_last_check_point = cp;
                        }
                        else if(cp.m_big_level == m_last_check_point.m_big_level && cp.m_small_level > m_last_check_point.m_small_level)
                        {
                            m_last_check_point = cp;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// InitedMap turns true once the scene load is requested; m_loaded_map turns true only at the
    /// end of LoadIcon.
    /// </summary>
    bool InitedMap = false;
    public bool m_loaded_map = false;
    /// <summary>
    /// The first request to show loads the scene and returns; until Update finds the map root,
    /// later calls find it null and do nothing.
    /// </summary>
    public void SetMapVisible(bool visible)
    {
        if(visible && ! InitedMap)
        {
            LoadMap();
            return;
        }
        if(m_map_root == null)
        {
            return;
        }
        m_map_root.SetActive(visible);
    }

    // 打开地图
    public void LoadMap()
    {
        // Additive mode keeps the current scene loaded alongside the map.
        SceneManager.LoadScene("pve_map", LoadSceneMode.Additive);
        InitedMap = true;
    }
    /// <summary>
    /// Stars encode difficulty: difficulty 1 passes the battle's own star count with its score,
    /// difficulty 2 always records 4 stars and any other difficulty 5, both with score 0. A loss
    /// (battle_star 0 or less) still reports the end to the server but returns null rewards.
    /// </summary>
    public Dictionary<int, ItemModel> UpdatePveProgress(table.CheckPointDefine check_point, int battle_star, int score, string result)
    {
        Dictionary<int, ItemModel> rewards = null;
        if(battle_star > 0)
        {
            if(check_point.Difficult == 1)
            {
                rewards = UpdatePveData(check_point.id, check_point.Level, battle_star, score, result);
            }
            else if(check_point.Difficult == 2)
            {
                rewards = UpdatePveData(check_point.id, check_point.Level, 4, 0, result);
            }
            else
            {
                rewards = UpdatePveData(check_point.id, check_point.Level, 5, 0, result);
            }
        }
        else
        {
            UpdatePveData(check_point.id, check_point.Level, battle_star, score, result);
        }
        // Best score is kept only for difficulty 1; the entry is present here because
        // UpdatePveData adds a missing one before returning.
        if(check_point.Difficult == 1 && score > m_check_points[check_point.Level].m_score)
        {
            m_check_points[check_point.Level].m_score = score;
        }
        return rewards;
    }



    /// <summary>
    /// Sends PveBattleEnd first, whatever the result, then makes sure a local entry exists before
    /// reading its previous star count.
    /// </summary>
    private Dictionary<int, ItemModel> UpdatePveData(int id, int level, int star, int score, string result)
    {
        CSPveBattleEnd(id, star, score, result);
        int lastStar = 0;
        if(!m_check_points.ContainsKey(level))
        {
            CheckPointModel cp = new CheckPointModel(level, 0, 0);
            m_check_points.Add(level, cp);
        }
        Dictionary<int, ItemModel> rewards = new Dictionary<int, ItemModel>();
        lastStar = m_check_points[level].m_star;
        // A loss returns null after the request and the new entry, so a first-time loss leaves a
        // 0-star record.
        if(star == 0)
        {
            return null;
        }
        // 重复获得
        table.CheckPointDefine cpDef = ResManager.Config._check_point_levels[level][star < 3 ? 1 : (star - 2)];
        rewards = ItemSystem.AdditionItems(rewards, cpDef.reward_repeate);
        if(star > lastStar)
        {
            // 发奖励
            if(star > lastStar)
            {
                m_check_points[level].m_star = star;
            }
            // Grants the one-time reward for each newly reached star. Example: lastStar 1 and star
            // 4 give reward_2 and reward_3 from row 1 and reward_4 from row 2, on top of the
            // repeat reward from row 2; reaching star 1 also adds WinExp as a HeroExp item.
            for(int i = lastStar+1; i <= star; i++)
            {
                if(i == 1)
                {
                    table.CheckPointDefine cpDefLevel = ResManager.Config._check_point_levels[level][1];
                    rewards = ItemSystem.AdditionItems(rewards, cpDefLevel.reward_1_items);
                    if(cpDefLevel.WinExp > 0)
                    {
                        Dictionary<int, ItemModel> winExps = new Dictionary<int, ItemModel>();
                        winExps.Add((int)DropItemType.HeroExp, new ItemModel((int)DropItemType.HeroExp, cpDefLevel.WinExp));
                        rewards = ItemSystem.AdditionItems(rewards, winExps);
                    }
                }
                else if(i == 2)
                {
                    table.CheckPointDefine cpDefLevel = ResManager.Config._check_point_levels[level][1];
                    rewards = ItemSystem.AdditionItems(rewards, cpDefLevel.reward_2_items);
                }
                else if(i == 3)
                {
                    table.CheckPointDefine cpDefLevel = ResManager.Config._check_point_levels[level][1];
                    rewards = ItemSystem.AdditionItems(rewards, cpDefLevel.reward_3_items);
                }
                else if(i == 4)
                {
                    table.CheckPointDefine cpDefLevel = ResManager.Config._check_point_levels[level][2];
                    rewards = ItemSystem.AdditionItems(rewards, cpDefLevel.reward_4_items);
                }
                else if(i == 5)
                {
                    table.CheckPointDefine cpDefLevel = ResManager.Config._check_point_levels[level][3];
                    rewards = ItemSystem.AdditionItems(rewards, cpDefLevel.reward_5_items);
                }
            }

            // Runs only when stars improved, so the furthest level and the map event follow real
            // progress.
            UpdateMaxLevel();
            if(on_pve_changed != null)
            {
                on_pve_changed(level);
            }
         
        }
        // Runs after every win, so a pending guide action can fire even when stars did not
        // improve.
        CheckGuide();
        return rewards;
    }

    /// <summary>
    /// Branch levels store the best wave count in m_star. Each newly reached wave grants its
    /// reward_branch entry if one exists; example: stored 2 and wave 5 check waves 3, 4 and 5.
    /// Unlike the main line, no event or max-level update follows.
    /// </summary>
    public Dictionary<int, ItemModel> UpdatePveBranchProgress(table.CheckPointDefine check_point, int wave, int score, string result)
    {
        CSPveBranchBattleEnd(check_point.id, wave, score, result);
        Dictionary<int, ItemModel> rewards = new Dictionary<int, ItemModel>();
        CheckPointModel cp = null;
        if(!m_check_points.ContainsKey(check_point.Level))
        {
            cp = new CheckPointModel(check_point.Level, 0, 0);
            m_check_points.Add(check_point.Level, cp);
        }
        else
        {
            cp = m_check_points[check_point.Level];
        }
        if(wave > cp.m_star)
        {
            // 发奖励
            for(int i=cp.m_star+1; i <=wave; i++)
            {
                if(check_point.reward_branch.ContainsKey(i))
                {
                    rewards = ItemSystem.AdditionItems(rewards, check_point.reward_branch[i]);
                }
            }
            cp.m_star = wave;
        }
        if(score > cp.m_score)
        {
            cp.m_score = score;
        }
        return rewards;
    }

    // 断线重连后继续未完成的战斗
    public void ReconectBattle()
    {
        // An unfinished invade is offered first; the return means at most one resume dialog opens.
        if(PlayerSystem.Instance.m_player.m_unfinish_invade_id > 0)
        {
            XTable arg = new XTable();
            arg["type"] = 1;
            arg["info"] = "Pve_Continue_Fight";
            arg["ok"] = new System.Action(() =>
            {
                BattleSystem.Instance.ReStartInvadeBattle();
            });
            // Declining tells the server the invade ended with continueInvade set, so
            // SCInvadeBattleEnd skips the result panel, then records the abandoned battle in the
            // statistics.
            arg["cancel"] = new System.Action(() =>
            {
                CSInvadeBattleEnd(PlayerSystem.Instance.m_player.m_unfinish_invade_id, false, string.Empty, true);
                BattleInfo info = BattleFunc.ConvertToBattleInfo(PlayerSystem.Instance.m_player.m_unfinish_log);
                StatBattleEnd stat = new StatBattleEnd();
                stat.end_type = 4;
                stat.log_id = string.Empty;
                stat.uid = PlayerSystem.Instance.m_player.m_player_id;
                stat.map_id = info.MapID;
                stat.time = 0;
                stat.score = 0;
                stat.star = 0;
                stat.gold = 0;
                stat.wave = 0;
                stat.end_ts = 0;
                stat.hero_id = 0;
                stat.hero_level = 0;
                stat.battle_type = 3;
                stat.invade_id = PlayerSystem.Instance.m_player.m_unfinish_invade_id;
                stat.invade_boss = Instance.m_boss_id;
                StatSystem.Instance.StatBattleEnd(stat);
            });
            UIManager.Open(UIPanel.WinTwoButton, arg);
            return;
        }
        // A PVE battle is offered for resuming only when the saved log's version equals the
        // current replay version.
        if(PlayerSystem.Instance.m_player.m_unfinish_pve_id > 5 && PlayerSystem.Instance.m_player.m_unfinish_log.version == Setting.RepVersion)
        {
            XTable arg = new XTable();
            arg["type"] = 1;
            arg["info"] = "Pve_Continue_Fight";
            arg["ok"] = new System.Action(() =>
            {
                BattleSystem.Instance.ReStartBattlePve();
            });
            arg["cancel"] = new System.Action(() =>
            {
                table.CheckPointDefine cp = ResManager.Config.GetCheckPointByid(PlayerSystem.Instance.m_player.m_unfinish_pve_id, null);
                // Calls CSPveBattleEnd directly rather than UpdatePveData, so local stars and
                // scores stay untouched.
                CSPveBattleEnd(cp.id, 0, 0, string.Empty);
                StatBattleEnd stat = new StatBattleEnd();
                stat.end_type = 4;
                stat.log_id = string.Empty;
                stat.uid = PlayerSystem.Instance.m_player.m_player_id;
                stat.map_id = cp.MapInfo;
                stat.time = 0;
                stat.score = 0;
                stat.star = 0;
                stat.gold = 0;
                stat.wave = 0;
                stat.end_ts = 0;
                stat.hero_id = 0;
                stat.hero_level = 0;
                // Battle type comes from difficulty: 4 for difficulty 0, 1 for every other
                // difficulty.
                stat.battle_type = cp.Difficult == 0 ? 4 : 1;
                stat.invade_id = 0;
                stat.invade_boss = 0;
                StatSystem.Instance.StatBattleEnd(stat);
            });
            UIManager.Open(UIPanel.WinTwoButton, arg);
        }
    }

    // 等待通关引导
    private int m_wait_level = 0;
    private int m_wait_difficult = 0;
    private System.Action m_wait_action = null;

    /// <summary>
    /// Only one pending action is kept; a new call replaces the previous one. The immediate
    /// CheckGuide runs the action at once if the level is already passed.
    /// </summary>
    public void WaitPassPve(int pve_level, int difficult, System.Action action)
    {
        m_wait_level = pve_level;
        m_wait_difficult = difficult;
        m_wait_action = action;
        CheckGuide();
    }

    /// <summary>
    /// True when the level has a saved entry with at least the given star count.
    /// </summary>
    public bool IsPassPve(int pve_level, int star)
    {
        if(m_check_points.ContainsKey(pve_level) && m_check_points[pve_level].m_star >= star)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Difficulty 2 needs 4 stars, any other value needs 1. The action is cleared after it runs, so
    /// it fires once; nothing happens while the level has no saved entry.
    /// </summary>
    private void CheckGuide()
    {
        if(m_wait_action != null && m_check_points.ContainsKey(m_wait_level))
        {
            int needStar = 1;
            if(m_wait_difficult == 2)
            {
                needStar = 4;
            }
            if(m_check_points[m_wait_level].m_star >= needStar)
            {
                m_wait_action();
                m_wait_action = null;
            }
        }
    }

    /// <summary>
    /// Returns true when blur was just switched on, or on every request to switch it off; returns
    /// false when the camera has no blur component or blur is already on.
    /// </summary>
    public bool SetCameraBlur(bool blur)
    {
        if(m_camera_blur == null)
        {
            return false;
        }
        if(blur)
        {
            if(!m_camera_blur.enabled)
            {
                m_camera_blur.enabled = blur;
                return true;
            }
            return false;
        }
        m_camera_blur.enabled = blur;
        return true;
    }

    /// <summary>
    /// Target is the next level after the last cleared check point, or the fixed level 101 when
    /// none has been cleared; level / 100 is used elsewhere as its big level.
    /// </summary>
    public int GetTartgetLevel()
    {
        int level = 0;
        if(Instance.m_last_check_point != null)
        {
            level = Instance.m_last_check_point.Define.next_level;
        }
        else
        {
            level = 101;
        }
        return level;
    }

    // 获得部分Icon对象
    private void LoadIcon()
    {
        // Loads the three icon prefabs; each level gets one of them according to its difficulty
        // and boss flag.
        GameObject pointNormal = Resources.Load<GameObject>("PveMap/normal");
        GameObject pointBoss = Resources.Load<GameObject>("PveMap/boss");
        GameObject pointBranch = Resources.Load<GameObject>("PveMap/branch");

        // The tip and invade objects are created once per map build and moved around later rather
        // than recreated.
        m_tips_model = GameObject.Instantiate(Resources.Load<GameObject>("PveMap/Iconfx"));
        m_tips_big_model = GameObject.Instantiate(Resources.Load<GameObject>("PveMap/progresstips"));
        m_tips_big_model.transform.SetParent(m_map_root.transform);
        m_tips_big_model.transform.localPosition = Vector3.zero;
        m_icon_invade = GameObject.Instantiate(Resources.Load<GameObject>("PveMap/invade"));
        m_icon_invade.transform.SetParent(m_map_root.transform);
        m_icon_invade.SetActive(false);

        //进度动态
        on_pve_changed += OnPveChanged;

        Transform pveTransform = m_map_root.transform.FindChild("Level1");
        for(int i=1; i <= 5; ++i)
        {
            // Adds a BigLevelIcon to each of the five mainland objects; their keys 1 to 5 are
            // compared against level / 100 in CheckBigLand.
            Transform m = m_map_root.transform.FindChild("world/world/am/Rotate/mainland" + i);
            BigLevelIcon icon = m.gameObject.AddComponent<BigLevelIcon>();
            m_big_icons.Add(i, icon);
        }
        for(int i=1; i <= 5; ++i)
        {
            Transform viewCenter = pveTransform.transform.FindChild("ViewCenter" + i);
            m_view_centers.Add(i, viewCenter);
        }
        // One icon per config level whose base define has a nonzero big level; levels with big
        // level 0 get no icon.
        foreach(int id in ResManager.Config._check_point_levels.Keys)
        {
            table.CheckPointDefine cp = ResManager.Config.GetBaseCheckPointDefine(id);
            if(cp.big_level == 0)
            {
                continue;
            }
            GameObject iconModel = null;
            if (cp.Difficult == 0)
            {
                iconModel = GameObject.Instantiate(pointBranch);
            }
            else if(cp.is_boss_level)
            {
                iconModel = GameObject.Instantiate(pointBoss);
            }
            else
            {
                iconModel = GameObject.Instantiate(pointNormal);
            }
            // The anchor transform is named after the level id; the CheckPointIcon goes on the
            // anchor, with the prefab instance as its child.
            Transform t = pveTransform.transform.FindChild(id + "");
            iconModel.transform.SetParent(t);
            iconModel.transform.position = t.position;
            iconModel.transform.localEulerAngles = new UnityEngine.Vector3(0f, 0f, 0f);
            iconModel.name = "checkpoint";

            Transform road = m_map_root.transform.FindChild("world/world/am/Rotate/road_to_" + id);
            CheckPointIcon checkPointIcon = t.gameObject.AddComponent<CheckPointIcon>();
            checkPointIcon.LoadIcon(id, cp.Difficult == 0, road);
            // Hides the anchor, which is the CheckPointIcon's own object, until ShowSmallMap
            // activates it.
            iconModel.transform.parent.gameObject.SetActive(false);
            m_icons.Add(id, checkPointIcon);
        }
        m_map_touch = m_map_root.AddComponent<PveMapTouch>();
        // Both image effects are read from the camera held by the touch component just added.
        m_camera_blur = m_map_touch.m_camera.GetComponent<UnityStandardAssets.ImageEffects.Blur>();
        m_camera_anjiao = m_map_touch.m_camera.GetComponent<UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration>();
        m_loaded_map = true;
        CheckBigLand();

        // Hands LoadFriendIcons to FriendSystem, so friend avatars are placed once friend data is
        // available.
        FriendSystem.Instance.OnFriendLoaded(LoadFriendIcons);
        // Replays an invade notice that arrived while the map root was still null.
        if (invadeInfo != null)
        {
            Invade(invadeInfo);
        }
    }

    /// <summary>
    /// Precedence: a chosen invade target inside this big level, then the chosen target, then the
    /// big level's view centre. Example: target 203 and big_level 2 return icon 203's position.
    /// </summary>
    public Vector3 GetIconByEnterTargetPosition(int big_level)
    {
        if (this.m_target_invade_level > 0 && this.m_target_invade_level / 100 == big_level)
        {
            return this.m_icons[this.m_target_invade_level].transform.position;
        }
        if(m_target_level / 100 == big_level)
        {
            return m_icons[m_target_level].transform.position;
        }
        return m_view_centers[big_level].position;
    }

    /// <summary>
    /// Returns the first branch level listed for the big level, or 0 when the big level is unknown
    /// or has none.
    /// </summary>
    public int GetBranchPveLevelByBigLevel(int big_level)
    {
        if(ResManager.Config._check_point_big_level.ContainsKey(big_level))
        {
            foreach(int small_level in ResManager.Config._check_point_big_level[big_level].Values)
            {
                if(ResManager.Config._check_point_levels[small_level].ContainsKey(0))
                {
                    return small_level;
                }
            }
        }
        return 0;
    }

    // 获得Pve关卡ICON
    public CheckPointIcon GetIconByPveLevel(int pve_level)
    {
        return m_icons[pve_level];
    }
    // 显示大地图，隐藏关卡图标
    public void ShowBigMap(int big_level)
    {
        // Big level 0 hides every icon; any other value hides only that big level's icons. Either
        // way the progress tip is shown.
        if(big_level == 0)
        {
            Debug.Log("HiddenIcons All " + big_level);
            foreach(CheckPointIcon icon in m_icons.Values)
            {
                icon.gameObject.SetActive(false);
            }
        }
        else
        {
            foreach(int id in ResManager.Config._check_point_big_level[big_level].Values)
            {
                if(m_icons.ContainsKey(id))
                {
                    m_icons[id].gameObject.SetActive(false);
                }
            }
        }

        m_tips_big_model.SetActive(true);
    }

    /// <summary>
    /// Shows and animates the icons of one big level and hides the progress tip; an unknown big
    /// level returns without changing anything.
    /// </summary>
    public void ShowSmallMap(int big_level)
    {
        if(!ResManager.Config._check_point_big_level.ContainsKey(big_level))
        {
            return;
        }
        foreach(int id in ResManager.Config._check_point_big_level[big_level].Values)
        {
            if(m_icons.ContainsKey(id))
            {
                m_icons[id].gameObject.SetActive(true);
                m_icons[id].PlayAnima();
            }
        }

        m_tips_big_model.SetActive(false);
    }


    /// <summary>
    /// Plays the star animation on the changed icon and refreshes the next level's icon. When the
    /// next level is not the immediate successor (a gap of more than one, or the same level), level
    /// + 1 is refreshed too if it has an icon; example: 105 with next 201 also refreshes 106.
    /// </summary>
    void OnPveChanged(int pve_level)
    {
        if(!m_icons.ContainsKey(pve_level))
        {
            return;
        }
        StartCoroutine(m_icons[pve_level].PlayGetStar());
        table.CheckPointDefine cp = ResManager.Config.GetBaseCheckPointDefine(pve_level);
        m_icons[cp.next_level].UpdateIcon();
        if(cp.next_level - pve_level > 1 || pve_level == cp.next_level)
        {
            if(m_icons.ContainsKey(pve_level+1))
                m_icons[pve_level + 1].UpdateIcon();
        }
        CheckBigLand();
    }

    /// <summary>
    /// Blackens every mainland past the target's big level. Example: target 203 blackens lands 3, 4
    /// and 5 and clears lands 1 and 2.
    /// </summary>
    void CheckBigLand()
    {
        foreach(int i in m_big_icons.Keys)
        {
            BigLevelIcon icon = m_big_icons[i];
            int tid = GetTartgetLevel();
            if(i > (tid / 100))
            {
                icon.ToBlack(true);
            }
            else
            {
                icon.ToBlack(false);
            }
        }
    }

    public void BinkBigIcon(int big_level)
    {
        m_big_icons[big_level].Blink();
    }
    // 当前所选目标
    private int m_target_level = 0;
    private int m_target_invade_level = 0;
    private GameObject m_tips_model = null;
    public GameObject m_tips_big_model;
    private GameObject m_icon_invade = null;
    // 设置目标
    public void SetTips(CheckPointIcon icon)
    {
        m_tips_model.transform.SetParent(icon.transform);
        m_tips_model.transform.position = icon.transform.position;
        m_tips_model.transform.localEulerAngles = new UnityEngine.Vector3(0f, 0f, 0f);
        m_tips_big_model.transform.position = icon.transform.position;
        m_target_level = icon.m_level;
    }

    /// <summary>
    /// Moves the tips back to the map root; the recorded target level stays, so entry positions
    /// still use it.
    /// </summary>
    public void ResetTips()
    {
        m_tips_model.transform.SetParent(m_map_root.transform);
        m_tips_model.transform.localPosition = Vector3.zero;
        m_tips_model.transform.localEulerAngles = new UnityEngine.Vector3(0f, 0f, 0f);
        m_tips_big_model.transform.localPosition = Vector3.zero;
    }

    public void SetInvadeTips(CheckPointIcon icon)
    {
        this.m_target_invade_level = icon.m_level;
    }

    /* 协议相关 */
    // 入侵战斗开始
    public void CSInvadeBattleStart(int pve_id, int seed, table.BattleConfig config)
    {
        InvadeBattleStart.request req = new InvadeBattleStart.request();
        req.pve_level = pve_id;
        req.random_seed = seed;
        req.towers = new List<long>();
        table.CheckPointDefine cp = ResManager.Config.GetCheckPointByid(pve_id, null);
        req.version = Setting.RepVersion;
        // With no config, uses the enabled card set, the player's hero and the player's techs;
        // with a config, uses the branch card set and the config's heroes and techs. Each tower is
        // sent as the id of its level-1 entry.
        if(config == null)
        {
            CardSetModel card_set = CardSetSystem.Instance.GetCardSetEnable();
            foreach(int id in card_set.m_towers)
            {
                rep.Tower tower = new rep.Tower();
                req.towers.Add(ResManager.Config._tower_type_level[id][1].id);
            }
            // 取得英雄信息
            req.hero = HeroSystem.Instance.GetHero(card_set.m_hero).GetRepHero();
            // 取得科技信息
            req.techs = new List<rep.Tech>();
            foreach(TechModel tech in PlayerSystem.Instance.m_player.m_techs.Values)
            {
                rep.Tech reptech = new rep.Tech();
                reptech.type = tech.m_tech_type;
                reptech.level = tech.m_tech_level;
                req.techs.Add(reptech);
            }
        }
        else
        {
            CardSetModel card_set = CardSetSystem.Instance.m_card_set_branch;
            foreach(int id in card_set.m_towers)
            {
                rep.Tower tower = new rep.Tower();
                req.towers.Add(ResManager.Config._tower_type_level[id][1].id);
            }
            // 取得英雄信息
            req.hero = config.m_heroes[card_set.m_hero].GetRepHero();
            // 取得科技信息
            req.techs = new List<rep.Tech>();
            foreach(int id in config.m_techs.Keys)
            {
                rep.Tech reptech = new rep.Tech();
                reptech.type = id;
                reptech.level = config.m_techs[id];
                req.techs.Add(reptech);
            }
        }
        
        NetManager.Instance.SendToServer(req, (int)SProtoEventIndex.CGInvadeBattleStart);
    }
    // 主关卡战斗开始
    public void CSPveBattleStart(int pve_id, int seed, table.BattleConfig config)
    {
        PveBattleStart.request req = new PveBattleStart.request();
        req.pve_id = pve_id;
        req.random_seed = seed;
        req.towers = new List<long>();
        table.CheckPointDefine cp = ResManager.Config.GetCheckPointByid(pve_id, null);
        req.version = Setting.RepVersion;
        // Same request building as the invade start, sent as the main-line start message.
        if(config == null)
        {
            CardSetModel card_set = CardSetSystem.Instance.GetCardSetEnable();
            foreach(int id in card_set.m_towers)
            {
                rep.Tower tower = new rep.Tower();
                req.towers.Add(ResManager.Config._tower_type_level[id][1].id);
            }
            // 取得英雄信息
            req.hero = HeroSystem.Instance.GetHero(card_set.m_hero).GetRepHero();
            // 取得科技信息
            req.techs = new List<rep.Tech>();
            foreach(TechModel tech in PlayerSystem.Instance.m_player.m_techs.Values)
            {
                rep.Tech reptech = new rep.Tech();
                reptech.type = tech.m_tech_type;
                reptech.level = tech.m_tech_level;
                req.techs.Add(reptech);
            }
        }
        else
        {
            CardSetModel card_set = CardSetSystem.Instance.m_card_set_branch;
            foreach(int id in card_set.m_towers)
            {
                rep.Tower tower = new rep.Tower();
                req.towers.Add(ResManager.Config._tower_type_level[id][1].id);
            }
            // 取得英雄信息
            req.hero = config.m_heroes[card_set.m_hero].GetRepHero();
            // 取得科技信息
            req.techs = new List<rep.Tech>();
            foreach(int id in config.m_techs.Keys)
            {
                rep.Tech reptech = new rep.Tech();
                reptech.type = id;
                reptech.level = config.m_techs[id];
                req.techs.Add(reptech);
            }
        }
        
        NetManager.Instance.SendToServer(req, (int)SProtoEventIndex.CGPveBattleStart);
    }
    // 发送关卡重玩
    public void CSPveBattleRestart(int pve_id, int seed)
    {
        // Restart sends only the level id and the new random seed.
        PveBattleRestart.request req = new PveBattleRestart.request();
        req.pve_id = pve_id;
        req.random_seed = seed;
        NetManager.Instance.SendToServer(req, (int)SProtoEventIndex.CGPveBattleRestart);
    }
    // 入侵关卡重玩
    public void CSInvadeBattleRestart(int pve_id, int seed)
    {
        InvadeBattleRestart.request req = new InvadeBattleRestart.request();
        req.map_level_id = pve_id;
        req.random_seed = seed;
        NetManager.Instance.SendToServer(req, (int)SProtoEventIndex.CGInvadeBattleRestart);
    }
    // 发送操作记录
    public void CSPveBattleUpdate(int frame_id, Dictionary<long, rep.Input> inputs)
    {
        PveBattleUpdate.request req = new PveBattleUpdate.request();
        // The level id comes from the battle in progress, so this is only usable while
        // BattleSystem holds a check-point battle.
        req.pve_id = BattleSystem.Instance.m_check_point_battle.id;
        req.frame_id = frame_id;
        req.inputs = inputs;
        NetManager.Instance.SendToServer(req, (int)SProtoEventIndex.CGPveBattleUpdate);
    }
    // 发送操作记录
    public void CSInvadeBattleUpdate(int frame_id, Dictionary<long, rep.Input> inputs)
    {
        InvadeBattleUpdate.request req = new InvadeBattleUpdate.request();
        req.pve_level = BattleSystem.Instance.m_check_point_battle.id;
        req.frame_id = frame_id;
        req.inputs = inputs;
        NetManager.Instance.SendToServer(req, (int)SProtoEventIndex.CGInvadeBattleUpdate);
    }
    // 主关卡战斗结束
    public void CSPveBattleEnd(int pve_id, int star, int score, string result)
    {
        PveBattleEnd.request req = new PveBattleEnd.request();
        req.pve_id = pve_id;
        req.star = star;
        req.score = score;
        req.result = result;
        // An empty detail score object is always attached.
        req.detail_score = new rep.DetailScore();
        NetManager.Instance.SendToServer(req, (int)SProtoEventIndex.CGPveBattleEnd);
    }
    // 支线关卡战斗结束
    private  void CSPveBranchBattleEnd(int pve_id, int wave, int score, string result)
    {
        PveBranchBattleEnd.request req = new PveBranchBattleEnd.request();
        req.pve_id = pve_id;
        req.wave = wave;
        req.score = score;
        req.result = result;
        req.detail_score = new rep.DetailScore();
        NetManager.Instance.SendToServer(req, (int)SProtoEventIndex.CGPveBranchBattleEnd);
    }
    // 战斗开始回复
    public void SCPveBattleStart(SprotoTypeBase body)
    {
        var response = (PveBattleStart.response)body;
        // Stores the server log id on the current battle; ignored when no battle info exists.
        if (response != null && BattleSystem.Instance.BattleInfo != null)
        {
            BattleSystem.Instance.BattleInfo.LogID = response.log_id;
        }
    }

    public void CSGetPveRank(int pve_level)
    {
        GetPveRank.request req = new GetPveRank.request();
        req.pve_level = pve_level;
        NetManager.Instance.SendToServer(req, (int)SProtoEventIndex.CGGetPveRank);
    }

    /// <summary>
    /// Callbacks are one-shot: whoever wants the result sets m_action_on_rank_load before the
    /// reply, and it is cleared after being called once.
    /// </summary>
    public void SCGetPveRank(SprotoTypeBase body)
    {
        GetPveRank.response resp = (GetPveRank.response)body;
        int level = (int)resp.pve_level;
        if(! m_ranks.ContainsKey(level))
        {
            m_ranks.Add(level, resp);
        }
        if(m_action_on_rank_load != null)
        {
            m_action_on_rank_load(level);
            m_action_on_rank_load = null;
        }
    }
    public void CSGetPveBranchRank(int pve_level)
    {
        GetPveBranchRank.request req = new GetPveBranchRank.request();
        req.pve_level = pve_level;
        NetManager.Instance.SendToServer(req, (int)SProtoEventIndex.CGGetPveBranchRank);
    }

    public void SCGetPveBranchRank(SprotoTypeBase body)
    {
        GetPveBranchRank.response resp = (GetPveBranchRank.response)body;
        int level = (int)resp.pve_level;
        if(! m_ranks_branch.ContainsKey(level))
        {
            m_ranks_branch.Add(level, resp);
        }
        else
        {
            m_ranks_branch[level] = resp;
        }
        if(m_action_on_rank_branch_load != null)
        {
            m_action_on_rank_branch_load(level);
            m_action_on_rank_branch_load = null;
        }
    }

    /// <summary>
    /// Only the absence of a cached entry decides; a cached entry is never reported as stale.
    /// </summary>
    public bool IsNeedLoadBranchRank(int pve_level)
    {
        if(! Instance.m_ranks_branch.ContainsKey(pve_level))
        {
            return true;
        }
        return false;
    }

    public void CSGetPveBranchFriendRank(int pve_level)
    {
        GetPveBranchFriendRank.request req = new GetPveBranchFriendRank.request();
        req.pve_level = pve_level;
        req.account_type = (int)AccountSystem.Instance.m_account_type;
        // Nothing is sent until friend data is loaded, so a waiting callback is not called in that
        // case.
        if(FriendSystem.Instance.m_loaded)
        {
            req.account_ids = FriendSystem.Instance.GetFriendAccountIds();
            NetManager.Instance.SendToServer(req, (int)SProtoEventIndex.CGGetPveBranchFriendRank);
        }
    }

    public void SCGetPveBranchFriendRank(SprotoTypeBase body)
    {
        GetPveBranchFriendRank.response resp = (GetPveBranchFriendRank.response)body;
        int level = (int)resp.pve_level;
        if(! m_ranks_branch_friend.ContainsKey(level))
        {
            m_ranks_branch_friend.Add(level, resp);
        }
        else
        {
            m_ranks_branch_friend[level] = resp;
        }
        if(m_action_on_rank_branch_friend_load != null)
        {
            m_action_on_rank_branch_friend_load(level);
            m_action_on_rank_branch_friend_load = null;
        }
    }
    public bool IsNeedLoadBranchFriendRank(int pve_level)
    {
        // Friend ranks are needed only for a bound account with no cached entry for the level.
        if(AccountSystem.Instance.IsBind && !Instance.m_ranks_branch_friend.ContainsKey(pve_level))
        {
            return true;
        }
        return false;
    }

	/// <summary>
	/// Set by CSInvadeBattleEnd and consumed by the next SCInvadeBattleEnd.
	/// </summary>
	private bool continueGame = false;

	// 战斗结束请求
	public void CSInvadeBattleEnd(int pve_id, bool isWin, string result, bool continueInvade = false)
	{
		// Set before sending so the reply handler sees the value for this request.
		continueGame = continueInvade;
		InvadeBattleEnd.request req = new InvadeBattleEnd.request();
		req.map_level_id = pve_id;
		req.is_win = isWin ? 1 : 0;
		req.result = result;
		req.detail_score = new rep.DetailScore();
		NetManager.Instance.SendToServer(req, (int)SProtoEventIndex.CGInvadeBattleEnd);

        // Wins always count toward invades, then toward boss or explore tasks according to whether
        // a boss id is set.
        if (isWin)
        {
            TaskSystem.Instance.AddPoint(TaskType.CountInvade);
            TaskSystem.Instance.AddPoint(m_boss_id > 0 ? TaskType.CountInvadeBoss : TaskType.CountInvadeExplore);
        }
	}

	/// <summary>
	/// Invade state filled by Invade and read by the battle, UI and limit methods.
	/// </summary>
	public int m_invade_pve_id = 0;
	public int m_invade_id = 0;
	public int m_boss_id = 0;
	public int m_invade_count = 0;
	public List<int> m_limits = null;
	public int m_path_idx = 0;
	public List<ItemModel> m_invade_reward = null;
	public int m_invade_heroexp = 0;
	public MapInfo m_invade_map = null;

    /// <summary>
    /// Holds an invade notice received before the map root was found; LoadIcon passes it back to
    /// Invade.
    /// </summary>
    private player.InvadeBattleInfo invadeInfo;

	/// <summary>
	/// Defers the notice until the map exists, clears the icon of any previous invade, then records
	/// the new one. Zero level or invade ids return early, leaving the other invade fields at their
	/// earlier values.
	/// </summary>
	public void Invade(player.InvadeBattleInfo invadeInfo)
	{
        if (m_map_root == null)
        {
            this.invadeInfo = invadeInfo;
            return;
        }
		if(m_invade_pve_id != 0)
		{
			SetInvadeIcon(m_invade_pve_id, false);
		}

		m_invade_pve_id = (int)invadeInfo.map_level_id;
		m_invade_id = (int)invadeInfo.invade_id;

		if(invadeInfo.map_level_id == 0 || invadeInfo.invade_id == 0)
		{
			return;
		}

		m_boss_id = (int)invadeInfo.boss_id;
		m_invade_count = (int)invadeInfo.cur_count;
		if(invadeInfo.HasLimit_id)
		{
            m_limits = invadeInfo.limit_id.ConvertAll(x => (int)x);
		}
		else
		{
			m_limits = new List<int>();
		}
		m_path_idx = (int)invadeInfo.path_idx;
		m_invade_reward = Common.ConvertToItemModels(invadeInfo.reward.Values);
		table.InvadeDefine invadeDef = ResManager.Config.GetInvadeByID(m_invade_id);
		m_invade_heroexp = invadeDef.WinExp;
		SetInvadeIcon(m_invade_pve_id, true);

		table.CheckPointDefine cp = ResManager.Config.GetCheckPointByid(m_invade_pve_id);
		// Loads the check point's map and then the invade map; only when both have loaded is
		// BattleFunc.Invade applied and m_invade_map set, which InvadeRemoveLimit depends on.
		UIManager.Instance.LoadInvadeMapInfo(cp.MapInfo, (MapInfo mapInfo)=>
			{
				UIManager.Instance.LoadInvadeMapInfo(invadeDef.Map, (MapInfo invadeMapInfo)=>
				{
					BattleFunc.Invade(mapInfo, invadeMapInfo, m_invade_count, m_limits, m_boss_id, m_path_idx);
					this.m_invade_map = mapInfo;
				});
			});

        this.invadeInfo = null;
	}

	/// <summary>
	/// Finds the level from m_invade_pve_id, marks or clears the main UI's invade level (0 clears),
	/// and attaches or detaches the shared invade icon.
	/// </summary>
	void SetInvadeIcon(int pveID, bool invaded)
	{
		table.CheckPointDefine cp = ResManager.Config.GetCheckPointByid(m_invade_pve_id);
		CheckPointIcon ci = m_icons[cp.Level];
		if (invaded)
		{
			UIManager.GetUI<MainController>(UIPanel.Main).SetInvade(cp.Level);
		}
		else
		{
			UIManager.GetUI<MainController>(UIPanel.Main).SetInvade(0);
		}
		ci.SetInvade(m_icon_invade, invaded);
	}

	// 战斗开始回复
	public void SCInvadeBattleStart(SprotoTypeBase body)
	{
		var response = (InvadeBattleStart.response)body;
		if (response != null && BattleSystem.Instance.BattleInfo != null)
		{
			BattleSystem.Instance.BattleInfo.LogID = response.log_id;
		}
	}

	// 战斗结束回复
	public void SCInvadeBattleEnd(SprotoTypeBase body)
	{
		// Skips the result panel once for an end sent with continueInvade, as in the resume-cancel
		// path.
		if (continueGame)
		{
			continueGame = false;
			return;
		}
		InvadeBattleEnd.response response = (InvadeBattleEnd.response)body;
		XTable arg = new XTable();
		arg["type"] = 3;
		arg["battle"] = BattleSystem.Instance.m_battle;
		// The chest list is passed only when the reply has at least one chest item.
		if (response.boss_chest_item != null&&response.boss_chest_item.Count>0)
		{
			arg["chest"] = Common.ConverToChestList(response.boss_chest_item);
		}
		UIManager.Open(UIPanel.BattleEnd, arg);
	}

	// 入侵通知
	public void SCInvadeBattleNotify(SprotoTypeBase body)
	{
		InvadeBattleNotify.request request = (InvadeBattleNotify.request)body;
		Invade(request.invade_info);
	}

	// 取入侵战斗奖励
	public void SetCurInvadeRewards()
	{
		// Keeps the reward and exp of the invade current at the time of the call, so a later
		// Invade that reassigns the source fields does not change them.
		m_cur_invade_heroexp = m_invade_heroexp;
		m_cur_invade_reward = m_invade_reward;
	}

	public List<ItemModel> m_cur_invade_reward = null;
	public int m_cur_invade_heroexp = 0;

	public bool IsInvade(int level)
	{
		// No invade is active while either id is 0.
		if(m_invade_pve_id == 0 || m_invade_id == 0)
			return false;
		return ResManager.Config.GetCheckPointByid(m_invade_pve_id).Level == level;
	}

	public int InvadeRemoveLimitCost()
	{
		// Cost grows with the limits already removed. Example: count 3, 1 limit left and ratio 10
		// give (3 - 1) * 10 = 20; m_limits must have been set by Invade.
		return (m_invade_count - m_limits.Count) * ResManager.Config.GetCommon().InvadeRemoveLimitCostRatio;
	}

	/// <summary>
	/// Sends the request, then removes the limit locally at once without waiting for a reply.
	/// </summary>
	public void InvadeRemoveLimit(int limitId)
	{
        var req = new InvadeRemoveLimit.request
        {
            limit_id = limitId,
		};

        NetManager.Instance.SendToServer(req, (int)SProtoEventIndex.CGInvadeRemoveLimit);

		m_limits.Remove(limitId);
		// 更新地图限制信息
        this.m_invade_map.MapLimitInfos.LimitDataDic[EnumLimitType.ConfigTableLimit].
            LimitPara.Remove((Fix64Math)limitId);
	}

    /// <summary>
    /// Places friend avatars on the icon of each friend's highest level (0 counts as 101). A level
    /// accepts an avatar while it holds 3 or fewer, so up to four appear per level; the level must
    /// have an icon.
    /// </summary>
    void LoadFriendIcons()
    {
        GameObject friendObject = Resources.Load<GameObject>("PveMapMC/Prefabs/FriendIconSmall");
        foreach(FriendModel friend in FriendSystem.Instance.m_friends.Values)
        {
            int level = friend.m_cp_max_level == 0 ? 101 : friend.m_cp_max_level;
            if(!m_level_icons.ContainsKey(level))
            {
                m_level_icons.Add(level, new List<GameObject>());
            }
            if(m_level_icons[level].Count <= 3)
            {
                GameObject obj = GameObject.Instantiate(friendObject);
                obj.transform.Find("Friendface").gameObject.SetActive(false);
                obj.transform.parent = m_icons[level].transform;
                obj.transform.localScale = Vector3.one;
                int count = m_level_icons[level].Count;
                // Offsets fan the avatars out by index. Example: index 0 sits at (0, -0.05, 0.01),
                // index 2 at (-0.2, 0.05, -0.01).
                Vector3 pos = new Vector3(count * -0.1f, (count-1) * 0.05f, (count-1) * -0.01f);
                obj.transform.localPosition = pos;
                m_friend_icons.Add(friend.m_player_id, obj);
                m_level_icons[level].Add(obj);
                // The face stays hidden until the texture arrives; the callback finds the avatar
                // again by player id.
                friend.OnTextureLoad((Texture2D texture)=>{
                    AddFace(texture, m_friend_icons[friend.m_player_id]);
                });
            }

        }
    }

    public void AddFace(Texture2D texture, GameObject obj)
    {
        // Reading material gives this renderer its own material instance, so the face texture does
        // not reach other avatars; sharedMaterial then refers to that same instance, so the shader
        // change stays local too.
        obj.transform.Find("Friendface").GetComponent<MeshRenderer>().material.mainTexture = texture;
        obj.transform.Find("Friendface").GetComponent<MeshRenderer>().sharedMaterial.shader = Shader.Find("Unlit/Texture");
        obj.transform.Find("Friendface").gameObject.SetActive(true);
    }

}
