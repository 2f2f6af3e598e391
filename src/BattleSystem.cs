/*
 * Starts, restarts and replays battles, and tracks which stage of the battle flow the game is in.
 * Each start path records the battle type and check point, hides the PVE map, builds a BattleInfo,
 * closes all UI and opens the BattleLoad panel with that info under "self" (and "opponent" for
 * robot PVP). BattleInfo can come from the player's live data, from a BattleConfig table entry, or
 * from a stored battle log. Other systems reach this class through the static Instance set in
 * Awake. The stage goes to Battling when a battle starts and back to UnBattle in OnResultEnd.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Collections.Generic;
using Sproto;
using SprotoType;
using UnityEngine;
///<summary>
///runtime. 运行时dll中的全局管理器
/// 
///主要管理战斗流程
/// 
///某种程度的掌管与其他部分的交互
/// 
///由于战斗的流程比较独特,一定程度上也管理与其他部分的整体流程交互,以及tutorial
///</summary>
public class BattleSystem : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it is only valid after this component has awoken; if more than one
    /// BattleSystem exists, the last one to wake replaces it.
    /// </summary>
    public static BattleSystem Instance;
	/// <summary>
	/// Battle flow: UnBattle when idle, Battling once a start method has opened the load panel,
	/// Result for the result screen; OnResultEnd returns the stage to UnBattle.
	/// </summary>
	public enum BattleStage
    {
        UnBattle,
        Battling,
        Result
    }
    public BattleStage m_stage = BattleStage.UnBattle;
    public SprotoType.pvp.BattleField m_match;

    private int m_refresh_match_time = 10;
    /// <summary>
    /// Seconds left before the next match refresh, counted against m_refresh_match_time.
    /// </summary>
    private float m_refresh_match_time_left;
    /// <summary>
    /// pve关卡
    /// </summary>
    public table.CheckPointDefine m_check_point_battle;
    
    /// <summary>
    /// Battle instance for the current fight; no method shown here assigns it.
    /// </summary>
    public Battle m_battle;
    /// <summary>
    /// Set by every start method before the load panel opens: Pve for PVE and invade battles,
    /// ReplayPve for replays, Test for direct and robot test battles, Pvp for the guide robot
    /// battle.
    /// </summary>
    public BattleType m_battle_type = BattleType.Pve;
    /// <summary>
    /// Null when the battle uses the player's own loadout; otherwise the table config from which
    /// GetDisposeBattleInfo builds the battle.
    /// </summary>
    public table.BattleConfig m_battle_config;

    // 战斗信息
    public BattleInfo BattleInfo;
    public void Awake()
    {
        BattleSystem.Instance = this;
    }
    public void Update()
    {
    }
    public void SetBattleStage(BattleStage stage)
    {
        m_stage = stage;
    }
    /// <summary>
    /// Starts an invade battle on a check point; it differs from StartBattlePve only in setting
    /// IsInvade, notifying the server through CSInvadeBattleStart and then loading the invade
    /// rewards.
    /// </summary>
    public void StartBattleInvade(table.CheckPointDefine check_point, table.BattleConfig config = null)
    {
        m_battle_type = BattleType.Pve;
        m_check_point_battle = check_point;
        // Must be stored before the next lines, because the choice between the player's loadout
        // and GetDisposeBattleInfo reads this field.
        m_battle_config = config;
        //把关卡地图替换之前的地图
        PveSystem.Instance.SetMapVisible(false);
        BattleInfo battle_info = m_battle_config == null ? GetPlayerBattleInfo() : GetDisposeBattleInfo(m_battle_config);
        battle_info.UseDefenseAI = Setting.IsAIStart;
        battle_info.PveID = check_point.id;
        battle_info.IsInvade = true;
        this.BattleInfo = battle_info;
        battle_info.MapID = check_point.MapInfo;
        // The same seed goes both into the info handed to the load panel and to the server start
        // call below, so both sides see the same random sequence.
        battle_info.RandomSeed = GameTime.GameSystemTime;
        UIManager.CloseAll();
        XTable battle_dic = new XTable();
        battle_dic["self"] = battle_info;
        UIManager.Open(UIPanel.BattleLoad, battle_dic);
        // The stage is Battling before analytics and the server request run, so handlers they
        // trigger already see the battle in progress.
        SetBattleStage(BattleStage.Battling);
        DataAnalytics.Instance.OnBattleStart(m_battle_type);
        PveSystem.Instance.CSInvadeBattleStart(check_point.id, battle_info.RandomSeed, m_battle_config);
        // Runs after the server start request has been issued.
        PveSystem.Instance.SetCurInvadeRewards();
    }
    /// <summary>
    /// Starts a normal PVE battle on a check point, using the player's loadout when config is null
    /// and the config's loadout otherwise.
    /// </summary>
    public void StartBattlePve(table.CheckPointDefine check_point, table.BattleConfig config = null)
    {
        m_battle_type = BattleType.Pve;
        m_check_point_battle = check_point;
        m_battle_config = config;
        //把关卡地图替换之前的地图
        PveSystem.Instance.SetMapVisible(false);
        BattleInfo battle_info = m_battle_config == null ? GetPlayerBattleInfo() : GetDisposeBattleInfo(m_battle_config);
        battle_info.UseDefenseAI = Setting.IsAIStart;
        battle_info.PveID = check_point.id;
        this.BattleInfo = battle_info;
        battle_info.MapID = check_point.MapInfo;
        battle_info.RandomSeed = GameTime.GameSystemTime;
        UIManager.CloseAll();
        XTable battle_dic = new XTable();
        battle_dic["self"] = battle_info;
        UIManager.Open(UIPanel.BattleLoad, battle_dic);
        SetBattleStage(BattleStage.Battling);
        DataAnalytics.Instance.OnBattleStart(m_battle_type);
        PveSystem.Instance.CSPveBattleStart(check_point.id, battle_info.RandomSeed, m_battle_config);
    }
    /// <summary>
    /// Resumes an unfinished PVE battle from the player's stored unfinished log instead of building
    /// a fresh loadout; no server start request is sent here.
    /// </summary>
    public void ReStartBattlePve()
    {
        m_battle_type = BattleType.Pve;
        m_check_point_battle = ResManager.Config.GetCheckPointByid(PlayerSystem.Instance.m_player.m_unfinish_pve_id);
        //把关卡地图替换之前的地图
        PveSystem.Instance.SetMapVisible(false);
        // The map id is written into the stored log before conversion, so the BattleInfo produced
        // from it carries the check point's map.
        PlayerSystem.Instance.m_player.m_unfinish_log.map_id = m_check_point_battle.MapInfo;
        BattleInfo battle_info = BattleFunc.ConvertToBattleInfo(PlayerSystem.Instance.m_player.m_unfinish_log);
        battle_info.UseDefenseAI = Setting.IsAIStart;
        battle_info.PveID = m_check_point_battle.id;
        UIManager.CloseAll();
        XTable battle_dic = new XTable();
        battle_dic["self"] = battle_info;
        UIManager.Open(UIPanel.BattleLoad, battle_dic);
        SetBattleStage(BattleStage.Battling);
    }

    /// <summary>
    /// Resumes an unfinished invade battle: the check point comes from the unfinished invade id,
    /// the units from the shared unfinished log.
    /// </summary>
    public void ReStartInvadeBattle()
    {
        m_battle_type = BattleType.Pve;
        m_check_point_battle = ResManager.Config.GetCheckPointByid(PlayerSystem.Instance.m_player.m_unfinish_invade_id);
        //把关卡地图替换之前的地图
        PveSystem.Instance.SetMapVisible(false);
        BattleInfo battle_info = BattleFunc.ConvertToBattleInfo(PlayerSystem.Instance.m_player.m_unfinish_log);
        battle_info.UseDefenseAI = Setting.IsAIStart;
        battle_info.PveID = m_check_point_battle.id;
        // Unlike the PVE restart, the map is set on the converted info, so the stored log keeps
        // its own map id.
        battle_info.MapID = m_check_point_battle.MapInfo;
        battle_info.IsInvade = true;
        UIManager.CloseAll();
        XTable battle_dic = new XTable();
        battle_dic["self"] = battle_info;
        UIManager.Open(UIPanel.BattleLoad, battle_dic);
        SetBattleStage(BattleStage.Battling);
    }

    /// <summary>
    /// Replays a battle log received from the server; both failure checks return before the map is
    /// hidden or the UI is closed, so the current screen stays as it is.
    /// </summary>
    public void ReplayBattle(SprotoType.GetBattleLog.response response)
    {
        m_battle_type = BattleType.ReplayPve;
        BattleInfo battle_info = BattleFunc.ConvertToBattleInfo(response.battle_log);
        if (battle_info == null)
        {
            UIManager.Instance.Tips.TipsRed(Zalsatra.UILocalize.Get("Battle_Not_Found_Video"));
            return;
        }
        // A log recorded under a different replay version is refused with a tip rather than
        // replayed.
        if (battle_info.Version != Setting.RepVersion)
        {
            UIManager.Instance.Tips.TipsRed(Zalsatra.UILocalize.Get("Battle_Error_Version_Video"));
            return;
        }
        //把关卡地图替换之前的地图
        PveSystem.Instance.SetMapVisible(false);
        battle_info.IsReplay = true;
        UIManager.CloseAll();
        XTable battle_dic = new XTable();
        battle_dic["self"] = battle_info;
        UIManager.Open(UIPanel.BattleLoad, battle_dic);
    }
    /// <summary>
    /// 大结算界面完成，显示结果界面时调用。
    /// </summary>
    public void OnResultEnd()
    {
        SetBattleStage(BattleStage.UnBattle);
        AccountSystem.Instance.SyncTime();
    }
    /// <summary>
    /// Builds BattleInfo from the player's live data: identity from the player model, hero from the
    /// enabled card set, one tower per card-set tower using its level-1 definition, and every prop
    /// the player holds.
    /// </summary>
    public BattleInfo GetPlayerBattleInfo()
    {
        BattleInfo info = new BattleInfo();
        PlayerModel player = PlayerSystem.Instance.m_player;
        info.Playerinfo = new BattleInfo.PlayerInfo
        {
            uid = player.m_player_id,
            name = player.m_name,
            flag = player.m_flag,
        };
        CardSetModel card_set = CardSetSystem.Instance.GetCardSetEnable();
        HeroModel hero = HeroSystem.Instance.GetHero(card_set.m_hero);
        info.hero = new BattleInfo.Hero();
        info.hero.ID = card_set.m_hero;
        info.hero.Level = hero.m_level;
        info.hero.Star = hero.m_star;
        info.hero.heroFeatures = new Dictionary<int, int>();
        // Features become a feature id to points map, so two features with the same id would make
        // Add throw.
        foreach (HeroFeatureModel heroFeature in hero.m_features.Values)
        {
            info.hero.heroFeatures.Add(heroFeature.m_feature_id, heroFeature.m_point);
        }
        info.techs = new List<BattleInfo.Tech>();
        info.towerList = new List<BattleInfo.Tower>();
        foreach (TowerModel tower in card_set.TowerModels)
        {
            BattleInfo.Tower bi_tower = new BattleInfo.Tower();
            // Each tower uses the level-1 definition of its type; no Level field is set on the
            // tower here.
            table.TowerDefine detail = ResManager.Config.GetTowerByTypeAndLevel(tower.m_tower_type, 1);
            bi_tower.Type = tower.m_tower_type;
            bi_tower.ID = detail.id;
            int tower_type = detail.TowerType;
            
            // A tower type may have a level-upgrade tech and a skill-upgrade tech; each one is
            // added to techs only when the player owns it at level above zero, and a mismatched
            // action type is only logged, not skipped.
            if (ResManager.Config._tech_towers.ContainsKey(tower_type))
            {
                table.TechDefine tech = ResManager.Config._tech_towers[tower_type];
                if (tech.TechActionType != table.TechActionType.UpgradeTowerLevel) UnityEngine.Debug.LogError("tech config is error");
                if (PlayerSystem.Instance.m_player.m_techs.ContainsKey(tech.TechType))
                {
                    TechModel pp = PlayerSystem.Instance.m_player.m_techs[tech.TechType];
                    if (pp.m_tech_level > 0)
                    {
                        info.techs.Add(new BattleInfo.Tech { ID = tech.TechType, Level = pp.m_tech_level });
                    }
                }
            }
            // Same rule as above for the skill-upgrade tech of this tower type.
            if (ResManager.Config._tech_skill.ContainsKey(tower_type))
            {
                table.TechDefine tech = ResManager.Config._tech_skill[tower_type];
                if (tech.TechActionType != table.TechActionType.UpgradeTowerSkillLevel) UnityEngine.Debug.LogError("tech config is error");
                if (PlayerSystem.Instance.m_player.m_techs.ContainsKey(tech.TechType))
                {
                    TechModel pp = PlayerSystem.Instance.m_player.m_techs[tech.TechType];
                    if (pp.m_tech_level > 0)
                    {
                        info.techs.Add(new BattleInfo.Tech { ID = tech.TechType, Level = pp.m_tech_level });
                    }
                }
            }
            info.towerList.Add(bi_tower);
        }
        
        info.PropList = new List<BattleInfo.Prop>();
        // Every prop the player holds is passed in, with its level, whatever the card set.
        foreach (PropItemInfo prop in PlayerSystem.Instance.m_player.m_prop_info.Values)
        {
            info.PropList.Add(new BattleInfo.Prop { ID = prop.PropID, Level = prop.Level });
        }
        return info;
    }

    /// <summary>
    /// Like GetPlayerBattleInfo, but the hero is the given heroID and the towers are every level-1
    /// tower definition in the config except entrance towers.
    /// </summary>
    public BattleInfo GetTestInfo(int heroID)
    {
        BattleInfo info = new BattleInfo();
        PlayerModel player = PlayerSystem.Instance.m_player;
        info.Playerinfo = new BattleInfo.PlayerInfo
        {
            uid = player.m_player_id,
            name = player.m_name,
            flag = player.m_flag,
        };
        CardSetModel card_set = CardSetSystem.Instance.GetCardSetEnable();
        HeroModel hero = HeroSystem.Instance.GetHero(heroID);
        info.hero = new BattleInfo.Hero();
        info.hero.ID = hero.m_hero_id;
        info.hero.Level = hero.m_level;
        info.hero.Star = hero.m_star;
        info.hero.heroFeatures = new Dictionary<int, int>();
        foreach (HeroFeatureModel heroFeature in hero.m_features.Values)
        {
            info.hero.heroFeatures.Add(heroFeature.m_feature_id, heroFeature.m_point);
        }
        info.techs = new List<BattleInfo.Tech>();
        info.towerList = new List<BattleInfo.Tower>();
        foreach (table.TowerDefine t in ResManager.Config.Tower)
        {
            // Only level-1 rows are kept, so each tower type appears once as long as the table has
            // one level-1 row per type.
            if (t.Level != 1)
            {
                continue;
            }
            if (t.TowerStyle == table.TowerStyle.Entrance)
            {
                continue;
            }
            BattleInfo.Tower tower = new BattleInfo.Tower();
            tower.Type = t.TowerType;
            tower.ID = t.id;

            int tower_type = t.TowerType;
            
            if (ResManager.Config._tech_towers.ContainsKey(tower_type))
            {
                table.TechDefine tech = ResManager.Config._tech_towers[tower_type];
                if (tech.TechActionType != table.TechActionType.UpgradeTowerLevel) UnityEngine.Debug.LogError("tech config is error");
                if (PlayerSystem.Instance.m_player.m_techs.ContainsKey(tech.TechType))
                {
                    TechModel pp = PlayerSystem.Instance.m_player.m_techs[tech.TechType];
                    if (pp.m_tech_level > 0)
                    {
                        info.techs.Add(new BattleInfo.Tech { ID = tech.TechType, Level = pp.m_tech_level });
                    }
                }
            }
            if (ResManager.Config._tech_skill.ContainsKey(tower_type))
            {
                table.TechDefine tech = ResManager.Config._tech_skill[tower_type];
                if (tech.TechActionType != table.TechActionType.UpgradeTowerSkillLevel) UnityEngine.Debug.LogError("tech config is error");
                if (PlayerSystem.Instance.m_player.m_techs.ContainsKey(tech.TechType))
                {
                    TechModel pp = PlayerSystem.Instance.m_player.m_techs[tech.TechType];
                    if (pp.m_tech_level > 0)
                    {
                        info.techs.Add(new BattleInfo.Tech { ID = tech.TechType, Level = pp.m_tech_level });
                    }
                }
            }
            info.towerList.Add(tower);
        }
        
        info.PropList = new List<BattleInfo.Prop>();
        foreach (PropItemInfo prop in PlayerSystem.Instance.m_player.m_prop_info.Values)
        {
            info.PropList.Add(new BattleInfo.Prop { ID = prop.PropID, Level = prop.Level });
        }
        return info;
    }

    /// <summary>
    /// Builds an opponent BattleInfo entirely from a BattleConfig: its first hero, its tower list,
    /// its techs and its props; no player identity is set here.
    /// </summary>
    public BattleInfo GetBattleInfoFromConfig(table.BattleConfig config)
    {
        BattleInfo info = new BattleInfo();
        //科技keys存表格id 科技转换成类型
        //能力
        Dictionary<int, int> techs = new Dictionary<int, int>();
        // Copy of the config's techs, read below both for tower levels and for the techs list.
        foreach (int key in config.m_techs.Keys)
        {
            techs.Add(key ,config.m_techs[key]);
        }
        info.hero = new BattleInfo.Hero();
        // First throws if the config has no heroes; only the first hero is used even when several
        // are listed.
        HeroModel hero = config.m_heroes.Values.First();
        info.hero.ID = hero.m_hero_id;
        info.hero.Level = hero.m_level;
        info.hero.Star = hero.m_star;
        info.hero.heroFeatures = new Dictionary<int, int>();
        foreach (HeroFeatureModel heroFeature in config.m_heroes[hero.m_hero_id].m_features.Values)
        {
            info.hero.heroFeatures.Add(heroFeature.m_feature_id, heroFeature.m_point);
        }
        info.towerList = new List<BattleInfo.Tower>();
        foreach (int id in config.m_towers)
        {
            BattleInfo.Tower tower = new BattleInfo.Tower();
            table.TowerDefine detail = ResManager.Config.GetTowerByTypeAndLevel(id, 1);
            tower.Type = detail.TowerType;
            tower.ID = detail.id;
            // Tower level defaults to 1 and is replaced by the techs entry whose key equals the
            // level-upgrade tech's TechType. Example: a tower whose upgrade tech has TechType 7,
            // with techs holding 7 to 3, gets Level 3; with no key 7 it stays at 1.
            int lvl = 1;
            int towerType = detail.TowerType;
            
            if (ResManager.Config._tech_towers.ContainsKey(towerType))
            {
                table.TechDefine tech = ResManager.Config._tech_towers[towerType];
                if (tech.TechActionType != table.TechActionType.UpgradeTowerLevel) UnityEngine.Debug.LogError("tech config is error");
                if (techs.ContainsKey(tech.TechType))
                {
                    lvl = techs[tech.TechType];
                }
            }
            tower.Level = lvl;
            info.towerList.Add(tower);
        }
        info.techs = new List<BattleInfo.Tech>();
        foreach(int key in techs.Keys)
        {
            // Each key is converted through _tech_types to its TechType for the techs list, so
            // every key must exist in _tech_types.
            info.techs.Add(new BattleInfo.Tech { ID = ResManager.Config._tech_types[key].TechType, Level = techs[key] });
        }

        info.PropList = new List<BattleInfo.Prop>();
        // Props come straight from the config as id to level pairs.
        foreach (KeyValuePair<int, int> kp in config.m_props)
        {
            info.PropList.Add(new BattleInfo.Prop { ID = kp.Key, Level = kp.Value });
        }
        return info;
    }

    /// <summary>
    /// Mixes two sources: hero id and tower types come from the card set's m_card_set_branch, while
    /// hero level, star, features and tech levels come from the config.
    /// </summary>
    public BattleInfo GetDisposeBattleInfo(table.BattleConfig config)
    {
        BattleInfo info = new BattleInfo();
        CardSetModel card_set = CardSetSystem.Instance.m_card_set_branch;
        //科技keys存表格id 科技转换成类型
        //能力
        Dictionary<int, int> techs = new Dictionary<int, int>();
        foreach (int key in config.m_techs.Keys)
        {
            techs.Add(key, config.m_techs[key]);
        }
        info.hero = new BattleInfo.Hero();
        info.hero.ID = card_set.m_hero;
        // The config must contain an entry for the card set's hero, since level, star and features
        // are all read from it.
        info.hero.Level = config.m_heroes[card_set.m_hero].m_level;
        info.hero.Star = config.m_heroes[card_set.m_hero].m_star;
        info.hero.heroFeatures = new Dictionary<int, int>();
        foreach (HeroFeatureModel heroFeature in config.m_heroes[card_set.m_hero].m_features.Values)
        {
            info.hero.heroFeatures.Add(heroFeature.m_feature_id, heroFeature.m_point);
        }
        info.towerList = new List<BattleInfo.Tower>();
        // Tower levels follow the same default-1 and TechType lookup as in
        // GetBattleInfoFromConfig.
        foreach (int id in card_set.m_towers)
        {
            BattleInfo.Tower tower = new BattleInfo.Tower();
            table.TowerDefine detail = ResManager.Config.GetTowerByTypeAndLevel(id, 1);
            tower.Type = detail.TowerType;
            tower.ID = detail.id;
            int lvl = 1;
            int towerType = detail.TowerType;
            
            if (ResManager.Config._tech_towers.ContainsKey(towerType))
            {
                table.TechDefine tech = ResManager.Config._tech_towers[towerType];
                if (tech.TechActionType != table.TechActionType.UpgradeTowerLevel) UnityEngine.Debug.LogError("tech config is error");
                if (techs.ContainsKey(tech.TechType))
                {
                    lvl = techs[tech.TechType];
                }
            }
            tower.Level = lvl;
            info.towerList.Add(tower);
        }
        // No PropList is built in this method.
        info.techs = new List<BattleInfo.Tech>();
        foreach (int key in techs.Keys)
        {
            info.techs.Add(new BattleInfo.Tech { ID = ResManager.Config._tech_types[key].TechType, Level = techs[key] });
        }
        return info;
    }

    /// <summary>
    /// Starts a Test battle from an already built BattleInfo, with no check point, seed or server
    /// call.
    /// </summary>
    public void StartBattle(BattleInfo battleInfo)
    {
        m_battle_type = BattleType.Test;
        //把关卡地图替换之前的地图
        PveSystem.Instance.SetMapVisible(false);
        UIManager.CloseAll();
        XTable battle_dic = new XTable();
        battle_dic["self"] = battleInfo;
        UIManager.Open(UIPanel.BattleLoad, battle_dic);
        SetBattleStage(BattleStage.Battling);
    }

    /// <summary>
    /// result
    /// </summary>
    /// <param name="body"></param>
    public void CheckBattleLogNotify(Sproto.SprotoTypeBase body)
    {
        SprotoType.CheckBattleLogNotify.request mm = (SprotoType.CheckBattleLogNotify.request)body;
        string result = string.Empty;
        switch ((ReplayCheck)mm.code)
        {
            case ReplayCheck.Pass:
                result = "正确";
                break;
            case ReplayCheck.UnPass:
                result = "作弊";
                break;
            case ReplayCheck.RunError:
                result = "验证程序出错";
                break;
            case ReplayCheck.VersionError:
                result = "版本号不一致";
                break;
            case ReplayCheck.IncompleteLog:
                result = "日志不完整";
                break;
            case ReplayCheck.Timeout:
                result = "运算超时";
                break;
        }
        string msg = string.Format("战斗结果============id:{0}   结果:{1}", mm.log_id, result);
        // Code 1 is logged with Debug.Log; any other code is logged with LogError.
        if (mm.code == 1)
        {
            UnityEngine.Debug.Log(msg);
        }
        else
        {
            UnityEngine.Debug.LogError(msg);
        }
    }
    /// <summary>
    /// Offline test PVP in which both sides are built from the player's own data on the named map;
    /// the opponent is always AI-controlled, while the player's side uses AI only when useAI is
    /// true.
    /// </summary>
    public void StartRobotPvp(string mapName, bool useAI = false)
    {
        m_battle_type = BattleType.Test;
        //把关卡地图替换之前的地图
        PveSystem.Instance.SetMapVisible(false);
        UIManager.CloseAll();
        XTable battle_dic = new XTable();
        BattleInfo self = GetPlayerBattleInfo();
        BattleInfo opponent = GetPlayerBattleInfo();
        self.UseDefenseAI = useAI;
        opponent.UseDefenseAI = true;
        self.MapID = mapName;
        opponent.MapID = mapName;
        self.Side = 0;
        opponent.Side = 1;
        self.IsPvp = opponent.IsPvp = true;
        self.IsOffline = opponent.IsOffline = true;
        // The opponent's uid is cleared to 0 to set it apart from the player, since both infos
        // were built from the same player.
        opponent.Playerinfo.uid = 0;
        battle_dic["self"] = self;
        battle_dic["opponent"] = opponent;
        UIManager.Open(UIPanel.BattleLoad, battle_dic);
    }
    /// <summary>
    /// Offline guide PVP: the player's loadout faces an AI opponent built from the current guide
    /// step's BattleConfig, on the guide's map.
    /// </summary>
    public void StartGuideRobotPvp()
    {
        m_battle_type = BattleType.Pvp;
        //把关卡地图替换之前的地图
        PveSystem.Instance.SetMapVisible(false);
        UIManager.CloseAll();
        XTable battle_dic = new XTable();
        // The guide id is read from GuideManager, so it must be set before this call or the lookup
        // finds the wrong guide.
        int id = GuideManager.Instance.pvp_guide_id;
        table.GuideDefine te = ResManager.Config.GetGuideByid(id);
        BattleInfo self = GetPlayerBattleInfo();
        BattleInfo opponent = GetBattleInfoFromConfig(te.BattleConfig);
        // The player's side keeps the default UseDefenseAI from the BattleInfo built by
        // GetPlayerBattleInfo; only the opponent is switched to AI.
        opponent.UseDefenseAI = true;
        self.MapID = te.MapID;
        opponent.MapID = te.MapID;
        self.Side = 0;
        opponent.Side = 1;
        self.IsPvp = opponent.IsPvp = true;
        self.IsOffline = opponent.IsOffline = true;
        opponent.Playerinfo.uid = 0;
        battle_dic["self"] = self;
        battle_dic["opponent"] = opponent;
        UIManager.Open(UIPanel.BattleLoad, battle_dic);
        SetBattleStage(BattleStage.Battling);
    }
    /// <summary>
    /// Asks the server to share or unshare a replay log, sending the flag as 1 or 0.
    /// </summary>
    public void ShareReplay(string logID, bool shared)
    {
        SprotoType.ShareReplay.request request = new SprotoType.ShareReplay.request();
        request.log_id = logID;
        request.shared = shared ? 1 : 0;
        NetManager.Instance.SendToServer(request, 128);
    }
}
