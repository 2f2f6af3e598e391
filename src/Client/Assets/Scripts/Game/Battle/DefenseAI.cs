/*
 * Plays one side of a battle automatically by recording inputs through
 * battle.BattleInfo.BattleRecord: hero moves, skill casts, wave requests, tower builds and
 * upgrades, and item uses. Init must run once before Update. It seeds SRandom from the battle
 * seed, takes the map path, generates a random route that extends it, subscribes to wave events,
 * and builds monster statistics for the next two waves. Each Update walks the hero along that
 * route while move points allow. Otherwise it tries one skill, wave requests and PvP items, and it
 * plans towers while the hero stands. A gold shortfall is kept as a pending action until gold
 * covers it.
 */
using System;
using System.Collections.Generic;
using table;
using UnityEngine;

public class DefenseAI
{
    /// <summary>
    /// Seeded in Init. Every random choice here draws from this one generator: route directions,
    /// upgrade rolls, random towers and placement tie-breaks. Adding or reordering a draw therefore
    /// changes every later choice.
    /// </summary>
    private SRandom random;
    /// <summary>
    /// Gates the debug logging calls only; it never affects a decision.
    /// </summary>
    private bool StartPrint;
    /// <summary>
    /// Tower to act on next. For a build it is a tower config ID from the battle's tower list; for
    /// a pending upgrade it is a placed tower's Prop.TowerID. A value of 0 means nothing is chosen,
    /// which makes TowerAIUpdate ask GetSuitTowerID.
    /// </summary>
    private int ReadyToBuildTowerID;

    /// <summary>
    /// Decremented once per Update. PropAIUpdate runs on frames where it is a multiple of 15, and
    /// this keeps working after it goes negative because C# gives -15 % 15 == 0.
    /// </summary>
    private int FrameCountdown = 150;

    private int HeroMoveDelay = 30;

    /// <summary>
    /// 是否第一次点击开始
    /// </summary>
    private bool isFirstClickStart;

    /// <summary>
    /// 控制第一次点击开始的间隔
    /// </summary>
    private int FirstClickStartDelay = 450;

    /// <summary>
    /// Set by OnWavePreStart and cleared by OnWaveStart or after Update records a later SpawnWave.
    /// Update therefore makes at most one later wave request per pre-start event.
    /// </summary>
    private bool isRingAppear;

    /// <summary>
    /// 用于创建随机路线的ArrayMap
    /// </summary>
    private Dictionary<FixVector2, int> ArrayMap;

    /// <summary>
    /// 存储AI随机路线的路径点
    /// </summary>
    public List<BattleGrid> WalkPath = new List<BattleGrid>();

    /// <summary>
    /// 随机生成几步的路
    /// </summary>
    public int Step;

    /// <summary>
    /// 已经走了的步数
    /// </summary>
    public List<BattleGrid> AlreadyWalkedPath = new List<BattleGrid>();

    private Battle battle;
    /// <summary>
    /// Last cell of the map path at Init. Every generated route starts here, and backtracking falls
    /// back to it.
    /// </summary>
    private BattleGrid StartGrid;

    /// <summary>
    /// AI是否开始存钱
    /// </summary>
    private bool AiStartToSaveGold;

    /// <summary>
    /// AI下一个操作类型
    /// </summary>
    private NextAction AINextAction;

    /// <summary>
    /// These four flags are set in Init when any tower in the battle's tower list has the matching
    /// TowerStyle.
    /// </summary>
    private bool IsHaveNearTower;
    private bool IsHaveFarTower;
    private bool IsHaveMagicTower;
    private bool IsHaveAoeTower;

    //技能/道具和建造塔控制
    public bool StopPropAi;
    /// <summary>
    /// Raised by OnWaveStartByMonster once this wave's spawned power share reaches a ready item's
    /// threshold, and reset by OnWaveStart. PropAIUpdate does nothing while it is false.
    /// </summary>
    private bool PropStartUseSymbol;
    /// <summary>
    /// Running sum, within the current wave, of the EnemyPowerPercentDic shares of each spawned
    /// group. OnWaveStart resets it to 0.
    /// </summary>
    private float PropStartUsePercent;
    /// <summary>
    /// Counts how often route generation backtracked all the way to an empty WalkPath. From the
    /// second time on, each such restart lowers Step by one, so a cramped map ends with a shorter
    /// route or none.
    /// </summary>
    private int CountPlyer;

    /// <summary>
    /// Set when no two-cell jump was possible and the search fell back to single-cell moves. While
    /// true, chosen moves advance one cell and no midpoint is inserted.
    /// </summary>
    private bool OneStep;
    /// <summary>
    /// Lets HeroSkillAttackAI record at most one UseSkill per call. Each call sets it true first,
    /// the first recorded cast clears it, and every casting branch checks it before recording.
    /// </summary>
    private bool AISkillOnceSymbol;

    /// <summary>
    /// Monster and tower statistics read by GetSuitTowerID and OnWaveStartByMonster.
    /// UpdateNextWaveEnemyPercent refills and returns this same object.
    /// </summary>
    private EnemyPercentInfo EnemypercentInfo = new EnemyPercentInfo();
    /// <summary>
    /// Gold needed for the action pending in AINextAction. The switch in TowerAIUpdate acts once
    /// battle.Gold reaches it while AiStartToSaveGold is set.
    /// </summary>
    private Fix64 AiSaveGoldNum = Fix64.Zero;
    /// <summary>
    /// When false, Update returns before any counter is decremented.
    /// </summary>
    private bool StartAI = true;

    /// <summary>
    /// Only stores the battle. Init must be called before Update, because the random generator,
    /// path and route are created there.
    /// </summary>
    public DefenseAI(Battle battle)
    {
        this.battle = battle;
    }

    public void Init()
    {
        // Seeding from the battle's RandomSeed ties every random AI choice to that seed and to the
        // order of draws.
        random = new SRandom((uint)battle.BattleInfo.RandomSeed);
        // Assigns the map's PathList object itself, not a copy. DoHeroWalk's AddRange therefore
        // also grows battle.Map.mapInfo.PathList, and both names always see the same cells.
        AlreadyWalkedPath = battle.Map.mapInfo.PathList;
        // Throws if the path is empty. The last path cell is where each random route begins.
        StartGrid = AlreadyWalkedPath[AlreadyWalkedPath.Count - 1];
        // Route length is the hero's configured MovePoint plus MovePointRecover times the enemy
        // entries per wave copy, divided by 10. For example, MovePoint 30, recover 10 and 20
        // entries over 5 copies give (30 + 10 * 4) / 10 = 7. CreatRandomRoad may lower it.
        Step = (ResManager.Config.GetHeroByid(battle.BattleInfo.hero.ID).MovePoint + battle.Hero.Prop.HeroDefine.MovePointRecover
            * (battle.Map.mapInfo.MapEnemyInfos.EnemyInfoList.Count / battle.BattleInfo.copyWaveCount)) / 10;
        if (StartPrint)
        {
            BattleLog.Log("AI：起始步数为:" + Step);
        }
        // Must follow the StartGrid and AlreadyWalkedPath assignments, which it reads.
        CreatRandomRoad();
        isFirstClickStart = false;
        // These wave events keep spawn, item and statistics state in step. Pre-start allows a wave
        // request, start refreshes statistics and clears flags, and each spawned group adds to the
        // item trigger share.
        battle.BattleEvent.WavePreStart += OnWavePreStart;
        battle.BattleEvent.WaveStart += OnWaveStart;
        battle.BattleEvent.GroupSpawn += OnWaveStartByMonster;
        isRingAppear = false;
        // Marks which tower styles are available and seeds TowerPercentDic with a 0 share per
        // TowerType. Dictionary.Add throws if two listed towers share a TowerType.
        foreach (var item in battle.BattleInfo.towerList)
        {
            if(ResManager.Config.GetTowerByid(item.ID).TowerStyle == TowerStyle.close)
            {
                IsHaveNearTower = true;
            }
            if (ResManager.Config.GetTowerByid(item.ID).TowerStyle == TowerStyle.range)
            {
                IsHaveFarTower = true;
            }
            if (ResManager.Config.GetTowerByid(item.ID).TowerStyle == TowerStyle.mystery)
            {
                IsHaveMagicTower = true;
            }
            if (ResManager.Config.GetTowerByid(item.ID).TowerStyle == TowerStyle.machine)
            {
                IsHaveAoeTower = true;
            }
            EnemypercentInfo.TowerPercentDic.Add(ResManager.Config.GetTowerByid(item.ID).TowerType, 0);
        }
       
        if (StartPrint)
        {
            BattleLog.LogWarning("AI:IsHaveNearTower"+ IsHaveNearTower+ "IsHaveFarTower" + IsHaveFarTower + "IsHaveMagicTower" + IsHaveMagicTower + "IsHaveAoeTower" + IsHaveAoeTower);
        }
        // NextWaveID 0 reads waves 1 and 2, so statistics exist before the first OnWaveStart.
        EnemypercentInfo = UpdateNextWaveEnemyPercent(0);
    }

    public void Update()
    {
        if (!StartAI)
        {
            return;
        }

        // These counters tick on every Update while StartAI is true, whatever the hero is doing.
        FrameCountdown--;
        HeroMoveDelay--;
        FirstClickStartDelay--;

        // Tower planning runs only while the hero is standing, so it pauses during walks and skill
        // casts.
        if (battle.Hero.Fsm.CurrentState == (int)HeroState.Stand)
        {
            TowerAIUpdate();
        }

        // Walking takes priority. When the route has affordable cells and the hero stands, the
        // walk replaces skills, wave requests and items for that Update. GetCanWalkStep is
        // evaluated again for the step count.
        if (GetCanWalkStep() > 0 && battle.Hero.Fsm.CurrentState == (int)HeroState.Stand)
        {
            HeroWalk(GetCanWalkStep());
        }
        else
        {
            HeroSkillAttackAI();

            // First wave request outside PvP. FirstClickStartDelay starts at 450, so this fires on
            // the first non-walking Update after the counter drops below 440, which is the
            // eleventh Update at the earliest (450 - 11 = 439). Setting isFirstClickStart keeps it
            // to once.
            if (FirstClickStartDelay < 440 && !isFirstClickStart && !battle.BattleInfo.IsPvp)
            {
                battle.BattleInfo.BattleRecord.Record(InputType.SpawnWave);
                isFirstClickStart = true;
            }

            // A later wave request needs four things: an empty field, the first request done, more
            // than 950 Updates since Init (counter below -500), and a pre-start event since the
            // last request. Clearing isRingAppear limits this to one request per pre-start.
            if (battle.Monsters.Count <= 0 && isFirstClickStart && FirstClickStartDelay < -500 && isRingAppear)
            {
                battle.BattleInfo.BattleRecord.Record(InputType.SpawnWave);
                isRingAppear = false;
            }

            // Items are used only in PvP, every 15th frame, unless StopPropAi is set.
            if (battle.BattleInfo.IsPvp && !StopPropAi && FrameCountdown % 15 == 0)
            {
                PropAIUpdate();
            }

        }
    }

    /// <summary>
    /// Only logs a message; it changes no state.
    /// </summary>
    public void StarGame()
    {
        BattleLog.Log("AI：开始游戏");
    }

    /// <summary>
    /// Rebuilds WalkPath from StartGrid over a fresh occupancy map, then grows it by recursion in
    /// CreatNextRoadPoint. A full restart from inside that recursion calls back here.
    /// </summary>
    public void CreatRandomRoad()
    {
        WalkPath.Clear();
        WalkPath.Add(StartGrid);
        // Occupancy map for route generation: 0 is free, 1 is blocked or already used. It covers x
        // in [MapLeft, MapRight) and y in [MapDown, MapUp).
        ArrayMap = new Dictionary<FixVector2, int>();

        for (int x = battle.Map.mapInfo.MapLeft; x < battle.Map.mapInfo.MapRight; x++)
        {
            for (int y = battle.Map.mapInfo.MapDown; y < battle.Map.mapInfo.MapUp; y++)
            {
                ArrayMap.Add(new FixVector2(x, y), 0);
            }
        }
        int walkableCount = 0;
        // Unwalkable cells are blocked and walkable ones counted. The indexer assignment also adds
        // keys for cells outside the rectangle above.
        foreach (var p in battle.Map.mapInfo.PosMgifDic.Values)
        {
            if (!p.CanWalk)
            {
                FixVector2 v = new FixVector2(p.GridPosX, p.GridPosY);
                ArrayMap[v] = 1;
            }
            else
            {
                walkableCount += 1;
            }
        }
        // Existing path cells are blocked so the new route never runs over the path already on the
        // map.
        for (int i = 0; i < AlreadyWalkedPath.Count; i++)
        {
            FixVector2 v = new FixVector2(AlreadyWalkedPath[i].x, AlreadyWalkedPath[i].y);
            ArrayMap[v] = 1;
        }

        // Caps Step at a third of the walkable cells not already on the path. For example, 90
        // walkable and 30 path cells allow at most 20 steps. Both branches then start the search
        // at StartGrid.
        if (Step > (int)((walkableCount - battle.Map.mapInfo.PathList.Count)/3f))
        {
            BattleLog.Log("AI：步数过大");
            Step = (int)((walkableCount - battle.Map.mapInfo.PathList.Count) / 3f);
            CreatNextRoadPoint(StartGrid);
        }
        else
        {
            CreatNextRoadPoint(StartGrid);
        }
    }

    /// <summary>
    /// Grows WalkPath from pos by one random move and calls itself until the route has Step
    /// entries. A move normally jumps two cells, marking the cell between and the target as used;
    /// that middle cell is then inserted so consecutive entries stay adjacent. Single-cell moves
    /// are used only when no jump fits. A dead end backtracks by dropping entries, and backtracking
    /// to nothing restarts CreatRandomRoad.
    /// </summary>
    public void CreatNextRoadPoint(BattleGrid pos)
    {
        int NowX = pos.x;
        int NowY = pos.y;

        // Collects a letter W, S, E or N for each open direction. One letter is then picked at
        // random, so each found direction is equally likely.
        string availableWay = string.Empty;

        float randomP = random.Range(0, 100);

        //左
        if (ArrayMap.ContainsKey(new FixVector2(NowX - 2, NowY))
            && ArrayMap.ContainsKey(new FixVector2(NowX - 1, NowY))
            && (NowX - 2) >= 1
            && ArrayMap[new FixVector2(NowX - 2, NowY)] == 0
            && ArrayMap[new FixVector2(NowX - 1, NowY)] == 0
            )
        {
            // A two-cell jump west needs both cells inside the occupancy map and free, with the
            // target at x >= 1. The other directions use the same test; east and north also need
            // the target below MapX - 1 and MapY - 1.
            availableWay += "W";
        }
        //下
        if (ArrayMap.ContainsKey(new FixVector2(NowX, NowY - 2))
            && ArrayMap.ContainsKey(new FixVector2(NowX, NowY - 1))
            && (NowY - 2) >= 1
            && ArrayMap[new FixVector2(NowX, NowY - 2)] == 0
            && ArrayMap[new FixVector2(NowX, NowY - 1)] == 0
            )
        {
            availableWay += "S";
        }
        //右
        if (ArrayMap.ContainsKey(new FixVector2(NowX + 2, NowY))
            && ArrayMap.ContainsKey(new FixVector2(NowX + 1, NowY))
            && (NowX + 2) < (battle.Map.mapInfo.MapX - 1)
            && ArrayMap[new FixVector2(NowX + 2, NowY)] == 0
            && ArrayMap[new FixVector2(NowX + 1, NowY)] == 0
            )
        {
            availableWay += 'E';
        }
        //上
        if (ArrayMap.ContainsKey(new FixVector2(NowX, NowY + 2))
            && ArrayMap.ContainsKey(new FixVector2(NowX, NowY + 1))
            && (NowY + 2) < (battle.Map.mapInfo.MapY - 1)
            && ArrayMap[new FixVector2(NowX, NowY + 2)] == 0
            && ArrayMap[new FixVector2(NowX, NowY + 1)] == 0
            )
        {
            availableWay += 'N';
        }

        // Fallback when no jump fits: single-cell moves, bounded by 0 <= cell < MapX or MapY.
        // OneStep is set even if none is found. It is cleared only after the recursive call
        // following a successful move returns, so every deeper move in that chain stays
        // single-cell.
        if (availableWay == string.Empty)
        {
            //兼容原版的路,
            //左
            if (ArrayMap.ContainsKey(new FixVector2(NowX - 1, NowY))
                && (NowX - 1) >= 0
                && ArrayMap[new FixVector2(NowX - 1, NowY)] == 0
                )
            {
                availableWay += "W";
            }
            //下
            if (ArrayMap.ContainsKey(new FixVector2(NowX, NowY - 1))
                && (NowY - 1) >= 0
                && ArrayMap[new FixVector2(NowX, NowY - 1)] == 0
                )
            {
                availableWay += "S";
            }
            //右
            if (ArrayMap.ContainsKey(new FixVector2(NowX + 1, NowY))
                && (NowX + 1) < (battle.Map.mapInfo.MapX)
                && ArrayMap[new FixVector2(NowX + 1, NowY)] == 0
                )
            {
                availableWay += 'E';
            }
            //上
            if (ArrayMap.ContainsKey(new FixVector2(NowX, NowY + 1))
                && (NowY + 1) < (battle.Map.mapInfo.MapY)
                && ArrayMap[new FixVector2(NowX, NowY + 1)] == 0
                )
            {
                availableWay += 'N';
            }

            OneStep = true;
        }
        // Dead end: pos is removed, then the last remaining entry. The search resumes from the new
        // last entry, or from StartGrid when at most one entry remains. Tried cells stay marked 1,
        // so within this ArrayMap they are not revisited.
        if (availableWay == string.Empty)
        {
            //走到死路了
            WalkPath.Remove(pos);


            if (WalkPath.Count != 0)
            {
                //有路可走就继续
                WalkPath.Remove(WalkPath[WalkPath.Count - 1]);

                if (WalkPath.Count <= 1)
                {
                    CreatNextRoadPoint(StartGrid);
                }
                else
                {
                    CreatNextRoadPoint(WalkPath[WalkPath.Count - 1]);
                }

            }
            else
            {
                // Backtracked to an empty route. From the second time on, Step shrinks by one.
                // While Step stays positive, the whole search restarts with a fresh occupancy map;
                // at Step 0 WalkPath is left empty and the hero does not walk.
                CountPlyer += 1;
                if (CountPlyer >= 2)
                {
                    Step = Step - 1;

                }
                //无路可走重新找路
                if (Step > 0)
                {
                    CreatRandomRoad();
                }
               
            }
        }
        else
        {
            // Picks one of the available letters at random.
            string randomSession = availableWay.Substring(random.Range(0, availableWay.Length), 1);

            // Single-cell mode marks and enters the neighbouring cell.
            if (OneStep)
            {
                switch (randomSession)
                {
                    //往左走
                    case "W":
                        ArrayMap[new FixVector2(NowX - 1, NowY)] = 1;
                        NowX = NowX - 1;
                        break;
                    //往下走
                    case "S":
                        ArrayMap[new FixVector2(NowX, NowY - 1)] = 1;
                        NowY = NowY - 1;
                        break;
                    //往右走
                    case "E":
                        ArrayMap[new FixVector2(NowX + 1, NowY)] = 1;
                        NowX = NowX + 1;
                        break;
                    //往上走
                    case "N":
                        ArrayMap[new FixVector2(NowX, NowY + 1)] = 1;
                        NowY = NowY + 1;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // Jump mode marks only the middle cell here. The target is marked below, and the
                // middle cell is added to WalkPath afterwards.
                switch (randomSession)
                {
                    //往左走
                    case "W":
                        ArrayMap[new FixVector2(NowX - 1, NowY)] = 1;
                        NowX = NowX - 2;
                        break;
                    //往下走
                    case "S":
                        ArrayMap[new FixVector2(NowX, NowY - 1)] = 1;
                        NowY = NowY - 2;
                        break;
                    //往右走
                    case "E":
                        ArrayMap[new FixVector2(NowX + 1, NowY)] = 1;
                        NowX = NowX + 2;
                        break;
                    //往上走
                    case "N":
                        ArrayMap[new FixVector2(NowX, NowY + 1)] = 1;
                        NowY = NowY + 2;
                        break;
                    default:
                        break;
                }
            }

            // The destination is marked used and appended to the route.
            ArrayMap[new FixVector2(NowX, NowY)] = 1;
            WalkPath.Add(new BattleGrid(NowX, NowY));
            //中间点补全
            if (WalkPath.Count >= 2 && !OneStep)
            {
                BattleGrid MiddlePosG = new BattleGrid(
                    (WalkPath[WalkPath.Count - 1].x + WalkPath[WalkPath.Count - 2].x) / 2,
                    (WalkPath[WalkPath.Count - 1].y + WalkPath[WalkPath.Count - 2].y) / 2);
                ArrayMap[new FixVector2(MiddlePosG.x, MiddlePosG.y)] = 1;
                WalkPath.Insert(WalkPath.Count - 1, MiddlePosG);
            }

            // Stops once WalkPath reaches Step entries. A jump adds two entries, so the route can
            // end one longer: with Step 7, 6 entries grow to 8.
            if (WalkPath.Count < Step)
            {
                CreatNextRoadPoint(new BattleGrid(NowX, NowY));
                // Runs only after the whole deeper chain has returned, so it resets single-cell
                // mode for the next route build, not for the next move.
                OneStep = false;
            }
            else
            {
                // If the route still contains the path's last cell, the route's first entry
                // (normally StartGrid) is dropped so walking begins at a new cell.
                if (WalkPath.Count != 0)
                {
                    if (WalkPath.Contains(AlreadyWalkedPath[AlreadyWalkedPath.Count - 1]))
                    {
                        WalkPath.Remove(WalkPath[0]);
                    }
                }
                BattleLog.Log("AI：最终走的步数为" + Step);
            }
        }
    }

    /// <summary>
    /// Number of route cells the hero can afford, priced by the brush MovePoint of the first route
    /// cell only. For example, 25 move points at 10 per cell allow 2. Returns 0 when the route is
    /// empty or the first cell costs more than the hero has.
    /// </summary>
    public int GetCanWalkStep()
    {
        if (WalkPath.Count <= 0)
        {
            return 0;
        }
        if (battle.Hero.Prop.MovePoint >= battle.Map.GetGridInfo(WalkPath[0].x, WalkPath[0].y).BrushDefine.MovePoint)
        {
            return battle.Hero.Prop.MovePoint / battle.Map.GetGridInfo(WalkPath[0].x, WalkPath[0].y).BrushDefine.MovePoint;
        }

        return 0;
    }

    /// <summary>
    /// Records one MoveHero input with the first step route cells, clamped to the route length. If
    /// any of those cells is no longer walkable, the whole route is discarded and nothing is
    /// recorded; GetCanWalkStep then returns 0 until a new route is built. The route is not
    /// shortened here; DoHeroWalk removes cells.
    /// </summary>
    public void HeroWalk(int step = 1)
    {
        if (WalkPath.Count <= 0)
        {
            return;
        }
        List<int> heroWalkList = new List<int>();
        if (step > WalkPath.Count)
        {
            step = WalkPath.Count;
        }
        for (int i = 0; i < step; i++)
        {
            // Cells go in as flat x, y pairs, so three steps give six ints.
            heroWalkList.Add(WalkPath[i].x);
            heroWalkList.Add(WalkPath[i].y);
            if (!battle.Map.mapInfo.PosMgifDic[new BattleGrid(WalkPath[i].x, WalkPath[i].y)].CanWalk)
            {
                WalkPath.Clear();
                return;
            }
        }

        battle.BattleInfo.BattleRecord.Record(InputType.MoveHero, heroWalkList.ToArray());
    }

    /// <summary>
    /// Moves the given cells from WalkPath to AlreadyWalkedPath, which is the map's PathList. The
    /// path-cell distances used by the skill checks therefore grow with each move. Empty input does
    /// nothing; RemoveAll drops every route entry equal to a moved cell.
    /// </summary>
    public void DoHeroWalk(List<BattleGrid> movePath)
    {
        if (movePath.Count == 0)
        {
            return;
        }
        AlreadyWalkedPath.AddRange(movePath);

        WalkPath.RemoveAll(x => movePath.Contains(x));
    }

    /// <summary>
    /// Tries each non-normal-attack skill that CheckSkillReady accepts. It dispatches by skill ID
    /// to a casting helper once per live monster as the candidate target. The helpers receive the
    /// current AISkillOnceSymbol, so after the first recorded cast every later call returns at
    /// once. Path distance throughout is AlreadyWalkedPath.Count minus the monster's InPathIndex:
    /// 40 path cells and a monster at index 32 give 8.
    /// </summary>
    public void HeroSkillAttackAI()
    {
        AISkillOnceSymbol = true;
        for (int i = 0; i < battle.Hero.ActiveSkills.Count; i++)
        {
            if (battle.Hero.ActiveSkills[i] is NormalAttack)
            {
                continue;
            }
            if (CheckSkillReady(battle.Hero.ActiveSkills[i]))
            {
                if (battle.Monsters.Count > 0)
                {

                    for (int j = 0; j < battle.Monsters.Count; j++)
                    {
                        // Skill IDs map to helpers: one all-target skill, five circle skills, and
                        // five summon skills. Each summon skill is paired with the summon skill ID
                        // whose radius or special handling CreatSummonSkill uses.
                        if (battle.Hero.ActiveSkills[i].ActiveSkillDefine.id == 100230)
                        {
                            CreatAllTargetSkill(i, j, 100230, AISkillOnceSymbol);
                        }
                        if (battle.Hero.ActiveSkills[i].ActiveSkillDefine.id == 100210)
                        {
                            CreatCircleSkill(i, j, 100210, AISkillOnceSymbol);
                        }
                        if (battle.Hero.ActiveSkills[i].ActiveSkillDefine.id == 100130)
                        {
                            CreatCircleSkill(i, j, 100130, AISkillOnceSymbol);
                        }
                        if (battle.Hero.ActiveSkills[i].ActiveSkillDefine.id == 100310)
                        {
                            CreatCircleSkill(i, j, 100310, AISkillOnceSymbol);
                        }

                        if (battle.Hero.ActiveSkills[i].ActiveSkillDefine.id == 100320)
                        {
                            CreatCircleSkill(i, j, 100320, AISkillOnceSymbol);
                        }

                        if (battle.Hero.ActiveSkills[i].ActiveSkillDefine.id == 100510)
                        {
                            CreatCircleSkill(i, j, 100510, AISkillOnceSymbol);
                        }
                        if (battle.Hero.ActiveSkills[i].ActiveSkillDefine.id == 100110)
                        {
                            CreatSummonSkill(i, j, 100110, 60100, AISkillOnceSymbol);
                        }

                        if (battle.Hero.ActiveSkills[i].ActiveSkillDefine.id == 100220)
                        {
                            CreatSummonSkill(i, j, 100220, 60200, AISkillOnceSymbol);
                        }

                        if (battle.Hero.ActiveSkills[i].ActiveSkillDefine.id == 100520)
                        {
                            CreatSummonSkill(i, j, 100520, 60800, AISkillOnceSymbol);
                        }
                        //对英雄位置的技能需要注意索引问题
                        if (battle.Hero.ActiveSkills[i].ActiveSkillDefine.id == 100420)
                        {
                            CreatSummonSkill(i, j, 100420, 60600, AISkillOnceSymbol);
                        }
                        if (battle.Hero.ActiveSkills[i].ActiveSkillDefine.id == 100430)
                        {
                            CreatSummonSkill(i, j, 100430, 60700, AISkillOnceSymbol);
                        }

                    }
                }

                // These three skills are cast at the hero's own position when any monster's path
                // distance lies in (MinRange, RangeOfHero]. For example, MinRange 2 and
                // RangeOfHero 10 accept distances 3 to 10. With no monsters the loop is empty and
                // nothing is cast.
                if (battle.Hero.ActiveSkills[i].ActiveSkillDefine.id == 100120 || battle.Hero.ActiveSkills[i].ActiveSkillDefine.id == 100410 ||
                    battle.Hero.ActiveSkills[i].ActiveSkillDefine.id == 100530)
                {
                    for (int j = 0; j < battle.Monsters.Count; j++)
                    {
                        if (AlreadyWalkedPath.Count - battle.Map.InPathIndex(battle.Monsters[j]) <= battle.Hero.ActiveSkills[i].ActiveSkillDefine.RangeOfHero
                            && AlreadyWalkedPath.Count - battle.Map.InPathIndex(battle.Monsters[j]) > battle.Hero.ActiveSkills[i].ActiveSkillDefine.MinRange)
                        {
                            if (AISkillOnceSymbol)
                            {
                                // Positions are recorded as coordinate / 100 * 4096, truncated to
                                // int; for example, 250 becomes 10240.
                                battle.BattleInfo.BattleRecord.Record(InputType.UseSkill, battle.Hero.ActiveSkills[i].ActiveSkillDefine.id,
                               (int)(battle.Hero.Prop.Pos.x / 100 * 4096),
                               (int)(battle.Hero.Prop.Pos.z / 100 * 4096));
                                AISkillOnceSymbol = false;
                            }

                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 召唤技能
    /// </summary>
    /// <param name="isSkillReady"></param>
    private void CreatSummonSkill(int i, int j, int heroSkillId, int activeSkillId, bool isSkillReady)
    {
        // Casts only when monster j is inside the skill's path-distance window, or when even the
        // nearest monster is 25 or more path cells away. The center starts from GetCircleCenter
        // with the summon's R1, except for summons 60800 and 60700. Later assignments override it:
        // monster j's position times 100 for 100110, 100220 and 100520, or the fourth-from-last
        // path cell for 100420 and 100430. A zero center means no cast.
        if (!isSkillReady)
        {
            return;
        }
        if(battle.Hero.ActiveSkills[i].ActiveSkillDefine.id == heroSkillId)
        {
            // Nearest monster's path distance, starting from 999 so any monster lowers it. The
            // circle and all-target helpers repeat the same scan.
            int minIndex = 999;
            for (int m = 0; m < battle.Monsters.Count; m++)
            {
                if (minIndex > AlreadyWalkedPath.Count - battle.Map.InPathIndex(battle.Monsters[m]))
                {
                    minIndex = AlreadyWalkedPath.Count - battle.Map.InPathIndex(battle.Monsters[m]);
                }
            }
            // The 25-cell escape does not depend on j, so when every monster is that far away the
            // first monster examined becomes the target.
            if ((AlreadyWalkedPath.Count - battle.Map.InPathIndex(battle.Monsters[j]) <= battle.Hero.ActiveSkills[i].ActiveSkillDefine.RangeOfHero
            && AlreadyWalkedPath.Count - battle.Map.InPathIndex(battle.Monsters[j]) > battle.Hero.ActiveSkills[i].ActiveSkillDefine.MinRange)
            || minIndex >= 25)
            {
                FixVector2 center = FixVector2.Zero;
                if (activeSkillId != 60800 && activeSkillId != 60700)
                {
                    ActiveSkillDefine summonSkill = ResManager.Config.GetActiveSkillByid(activeSkillId);
                    center = GetCircleCenter(new FixVector2(battle.Monsters[j].Prop.Pos.x, battle.Monsters[j].Prop.Pos.z), float.Parse(summonSkill.TargetArgs.R1), battle.Hero.ActiveSkills[i].ActiveSkillDefine.MinTargetNum);
                }
                if (heroSkillId == 100110 || heroSkillId == 100220 || heroSkillId == 100520)
                {
                    center = new FixVector2(battle.Monsters[j].Prop.Pos.x, battle.Monsters[j].Prop.Pos.z) * 100;
                }

                if (heroSkillId == 100420 || heroSkillId == 100430)
                {
                    // Needs at least four cells in AlreadyWalkedPath; otherwise the index is
                    // negative and the list indexer throws.
                    center = new FixVector2(AlreadyWalkedPath[AlreadyWalkedPath.Count - 4].x, AlreadyWalkedPath[AlreadyWalkedPath.Count - 4].y);
                }
                if (center != FixVector2.Zero && isSkillReady)
                {
                    battle.BattleInfo.BattleRecord.Record(InputType.UseSkill, battle.Hero.ActiveSkills[i].ActiveSkillDefine.id,
              (int)(center.x / 100 * 4096),
              (int)(center.y / 100 * 4096));
                    AISkillOnceSymbol = false;
                }
            }
        }
       
    }

    /// <summary>
    /// Handles circle-range skills only. It casts when monster j sits in the path-distance window,
    /// or when every monster is at least 10 path cells away. In the second case the center is
    /// recomputed to need only 3 monsters in the circle. If no sample spot gathers enough monsters,
    /// it falls back to monster j's position times 100.
    /// </summary>
    private void CreatCircleSkill(int i, int j, int heroSkillId, bool isSkillReady)
    {
        if (!isSkillReady)
        {
            return;
        }
        int minIndex = 999;
        for (int m = 0; m < battle.Monsters.Count; m++)
        {
            if (minIndex > AlreadyWalkedPath.Count - battle.Map.InPathIndex(battle.Monsters[m]))
            {
                minIndex = AlreadyWalkedPath.Count - battle.Map.InPathIndex(battle.Monsters[m]);
            }
        }
        if ((AlreadyWalkedPath.Count - battle.Map.InPathIndex(battle.Monsters[j]) <= battle.Hero.ActiveSkills[i].ActiveSkillDefine.RangeOfHero
            && AlreadyWalkedPath.Count - battle.Map.InPathIndex(battle.Monsters[j]) > battle.Hero.ActiveSkills[i].ActiveSkillDefine.MinRange
            && battle.Hero.ActiveSkills[i].ActiveSkillDefine.TargetArgs.RangeType == TargetRangeType.Circle)
            ||
            (battle.Hero.ActiveSkills[i].ActiveSkillDefine.TargetArgs.RangeType == TargetRangeType.Circle
            && (minIndex >= 10)))

        {
            // float.Parse reads R1 from the skill table text. A non-numeric value throws
            // FormatException, and parsing follows the current culture.
            FixVector2 center = GetCircleCenter(new FixVector2(battle.Monsters[j].Prop.Pos.x, battle.Monsters[j].Prop.Pos.z), float.Parse(battle.Hero.ActiveSkills[i].ActiveSkillDefine.TargetArgs.R1), battle.Hero.ActiveSkills[i].ActiveSkillDefine.MinTargetNum);
            if (minIndex >= 10)
            {
                center = GetCircleCenter(new FixVector2(battle.Monsters[j].Prop.Pos.x, battle.Monsters[j].Prop.Pos.z), float.Parse(battle.Hero.ActiveSkills[i].ActiveSkillDefine.TargetArgs.R1), 3);
            }

            if (center == FixVector2.Zero)
            {
                // Fallback target when GetCircleCenter found no qualifying spot: monster j's
                // position in the same times-100 units.
                center = new FixVector2(battle.Monsters[j].Prop.Pos.x, battle.Monsters[j].Prop.Pos.z) * 100;
            }

            if (center != FixVector2.Zero && isSkillReady)
            {
                battle.BattleInfo.BattleRecord.Record(InputType.UseSkill, battle.Hero.ActiveSkills[i].ActiveSkillDefine.id,
                (int)(center.x / 100 * 4096),
                (int)(center.y / 100 * 4096));
                AISkillOnceSymbol = false;
            }
            else
            {
                BattleLog.LogError("技能释放失败：" + "Range:" + float.Parse(battle.Hero.ActiveSkills[i].ActiveSkillDefine.TargetArgs.R1) + "最小目标数量:" + battle.Hero.ActiveSkills[i].ActiveSkillDefine.MinTargetNum + "isSkillReady" + isSkillReady);
            }
        }
    }

    /// <summary>
    /// All-target skills are cast at the hero's position when monster j is in the window, or when
    /// every monster is more than 10 path cells away. They also need strictly more monsters than
    /// MinTargetNum, so MinTargetNum 3 needs at least 4.
    /// </summary>
    private void CreatAllTargetSkill(int i, int j, int heroSkillId, bool isSkillReady)
    {
        if (!isSkillReady)
        {
            return;
        }
        int minIndex = 999;
        for (int m = 0; m < battle.Monsters.Count; m++)
        {
            if (minIndex > AlreadyWalkedPath.Count - battle.Map.InPathIndex(battle.Monsters[m]))
            {
                minIndex = AlreadyWalkedPath.Count - battle.Map.InPathIndex(battle.Monsters[m]);
            }
        }
        if ((AlreadyWalkedPath.Count - battle.Map.InPathIndex(battle.Monsters[j]) <= battle.Hero.ActiveSkills[i].ActiveSkillDefine.RangeOfHero
            && AlreadyWalkedPath.Count - battle.Map.InPathIndex(battle.Monsters[j]) > battle.Hero.ActiveSkills[i].ActiveSkillDefine.MinRange
            && battle.Hero.ActiveSkills[i].ActiveSkillDefine.TargetArgs.RangeType == TargetRangeType.AllTarget)
            ||
            (battle.Hero.ActiveSkills[i].ActiveSkillDefine.TargetArgs.RangeType == TargetRangeType.AllTarget
            && (minIndex > 10)))
        {
            if (battle.Monsters.Count > battle.Hero.ActiveSkills[i].ActiveSkillDefine.MinTargetNum)
            {
                battle.BattleInfo.BattleRecord.Record(InputType.UseSkill, battle.Hero.ActiveSkills[i].ActiveSkillDefine.id,
                    (int)(battle.Hero.Prop.Pos.x / 100 * 4096),
                    (int)(battle.Hero.Prop.Pos.z / 100 * 4096));
                AISkillOnceSymbol = false;
            }
        }
    }

    /// <summary>
    /// Searches a square of side r around point, in units scaled by 100, for the sample spot whose
    /// circle of diameter r covers the most monsters. Samples start at point * 100 - r / 2 and step
    /// 20 on both axes; r = 200 gives 10 by 10 samples, each covering radius 100. Spots covering
    /// fewer than count monsters, or none, are ignored. Among the best spots, the first in
    /// dictionary order with the smallest distance to point wins; FixVector2.Zero means none
    /// qualified.
    /// </summary>
    private FixVector2 GetCircleCenter(FixVector2 point, float r, int count)
    {
        FixVector2 pointList = FixVector2.Zero;
        Dictionary<FixVector2, int> RPointDictionary = new Dictionary<FixVector2, int>();
        Fix64 xstart = point.x - r / 200;
        Fix64 ystart = point.y - r / 200;
        int times = (int)r;
        int xst = (int)(xstart * 100);
        int yst = (int)(ystart * 100);

        for (int x = xst; x < xst + times; x += 20)
        {
            for (int z = yst; z < yst + times; z += 20)
            {
                int n = 0;

                for (int i = 0; i < battle.Monsters.Count; i++)
                {
                    Fix64 distance = FixVector2.Distance(new FixVector2(x, z), new FixVector2(battle.Monsters[i].Prop.Pos.x * 100, battle.Monsters[i].Prop.Pos.z * 100));
                    if (distance <= (Fix64)(r / 2f))
                        n += 1;


                }
                //圆心包含怪物数量 即可造成伤害的最多怪物数量
                if (n >= count && n != 0)
                {
                    RPointDictionary.Add(new FixVector2(x, z), n);
                }
            }
        }


        if (RPointDictionary.Count > 0)
        {
            int LargestNum = 0;
            foreach (int d in RPointDictionary.Values)
            {
                if (d > LargestNum)
                    LargestNum = d;
            }

            Dictionary<FixVector2, float> NN = new Dictionary<FixVector2, float>();
            float minLength = 9999f;
            foreach (FixVector2 d in RPointDictionary.Keys)
            {
                if (RPointDictionary[d] == LargestNum)
                {
                    if (minLength > (float)FixVector2.Distance(d, point))
                        minLength = (float)FixVector2.Distance(d, point);
                    NN.Add(d, (float)FixVector2.Distance(d, point));
                }
            }
            foreach (FixVector2 d in NN.Keys)
            {
                if (NN[d] == minLength)
                {
                    return d;
                }
            }
        }

        return pointList;
    }

    /// <summary>
    /// 判断技能CD
    /// </summary>
    private bool CheckSkillReady(ActiveSkill activeSkill)
    {
        // A skill is ready only when all of these hold: the hero is neither casting nor running,
        // IsStateValid(false) passes, the hero-wide SkillCD has reached zero, and the skill's own
        // cooldown is ready and it is unlocked.
        if (battle.Hero.Fsm.CurrentState == (int)HeroState.Skill || battle.Hero.Fsm.CurrentState == (int)HeroState.HeroRun)
        {
            return false;
        }

        if (!activeSkill.IsStateValid(false))
        {
            return false;
        }

        if ((battle.Hero.Prop.SkillCD <= Fix64.Zero) && activeSkill.IsCDReady && !activeSkill.Islocked)
        {
            return true;
        }
        else
        {
            return false;
        }
    }


    /// <summary>
    /// Decremented at the start of each TowerAIUpdate; the planner acts only at 0 or below. Actions
    /// set it to 1 so the next call may act again. A forced upgrade in TowerSetAI sets it from
    /// random.Range(1, 3).
    /// </summary>
    public int TowerAIFrame = 1;

    /// <summary>
    /// Runs the build and upgrade planner. It makes at most one new decision per ready frame, then
    /// the switch completes any pending action whose saved cost is now covered.
    /// </summary>
    public void TowerAIUpdate()
    {
        TowerAIFrame--;
        if (battle.Towers.Count > 0 && AINextAction == NextAction.None && TowerAIFrame <= 0)
        {
            // Upgrades are considered only after 45% of the total waves, so with 20 waves from
            // wave 10 on. i comes from 45 up to 100 and j from 0 up to 100. If Range excludes its
            // upper bound, as its use for list indices implies, the upgrade branch is taken about
            // 72% of the time.
            if (battle.SpawnManager.CurWave > battle.SpawnManager.TotalWave * 0.45f)
            {
                int i = random.Range(45, 100);
                float j = random.Range(0, 100);

                if (i > j)
                {
                    Tower t = null;
                    t = TowerUpgrade();

                    if (t != null)
                    {
                        AINextAction = NextAction.Upgrade;
                        // The test is strict. With gold exactly equal to the cost this starts
                        // saving instead, and the switch below, which uses >=, performs the
                        // upgrade within the same call.
                        if (battle.Gold > battle.BattleProperty.GetBuildCost(ResManager.Config.GetTowerByid(t.Prop.TowerDefine.UpgradeTo)))
                        {
                            battle.BattleInfo.BattleRecord.Record(InputType.UpgradeTower, t.Prop.TowerID);
                            TowerAIFrame = 1;
                            AiStartToSaveGold = false;
                            AINextAction = NextAction.None;
                            ReadyToBuildTowerID = 0;
                        }
                        else
                        {
                            AiStartToSaveGold = true;
                            AiSaveGoldNum = battle.BattleProperty.GetBuildCost(ResManager.Config.GetTowerByid(t.Prop.TowerDefine.UpgradeTo));
                            // For upgrades the placed tower's TowerID is stored; the Upgrade case
                            // records it later.
                            ReadyToBuildTowerID = t.Prop.TowerID;
                            if (StartPrint)
                            {
                                BattleLog.Log("Ai开始存钱升级ID为" + ReadyToBuildTowerID + "的塔价钱为" + AiSaveGoldNum);
                            }

                        }
                    }
                }
            }
        }

        // With nothing pending, commit to building. Pick a tower through GetSuitTowerID unless one
        // is already chosen, then build now if gold exceeds its cost, or start saving for it.
        if (AINextAction == NextAction.None && TowerAIFrame <= 0)
        {
            AINextAction = NextAction.BuildTower;

            //随机塔ID
            if (ReadyToBuildTowerID == 0)
            {
                ReadyToBuildTowerID = GetSuitTowerID();
            }

            if (battle.Gold > battle.BattleProperty.GetBuildCost(ResManager.Config.GetTowerByid(ReadyToBuildTowerID)))
            {
                // Resetting here returns the planner to idle with no tower chosen.
                TowerSetAI(ReadyToBuildTowerID);
                TowerAIFrame = 1;
                AiStartToSaveGold = false;
                AINextAction = NextAction.None;
                ReadyToBuildTowerID = 0;
            }
            else
            {
                AiStartToSaveGold = true;
                AiSaveGoldNum = battle.BattleProperty.GetBuildCost(ResManager.Config.GetTowerByid(ReadyToBuildTowerID));
                if (StartPrint)
                {
                    BattleLog.LogWarning("AI：开始存钱建造ID为" + ReadyToBuildTowerID + "的塔价钱为" + AiSaveGoldNum);
                }

            }
        }

        if (AINextAction == NextAction.None && TowerAIFrame <= 0)
        {
            if (battle.Gold > battle.PropController.BuyCdCost)
            {
                if (battle.PropController.TotalBuyCount < BattleFunc.GetGrade(battle.BattleInfo.Playerinfo.medal).CostCD.Count)
                {
                    battle.BattleInfo.BattleRecord.Record(InputType.BuyTimeCount);

                }
            }
        }

        // Completes a pending action once gold reaches the saved cost. Every case also requires
        // AiStartToSaveGold.
        switch (AINextAction)
        {
            case NextAction.None:
                break;
            case NextAction.BuildTower:
                if (battle.Gold >= AiSaveGoldNum && AiStartToSaveGold)
                {
                    // Builds through TowerSetAI, which can still finish without recording a build
                    // when no placement is found.
                    TowerSetAI(ReadyToBuildTowerID);
                    AiStartToSaveGold = false;
                    TowerAIFrame = 1;
                    AINextAction = NextAction.None;
                    if (StartPrint)
                    {
                        BattleLog.LogWarning("AI：存够钱建造ID为" + ReadyToBuildTowerID + "的塔价钱为" + AiSaveGoldNum);
                    }

                    ReadyToBuildTowerID = 0;
                }
                break;
            case NextAction.Upgrade:
                if (battle.Gold >= AiSaveGoldNum && AiStartToSaveGold)
                {
                    battle.BattleInfo.BattleRecord.Record(InputType.UpgradeTower, ReadyToBuildTowerID);
                    AiStartToSaveGold = false;
                    TowerAIFrame = 1;
                    AINextAction = NextAction.None;
                    if (StartPrint)
                    {
                        BattleLog.LogWarning("AI：存够钱升级ID为" + ReadyToBuildTowerID + "的塔价钱为" + AiSaveGoldNum);
                    }

                    ReadyToBuildTowerID = 0;
                }
                break;
            case NextAction.BuySlot:
                if (battle.Gold >= AiSaveGoldNum && AiStartToSaveGold)
                {
                    battle.BattleInfo.BattleRecord.Record(InputType.BuySlot);
                    AiStartToSaveGold = false;
                    AINextAction = NextAction.None;
                    if (StartPrint)
                    {
                        BattleLog.LogWarning("AI：存够钱购买槽价钱为" + AiSaveGoldNum);
                    }
                }
                break;
            case NextAction.BuyCD:
                if (battle.Gold >= AiSaveGoldNum && AiStartToSaveGold)
                {
                    battle.BattleInfo.BattleRecord.Record(InputType.BuyTimeCount);
                    AiStartToSaveGold = false;
                    AINextAction = NextAction.None;
                    if (StartPrint)
                    {
                        BattleLog.LogWarning("AI：存够钱秒CD价钱为" + AiSaveGoldNum);
                    }
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Picks where to build towerID next to the path and records a BuildingTower input. Reach comes
    /// from the tower's level-1 normal attack: half of R1, and for ring attacks half of R2 as a
    /// minimum distance. Cells one step from the path are tried first; cells two steps away are
    /// used for ring towers or when none fit. Each candidate is scored by SelectTowerPoint against
    /// sample points along AlreadyWalkedPath. With no candidate it upgrades, or saves for an
    /// upgrade, instead.
    /// </summary>
    public void TowerSetAI(int towerID)
    {
        List<BattleGrid> AI_PosList = new List<BattleGrid>();
        List<BattleGrid> PosPointList = new List<BattleGrid>();
        Fix64 attackRange = Fix64.Zero;
        Fix64 attackRange2 = Fix64.Zero;

        // A tower whose NormalAttack is 0, or whose range type is neither circle nor ring, keeps
        // both ranges at 0. Check4DirAddPos then accepts no cell, and the no-candidate upgrade
        // path runs.
        if (ResManager.Config.GetTowerByid(towerID).NormalAttack != 0)
        {
            int level = 1;
            ActiveSkillDefine ac = ResManager.Config.GetActiveSkillByid(ResManager.Config.GetTowerByid(towerID).NormalAttack);
            // For example, R1 300 gives a reach of 150, which passes the one-cell test (> 100) but
            // not the two-cell test (> 200).
            switch (ac.TargetArgs.RangeType)
            {
                case TargetRangeType.Circle:
                    attackRange = (Fix64)ac.TargetArgs.GetR1ByLevel(level) * 0.5f;
                    break;
                case TargetRangeType.Ring:
                    attackRange = (Fix64)ac.TargetArgs.GetR1ByLevel(level) * 0.5f;
                    attackRange2 = (Fix64)ac.TargetArgs.R2 * 0.5f;
                    break;
                default:
                    break;
            }
        }

        // Path ends (first and last cells) are skipped when collecting neighbours. A cell next to
        // several path cells is added once per neighbour, which weights it in SelectTowerPoint's
        // random tie-break.
        if (attackRange2 == Fix64.Zero)
        {
            for (int i = 1; i < AlreadyWalkedPath.Count - 1; i++)
            {
                Check4DirAddPos(towerID, AlreadyWalkedPath[i], AI_PosList, (int)attackRange);
            }
        }

        if (AI_PosList.Count == 0 || attackRange2 > Fix64.Zero)
        {
            for (int i = 1; i < AlreadyWalkedPath.Count - 1; i++)
            {
                Check4DirAddPos(towerID, AlreadyWalkedPath[i], AI_PosList, (int)attackRange, 2);
            }
        }

        // No buildable neighbour: force-upgrade a random upgradable tower or save for it, and
        // return without building.
        if (AI_PosList.Count == 0)
        {
            Tower t = null;
            t = TowerUpgrade(true);

            if (t != null)
            {
                AINextAction = NextAction.Upgrade;
                if (battle.Gold > battle.BattleProperty.GetBuildCost(ResManager.Config.GetTowerByid(t.Prop.TowerDefine.UpgradeTo)))
                {
                    battle.BattleInfo.BattleRecord.Record(InputType.UpgradeTower, t.Prop.TowerID);
                    TowerAIFrame = random.Range(1, 3);
                    AiStartToSaveGold = false;
                    AINextAction = NextAction.None;
                    ReadyToBuildTowerID = 0;
                }
                else
                {
                    AiStartToSaveGold = true;
                    AiSaveGoldNum = battle.BattleProperty.GetBuildCost(ResManager.Config.GetTowerByid(t.Prop.TowerDefine.UpgradeTo));
                    ReadyToBuildTowerID = t.Prop.TowerID;
                    if (StartPrint)
                    {
                        BattleLog.Log("Ai开始存钱升级ID为" + ReadyToBuildTowerID + "的塔价钱为" + AiSaveGoldNum);
                    }

                }
            }
            return;
        }
        // Sample points come from every walked-path cell, including both ends, unlike the
        // neighbour search above.
        for (int i = 0; i < AlreadyWalkedPath.Count; i++)
        {
            PosPointList.Add(AlreadyWalkedPath[i]);
        }
        for (int i = 0; i < AI_PosList.Count; i++)
        {
            // Multiplying a BattleGrid by 100 puts candidates in the same scaled units as the
            // sample points.
            AI_PosList[i] = AI_PosList[i] * 100;
        }
        // Works on a copy, so GetAllPosPoint's Clear leaves AlreadyWalkedPath intact.
        PosPointList = GetAllPosPoint(PosPointList);

        BattleGrid towerPoint = SelectTowerPoint(AI_PosList, PosPointList, attackRange, attackRange2);
        if (towerPoint != new BattleGrid(-100, -100))
        {

            // Grid coordinates are recovered by integer division by 100.
            battle.BattleInfo.BattleRecord.Record(InputType.BuildingTower,
                towerID,
                towerPoint.x / 100,
                towerPoint.y / 100);
        }

    }

    /// <summary>
    /// 保存怪物列表的类
    /// </summary>
    public class EnemyPercentInfo
    {
        /// <summary>
        /// 当前防御塔种类占比存储列表
        /// </summary>
        public Dictionary<int, float> TowerPercentDic = new Dictionary<int, float>();

        /// <summary>
        /// 当前防御塔种类个数存储列表
        /// </summary>
        public Dictionary<int, int> TowerNumberDic = new Dictionary<int, int>();

        /// <summary>
        /// 存放 怪物种类 和 怪物数量百分比的Dictionary
        /// </summary>
        public Dictionary<int, float> EnemyNumberPercentDic = new Dictionary<int, float>();

        /// <summary>
        /// 存放 怪物种类 和 怪物战力百分比的Dictionary
        /// </summary>
        public Dictionary<int, float> EnemyPowerPercentDic = new Dictionary<int, float>();

        /// <summary>
        /// 存放 怪物种类 和 怪物战力 的Dictionary
        /// </summary>
        public Dictionary<int, int> EnemyPowerDic = new Dictionary<int, int>();

        /// <summary>
        /// 存放 怪物种类 和 每种怪物数量 的Dictionary
        /// </summary>
        public Dictionary<int, int> EnemyNumberDic = new Dictionary<int, int>();

        /// <summary>
        /// 存放怪物ID 的List
        /// </summary>
        public List<int> MonsterIdList = new List<int>();

        /// <summary>
        /// 怪物.塔战力百分比 的Dictionary
        /// </summary>
        public Dictionary<int, float> EnemyTowerPowerDic = new Dictionary<int, float>();
    }

    public void OnWavePreStart(int num)
    {
        // Allows Update's next wave request once the other spawn conditions also hold.
        isRingAppear = true;
    }

    public void OnWaveStartByMonster(int waveId, int monsterId)
    {
        // Adds the spawned monster's power share, looked up by monsterId, to this wave's running
        // total. In PvP, any item off cooldown whose AINeedEnemyK / 100 is at or below that total
        // switches item use on until the next OnWaveStart. For example, AINeedEnemyK 40 triggers
        // once shares 0.25 and 0.2 have spawned (0.45 >= 0.4).
        if (EnemypercentInfo.EnemyPowerPercentDic.ContainsKey(monsterId))
        {
            PropStartUsePercent += EnemypercentInfo.EnemyPowerPercentDic[monsterId];
        }
        if (battle.BattleInfo.IsPvp)
        {
            foreach (var p in battle.PropController.PropItemList)
            {
                if (p.IsCDReady && PropStartUsePercent >= (float)p.PropDefine.AINeedEnemyK / 100)
                {
                    PropStartUseSymbol = true;
                }
            }
        }

    }

    public void PropAIUpdate()
    {
        // Once triggered, uses every item off cooldown whose side has enough monsters. Enemy-side
        // items need the opponent's monster count to reach AIMinTargetNum; self-side items need
        // our own. The trigger stays on, so an item is used again when its cooldown ends within
        // the same wave.
        if (PropStartUseSymbol)
        {
            foreach (var p in battle.PropController.PropItemList)
            {
                if (p.IsCDReady)
                {
                    if (p.PropDefine.PropSide == PropSide.Enemy)
                    {
                        if (battle.BattleInfo.OpponentBattle.Monsters.Count >= p.PropDefine.AIMinTargetNum)
                        {
                            PropItemData pp = battle.PropController.GetPropItemData(p.ID);
                            BattleGrid pointIndex = SelectPropPos(pp);
                            // The target grid from SelectPropPos is recorded with each coordinate
                            // times 4096.
                            battle.BattleInfo.BattleRecord.Record(InputType.UseItem, p.ID,
                                   pointIndex.x * 4096, pointIndex.y * 4096);
                        }
                    }
                    else if (p.PropDefine.PropSide == PropSide.Self)
                    {
                        if (battle.Monsters.Count >= p.PropDefine.AIMinTargetNum)
                        {
                            PropItemData pp = battle.PropController.GetPropItemData(p.ID);
                            BattleGrid pointIndex = SelectPropPos(pp);
                            battle.BattleInfo.BattleRecord.Record(InputType.UseItem, p.ID,
                                   pointIndex.x * 4096, pointIndex.y * 4096);
                        }
                    }
                }
            }


        }
    }

    private BattleGrid SelectPropPos(PropItemData propData)
    {
        // Returns SelectSuitTowerPos with a fixed range of 30 if the item has an action that
        // resolves in the config, otherwise (0, 0). When several actions resolve, the last result
        // is kept.
        BattleGrid top = new BattleGrid(0, 0);
        Fix64 range = 30;
        for (int i = 0; i < propData.PropDefine.ActionList.Count; i++)
        {
            table.PropActionDefine p = ResManager.Config.GetPropActionById(propData.PropDefine.ActionList[i]);
            if (p != null)
            {
                top = SelectSuitTowerPos(propData, range);
            }
        }
        return top;
    }

    /// <summary>
    /// Adds each of the four cells at distance range from grid that passes three tests. It must lie
    /// within the map (0 to MapX or MapY, inclusive), pass BuildManager.CheckBuildPoint for
    /// towerID, and be on neither the route nor the walked path. The reach test attackRange &gt;
    /// range * 100 is the same for all four; attackRange 150 accepts distance 1 but nothing at
    /// distance 2. The out list is discarded.
    /// </summary>
    private void Check4DirAddPos(int towerID, BattleGrid grid, List<BattleGrid> poslist, int attackRange, int range = 1)
    {
        List<BattleGrid> list;
        if (grid.x - range >= 0 && battle.BuildManager.CheckBuildPoint(towerID, grid.x - range, grid.y, out list)
            && !WalkPath.Contains(new BattleGrid(grid.x - range, grid.y))
            && !AlreadyWalkedPath.Contains(new BattleGrid(grid.x - range, grid.y))
            && attackRange > range * 100
            )
        {
            poslist.Add(new BattleGrid(grid.x - range, grid.y));
        }
        if (grid.y - range >= 0 && battle.BuildManager.CheckBuildPoint(towerID, grid.x, grid.y - range, out list)
            && !WalkPath.Contains(new BattleGrid(grid.x, grid.y - range))
            && !AlreadyWalkedPath.Contains(new BattleGrid(grid.x, grid.y - range))
            && attackRange > range * 100
            )
        {
            poslist.Add(new BattleGrid(grid.x, grid.y - range));
        }
        if (grid.x + range <= battle.Map.mapInfo.MapX && battle.BuildManager.CheckBuildPoint(towerID, grid.x + range, grid.y, out list)
            && !WalkPath.Contains(new BattleGrid(grid.x + range, grid.y))
            && !AlreadyWalkedPath.Contains(new BattleGrid(grid.x + range, grid.y))
            && attackRange > range * 100
            )
        {
            poslist.Add(new BattleGrid(grid.x + range, grid.y));
        }
        if (grid.y + range <= battle.Map.mapInfo.MapY && battle.BuildManager.CheckBuildPoint(towerID, grid.x, grid.y + range, out list)
            && !WalkPath.Contains(new BattleGrid(grid.x, grid.y + range))
            && !AlreadyWalkedPath.Contains(new BattleGrid(grid.x, grid.y + range))
            && attackRange > range * 100
            )
        {
            poslist.Add(new BattleGrid(grid.x, grid.y + range));
        }
    }

    /// <summary>
    /// Turns each path cell into 13 sample points in units scaled by 100. These are the center,
    /// four corners at ±50, four diagonal points at ±25, and four edge midpoints at ±50. Cell (3,
    /// 4) yields (300, 400), (250, 450), (275, 425), (250, 400) and so on. The input list is
    /// cleared.
    /// </summary>
    private List<BattleGrid> GetAllPosPoint(List<BattleGrid> poslist)
    {
        List<BattleGrid> list = new List<BattleGrid>();
        for (int i = 0; i < poslist.Count; i++)
        {
            list.Add(poslist[i] * 100);

            BattleGrid bg1 = new BattleGrid(poslist[i].x * 100 - 50, poslist[i].y * 100 + 50);
            BattleGrid bg2 = new BattleGrid(poslist[i].x * 100 + 50, poslist[i].y * 100 + 50);
            BattleGrid bg3 = new BattleGrid(poslist[i].x * 100 + 50, poslist[i].y * 100 - 50);
            BattleGrid bg4 = new BattleGrid(poslist[i].x * 100 - 50, poslist[i].y * 100 - 50);

            BattleGrid bg11 = new BattleGrid(poslist[i].x * 100 - 25, poslist[i].y * 100 + 25);
            BattleGrid bg22 = new BattleGrid(poslist[i].x * 100 + 25, poslist[i].y * 100 + 25);
            BattleGrid bg33 = new BattleGrid(poslist[i].x * 100 + 25, poslist[i].y * 100 - 25);
            BattleGrid bg44 = new BattleGrid(poslist[i].x * 100 - 25, poslist[i].y * 100 - 25);

            BattleGrid bg66 = new BattleGrid(poslist[i].x * 100 - 50, poslist[i].y * 100);
            BattleGrid bg77 = new BattleGrid(poslist[i].x * 100 + 50, poslist[i].y * 100);
            BattleGrid bg88 = new BattleGrid(poslist[i].x * 100, poslist[i].y * 100 + 50);
            BattleGrid bg99 = new BattleGrid(poslist[i].x * 100, poslist[i].y * 100 - 50);

            list.Add(bg1);
            list.Add(bg2);
            list.Add(bg3);
            list.Add(bg4);
            list.Add(bg11);
            list.Add(bg22);
            list.Add(bg33);
            list.Add(bg44);
            list.Add(bg66);
            list.Add(bg77);
            list.Add(bg88);
            list.Add(bg99);
        }
        poslist.Clear();
        return list;
    }

    /// <summary>
    /// None means idle. Any other value is the action waiting for gold in TowerAIUpdate's switch,
    /// paired with AiSaveGoldNum.
    /// </summary>
    public enum NextAction
    {
        None,
        BuildTower,
        Upgrade,
        BuySlot,
        BuyCD,
    }

    //TowerAI给塔一个存储可以摆放位置的List
    private List<BattleGrid> LargestNumP = new List<BattleGrid>();
    /// <summary>
    /// Scores each candidate by how many sample points lie farther than range2 but within range,
    /// and returns a best one, breaking ties at random. A best score of 0 still counts, so with no
    /// coverage every candidate ties. An empty candidate list returns (-1000, -1000). For example,
    /// range 150 and range2 0 count a point 100 away but not one 160 away.
    /// </summary>
    private BattleGrid SelectTowerPoint(List<BattleGrid> posTower, List<BattleGrid> posPoint, Fix64 range, Fix64 range2)
    {
        int DistanceInRange = 0;
        int LargestNum = 0;
        Dictionary<int, int> nn = new Dictionary<int, int>();
        // Cleared on every call, so TowerUpgrade only sees the best spots of the latest placement.
        LargestNumP.Clear();

        for (int i = 0; i < posTower.Count; i++)
        {
            DistanceInRange = 0;
            for (int j = 0; j < posPoint.Count; j++)
            {
                if (BattleGrid.Distance(posTower[i], posPoint[j]) <= range && BattleGrid.Distance(posTower[i], posPoint[j]) > range2)
                {
                    DistanceInRange += 1;
                }
            }

            // Keyed by candidate index, so duplicate candidates each keep their own entry and add
            // to the tie pool.
            nn.Add(i, DistanceInRange);

        }
        foreach (int q in nn.Keys)
        {
            if (LargestNum < nn[q])
            {
                LargestNum = nn[q];
            }
        }

        foreach (int q in nn.Keys)
        {
            if (LargestNum == nn[q])
            {
                LargestNumP.Add(posTower[q]);
            }
        }

        if (LargestNumP.Count > 1)
        {
            // Ties are broken with the shared random generator.
            return LargestNumP[random.Range(0, LargestNumP.Count)];
        }
        else if (LargestNumP.Count <= 0)
        {
            BattleLog.Log("AI：没有能放的点了");
            return new BattleGrid(-1000, -1000);
        }
        else
        {

            return LargestNumP[0];
        }
    }

    private int GetCheapTowerPrice(int type)
    {
        // Returns a tower ID: the first tower in the battle's list of the requested kind whose
        // build cost equals the lowest cost of that kind. Kind 1 is close, 2 is range, 3 is
        // mystery, and any other value is machine. Returns 0 when the list has none of that kind,
        // and only that case reaches the log.
        int towerID = 0;
        Fix64 CheapClose = 9999;
        Fix64 CheapFar = 9999;
        Fix64 CheapMagic = 9999;
        Fix64 CheapAoe = 9999;
        foreach (var i in battle.BattleInfo.towerList)
        {
            int tid = i.ID;
            ActiveSkillDefine normalAttack = ResManager.Config.GetActiveSkillByid(ResManager.Config.GetTowerByid(tid).NormalAttack);
            if (ResManager.Config.GetTowerByid(tid).TowerStyle == TowerStyle.close)
            {
                if (battle.BattleProperty.GetBuildCost(ResManager.Config.GetTowerByid(tid)) < CheapClose)
                {
                    CheapClose = battle.BattleProperty.GetBuildCost(ResManager.Config.GetTowerByid(tid));
                }
            }
            if (ResManager.Config.GetTowerByid(tid).TowerStyle == TowerStyle.range)
            {
                if (battle.BattleProperty.GetBuildCost(ResManager.Config.GetTowerByid(tid)) < CheapFar)
                {
                    CheapFar = battle.BattleProperty.GetBuildCost(ResManager.Config.GetTowerByid(tid));
                }
            }
            if (ResManager.Config.GetTowerByid(tid).TowerStyle == TowerStyle.mystery)
            {
                if (battle.BattleProperty.GetBuildCost(ResManager.Config.GetTowerByid(tid)) < CheapMagic)
                {
                    CheapMagic = battle.BattleProperty.GetBuildCost(ResManager.Config.GetTowerByid(tid));
                }
            }
            if (ResManager.Config.GetTowerByid(tid).TowerStyle == TowerStyle.machine)
            {
                if (battle.BattleProperty.GetBuildCost(ResManager.Config.GetTowerByid(tid)) < CheapAoe)
                {
                    CheapAoe = battle.BattleProperty.GetBuildCost(ResManager.Config.GetTowerByid(tid));
                }
            }
        }
        if (type == 1)
        {
            foreach (var i in battle.BattleInfo.towerList)
            {
                int tid = i.ID;
                if (ResManager.Config.GetTowerByid(tid).TowerStyle == TowerStyle.close)
                {
                    if (battle.BattleProperty.GetBuildCost(ResManager.Config.GetTowerByid(tid)) == CheapClose)
                    {
                        towerID = tid;
                        return towerID;
                    }
                }
            }
        }
        else if (type == 2)
        {
            foreach (var i in battle.BattleInfo.towerList)
            {
                int tid = i.ID;
                if (ResManager.Config.GetTowerByid(tid).TowerStyle == TowerStyle.range)
                {
                    if (battle.BattleProperty.GetBuildCost(ResManager.Config.GetTowerByid(tid)) == CheapFar)
                    {
                        towerID = tid;
                        return towerID;
                    }
                }
            }
        }
        else if (type == 3)
        {
            foreach (var i in battle.BattleInfo.towerList)
            {
                int tid = i.ID;
                if (ResManager.Config.GetTowerByid(tid).TowerStyle == TowerStyle.mystery)
                {
                    if (battle.BattleProperty.GetBuildCost(ResManager.Config.GetTowerByid(tid)) == CheapMagic)
                    {
                        towerID = tid;
                        return towerID;
                    }
                }
            }
        }
        else
        {
            foreach (var i in battle.BattleInfo.towerList)
            {
                int tid = i.ID;
                if (ResManager.Config.GetTowerByid(tid).TowerStyle == TowerStyle.machine)
                {
                    if (battle.BattleProperty.GetBuildCost(ResManager.Config.GetTowerByid(tid)) == CheapAoe)
                    {
                        towerID = tid;
                        return towerID;
                    }
                }
            }
        }
        if (StartPrint)
        {
            BattleLog.Log("AI：最便宜的塔价格近战，远程，魔法，AOE：" + CheapClose + "***" + CheapFar + "***" + CheapMagic + "***" + CheapAoe + "选择的塔ID" + towerID);
        }

        return towerID;
    }

    /// <summary>
    /// 判断地图上是否有飞行
    /// </summary>
    /// <returns></returns>
    private bool GetIsHaveAirEnemy()
    {
        // True as soon as any monster in the map's enemy info carries the Air tag.
        List<MonsterDefine> EAirList = battle.Map.mapInfo.MapEnemyInfos.GetAllMonsters();
        for (int i = 0; i < EAirList.Count; i++)
        {
            if (EAirList[i].Tag.Contains((int)MonsterType.Air))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 根据下回合怪物切换信息 更新百分比信息
    /// </summary>
    /// <returns></returns>
    private EnemyPercentInfo UpdateNextWaveEnemyPercent(int NextWaveID)
    {
        //清空字典
        if (EnemypercentInfo.EnemyPowerDic.Count > 0)
        {
            // Only the monster dictionaries are cleared; TowerPercentDic, TowerNumberDic and
            // EnemyTowerPowerDic keep their contents.
            EnemypercentInfo.EnemyPowerDic.Clear();
            EnemypercentInfo.EnemyNumberPercentDic.Clear();
            EnemypercentInfo.MonsterIdList.Clear();
            EnemypercentInfo.EnemyPowerPercentDic.Clear();
            EnemypercentInfo.EnemyNumberDic.Clear();
        }

        // Wave NextWaveID + 1 is tallied per monster TypeID. Power adds Count * CombatPower for
        // each entry, while the number counts entries, not Count. Shares are each type's part of
        // the totals: powers 60 and 40 give 0.6 and 0.4. The division is float, so a zero total
        // gives NaN or infinity rather than throwing.
        int allPower = 0;
        int allNumber = 0;

        for (int i = 0; i < battle.Map.mapInfo.MapEnemyInfos.EnemyInfoList.Count; i++)
        {
            if (battle.Map.mapInfo.MapEnemyInfos.EnemyInfoList[i].WaveId == NextWaveID + 1)
            {
                for (int j = 0; j < battle.Map.mapInfo.MapEnemyInfos.EnemyInfoList[i].MonsterID.Count; j++)
                {
                    int mosterj = battle.Map.mapInfo.MapEnemyInfos.EnemyInfoList[i].MonsterID[j];
                    MonsterDefine m = ResManager.Config.GetMonsterByid(mosterj);
                    //每种怪物所占战力值 和  每种怪物数量
                    if (!EnemypercentInfo.EnemyPowerDic.ContainsKey(m.TypeID))
                    {
                        EnemypercentInfo.EnemyPowerDic.Add(m.TypeID, m.Count * m.CombatPower);

                        EnemypercentInfo.MonsterIdList.Add(m.TypeID);

                        //每种怪物数量
                        EnemypercentInfo.EnemyNumberDic.Add(m.TypeID, 1);
                    }
                    else
                    {
                        EnemypercentInfo.EnemyPowerDic[m.TypeID] += m.Count * m.CombatPower;

                        EnemypercentInfo.EnemyNumberDic[m.TypeID] += 1;
                    }

                    allNumber += 1;
                    //总战力值
                    allPower += m.Count * m.CombatPower;
                }
            }
        }

        //每种怪物强度占总战力值的 百分比
        foreach (int i in EnemypercentInfo.EnemyPowerDic.Keys)
        {
            if (!EnemypercentInfo.EnemyNumberPercentDic.ContainsKey(i))
            {
                //每种怪物数量占比
                EnemypercentInfo.EnemyNumberPercentDic.Add(i, EnemypercentInfo.EnemyNumberDic[i] / (allNumber * 1f));
                //每种战力值 占总战力值 的百分比
                EnemypercentInfo.EnemyPowerPercentDic.Add(i, EnemypercentInfo.EnemyPowerDic[i] / (allPower * 1f));
            }
        }

        //step 2
        int allPower2 = 0;
        // Wave NextWaveID + 2 is tallied the same way. A type new to that wave takes its shares
        // from it, and a type in both waves keeps the larger share: 0.3 next wave and 0.5 after
        // give 0.5. Types seen only here enter just the two percent dictionaries, so the shares
        // can add up to more than 1.
        int allNumber2 = 0;

        //暂时按照下下波怪超级计时器
        Dictionary<int, int> superMonster = new Dictionary<int, int>();
        List<int> superMonsterID = new List<int>();
        Dictionary<int, int> superMonsterNumber = new Dictionary<int, int>();

        for (int i = 0; i < battle.Map.mapInfo.MapEnemyInfos.EnemyInfoList.Count; i++)
        {
            if (battle.Map.mapInfo.MapEnemyInfos.EnemyInfoList[i].WaveId == NextWaveID + 2)
            {
                for (int j = 0; j < battle.Map.mapInfo.MapEnemyInfos.EnemyInfoList[i].MonsterID.Count; j++)
                {
                    int mosterj = battle.Map.mapInfo.MapEnemyInfos.EnemyInfoList[i].MonsterID[j];
                    MonsterDefine m = ResManager.Config.GetMonsterByid(mosterj);
                    if (!superMonster.ContainsKey(m.TypeID))
                    {
                        superMonster.Add(m.TypeID, m.Count * m.CombatPower);
                        superMonsterID.Add(m.TypeID);
                        superMonsterNumber.Add(m.TypeID, 1);
                    }
                    else
                    {
                        superMonster[m.TypeID] += m.Count * m.CombatPower;
                        superMonsterNumber[m.TypeID] += 1;
                    }

                    allNumber2 += 1;
                    //总战力值
                    allPower2 += m.Count * m.CombatPower;
                }
            }
        }

        foreach (int i in superMonster.Keys)
        {
            if (!EnemypercentInfo.EnemyNumberPercentDic.ContainsKey(i))
            {
                //每种怪物数量占比
                EnemypercentInfo.EnemyNumberPercentDic.Add(i, superMonsterNumber[i] / (allNumber2 * 1f));
                //每种战力值 占总战力值 的百分比
                EnemypercentInfo.EnemyPowerPercentDic.Add(i, superMonster[i] / (allPower2 * 1f));
            }
            else
            {
                if (EnemypercentInfo.EnemyNumberPercentDic[i] < superMonsterNumber[i] / (allNumber2 * 1f))
                {
                    EnemypercentInfo.EnemyNumberPercentDic[i] = superMonsterNumber[i] / (allNumber2 * 1f);
                }
                if (EnemypercentInfo.EnemyPowerPercentDic[i] < superMonster[i] / (allPower2 * 1f))
                {
                    EnemypercentInfo.EnemyPowerPercentDic[i] = superMonster[i] / (allPower2 * 1f);
                }
            }
        }
        return EnemypercentInfo;
    }

    /// <summary>
    /// 返回各路由，各克制对应怪物的权重字典
    /// </summary>
    private void CalculatePercent(Dictionary<int, int> GroundDic, Dictionary<int, int> AirDic,
        Dictionary<int, int> HighMagicDefenseDic, Dictionary<int, int> AoeDic,
        int NextWaveID, int howManyWave = 1)
    {
        // Adds GetCombatPower per monster ID of wave NextWaveID + howManyWave into the caller's
        // dictionaries. Non-Air monsters with MDEF > 0 go to AirDic, and Air monsters with MDEF >
        // 0 to GroundDic. PDEF > 0 goes to HighMagicDefenseDic. Every non-Air monster goes to
        // GroundDic and every Air monster to AirDic, and non-Air monsters with Count above 2 also
        // go to AoeDic. One monster can add to several dictionaries, and to the same one twice.
        for (int i = 0; i < battle.Map.mapInfo.MapEnemyInfos.EnemyInfoList.Count; i++)
        {
            if (battle.Map.mapInfo.MapEnemyInfos.EnemyInfoList[i].WaveId == NextWaveID + howManyWave)
            {
                for (int j = 0; j < battle.Map.mapInfo.MapEnemyInfos.EnemyInfoList[i].MonsterID.Count; j++)
                {
                    //1.地面
                    //1.1地面物理
                    if (!ResManager.Config.GetMonsterByid(battle.Map.mapInfo.MapEnemyInfos.EnemyInfoList[i].MonsterID[j]).Tag.Contains((int)MonsterType.Air)
                        && ResManager.Config.GetMonsterByid(battle.Map.mapInfo.MapEnemyInfos.EnemyInfoList[i].MonsterID[j]).MDEF > 0)
                    {
                        if (!AirDic.ContainsKey(battle.Map.mapInfo.MapEnemyInfos.EnemyInfoList[i].MonsterID[j]))
                        {
                            AirDic.Add(battle.Map.mapInfo.MapEnemyInfos.EnemyInfoList[i].MonsterID[j],
                                GetCombatPower(i, j));
                        }
                        else
                        {
                            AirDic[battle.Map.mapInfo.MapEnemyInfos.EnemyInfoList[i].MonsterID[j]] +=
                                GetCombatPower(i, j);
                        }
                    }
                    //1.2地面防法
                    if (ResManager.Config.GetMonsterByid(battle.Map.mapInfo.MapEnemyInfos.EnemyInfoList[i].MonsterID[j]).Tag.Contains((int)MonsterType.Air)
                       && ResManager.Config.GetMonsterByid(battle.Map.mapInfo.MapEnemyInfos.EnemyInfoList[i].MonsterID[j]).MDEF > 0)
                    {
                        if (!GroundDic.ContainsKey(battle.Map.mapInfo.MapEnemyInfos.EnemyInfoList[i].MonsterID[j]))
                        {
                            GroundDic.Add(battle.Map.mapInfo.MapEnemyInfos.EnemyInfoList[i].MonsterID[j],
                                GetCombatPower(i, j));
                        }
                        else
                        {
                            GroundDic[battle.Map.mapInfo.MapEnemyInfos.EnemyInfoList[i].MonsterID[j]] +=
                                GetCombatPower(i, j);
                        }
                    }
                    //1.3 地面高魔防
                    if (ResManager.Config.GetMonsterByid(battle.Map.mapInfo.MapEnemyInfos.EnemyInfoList[i].MonsterID[j]).PDEF > 0)
                    {
                        if (!HighMagicDefenseDic.ContainsKey(battle.Map.mapInfo.MapEnemyInfos.EnemyInfoList[i].MonsterID[j]))
                        {
                            HighMagicDefenseDic.Add(battle.Map.mapInfo.MapEnemyInfos.EnemyInfoList[i].MonsterID[j],
                                GetCombatPower(i, j));
                        }
                        else
                        {
                            HighMagicDefenseDic[battle.Map.mapInfo.MapEnemyInfos.EnemyInfoList[i].MonsterID[j]] +=
                                GetCombatPower(i, j);
                        }
                    }

                    //2.空中
                    //2.1地面物理
                    if (!ResManager.Config.GetMonsterByid(battle.Map.mapInfo.MapEnemyInfos.EnemyInfoList[i].MonsterID[j]).Tag.Contains((int)MonsterType.Air))
                    {
                        if (!GroundDic.ContainsKey(battle.Map.mapInfo.MapEnemyInfos.EnemyInfoList[i].MonsterID[j]))
                        {
                            GroundDic.Add(battle.Map.mapInfo.MapEnemyInfos.EnemyInfoList[i].MonsterID[j],
                                GetCombatPower(i, j));
                        }
                        else
                        {
                            GroundDic[battle.Map.mapInfo.MapEnemyInfos.EnemyInfoList[i].MonsterID[j]] +=
                                GetCombatPower(i, j);
                        }
                    }
                    //2.2地面防法
                    if (ResManager.Config.GetMonsterByid(battle.Map.mapInfo.MapEnemyInfos.EnemyInfoList[i].MonsterID[j]).Tag.Contains((int)MonsterType.Air))
                    {
                        if (!AirDic.ContainsKey(battle.Map.mapInfo.MapEnemyInfos.EnemyInfoList[i].MonsterID[j]))
                        {
                            AirDic.Add(battle.Map.mapInfo.MapEnemyInfos.EnemyInfoList[i].MonsterID[j],
                                GetCombatPower(i, j));
                        }
                        else
                        {
                            AirDic[battle.Map.mapInfo.MapEnemyInfos.EnemyInfoList[i].MonsterID[j]] +=
                                GetCombatPower(i, j);
                        }
                    }

                    //AOE
                    if (ResManager.Config.GetMonsterByid(battle.Map.mapInfo.MapEnemyInfos.EnemyInfoList[i].MonsterID[j]).Count > 2
                        && !ResManager.Config.GetMonsterByid(battle.Map.mapInfo.MapEnemyInfos.EnemyInfoList[i].MonsterID[j]).Tag.Contains((int)MonsterType.Air))
                    {
                        if (!AoeDic.ContainsKey(battle.Map.mapInfo.MapEnemyInfos.EnemyInfoList[i].MonsterID[j]))
                        {
                            AoeDic.Add(battle.Map.mapInfo.MapEnemyInfos.EnemyInfoList[i].MonsterID[j],
                                GetCombatPower(i, j));
                        }
                        else
                        {
                            AoeDic[battle.Map.mapInfo.MapEnemyInfos.EnemyInfoList[i].MonsterID[j]] +=
                                GetCombatPower(i, j);
                        }
                    }
                }
            }
        }
    }


    private int GetCombatPower(int i, int j)
    {
        // Weights by the wave entry's MonsterNumber for monster j, whereas
        // UpdateNextWaveEnemyPercent weights by the monster define's Count.
        return ResManager.Config.GetMonsterByid(battle.Map.mapInfo.MapEnemyInfos.EnemyInfoList[i].MonsterID[j]).CombatPower
            * battle.Map.mapInfo.MapEnemyInfos.EnemyInfoList[i].MonsterNumber[j];
    }

    /// <summary>
    /// 判断地图上是否高魔防
    /// </summary>
    /// <returns></returns>
    private bool GetIsHaveHighMagicDefenseEnemy()
    {
        // True when any monster in the map's enemy info has MDEF above 10.
        List<MonsterDefine> EAirList = battle.Map.mapInfo.MapEnemyInfos.GetAllMonsters();
        for (int i = 0; i < EAirList.Count; i++)
        {
            if (EAirList[i].MDEF > 10)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 判断地图上是否高物防
    /// </summary>
    /// <returns></returns>
    private bool GetIsHaveHighPhysicDefenseEnemy()
    {
        // True when any monster in the map's enemy info has PDEF above 10.
        List<MonsterDefine> EAirList = battle.Map.mapInfo.MapEnemyInfos.GetAllMonsters();
        for (int i = 0; i < EAirList.Count; i++)
        {
            if (EAirList[i].PDEF > 10)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 随机从目前AI可以建造的塔中选一个塔去建造
    /// </summary>
    /// <returns></returns>
    private int GetSuitTowerID()
    {
        //如果是true 随机造塔
        if (Setting.ISAIRandomCreat)
        {
            // With Setting.ISAIRandomCreat the pick is uniform over the battle's tower list, and
            // no statistics are touched.
            return battle.BattleInfo.towerList[random.Range(0, battle.BattleInfo.towerList.Count)].ID;

        }
        // Otherwise, finds the next-wave monster type whose share of current tower strength falls
        // furthest below its share of enemy power. It then chooses the listed tower that scores
        // highest against that type. A non-zero Setting.AppointTowerID overrides the result.
        int whichtower = 0;

        //赋值防御塔种类个数存储列表
        for (int i = 0; i < battle.Towers.Count; i++)
        {
            // Tallies built towers per TowerType into TowerNumberDic and derives TowerPercentDic
            // shares of the current tower count.
            int towerType = ((Tower)battle.Towers[i]).Prop.TowerDefine.TowerType;
            if (!EnemypercentInfo.TowerNumberDic.ContainsKey(towerType))
            {
                EnemypercentInfo.TowerNumberDic.Add(towerType, 1);
            }
            else
            {
                EnemypercentInfo.TowerNumberDic[towerType] += 1;
            }
        }

        for (int i = 0; i < battle.BattleInfo.towerList.Count; i++)
        {
            int tt = ResManager.Config.GetTowerByid(battle.BattleInfo.towerList[i].ID).TowerType;
            if (EnemypercentInfo.TowerNumberDic.ContainsKey(tt))
            {
                EnemypercentInfo.TowerPercentDic[tt] = EnemypercentInfo.TowerNumberDic[tt] / (battle.Towers.Count * 1f);
            }
        }

        EnemypercentInfo.EnemyTowerPowerDic.Clear();
        float total = 0;
        float total_enemy = 0;

        // For each next-wave monster type, sum2 measures how strongly the built non-mystery towers
        // answer it through GetValueByColumn, and it is stored in EnemyTowerPowerDic. sum1 scores
        // every available tower the same way.
        for (int i = 0; i < EnemypercentInfo.MonsterIdList.Count; i++)
        {
            //每种怪物 和 所生产的 塔战力值差值 的百分比
            //每种塔对应的战力值差值 = 每种塔所对应的克制怪物数量百分比 * 所造的塔数量
            float sum1 = 0;

            // The AI main table gives the monster's Column, which selects the M1..M40 weight in
            // GetValueByColumn.
            int EnemyColumn = ResManager.Config.GetAIMainByMonsterid(EnemypercentInfo.MonsterIdList[i]).Column;
            for (int j = 0; j < battle.BattleInfo.towerList.Count; j++)
            {
                int towerType = ResManager.Config.GetTowerByid(battle.BattleInfo.towerList[j].ID).TowerType;

                if (ResManager.Config.GetTowerByid(battle.BattleInfo.towerList[j].ID).TowerStyle != TowerStyle.mystery)
                {
                    sum1 += GetValueByColumn(EnemyColumn, towerType, EnemypercentInfo.EnemyNumberDic[EnemypercentInfo.MonsterIdList[i]],
                        EnemypercentInfo.EnemyNumberPercentDic[EnemypercentInfo.MonsterIdList[i]], battle.BattleInfo.towerList[j].ID);
                }

            }
            total += sum1;


            float sum2 = 0;
            for (int i_tower = 0; i_tower < battle.Towers.Count; i_tower++)
            {
                Tower ac = (Tower)battle.Towers[i_tower];
                if (ac.Prop.TowerDefine.TowerStyle != TowerStyle.mystery)
                {
                    sum2 += GetValueByColumn(EnemyColumn, ac.Prop.TowerDefine.TowerType, EnemypercentInfo.EnemyNumberDic[EnemypercentInfo.MonsterIdList[i]],
                        EnemypercentInfo.EnemyNumberPercentDic[EnemypercentInfo.MonsterIdList[i]], ac.Prop.TowerDefine.id);
                }

            }
            total_enemy += sum2;

            EnemypercentInfo.EnemyTowerPowerDic.Add(EnemypercentInfo.MonsterIdList[i], sum2);
        }

        // Normalises coverage to shares of the total so it can be compared with
        // EnemyPowerPercentDic. With no coverage at all, the zeros stay.
        for (int i = 0; i < EnemypercentInfo.MonsterIdList.Count; i++)
        {
            if (total_enemy > 0)
            {
                EnemypercentInfo.EnemyTowerPowerDic[EnemypercentInfo.MonsterIdList[i]] /= total_enemy;
            }
        }

        //获取差值最小的怪物
        int num = 0;
        float maxmaxmax = 0;
        // Picks the type with the lowest coverage share minus power share, the first one on ties.
        // Coverage 0.2 against power 0.6 gives -0.4, which beats coverage 0.8 against power 0.4
        // (0.4).
        for (int i = 0; i < EnemypercentInfo.MonsterIdList.Count; i++)
        {
            int monsterID = EnemypercentInfo.MonsterIdList[i];
            float testValue = EnemypercentInfo.EnemyTowerPowerDic[monsterID] - EnemypercentInfo.EnemyPowerPercentDic[monsterID];
            if (StartPrint)
            {
                BattleLog.Log("怪物：" + monsterID + "的防御差值" + testValue);
            }
            
            if (i == 0)
            {
                maxmaxmax = testValue;
                num = monsterID;
            }
            else
            {
                if (testValue < maxmaxmax)
                {
                    maxmaxmax = testValue;
                    num = monsterID;
                }
            }
        }

        //获取差值最小的怪物之后
        //在所有护甲列中所有塔的 护甲值 * 所有塔数量，护甲值最高的塔

        int whichTowerBest = 0;
        float enemyValue = 0f;
        // Chooses the listed tower with the highest score against that type, with mystery towers
        // scoring 0. Because the test is >=, later towers win ties, so the last tower in the list
        // is picked when every score is 0.
        for (int t = 0; t < battle.BattleInfo.towerList.Count; t++)
        {
            float test = 0;
            int EnemyColumnFinal = ResManager.Config.GetAIMainByMonsterid(num).Column;
            int towerTypeFinal = ResManager.Config.GetTowerByid(battle.BattleInfo.towerList[t].ID).TowerType;
            if (ResManager.Config.GetTowerByid(battle.BattleInfo.towerList[t].ID).TowerStyle != TowerStyle.mystery)
            {
                test = GetValueByColumn(EnemyColumnFinal, towerTypeFinal, EnemypercentInfo.EnemyNumberDic[num],
                        EnemypercentInfo.EnemyNumberPercentDic[num], battle.BattleInfo.towerList[t].ID);
            }

            if (test >= enemyValue)
            {
                whichTowerBest = battle.BattleInfo.towerList[t].ID;
                enemyValue = test;
            }
        }

        whichtower = whichTowerBest;
        if (Setting.AppointTowerID != 0)
        {
            whichtower = Setting.AppointTowerID;
        }
        return whichtower;
    }

    private int SelectTowerID()
    {
        int whichTowerBest = 0;
        float enemyValue2 = 0f;
        int enemyid = 0;
        foreach (int i in EnemypercentInfo.EnemyPowerDic.Keys)
        {
            if (EnemypercentInfo.EnemyPowerDic[i] >= enemyValue2)
            {
                enemyValue2 = EnemypercentInfo.EnemyPowerDic[i];
                enemyid = i;
            }
        }
        return whichTowerBest;
    }

    public void OnWaveStart(int num)
    {
        // For num other than 0, refreshes statistics for the next two waves and drops any pending
        // build, upgrade or saving plan. On every call it marks the first wave request as done and
        // clears the wave-request and item triggers so they re-arm from this wave's events.
        if (num != 0)
        {
            EnemypercentInfo = UpdateNextWaveEnemyPercent(num);
            AINextAction = NextAction.None;
            AiSaveGoldNum = 0;
            AiStartToSaveGold = false;
            ReadyToBuildTowerID = 0;
        }
        isFirstClickStart = true;
        isRingAppear = false;
        PropStartUseSymbol = false;
        PropStartUsePercent = 0;
    }

    public Tower TowerUpgrade(bool isForceBuild = false)
    {
        // Returns an upgradable tower (UpgradeTo not -1, working, CanUpgrade) or null. If
        // SelectTowerPoint left best spots, only a tower whose position times 100 equals one of
        // them qualifies, the last match winning, so the result can be null even with upgradable
        // towers. With no best spots, one is picked at random. isForceBuild replaces the result
        // with a random upgradable tower whenever one exists.
        List<Tower> canU = new List<Tower>();
        Tower tx = null;
        for (int i = 0; i < battle.Towers.Count; i++)
        {
            Tower tw = (Tower)battle.Towers[i];
            if ((tw.Prop.TowerDefine.UpgradeTo != -1) && (tw.IsStartWork) && (tw.Prop.CanUpgrade))
            {
                canU.Add(tw);
            }
        }

        if (canU.Count > 0 && LargestNumP.Count > 0)
        {
            for (int i = 0; i < canU.Count; i++)
            {
                for (int j = 0; j < LargestNumP.Count; j++)
                {
                    if (BattleFunc.ToFixVector2(canU[i].Prop.Pos).x * 100 == LargestNumP[j].x)
                    {
                        if (BattleFunc.ToFixVector2(canU[i].Prop.Pos).y * 100 == LargestNumP[j].y)
                        {
                            tx = canU[i];
                        }
                    }
                }
            }
        }
        else if (canU.Count > 0 && LargestNumP.Count == 0)
        {
            tx = canU[random.Range(0, canU.Count)];
        }

        if (isForceBuild && canU.Count > 0)
        {
            tx = canU[random.Range(0, canU.Count)];
        }
        return tx;
    }

    /// <summary>
    /// 根据怪物信息选择合适的道具位置
    /// </summary>
    /// <param name="r"></param>
    /// <returns></returns>
    public BattleGrid SelectSuitTowerPos(PropItemData propData, Fix64 r)
    {
        // Chooses an item target by AITarget. The options are the opponent tower with the most
        // opponent towers within grid distance r (itself included), a random own tower, or the
        // opponent monster with the most others within r using truncated x and z. Otherwise it
        // uses the hero's truncated position. The first strict maximum wins. The result is (0, 0)
        // when r is 0 or the chosen group is empty, and truncation means 30.9 counts as within 30.
        BattleGrid topGrid = new BattleGrid(0, 0);
        if (r != Fix64.Zero)
        {
            if (propData.PropDefine.AITarget == AITarget.EnemyTower)
            {
                int max = 0;
                for (int i = 0; i < battle.BattleInfo.OpponentBattle.Towers.Count; i++)
                {
                    int count1 = 0;
                    Tower t1 = (Tower)battle.BattleInfo.OpponentBattle.Towers[i];
                    for (int k = 0; k < battle.BattleInfo.OpponentBattle.Towers.Count; k++)
                    {
                        Tower t2 = (Tower)battle.BattleInfo.OpponentBattle.Towers[k];
                        int distaece = (int)BattleGrid.Distance(BattleFunc.GetGridPos(BattleFunc.ToFixVector2(t1.Prop.Pos)), BattleFunc.GetGridPos(BattleFunc.ToFixVector2(t2.Prop.Pos)));
                        if (distaece <= r)
                        {
                            count1++;
                        }
                    }
                    if (count1 > max)
                    {
                        topGrid = BattleFunc.GetGridPos(BattleFunc.ToFixVector2(t1.Prop.Pos));
                        max = count1;
                    }
                }

            }
            else if (propData.PropDefine.AITarget == AITarget.SelfTower)
            {
                if (battle.Towers.Count > 0)
                {
                    Tower t1 = (Tower)battle.Towers[random.Range(0, battle.Towers.Count)];
                    topGrid = BattleFunc.GetGridPos(BattleFunc.ToFixVector2(t1.Prop.Pos));
                }
            }
            else if (propData.PropDefine.AITarget == AITarget.EnemyMonster)
            {
                int max = 0;
                for (int i = 0; i < battle.BattleInfo.OpponentBattle.Monsters.Count; i++)
                {
                    int count1 = 0;
                    Unit t1 = battle.BattleInfo.OpponentBattle.Monsters[i];
                    for (int k = 0; k < battle.BattleInfo.OpponentBattle.Monsters.Count; k++)
                    {
                        Unit t2 = battle.BattleInfo.OpponentBattle.Monsters[k];
                        int distaece = (int)BattleGrid.Distance(new BattleGrid((int)t1.Prop.Pos.x, (int)t1.Prop.Pos.z), new BattleGrid((int)t2.Prop.Pos.x, (int)t2.Prop.Pos.z));
                        if (distaece <= r)
                        {
                            count1++;
                        }
                    }

                    if (count1 > max)
                    {
                        topGrid = new BattleGrid((int)t1.Prop.Pos.x, (int)t1.Prop.Pos.z);
                        max = count1;
                    }
                }

            }
            else
            {
                topGrid = new BattleGrid((int)battle.Hero.Prop.Pos.x, (int)battle.Hero.Prop.Pos.z);
            }
        }

        return topGrid;
    }

    /// <summary>
    /// 查表和计算战力值
    /// </summary>
    /// <returns>战力值</returns>
    private float GetValueByColumn(int c, int typeid, int monsterNumber, float percent, int towerid)
    {
        // Scores how well tower type typeid answers a monster in table column c. The column's
        // attack weight times the attacks that can land is added to the skill weight times the
        // skill targets, both capped by monsterNumber. The sum is multiplied by percent, then by
        // RankPower for towerid's level when that tower is found. Attack weight 5 with AttackNum
        // 2, skill weight 10 with SkillNum 1, 4 monsters and percent 0.5 give (5*2 + 10*1) * 0.5 =
        // 10; RankPower 1.2 makes it 12.
        AITowerAttackDefine aa = ResManager.Config.GetAITowerAttackByTowerID(typeid);
        AITowerSkillDefine bb = ResManager.Config.GetAITowerSkillByTowerID(typeid);
        AITowerDefine cc = ResManager.Config.GetAITowerByTowerID(typeid);
        int cf = (cc.SkillNum < monsterNumber) ? cc.SkillNum : monsterNumber;
        int attackCount = (cc.AttackNum < monsterNumber) ? cc.AttackNum : monsterNumber;
        float d = 0;
        switch ((EnumMonsterColumn)c)
        {
            case EnumMonsterColumn.M1:
                d = (aa.M1 * attackCount + bb.M1 * cf) * percent;
                break;
            case EnumMonsterColumn.M2:
                d = (aa.M2 * attackCount + bb.M2 * cf) * percent;
                break;
            case EnumMonsterColumn.M3:
                d = (aa.M3 * attackCount + bb.M3 * cf) * percent;
                break;
            case EnumMonsterColumn.M4:
                d = (aa.M4 * attackCount + bb.M4 * cf) * percent;
                break;
            case EnumMonsterColumn.M5:
                d = (aa.M5 * attackCount + bb.M5 * cf) * percent;
                break;
            case EnumMonsterColumn.M6:
                d = (aa.M6 * attackCount + bb.M6 * cf) * percent;
                break;
            case EnumMonsterColumn.M7:
                d = (aa.M7 * attackCount + bb.M7 * cf) * percent;
                break;
            case EnumMonsterColumn.M8:
                d = (aa.M8 * attackCount + bb.M8 * cf) * percent;
                break;
            case EnumMonsterColumn.M9:
                d = (aa.M9 * attackCount + bb.M9 * cf) * percent;
                break;
            case EnumMonsterColumn.M10:
                d = (aa.M10 * attackCount + bb.M10 * cf) * percent;
                break;
            case EnumMonsterColumn.M11:
                d = (aa.M11 * attackCount + bb.M11 * cf) * percent;
                break;
            case EnumMonsterColumn.M12:
                d = (aa.M12 * attackCount + bb.M12 * cf) * percent;
                break;
            case EnumMonsterColumn.M13:
                d = (aa.M13 * attackCount + bb.M13 * cf) * percent;
                break;
            case EnumMonsterColumn.M14:
                d = (aa.M14 * attackCount + bb.M14 * cf) * percent;
                break;
            case EnumMonsterColumn.M15:
                d = (aa.M15 * attackCount + bb.M15 * cf) * percent;
                break;
            case EnumMonsterColumn.M16:
                d = (aa.M16 * attackCount + bb.M16 * cf) * percent;
                break;
            case EnumMonsterColumn.M17:
                d = (aa.M17 * attackCount + bb.M17 * cf) * percent;
                break;
            case EnumMonsterColumn.M18:
                d = (aa.M18 * attackCount + bb.M18 * cf) * percent;
                break;
            case EnumMonsterColumn.M19:
                d = (aa.M19 * attackCount + bb.M19 * cf) * percent;
                break;
            case EnumMonsterColumn.M20:
                d = (aa.M20 * attackCount + bb.M20 * cf) * percent;
                break;
            case EnumMonsterColumn.M21:
                d = (aa.M21 * attackCount + bb.M21 * cf) * percent;
                break;
            case EnumMonsterColumn.M22:
                d = (aa.M22 * attackCount + bb.M22 * cf) * percent;
                break;
            case EnumMonsterColumn.M23:
                d = (aa.M23 * attackCount + bb.M23 * cf) * percent;
                break;
            case EnumMonsterColumn.M24:
                d = (aa.M24 * attackCount + bb.M24 * cf) * percent;
                break;
            case EnumMonsterColumn.M25:
                d = (aa.M25 * attackCount + bb.M25 * cf) * percent;
                break;
            case EnumMonsterColumn.M26:
                d = (aa.M26 * attackCount + bb.M26 * cf) * percent;
                break;
            case EnumMonsterColumn.M27:
                d = (aa.M27 * attackCount + bb.M27 * cf) * percent;
                break;
            case EnumMonsterColumn.M28:
                d = (aa.M28 * attackCount + bb.M28 * cf) * percent;
                break;
            case EnumMonsterColumn.M29:
                d = (aa.M29 * attackCount + bb.M29 * cf) * percent;
                break;
            case EnumMonsterColumn.M30:
                d = (aa.M30 * attackCount + bb.M30 * cf) * percent;
                break;
            // Columns M31 to M40, and any unlisted value, leave the score at 0.
            case EnumMonsterColumn.M31:
                break;
            case EnumMonsterColumn.M32:
                break;
            case EnumMonsterColumn.M33:
                break;
            case EnumMonsterColumn.M34:
                break;
            case EnumMonsterColumn.M35:
                break;
            case EnumMonsterColumn.M36:
                break;
            case EnumMonsterColumn.M37:
                break;
            case EnumMonsterColumn.M38:
                break;
            case EnumMonsterColumn.M39:
                break;
            case EnumMonsterColumn.M40:
                break;
            default:
                break;
        }

        TowerDefine towerDefine = ResManager.Config.GetTowerByid(towerid);
        if (StartPrint)
        {
            BattleLog.Log("towerid" + typeid + "战力值：" + d);

        }
        if (towerDefine != null)
        {
            // RankPower is indexed from 0, so a level 1 tower uses its first entry; the level must
            // lie within the array.
            d *= cc.RankPower[towerDefine.Level - 1];
            if (StartPrint)
            {
                BattleLog.Log("阶对应战力值：" + d);

            }
        }
        return d;
    }

    /// <summary>
    /// Values start at 1 to line up with the Column numbers from the AI main table. Only M1 to M30
    /// carry weights in GetValueByColumn.
    /// </summary>
    public enum EnumMonsterColumn
    {
        M1 = 1,
        M2,
        M3,
        M4,
        M5,
        M6,
        M7,
        M8,
        M9,
        M10,
        M11,
        M12,
        M13,
        M14,
        M15,
        M16,
        M17,
        M18,
        M19,
        M20,
        M21,
        M22,
        M23,
        M24,
        M25,
        M26,
        M27,
        M28,
        M29,
        M30,
        M31,
        M32,
        M33,
        M34,
        M35,
        M36,
        M37,
        M38,
        M39,
        M40
    }
}
