/*
 * Builds and sends end-of-battle statistics. Stat fills in the battle's StatBattleEnd: for PVE
 * battles that are not replays or invades, it picks the endless or campaign score by checkpoint
 * difficulty. Then, for every battle that is not a replay, it fills in the identity fields and a
 * battle type code and sends it all through StatBattleEnd. During the battle, the StatBattleEnd
 * class counts towers and props by table id, and the send copies those counts into request lists.
 */
using System.Collections.Generic;
using UnityEngine;
using table;

public class StatSystem : MonoBehaviour
{
    public static StatSystem Instance;

    public void Awake()
    {
        StatSystem.Instance = this;
    }

    public void Stat(Battle battle)
    {
        // The score is set only for plain PVE; a checkpoint with Difficult 0 counts as endless.
        if (!battle.BattleInfo.IsPvp && !battle.BattleInfo.IsReplay && !battle.BattleInfo.IsInvade)
        { 
            bool IsEndless = ResManager.Config.GetCheckPointByid(battle.BattleInfo.PveID).Difficult == 0;
            if (IsEndless)
            {
                battle.StatBattleEnd.score = battle.BattleResult.PveEndlessScore();
            }
            else
            {
                battle.StatBattleEnd.score = battle.BattleResult.PveCampaignScore();
            }
        }
        // Replays send no statistics at all.
        if (!battle.BattleInfo.IsReplay)
        {
            // Battle type codes: 2 for PvP, 3 for invade, 4 for endless PVE and 1 for other PVE.
            // PvP is checked first, so a battle flagged both PvP and invade reports 2.
            int battle_type = 0;
            if (battle.BattleInfo.IsPvp)
            {
                battle_type = 2;
            }
            else if (battle.BattleInfo.IsInvade)
            {
                battle_type = 3;
            }
            else 
            {
                CheckPointDefine defile = ResManager.Config.GetCheckPointByid(battle.BattleInfo.PveID);
                if (defile.Difficult == 0)
                    battle_type = 4;
                else
                    battle_type = 1;
            }
            battle.StatBattleEnd.log_id = battle.BattleInfo.LogID;
            battle.StatBattleEnd.uid = PlayerSystem.Instance.m_player.m_player_id;
            battle.StatBattleEnd.map_id = battle.BattleInfo.MapID;
            // The time and end_ts fields both take the same current game time.
            battle.StatBattleEnd.time = GameTime.GameSystemTime;
            battle.StatBattleEnd.star = battle.BattleResult.Star;
            battle.StatBattleEnd.gold = (int)battle.Gold;
            battle.StatBattleEnd.wave = battle.SpawnManager.CurWave;
            battle.StatBattleEnd.end_ts = GameTime.GameSystemTime;
            battle.StatBattleEnd.hero_id = battle.BattleInfo.hero.ID;
            battle.StatBattleEnd.hero_level = battle.BattleInfo.hero.Level;
            battle.StatBattleEnd.battle_type = battle_type;
            // robot is 1 only in PvP against an opponent flagged as a robot, and 0 in every other
            // case.
            battle.StatBattleEnd.robot = battle.BattleInfo.IsPvp ? battle.BattleInfo.OpponentBattle.BattleInfo.IsRobot ? 1 : 0 : 0;   //1表示机器人
            // The invade fields stay 0 unless the battle is an invade.
            battle.StatBattleEnd.invade_id = battle.BattleInfo.IsInvade ? battle.BattleInfo.PveID : 0;
            battle.StatBattleEnd.invade_boss = battle.BattleInfo.IsInvade ? PveSystem.Instance.m_boss_id : 0;
            StatBattleEnd(battle.StatBattleEnd);
        }
    }

    /// <summary>
    /// Copies each field into the request. Tower and prop counts go from the dictionary values into
    /// lists in enumeration order, and props reuse the stat.Tower message type.
    /// </summary>
    public void StatBattleEnd(StatBattleEnd stat)
    {
        SprotoType.StatBattleEnd.request send = new SprotoType.StatBattleEnd.request();
        send.log_id = stat.log_id;
        send.uid = stat.uid;
        send.map_id = stat.map_id;
        send.time = stat.time;
        send.score = stat.score;
        send.star = stat.star;
        send.gold = stat.gold;
        send.wave = stat.wave;
        send.end_type = stat.end_type;
        send.end_ts = stat.end_ts;
        send.hero_id = stat.hero_id;
        send.hero_level = stat.hero_level;
        send.battle_type = stat.battle_type;
        send.towers = new List<SprotoType.stat.Tower>();
        foreach (SprotoType.stat.Tower t_stat in stat.towers.Values)
        {
            SprotoType.stat.Tower temp = new SprotoType.stat.Tower();
            temp.id = t_stat.id;
            temp.count = t_stat.count;
            temp.tech_level = t_stat.tech_level;
            send.towers.Add(temp);
        }
        send.props = new List<SprotoType.stat.Tower>();
        foreach (SprotoType.stat.Tower p_stat in stat.props.Values)
        {
            SprotoType.stat.Tower temp = new SprotoType.stat.Tower();
            temp.id = p_stat.id;
            temp.count = p_stat.count;
            temp.tech_level = p_stat.tech_level;
            send.props.Add(temp);
        }

        send.invade_id = stat.invade_id;
        send.invade_boss = stat.invade_boss;

        NetManager.Instance.SendToServer(send, (int)SprotoType.StatBattleEnd.tag);
    }
}

/// <summary>
/// Per-battle statistics record. It fills up during play through AddTower and AddProp, then Stat
/// completes it, and StatSystem.StatBattleEnd copies it into the outgoing request.
/// </summary>
public class StatBattleEnd
{
    public string log_id;               //战斗事件的string类型id
    public int uid;
    public string map_id;               //地图Id
    public int time;                    //战斗结束的时间
    public int score;                   //转变成无尽统计积分
    public int star;                    //剧情统计星星数
    public int gold;                    //该场战斗获得的金币数量
    public int wave;                    //战斗结束时的波次
    public int end_ts;                  //战斗结束时刻的时间戳
    public int hero_id;                 //英雄Id
    public int hero_level;              //英雄等级
    public int battle_type;             //战斗类型
    public int robot;                   //是否是机器人战斗类型   Pvp
    public int invade_id;               //入侵活动关卡id         Invade
    public int invade_boss;             //入侵活动boss难度id     Invade
    /// <summary>
    /// Starts as Normal; Stat does not change it.
    /// </summary>
    public int end_type = (int)BattleEndType.Normal;             //战斗结束的类型

    /// <summary>
    /// One entry per table id, so a repeated id only raises its count.
    /// </summary>
    public Dictionary<int, SprotoType.stat.Tower> towers = new Dictionary<int, SprotoType.stat.Tower>();
    public Dictionary<int, SprotoType.stat.Tower> props = new Dictionary<int, SprotoType.stat.Tower>();

    /// <summary>
    /// 添加塔的统计数据
    /// </summary>
    /// <param name="id">塔的datable的 ID</param>
    /// <param name="tech_level">科技等级</param>
    public void AddTower(int id, int tech_level)
    {
        // The first call for an id creates a count of 1 with the given tech_level, and repeats
        // only increment the count. For example, AddTower(5,2) followed by AddTower(5,3) gives
        // count 2 with tech_level 2.
        if (!towers.ContainsKey(id))
        {
            SprotoType.stat.Tower stat = new SprotoType.stat.Tower();
            stat.id = id;
            stat.count = 1;
            stat.tech_level = tech_level;
            towers.Add(id, stat);
        }
        else
        {
            towers[id].count++;
        }
    }

    /// <summary>
    /// 添加道具的统计数据
    /// </summary>
    /// <param name="id">道具的datable的 ID</param>
    /// <param name="tech_level">科技等级</param>
    public void AddProp(int id, int tech_level)
    {
        // Same counting as AddTower: the first call sets count 1 and tech_level, and later calls
        // for the same id only add to the count.
        if (!props.ContainsKey(id))
        {
            SprotoType.stat.Tower stat = new SprotoType.stat.Tower();
            stat.id = id;
            stat.count = 1;
            stat.tech_level = tech_level;
            props.Add(id, stat);
        }
        else
        {
            props[id].count++;
        }
    }
}
