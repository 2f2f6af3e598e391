/*
 * Holds the client's copy of one player's state, built from a server player message by Init and
 * then read by the game's systems. Init copies the basic block (profile, items, cleared check
 * points, heroes, card set, techs, work queues, props) and then the personal block (achievements,
 * tasks, purchases, monthly card, gifts, guide). Along the way it also pushes values into other
 * singletons: sign state, pokedex status, the PvP chest dictionary and invade battles. Init fills
 * its collections with Add, so it expects a fresh instance with empty collections. TaskGroupModel
 * and TaskModel track task progress, and WorkingModel derives remaining work time from GameTime.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SprotoType;

public class PlayerModel
{
    public int m_player_id;
    public string m_name;
    public int m_country;
    public int m_flag;
    public int m_lang;
    public int m_level;
    public int m_exp;

    /// <summary>
    /// Taken from the personal block's remaining treasure box resets, and it stays 0 when the
    /// message has no personal block.
    /// </summary>
    public int m_refresh_count;
    public int m_heart_ts;
    public int m_medal;
    /// <summary>
    /// Derived from m_medal through BattleFunc.GetGrade during Init; nothing here recomputes it
    /// when m_medal changes later.
    /// </summary>
    public int m_grade;
    public int m_ads_limit;
    
    public CardSetModel m_card_set;

    public int m_unfinish_pve_id;
    public battle.BattleLog m_unfinish_log;
    public int m_rename_count;
    public int m_medal_max;
    public int m_unfinish_invade_id;
    public int m_invade_reset_time;

    // 首充
    public int m_first_recharge_id;
    /// <summary>
    /// Any positive first recharge id counts as paid, so 0 means no first recharge.
    /// </summary>
    public bool payedFirstRecharge
    {
        get {
            return m_first_recharge_id > 0;
        }
    }

    private int m_monthly_card_state;
    // 购买月卡
    public int monthly_card_state
    {
        get {
            return m_monthly_card_state;
        }
        set {
            m_monthly_card_state = value;
            PlayerSystem.Instance.on_monthly_card_change.Invoke();
        }
    }
    public int m_monthly_card_left_day;
    public int m_monthly_card_get_ts;
    // 是否购买了月卡
    public bool purched_monthly_card
    {
        get
        {
            return monthly_card_state != 0;
        }
    }

    //引导
    public player.GuideProgress m_guide_progress;
    //玩家头像
    public Sprite m_sprite_icon;
    public string m_InviteCode;  
    public bool m_BindStatus;





    /// <summary>
    /// Keyed by chest idx; Init hands this same dictionary instance to PvpSystem, so both sides see
    /// the same entries.
    /// </summary>
    public Dictionary<int, player.PvpChestGroove> m_treasurebox_index = new Dictionary<int, player.PvpChestGroove>();
    public Dictionary<int, SprotoType.rep.BindFriendInfo> m_InviteInfos = new Dictionary<int, rep.BindFriendInfo>();
    public Dictionary<int, int> m_pokedex_index = new Dictionary<int, int>();   
    public List<rep.BindFriendRewardInfo> m_InviteRewardInfos = new List<rep.BindFriendRewardInfo>();






    //主线
    public Dictionary<int, CheckPointModel> m_check_points = new Dictionary<int, CheckPointModel>();   

    //英雄
    public Dictionary<int, HeroModel> m_heroes = new Dictionary<int, HeroModel>();

    //科技
    public Dictionary<int, TechModel> m_techs = new Dictionary<int, TechModel>();
    /// <summary>
    /// One entry per running job; m_worker_list holds plain worker ids separately.
    /// </summary>
    public List<WorkingModel> m_wokers = new List<WorkingModel>();
    public List<int> m_worker_list = new List<int>();
    
    //成就
    public Dictionary<AchType, player.Ach> m_achs = new Dictionary<AchType, player.Ach>();

    //任务
    public Dictionary<int, TaskGroupModel> m_task_groups = new Dictionary<int, TaskGroupModel>();

    //关卡
    public Dictionary<int, ItemModel> m_items = new Dictionary<int, ItemModel>();
    //战队成长
    public Dictionary<int, PropItemInfo> m_prop_info = new Dictionary<int, PropItemInfo>();

    /// <summary>
    /// Init never fills m_tower; its dictionary starts empty.
    /// </summary>
    public class Tower
    {
        public Dictionary<int, TowerModel> m_towers = new Dictionary<int, TowerModel>();
    }

    public class PurchasedRecord
    {
        public int GoodsID;
        public int PurchaseCount;
    }

    /// <summary>
    /// Maps goods id to purchase count, filled from the personal block's purchase records.
    /// </summary>
    public Dictionary<int, int> m_purchaseRecords = new Dictionary<int, int>();

    /// <summary>
    /// Pruned by FilterIntroduceGift, which drops bought or expired entries.
    /// </summary>
    public List<IntroduceGift> IntroduceGiftList = new List<IntroduceGift>();
    public class IntroduceGift {
        public table.ShopDefine packDef;
        public int create_ts         ;
        public bool buyed            ;
    }
    public Tower m_tower = new Tower();

    /// <summary>
    /// The basic and personal blocks are handled independently; a message without basic skips
    /// profile, items, heroes and the rest, but still loads achievements and tasks.
    /// </summary>
    public void Init(player.Player player)
    {
        if (player.HasBasic)
        {
            m_player_id = (int)player.uid;
            m_name = player.basic.name;
            m_country = (int)player.basic.country;
            m_flag = (int)player.basic.flag;
            m_lang = (int)player.basic.lang;
            m_level = (int)player.basic.level;
            m_exp = (int)player.basic.exp;
            if (player.HasPersonal)
            {
                m_refresh_count = (int)player.personal.reset_treasurebox_remain;
                m_ads_limit = (int)player.personal.ads_video_count;
            }
            SignSystem.Instance.CurrentSignId = (int)player.basic.sign_count;
            // A sign_symbol of 0 maps to false and any other value to true, while bind_status
            // below is true only when it is exactly 1.
            SignSystem.Instance.SignSymbol = ((int)player.basic.sign_symbol) == 0 ? false : true;
            //邀请码
            m_InviteCode = player.basic.invite_code;
            m_BindStatus = (int)player.basic.bind_status == 1? true:false;
            //邀请奖励数据       
            if (player.HasPersonal && player.personal.HasInvite_reward_info) {
                for (int i=0;i<player.personal.invite_reward_info.Count;i++)
                {
                    m_InviteRewardInfos.Add(player.personal.invite_reward_info[i]);
                }   
            }

            //战斗匣子信息
            if (player.HasPersonal)
            foreach (var chest in player.personal.pvp_chest_groove)
            {
                m_treasurebox_index.Add((int)chest.idx, chest);
            }


            //初始化图鉴
            PlayerSystem.Instance.InitAllPokedex();
            //读取玩家图鉴信息
            foreach (var pair in player.basic.pokedex)
            {
                if (PlayerSystem.Instance.PokedexDic.ContainsKey((int)pair.Value.id))
                    PlayerSystem.Instance.PokedexDic[(int)pair.Value.id] = (int)pair.Value.status;
                else
                    BattleLog.Log("服务器数据含有配置表中没有的ID" + (int)pair.Value.id);
            }

            PvpSystem.Instance.TreasureBoxDic = m_treasurebox_index;
            m_heart_ts = (int)player.basic.heart_ts;
            //关卡
            foreach (var item in player.basic.items.Values)
            {
                ItemModel model = new ItemModel();
                model.m_id = (int)item.id;
                model.m_count = (int)item.count;
                m_items.Add(model.m_id, model);
            }
            // Only check points with at least one star are stored, so a key in m_check_points
            // means the level has been cleared.
            foreach (var checkpoint in player.basic.check_points.Values)
            {
                if (checkpoint.star > 0)
                {
                    CheckPointModel model = new CheckPointModel((int)checkpoint.level, (int)checkpoint.star, (int)checkpoint.score);
                    m_check_points.Add(model.m_level, model);
                }
            }
            m_medal = (int)player.basic.medal;
            m_grade = BattleFunc.GetGrade(m_medal).Level;
            m_medal_max = (int)player.basic.medal_max;
            //英雄
            foreach (var basic in player.basic.heroes.Values)
            {
                HeroModel model = new HeroModel((int)basic.hero_id, (int)basic.level, (int)basic.exp, (int)basic.star);
                if (basic.HasFeatures)
                {
                    model.InitFeatures(basic.features);
                }
                model.UpdateSkillInfo();
                m_heroes.Add(model.m_hero_id, model);
            }

            // The card set is rebuilt from scratch; its tower list stays empty when the message
            // has no towers.
            CardSetModel card_set = new CardSetModel();
            card_set.m_number = (int)player.basic.card_sets.number;
            card_set.m_hero = (int)player.basic.card_sets.hero;
            if (player.basic.card_sets.HasTowers)
            {
                foreach (int index in player.basic.card_sets.towers)
                {
                    card_set.m_towers.Add(index);
                }
            }
            m_card_set = card_set;

            //科技
            foreach (var basic in player.basic.techs.Values)
            {
                TechModel model = new TechModel();
                model.m_tech_type = (int)basic.tech_type;
                model.m_tech_level = (int)basic.tech_level;
                m_techs.Add(model.m_tech_type, model);
            }
            if (player.basic.HasWorkings)
            {
                foreach (var start in player.basic.workings)
                {
                    WorkingModel model = new WorkingModel();
                    model.m_start_time = (int)start.start_time;
                    model.m_upgrade_time = (int)start.upgrade_time;
                    // One field holds either kind: tech_type when positive, otherwise prop_type.
                    // For example, tech_type 0 and prop_type 5 give 5, and IsTech tells the two
                    // kinds apart later.
                    model.m_tech_prop_type = start.tech_type > 0 ? (int)start.tech_type : (int)start.prop_type;
                    foreach (int worker in start.worker_ids)
                    {
                        model.m_workers.Add(worker);
                    }
                    m_wokers.Add(model);
                }
            }
            if (player.basic.HasWorker_list)
            {
                foreach (var worker in player.basic.worker_list)
                {
                    m_worker_list.Add((int)worker);
                }
            }


            //战队成长
            if (player.basic.HasProps)
            {
                foreach (var info in player.basic.props.Values)
                {
                    PropItemInfo model = new PropItemInfo((int)info.id, (int)info.level);
                    m_prop_info.Add(model.PropID, model);
                }
            }
        }


        // Runs whether or not the basic block was present.
        if (player.HasPersonal)
        {
            //成就
            if (player.personal.HasAchs)
            {
                foreach (var ach in player.personal.achs.Values)
                {
                    m_achs.Add((AchType)ach.ach_id, ach);
                }
            }
            //任务
            if (player.personal.HasTask_groups)
            {
                foreach (var group in player.personal.task_groups.Values)
                {
                    TaskGroupModel model = new TaskGroupModel(group);
                    m_task_groups.Add(model.m_group_id, model);
                }
            }

            m_unfinish_pve_id = (int)player.personal.unfinish_pve_id;
            m_unfinish_invade_id = (int)player.personal.unfinish_invade_id;
            m_invade_reset_time = (int)player.personal.invade_reset_time;
            m_unfinish_log = player.personal.unfinish_log;
            m_rename_count = (int)player.personal.rename_count;
            // Add throws if a goods id appears twice.
            foreach (var item in player.personal.purchased_records.Values)
            {
                m_purchaseRecords.Add((int)item.goods_id, (int)item.purchase_count);
            }
            
            if (player.personal.HasInvade_battle_info)
                PveSystem.Instance.Invade(player.personal.invade_battle_info);

            m_first_recharge_id = (int)player.personal.first_recharge_id;
            if (player.personal.HasMonthly_card_info)
                InitMonthlyCard(player.personal.monthly_card_info);
            if (player.personal.HasIntroduce_gift)
                InitIntroduceGift(player.personal.introduce_gift.Values);
            if (player.personal.HasGuide_progress)
                m_guide_progress = player.personal.guide_progress;
        }
    }
    /// <summary>
    /// Writes the backing field directly and fires the change event once, after left day and
    /// timestamp are also set, so listeners see all three values updated.
    /// </summary>
    public void InitMonthlyCard(player.MonthlyCard info)
    {        
        this.m_monthly_card_state = (int)info.state;
        this.m_monthly_card_left_day = (int)info.left_count;
        this.m_monthly_card_get_ts = (int)info.get_ts;
        PlayerSystem.Instance.on_monthly_card_change.Invoke();
    }   
    /// <summary>
    /// Each gift's pack is looked up from config by group id and progress and starts as not bought.
    /// The list is then filtered before on_package_change fires, so listeners never see expired
    /// entries.
    /// </summary>
    public void InitIntroduceGift(IEnumerable<player.IntroduceGift> gifts) {
        foreach (var gift in gifts) {
            IntroduceGiftList.Add
                (new IntroduceGift { packDef = ResManager.Config.GetPack(
                    (int)gift.group_id, (int)gift.progress) , create_ts = (int)gift.introduce_during ,buyed = false
                });
        }
        FilterIntroduceGift();
        PlayerSystem.Instance.on_package_change.Invoke();
    }

    /// <summary>
    /// Drops bought gifts and any whose create_ts plus the pack's during_time has passed. For
    /// example, with create_ts 1000 and during_time 3600, the gift is removed once GameSystemTime
    /// reaches 4600.
    /// </summary>
    public void FilterIntroduceGift() {
        IntroduceGiftList.RemoveAll( x => x.buyed || x.create_ts + x.packDef.during_time <= GameTime.GameSystemTime  );    
    }
}

/// <summary>
/// Groups tasks by task id under one group id and reports done only when every task is done.
/// </summary>
public class TaskGroupModel
{
    public int m_group_id;
    public Dictionary<int, TaskModel> m_tasks = new Dictionary<int, TaskModel>();

    /// <summary>
    /// Built from server data, so each task keeps its reported value.
    /// </summary>
    public TaskGroupModel(player.TaskGroup group)
    {
        m_group_id = (int)group.group_id;

        foreach (var item in group.tasks.Values)
        {
            TaskModel model = new TaskModel(item, this);
            m_tasks.Add(model.m_task_id, model);
        }
    }

    /// <summary>
    /// Built from config for a group the server has not sent, so every task listed there starts at
    /// value 0.
    /// </summary>
    public TaskGroupModel(int group_id)
    {
        m_group_id = group_id;
        table.TaskGroupDefine group = ResManager.Config.GetTaskGroupByid(m_group_id);
        foreach(int id in group.Tasks)
        {
            TaskModel model = new TaskModel(id, this);
            m_tasks.Add(id, model);
        }
    }

    /// <summary>
    /// An empty group counts as finished, since the loop finds no unfinished task.
    /// </summary>
    public bool m_finished
    {
        get
        {
            foreach (var kv in m_tasks)
            {
                if (!kv.Value.m_finished)
                    return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Returns true when the group is left empty, including when the id was absent and the group
    /// was already empty.
    /// </summary>
    public bool RemoveTask(int task_id)
    {
        if (m_tasks.ContainsKey(task_id))
        {
            m_tasks.Remove(task_id);
        }
        return m_tasks.Count == 0;
    }
}
/// <summary>
/// One task's progress, capped at its config Number; it notifies listeners, TaskSystem and the
/// platform achievement on change.
/// </summary>
public class TaskModel
{
    public int m_task_id;
    public int m_value;
    public bool m_finished;
    public TaskGroupModel m_group;

    public System.Action on_value_changed;
    public System.Action on_finished;

    /// <summary>
    /// CheckFinished runs before any callback can be attached, so an already-complete task is
    /// marked and clamped without firing on_finished.
    /// </summary>
    public TaskModel(player.Task task, TaskGroupModel group)
    {
        m_task_id = (int)task.task_id;
        m_value = (int)task.value;
        m_group = group;
        CheckFinished();
    }

    /// <summary>
    /// Skips CheckFinished, so m_finished stays false until the first AddValue or UpdateValue.
    /// </summary>
    public TaskModel(int task_id, TaskGroupModel group)
    {
        m_task_id = task_id;
        m_group = group;
        m_value = 0;
    }

    /// <summary>
    /// Clamps to the config Number once reached. For example, with Number 10, a value of 7 plus
    /// AddValue(5) gives 12, which becomes finished with value 10.
    /// </summary>
    void CheckFinished()
    {
        table.TaskDefine define = ResManager.Config.GetTaskByid(m_task_id);
        if (m_value >= define.Number)
        {
            m_finished = true;
            m_value = define.Number;
            if (on_finished != null)
                on_finished();
        }
        else
        {
            m_finished = false;
        }
    }

    /// <summary>
    /// Ignored once finished. Because CheckFinished runs first, on_finished fires before
    /// on_value_changed, and only then is the update sent to TaskSystem and the platform.
    /// </summary>
    public void AddValue(int number)
    {
        if (!m_finished)
        {
            m_value += number;
            CheckFinished();
            if (on_value_changed != null)
                on_value_changed();
            TaskSystem.Instance.CSTaskUpdate(this);
            SetServicePoint();
        }
    }

    /// <summary>
    /// Only raises progress; a number equal to or below the current value changes nothing and sends
    /// nothing.
    /// </summary>
    public void UpdateValue(int number)
    {
        if (!m_finished)
        {
            if (number > m_value)
            {
                m_value = number;
                CheckFinished();
                if (on_value_changed != null)
                    on_value_changed();
                TaskSystem.Instance.CSTaskUpdate(this);
                SetServicePoint();
            }
        }
    }

    /// <summary>
    /// Pushes the current value to the platform achievement only when the task config names one.
    /// </summary>
    void SetServicePoint()
    {
        table.TaskDefine define = ResManager.Config.GetTaskByid(m_task_id);
        if (define.AchiIdGpg.Length > 0)
        {
            PlatformServiceManager.Ins.SetAchi(define.AchiIdGpg, m_value);
        }
    }
}
/// <summary>
/// A tech type and level pair; ToString gives, for example, "(3,2)".
/// </summary>
public class TechModel 
{
    public int m_tech_type;
    public int m_tech_level;

    public TechModel()
	{
	}

    public TechModel(int tech_type, int tech_level)
    {
        m_tech_type = tech_type;
        m_tech_level = tech_level;
    }

    public override string ToString()
    {
        return "(" + m_tech_type + "," + m_tech_level + ")";
    }
}
public class TowerModel
{
    public int m_tower_type;
    public int m_tower_level;

    public TowerModel()
    {
    }

    public TowerModel(int tower_type, int level)
    {
        m_tower_type = tower_type;
        m_tower_level = level;
    }
}
public class WorkingModel
{
    public int m_start_time;
    public int m_upgrade_time;
    public int m_tech_prop_type;//可能是科技 也可能是道具
    public List<int> m_workers = new List<int>();

    public WorkingModel()
    {
    }

    /// <summary>
    /// True when the stored id is a key in the config tech types, otherwise the job is treated as a
    /// prop.
    /// </summary>
    public bool IsTech
    {
        get
        {
            return ResManager.Config._tech_types.ContainsKey(m_tech_prop_type);
        }
    }

    public bool IsFinishUpgrade
    {
        get
        {
            if (LeftUpgradeTime <= 0)
                return true;
            return false;
        }
    }

    /// <summary>
    /// Clamped at 0. For example, with start 100, duration 60 and now 130, it returns 30; at now
    /// 200 it returns 0.
    /// </summary>
    public int LeftUpgradeTime
    {
        get
        {
            int left = m_start_time + m_upgrade_time - GameTime.GameSystemTime;
            if (left < 0)
                left = 0;
            return left;
        }
    }

    /// <summary>
    /// Elapsed fraction of the job, not clamped, so it passes 1 after the end. With start 100,
    /// duration 60 and now 130, it returns 0.5.
    /// </summary>
    public float LeftUpgradeTimePercent
    {
        get
        {
            return (float)(GameTime.GameSystemTime - m_start_time) / m_upgrade_time;
        }
    }

    /// <summary>
    /// Every worker id is followed by "+", so workers 1 and 2 print as "[1+2+]".
    /// </summary>
    public override string ToString()
    {
        string workers_info = "[";
        foreach(int index in m_workers)
        {
            workers_info += index + "+";
        }
        workers_info += "]";
        return "(" + m_start_time + "," + m_upgrade_time + "," + m_tech_prop_type + "," + workers_info + ")";
    }
}
