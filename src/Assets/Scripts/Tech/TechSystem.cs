/*
 * Tracks the player's techs, which drive both towers and tower skills (shown as weapons), and runs
 * their upgrade flow. UpgradeTech checks free workers, player level and card cost, spends the
 * cards and hands a timed job to WorkerSysten. When that job is due, WorkerSysten calls
 * OnFinishUpgradeTech, which raises the level, awards experience, reports to the server and raises
 * on_tech_change and on_tech_finish. CheckUnlockTech adds a level-1 tech once any of its pieces
 * are held. UpdateTechTips sets m_tech_upgrade when some idle tech could be upgraded now, and both
 * run after the player loads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;


/// <summary>
/// 科技系统(包括炮塔和技能研究系统)
/// </summary>
public class TechSystem : MonoBehaviour
{
    /// <summary>
    /// Raised when an upgrade starts and when it finishes. TaskSystem listens to it, and so does
    /// TowerSystem.UpdateTowers once CheckUnlockTech has run.
    /// </summary>
    public UnityEvent on_tech_change = new UnityEvent();
    /// <summary>
    /// True when at least one idle tech is below max level, covered by pieces and allowed by player
    /// level; set only through UpdateTechTips.
    /// </summary>
    public bool m_tech_upgrade = false;

    public static TechSystem Instance;

    /// <summary>
    /// Optional callback that receives the tech type after each finished upgrade; it runs after
    /// on_tech_change.
    /// </summary>
    public Action<int> on_tech_finish = null;

    public void Awake()
    {
        Instance = this;
        PlayerSystem.Instance.m_on_player_loaded.AddListener(OnPlayerLoad);
    }

    public void Update()
    {
     
    }

    void OnPlayerLoad()
    {
        CheckUnlockTech();
        UpdateTechTips();
    }

   
    public bool HasTechByType(int tech_type)
    {
        return PlayerSystem.Instance.m_player.m_techs.ContainsKey(tech_type);
    }


    public TechModel GetTechByType(int tech_type)
    {
        if (!HasTechByType(tech_type))
        {
            return null;
        }
        return PlayerSystem.Instance.m_player.m_techs[tech_type];
    }

    /// <summary>
    /// Checks, without spending anything, the conditions UpgradeTech uses apart from workers: below
    /// max level, player level at least GetPlayerLevel(cur_level), and enough cards through
    /// EnoughItem. With tips set, the first failing check shows a red tip.
    /// </summary>
    public bool ReadyUpgradeTech(int tech_type,bool tips = false)
    {
        table.TechDefine tDefine = ResManager.Config._tech_types[tech_type];
        // A tech not yet held is treated as level 1, so its cost and age lookups use level 1.
        int cur_level = 1;
        if(HasTechByType(tech_type))
        {
            cur_level = PlayerSystem.Instance.m_player.m_techs[tech_type].m_tech_level;
        }
        if (tDefine.IsMaxLevel(cur_level))
        {
            // 已经到达最高级
            if (tips)
                UIManager.Instance.Tips.TipsRed(Zalsatra.UILocalize.Get("TH_UI_Level_Max"));

            return false;
        }
        int age_need = tDefine.GetPlayerLevel(cur_level);
        if (PlayerSystem.Instance.m_player.m_level < age_need)
        {
            // 时代不够，不能升级
            if (tips)
                UIManager.Instance.Tips.TipsRed(Zalsatra.UILocalize.Get("Pve_Need_Age", age_need));
            return false;
        }
        int count = tDefine.GetCost(cur_level);
        if(!ItemSystem.Instance.EnoughItem(ResManager.Config.GetItemByTechType(tech_type).id,count))
        {
            // 卡牌不够
            if(tips)
                UIManager.Instance.Tips.TipsRed(Zalsatra.UILocalize.Get("Tech_Not_Enough_Card"));
            return false;
        }
        return true;

    }

    /// <summary>
    /// 尝试升级科技
    /// </summary>
    /// <param name="tech_type">科技的类型</param>
    /// <returns></returns>
    public bool UpgradeTech(int tech_type)
    {
        // Checks run in the order workers, player level, cards. Cards are consumed by UseItem only
        // at the last step, so failing the first two spends nothing. Success does not raise the
        // level: WorkerSysten starts a timed job, and the level changes later in
        // OnFinishUpgradeTech.
        table.TechDefine tDefine = ResManager.Config._tech_types[tech_type];
        int cur_level = 1;
        if (HasTechByType(tech_type))
        {
            cur_level = PlayerSystem.Instance.m_player.m_techs[tech_type].m_tech_level;
        }
        
        // 工人是否足够
        if(!WorkerSysten.Instance.HasFreeWorkers(tDefine.GetCostWorker(cur_level)))
        {
            UIManager.Instance.Tips.TipsRed(Zalsatra.UILocalize.Get("Tech_Not_Enough_Worker"));
            // Besides the red tip, the worker list panel is opened.
            UIManager.Open(UIPanel.WorkerList);
            return false;
        }
        int age_need = tDefine.GetPlayerLevel(cur_level);
        if (PlayerSystem.Instance.m_player.m_level < age_need)
        {
            // 时代不够，不能升级
            UIManager.Instance.Tips.TipsRed(Zalsatra.UILocalize.Get("Pve_Need_Age",age_need));
            return false;
        }
        int count = tDefine.GetCost(cur_level);
        if(!ItemSystem.Instance.UseItem(ResManager.Config.GetItemByTechType(tech_type).id, count))
        {
            // 卡牌不够
            UIManager.Instance.Tips.TipsRed(Zalsatra.UILocalize.Get("Tech_Not_Enough_Card"));
            return false;
        }
        // Duration and worker count come from the current level's config. StartWorkByTech also
        // sends the start to the server.
        WorkerSysten.Instance.StartWorkByTech(tech_type, tDefine.GetCostTime(cur_level), tDefine.GetCostWorker(cur_level));
        on_tech_change.Invoke();
        UpdateTechTips();
        return true;
    }

    /// <summary>
    /// An unheld tech is added at level 1 and awards the experience for level 1. A held tech goes
    /// up one level, queues the tower or weapon level-up panel and awards experience for its
    /// previous level. Example: level 3 becomes 4 and awards GetPlayerExp(3).
    /// </summary>
    public void OnFinishUpgradeTech(int tech_type)
    {
        if(!PlayerSystem.Instance.m_player.m_techs.ContainsKey(tech_type))
        {
            AddPlayerExp(tech_type, 1);
            PlayerSystem.Instance.m_player.m_techs.Add(tech_type, new TechModel(tech_type, 1));
        }else
        {
            PlayerSystem.Instance.m_player.m_techs[tech_type].m_tech_level += 1;
            if(ResManager.Config._tech_types[tech_type].TechActionType == table.TechActionType.UpgradeTowerLevel)
            {
                UIManager.Instance.AddTipsPanel(UIPanel.ShowTowerUp, tech_type, PlayerSystem.Instance.m_player.m_techs[tech_type].m_tech_level);
            }else
            {
                UIManager.Instance.AddTipsPanel(UIPanel.ShowWeaponUp, tech_type, PlayerSystem.Instance.m_player.m_techs[tech_type].m_tech_level);
            }
            AddPlayerExp(tech_type, PlayerSystem.Instance.m_player.m_techs[tech_type].m_tech_level-1);
        }
        // The server is told first, then listeners run, then the hint flag is rechecked against
        // the new level.
        CSUpgradeTechFinish(tech_type);
        on_tech_change.Invoke();
        if(on_tech_finish != null)
        {
            on_tech_finish(tech_type);
        }
        
        UpdateTechTips();
    }

    private void AddPlayerExp(int tech_type, int level)
    {
        table.TechDefine tDefine = ResManager.Config._tech_types[tech_type];
        PlayerSystem.Instance.AddExp(tDefine.GetPlayerExp(level));
    }

    /// <summary>
    /// Returns a new list holding every tech the player has, in dictionary order.
    /// </summary>
    public List<TechModel> GetBuffTech()
    {
        List<TechModel> buff_list = new List<TechModel>();
        foreach(var tech in PlayerSystem.Instance.m_player.m_techs.Values)
        {
            table.TechDefine tDefine = ResManager.Config._tech_types[tech.m_tech_type];
            buff_list.Add(tech);
        }
        return buff_list;
    }

    /// <summary>
    /// Clears the flag, then lets each per-type check set it. The per-type overload never clears
    /// it, so a full refresh must go through here.
    /// </summary>
    public void UpdateTechTips()
    {
        m_tech_upgrade = false;
        foreach (int tech_type in ResManager.Config._tech_types.Keys)
        {
            UpdateTechTips(tech_type);
        }
    }


    /// <summary>
    /// Techs with a running job are skipped. Otherwise new_level is the current level, or 1 if
    /// unheld. The flag is set when new_level is below max, pieces cover GetCost(new_level) and the
    /// player's level reaches GetPlayerLevel(new_level). Example: level 2 costing 10, with 12
    /// pieces and enough player level, sets it.
    /// </summary>
    public void UpdateTechTips(int tech_type)
    {
        table.TechDefine tDefine = ResManager.Config._tech_types[tech_type];
        int pieces_count = ItemSystem.Instance.GetPiecesByTechType(tech_type);
        WorkingModel worker_info = WorkerSysten.Instance.GetWorkingTech(tech_type);
        
        if (worker_info ==  null)
        {
            // 没有正在研究的科技
            TechModel old_tech = GetTechByType(tech_type);
            int new_level = old_tech == null ? 1 : old_tech.m_tech_level;
            int cost = tDefine.GetCost(new_level);
            // 没有达到等级上限
            if (!tDefine.IsMaxLevel(new_level))
            {
                // 拥有的碎片的个数足够用于研究下一个等级
                if (pieces_count >= cost)
                {
                    // 玩家已经已到等级为研究下一级所需的等级
                    int age_level = tDefine.GetPlayerLevel(new_level);
                    if (PlayerSystem.Instance.m_player.m_level >= age_level)
                    {
                        
                        m_tech_upgrade = true;
                    }

                }
            }
        }
    }


    /// <summary>
    /// Unlocks techs for every configured type, then rebuilds the tower list. It also subscribes
    /// UpdateTowers to on_tech_change, so later tech changes keep the towers current.
    /// </summary>
    public void CheckUnlockTech()
    {
        foreach (int tech_type in ResManager.Config._tech_types.Keys)
        {
            CheckUnlockTech(tech_type);
        }
        TowerSystem.Instance.UpdateTowers();
        on_tech_change.AddListener(TowerSystem.Instance.UpdateTowers);
    }
    /// <summary>
    /// 检查游戏中是否已经获取到了可以解锁的科技，如果获取到了进行解锁
    /// </summary>
    /// <returns>
    public bool CheckUnlockTech(int tech_type)
    {
        // Unlocks only when at least one piece is held and no tech of this type exists yet,
        // starting it at level 1. An unlock rebuilds the towers and queues a new-tower or
        // new-weapon panel, depending on the action type.
        bool unlocked = false;
        table.TechDefine tDefine = ResManager.Config._tech_types[tech_type];
        int pieces_count = ItemSystem.Instance.GetPiecesByTechType(tDefine.TechType);
        if (pieces_count > 0 && !PlayerSystem.Instance.m_player.m_techs.ContainsKey(tDefine.TechType))
        {
            PlayerSystem.Instance.m_player.m_techs.Add(tDefine.TechType, new TechModel(tDefine.TechType, 1));
            // 解锁
            unlocked = true;
        }
        if (unlocked)
        {
            TowerSystem.Instance.UpdateTowers();
            if (tDefine.TechActionType == table.TechActionType.UpgradeTowerLevel)
            {
                UIManager.Instance.AddTipsPanel(UIPanel.ShowNewTower, new object[]{tech_type});
            }
            else
            {
                UIManager.Instance.AddTipsPanel(UIPanel.ShowNewWeapon, new object[] { tech_type });
            }
        }
        return unlocked;
    }


    /// <summary>
    /// Tells the server an upgrade began at start_ts, the GameTime value stamped on the worker job.
    /// </summary>
    public void CSUpgradeTech(int tech_type,int start_ts)
    {
        SprotoType.UpgradeTech.request request = new SprotoType.UpgradeTech.request();
        request.tech_type = tech_type;
        request.start_ts = start_ts;
        NetManager.Instance.SendToServer(request, (int)Proto.UpgradeTech);
    }

    /// <summary>
    /// 升级年代
    /// </summary>
    /// <param name="age_level"></param>
    /// <param name="start_ts"></param>
    private void CSUpgradeAge(int age_level,int start_ts)
    {
        SprotoType.UpgradeAge.request request = new SprotoType.UpgradeAge.request();
        request.age_level = age_level;
        request.start_ts = start_ts;
        NetManager.Instance.SendToServer(request, (int)Proto.UpgradeAge);
    }

    /// <summary>
    /// 是否确认升级了年代
    /// </summary>
    /// <param name="age_level"></param>
    private void CSUpgradeAgeConfirm(int age_level)
    {
        SprotoType.UpgradeAgeConfirm.request request = new SprotoType.UpgradeAgeConfirm.request();
        request.age_level = age_level;
        NetManager.Instance.SendToServer(request, (int)Proto.UpgradeAgeConfirm);
    }

    /// <summary>
    /// 确认科技升级完成
    /// </summary>
    /// <param name="tech_type"></param>
    private void CSUpgradeTechFinish(int tech_type)
    {
        // Sent from OnFinishUpgradeTech after the local level has already changed.
        SprotoType.UpgradeTechFinish.request request = new SprotoType.UpgradeTechFinish.request();
        request.tech_type = tech_type;
        NetManager.Instance.SendToServer(request, (int)Proto.UpgradeTechFinish);
    }

    /// <summary>
    /// 立即完成科技升级的倒计时阶段
    /// </summary>
    /// <param name="tech_type"></param>
    public void CSUpgradeTechNow(int tech_type)
    {
        // Sent by WorkerSysten.FinishNowTech after the crystal cost is paid and the job's duration
        // is set to 0.
        SprotoType.UpgradeTechNow.request request = new SprotoType.UpgradeTechNow.request();
        request.tech_type = tech_type;
        NetManager.Instance.SendToServer(request, (int)Proto.UpgradeTechNow);
    }

    /// <summary>
    /// 立即完成年代升级
    /// </summary>
    /// <param name="age_level"></param>
    private void CSUpgradeAgeNow(int age_level)
    {
        SprotoType.UpgradeAgeNow.request request = new SprotoType.UpgradeAgeNow.request();
        request.age_level = age_level;
        NetManager.Instance.SendToServer(request, (int)Proto.UpgradeAgeNow);
    }
}
