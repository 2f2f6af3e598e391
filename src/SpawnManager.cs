/*
 * Schedules monster waves on a BattleTimer of its own, which runs only through Update while
 * spawning is not paused. SpawnWave starts the next wave, schedules each monster group at its
 * appear time, and schedules the following wave after the wave's total time plus its interval. If
 * it runs before its scheduled tick, the skipped time is credited as kill time, gold and hero
 * skill time. Groups expand into monsters spaced by the group interval, and each unit spawns after
 * a random delay. DelaySpawnMonster counts down per wave to dispatch wave end and the win check.
 * Init must run before any wave call.
 */
using System;
using System.Collections.Generic;
using table;
using PathologicalGames;
public class SpawnManager
{
    Battle battle;
    private Map map;
    private List<SheetInfo> waveList;
    int curWave;
    table.Config config;
    TimerNode startWaveTimeNode;
    /// <summary>
    /// Frame tick at which the scheduled SpawnWave fires; it is not updated when the last wave is
    /// spawned.
    /// </summary>
    private int spawnWaveExpireTick;
    private BattleTimer SpawnTimer;
    public bool PauseSpawn;
    public Fix64 PvpSpawnTime = 20;
    /// <summary>
    /// Units still to spawn for each wave index, set by SpawnWave and decremented by
    /// DelaySpawnMonster.
    /// </summary>
    Dictionary<int,int> LeftMonsterCountDic = new Dictionary<int, int>();
    public List<SheetInfo> WaveList { get { return waveList; } }
    public int SpawnWaveExprieTick { get { return spawnWaveExpireTick; } }
    public int CurWave
    {
        get { return curWave; }
        set { 
            // The clamp lets the value reach TotalWave, one past the last wave index.
            value = BattleFunc.Clamp(value, 0, TotalWave);
            curWave = value;
        }
    }
    public int PvpSpawnCountTime
    {
        get
        {
            // Whole seconds left until PvpSpawnTime, from elapsed frames times frame length;
            // negative once that time has passed.
            return (int)(PvpSpawnTime-battle.Frame* BattleDefine.FrameLen);
        }
    }

    public int TotalWave { get { return waveList.Count; } }
    public SpawnManager(Battle battle)
    {
        this.battle = battle;
        this.map = battle.Map;
        config = ResManager.Config;
        // Starting at -1 makes the first SpawnWave start wave 0.
        curWave = -1;
        
        PvpSpawnTime = ResManager.Config.GetCommon().PvpStartTime;
        SpawnTimer = new BattleTimer();
    }
    public void Init()
    {
        waveList = battle.Map.mapInfo.MapEnemyInfos.EnemyInfoList;
    }

    /// <summary>
    /// Each group has MonsterNumber entries, and each entry expands to the definition's Count
    /// units, matching one DelaySpawnMonster per Count in SpawnMonster. For example, 3 entries of a
    /// count-2 id plus 1 entry of a count-1 id give 7.
    /// </summary>
    int GetMonsterCount(int wave)
    {
        int count = 0;
        var define = waveList[wave];
        for (int i = 0; i < define.MonsterNumber.Count; i++)
        {
            int id = define.MonsterID[i]; 
            int monsterCountPerId= ResManager.Config.GetMonsterByid(id).Count;
            count += define.MonsterNumber[i]*monsterCountPerId;
        }

        return count;
    }

    public void SpawnWave()
    {
        curWave++;
        var waveDefine = waveList[curWave];
        // The counter is set before any group timer can fire.
        LeftMonsterCountDic[curWave] = GetMonsterCount(curWave);
        for (int i = 0, max = waveDefine.MonsterID.Count; i < max; i++)
        {
            SpawnTimer.TimeOut(waveDefine.TimeToAppear[i], SpawnGroup, curWave, i);
        }

        // When this runs before its scheduled tick, the remaining time is credited, except on the
        // last wave.
        if (spawnWaveExpireTick > battle.Frame && !IsLastWave(curWave))
        {
            var offTime = (spawnWaveExpireTick - battle.Frame) * BattleDefine.FrameLen;
            battle.BattleResult.KillTime += offTime;

            if (waveDefine.IntervalWave == 0)
            {
                BattleLog.LogError("curWaveDefine is zero" + waveDefine +" "+ waveList.Count+" "+battle.BattleInfo.PveID);
                // A zero interval is logged and replaced by 6 in the wave definition, so the gold
                // division below always has a nonzero divisor.
                waveDefine.IntervalWave = 6;
            }

            // For example, 3 skipped seconds with a reward of 10 and an interval of 6 give 3 × 10
            // / 6 = 5 gold.
            var plusGold = offTime * (Fix64)waveDefine.RewardPerSecond / waveDefine.IntervalWave;
            battle.Gold += plusGold;
            battle.Hero.KillSkillTime(offTime);
            // The gold tip appears only when at least one whole gold is added.
            if ((int)plusGold >= 1)
            {
                var position = UIManager.GetUI<BattleController>(UIPanel.Battle).TipsAddGoldPosition;
                var item = PoolManager.Pools["UI"].Spawn("TipsAddItem", position);
                item.transform.localPosition = UnityEngine.Vector3.zero;
                item.GetComponent<ItemIcon>().UpdateIcon(new ItemModel { m_id = 200002, m_count = (int)plusGold });
                item.gameObject.SetActive(true);
            }
        }

        battle.BattleLog.LogFile(curWave.ToString() + " " + waveList.Count.ToString());
        // Only waves before the last schedule a follow-up wave.
        if (curWave < waveList.Count - 1)
        {
            var totalWaveTime = waveList[curWave].TotalWaveTime;
            var intervalWae = GetIntervalWave(curWave);

            // Outside PvP, with an interval above 2, a pre-start event fires one interval before
            // the next wave, and never earlier than now. For example, a total of 30 with an
            // interval of 10 gives the pre-start at 20 and the next wave at 40.
            if (!battle.BattleInfo.IsPvp && intervalWae > 2)
            {
                var delay = totalWaveTime - intervalWae;
                delay = delay < 0 ? 0 : delay;
                SpawnTimer.TimeOut(delay, WavePreStart);
            }
            startWaveTimeNode = SpawnTimer.TimeOut(totalWaveTime + intervalWae, SpawnWave);
            spawnWaveExpireTick = (int)startWaveTimeNode.ExpireTick;
        }
        battle.BattleLog.LogFile("spawn Wave");
        battle.BattleEvent.DispatchWaveStart(curWave);
    }

    /// <summary>
    /// Gives 0 for the current wave, the time to the scheduled tick for the next wave, and that
    /// time plus the next wave's total and interval for the wave after. Before the first PvP wave,
    /// waves 0 and 1 are measured from PvpSpawnTime. Any other wave gives 0.
    /// </summary>
    public Fix64 GetWaveStartLeftTime(int wave)
    {
        if (curWave == -1 && battle.BattleInfo.IsPvp)
        {
            if (wave == 0)
            {
                return PvpSpawnTime - battle.Frame * BattleDefine.FrameLen;
            }
            else if (wave == 1)
            {
                return PvpSpawnTime - battle.Frame * BattleDefine.FrameLen + GetWaveDefine(wave - 1).TotalWaveTime + GetIntervalWave(wave - 1);
            }
        }

        if (wave == curWave)
        {
            return 0;
        }

        if (wave == curWave + 1)
        {
            return (spawnWaveExpireTick - battle.Frame) * BattleDefine.FrameLen;
        }

        if (wave == curWave + 2)
        {
            return (spawnWaveExpireTick - battle.Frame) * BattleDefine.FrameLen + GetWaveDefine(wave - 1).TotalWaveTime + GetIntervalWave(wave - 1);
        }
        return 0;
    }

    void WavePreStart()
    {
        battle.BattleLog.LogFile("wavePreStart");
        battle.BattleEvent.DispatchWavePreStart(curWave + 1);
    }

    /// <summary>
    /// userData carries the wave and group indexes given in SpawnWave.
    /// </summary>
    void SpawnGroup(object[] userData)
    {
        int waveIdx = (int)userData[0];
        int groupIdx = (int)userData[1];
        var waveD = waveList[waveIdx];
        var monsterNumber = waveD.MonsterNumber[groupIdx];
        var monsterID = waveD.MonsterID[groupIdx];
        SpawnMonster(waveIdx, groupIdx, monsterID);
        var intervalSec = waveD.IntervalMonster[groupIdx];
        // The first monster spawns at once and the rest at multiples of the interval; for example,
        // 4 monsters with interval 1.5 spawn at 0, 1.5, 3 and 4.5.
        for (int i = 1; i < monsterNumber; i++)
        {
            SpawnTimer.TimeOut(intervalSec * i, SpawnMonster, waveIdx, groupIdx, monsterID);
        }

        battle.BattleEvent.DispatchGroupSpawn(waveIdx, monsterID);
    }

    /// <summary>
    /// Each of the definition's Count units gets its own random delay between the configured
    /// bounds, with the same userData passed on.
    /// </summary>
    void SpawnMonster(params object[] userData)
    {
        Fix64 spawnMin = ResManager.Config.GetCommon().SpawnMonsterRandomTime[0];
        Fix64 spawnMax = ResManager.Config.GetCommon().SpawnMonsterRandomTime[1];

        int waveIdx = (int)userData[0];
        int monsterID = (int)userData[2];
        var monsterDefine = ResManager.Config.GetMonsterByid(monsterID);
        for (int i = 0; i < monsterDefine.Count; i++)
        {
            SpawnTimer.TimeOut(battle.Random.Next(spawnMin, spawnMax), DelaySpawnMonster, userData);
        

        }
    }

    void DelaySpawnMonster(params object[] userData)
    {
        var waveIdx = (int)userData[0];
        var groupIdx = (int)userData[1];
        var monsterID = (int)userData[2];
        // Every monster starts at the first path grid.
        var startGrid = map.Path[0];
        var waveD = waveList[waveIdx];

        var monster = battle.Actions.SpawnMonster(monsterID, startGrid, 0, waveD.HpGrowUp, waveD.GoldGrowUp);
        battle.BattleEvent.DispatchWaveSpawnMonster(waveIdx, groupIdx, monsterID);
        battle.BattleEvent.DispatchMonsterSpawn(monster);

        LeftMonsterCountDic[waveIdx]--;
        // When the wave's last unit has spawned, wave end is dispatched; after the last wave the
        // game-win check is scheduled with a delay of 5.
        if (LeftMonsterCountDic[waveIdx] == 0)
        {
            battle.BattleEvent.DispatchWaveEnd(waveIdx);

            if (waveIdx == waveList.Count - 1)
            {
                SpawnTimer.TimeOut(5, battle.CheckGameWin);
            }
        }
    }

    public Fix64 GetIntervalWave(int wave)
    {
        // The last wave has no interval, since nothing follows it.
        if (wave == waveList.Count - 1)
        {
            BattleLog.Log("last wave");
            return 0;
        }
        return waveList[wave].IntervalWave;
    }

    public bool IsLastWave(int wave)
    {
        return wave == waveList.Count - 1;
    }

    public SheetInfo GetWaveDefine(int wave)
    {
        return waveList[wave];
    }

    public SheetInfo GetCurWaveDefine()
    {
        return waveList[curWave];
    }

    /// <summary>
    /// Only the pending next-wave timer is removed; group and monster timers already queued still
    /// fire.
    /// </summary>
    public void CancelSpawnTimer()
    {
        if (startWaveTimeNode != null)
        {
            SpawnTimer.RemoveTimer(startWaveTimeNode);
            startWaveTimeNode = null;
        }
    }

    public void Update()
    {
        // While PauseSpawn is set, no spawn timer callback runs.
        if (PauseSpawn)
        {
            return;
        }
        SpawnTimer.Update();
    }
}
