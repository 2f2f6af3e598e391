/*
 * Holds the setup and running state of one battle: hero, towers, techs, props, map, random seed,
 * mode flags and player info, plus the BattleRecord that collects inputs. Other battle classes
 * read and change it, for example by raising tower levels in towerList. LastFrameID links input
 * saving to auto-play through IsAutoPlay.
 */
using System.Collections.Generic;
using SprotoType;

public class BattleInfo
{
    public BattleInfo.Hero hero;
    public List<BattleInfo.Tower> towerList;

    public string MapID;
    public int RandomSeed;
    public List<BattleInfo.Tech> techs;
    public List<BattleInfo.Prop> PropList;
    public bool IsReplay;
    public int Side;
    public Battle battle;
    public Battle OpponentBattle;
    public string LogID = string.Empty;
    public string Result = string.Empty;
    public string Version = string.Empty;
    public PlayerInfo Playerinfo = new PlayerInfo();
    public rep.DetailScore DetailScore;
    public BattleRecord BattleRecord;

    public GameState GameState;
    public bool PoolAllUnit;
    public ReplayCheck ReplayCheck;

    public bool UseDefenseAI;
    //偷袭副本
    public bool IsInvade;

    public bool IsOffline;

    public bool IsRobot;

    //是否是pvp战斗
    public bool IsPvp;

    public Dictionary<int, int> ReplaceTowerDict = new Dictionary<int, int>();

    public int copyWaveCount = 1;

    /// <summary>
    /// Starts at -1, before any frame; Restart sets it to 0.
    /// </summary>
    private int lastFrameID = -1;

    public int LastFrameID
    {
        get
        {
            return lastFrameID;
        }
        set
        {
            lastFrameID = value;           
        }
    }
    /// <summary>
    /// True for any replay. Otherwise it is true only outside PvP while the last saved input frame
    /// is at or past the current frame: LastFrameID 120 with Frame 100 gives true, with Frame 121
    /// gives false. Reads battle.Frame, so battle must be set when IsReplay is false.
    /// </summary>
    public bool IsAutoPlay
    {
        get
        {
            return IsReplay || (!IsPvp && !(LastFrameID < battle.Frame));
        }
    }

    /// <summary>
    /// pve关卡id
    /// </summary>
    public int PveID;

    public BattleInfo()
    {
        BattleRecord = new BattleRecord(this);
    }

    /// <summary>
    /// Linear search returning the first tower with that ID, or null if none matches.
    /// </summary>
    public BattleInfo.Tower GetTower(int towerID)
    {
        foreach (var t in towerList)
        {
            if (t.ID == towerID)
            {
                return t;
            }
        }
        return null;
    }

    /// <summary>
    /// Prepares a rerun: a new seed from the game clock, a fresh BattleRecord that drops earlier
    /// inputs, and a cleared result.
    /// </summary>
    public void Restart()
    {
        LastFrameID = 0;
        RandomSeed = GameTime.GameSystemTime;
        BattleRecord = new BattleRecord(this);
        Result = string.Empty;
    }

    public class Hero
    {
        public int ID;
        public int Level;
        public int Star;
        public Dictionary<int, int> heroFeatures;
    }

    public class Tower
    {
        public int ID;
        public int Type;
        public int Level;
    }

    public class PlayerInfo
    {
        public int uid;
        /// <summary>
        /// 角色名称
        /// </summary>
        public string name;
        /// <summary>
        /// 画像
        /// </summary>
        public int flag;
        /// <summary>
        /// 原有总分
        /// </summary>
        public int medal;
        /// <summary>
        /// 增量
        /// </summary>
        public int medalChange;
    }

    public struct Prop
    {
        public int ID;
        public int Level;
    }

    public struct Tech
    {
        public int ID;
        public int Level;
    }
}
