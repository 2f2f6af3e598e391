/*
 * Runs one side of a fixed-point battle simulation. The constructor swaps tower IDs from hero
 * features and builds the subsystems, and Init seeds gold, the map, the hero and the recurring
 * timers. Each InnerUpdate step saves the previous positions, advances the frame, applies queued
 * inputs, and then ticks timers, units, dead-unit removal, bullets, spawning and props. CheckInput
 * can refuse a frame in online PvP until that key frame's inputs arrive. UpdateView lerps render
 * transforms between the saved and current positions. In PvP two Battle instances point at each
 * other through BattleInfo.OpponentBattle, and GameResult writes the final state, result string
 * and monster stun onto both.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

/// <summary>
/// Battle field
/// </summary>
public class Battle 
{
    public SpawnManager SpawnManager;
    public BuildManager BuildManager;
    public Map Map;
    public BattleInfo BattleInfo;
    public BattleTimer BattleTimer;
    public BattleLog BattleLog;
    public BulletManager BulletManager;
    public Actions Actions;
    public BattleEvent BattleEvent;
    public BattleRandom Random;
    public BattleTech BattleTech;
    public BattleProperty BattleProperty;
    public MapEventManager MapEventManager;
    public MapLimit MapLimit;
    public HeroFeature HeroFeature;
    public DefenseAI DefenseAI;
    public PropController PropController;
    public BattleResult BattleResult;
    public BattleInput BattleInput;

    /// <summary>
    /// Live units that UpdateUnit ticks each frame and RemoveDeadUnit prunes once their IsDead flag
    /// is set.
    /// </summary>
    public List<Unit> Monsters = new List<Unit>();
    public List<Unit> Towers = new List<Unit>();
    public List<Unit> Dummys = new List<Unit>();
    //根节点
    public GameObject RootGo;
    //战场节点
    public GameObject BattleGo;
    public GameObject MapGo;
    public GameObject DummyGo;
    public Camera GameCamera;
    public StatBattleEnd StatBattleEnd;
    public BattleGuide BattleGuide;
    /// <summary>
    /// Counts catch-up passes in Update that left Frame unchanged; at 1000 the catch-up loop breaks
    /// and an error is logged.
    /// </summary>
    private int testLoop;
    /// <summary>
    /// When true, Update skips the simulation, while UpdateView keeps interpolating; ForceUpdate
    /// only steps frames in this state.
    /// </summary>
    private bool isPause;
    //战场是否结束
    public bool IsOver;
    public Hero Hero;
    /// <summary>
    /// Becomes true only at the end of Init, just before the inited event fires.
    /// </summary>
    public bool Inited;
    public Battle(BattleInfo battleInfo)
    {
        // Runs before anything else so every subsystem built below already sees the substituted
        // tower list.
        ReplaceTower(battleInfo);
        BattleInfo = battleInfo;
        battleInfo.battle = this;
        BattleInfo.BattleRecord.battle = this;

        BattleEvent = new BattleEvent();
        Map = new Map(this);
        BuildManager = new BuildManager(this);
        SpawnManager = new SpawnManager(this);
        BattleTimer = new BattleTimer();
        BattleLog = new BattleLog(this);
        BulletManager = new BulletManager(this);
        Actions = new Actions(this);
        // Seeded from the battle info, so a replay or the other client can rebuild the same random
        // stream for this battle.
        Random = new BattleRandom(this, (uint)battleInfo.RandomSeed);
        BattleProperty = new BattleProperty(this);
        BattleTech = new BattleTech(this);
        MapEventManager = new MapEventManager(this);
        MapLimit = new MapLimit(this);
        HeroFeature = new HeroFeature(this);
        // PropController and DefenseAI exist only in these modes; code that uses them elsewhere
        // checks for null first.
        if (battleInfo.IsPvp)
        {
            PropController = new PropController(this);
        }
        if (BattleInfo.UseDefenseAI)
        {
            DefenseAI = new DefenseAI(this);
        }

        StatBattleEnd = new StatBattleEnd();
        BattleResult = new BattleResult(this);
        BattleGuide = new BattleGuide(this);
    }

    public bool Pause
    {
        get { return isPause; }
        set { isPause = value; }
    }

    private Fix64 gold;

    /// <summary>
    /// Every assignment, including the -= in StealGold, passes through this setter, so the stored
    /// value never goes below zero and listeners always get the clamped value.
    /// </summary>
    public Fix64 Gold
    {
        get { return gold; }
        set
        {
            gold = value;
            // Example: gold 10 minus 15 gives -5, which is clamped to 0 before GoldChanged is
            // dispatched.
            if (gold < Fix64.Zero)
            {
                gold = Fix64.Zero;
            }
            BattleEvent.DispatchGoldChanged(gold);
        }
    }
  
    private int battleFrame;

    public int Frame
    {
        get
        {
            return battleFrame;
        }
    }

    /// <summary>
    /// Marks the frames where online PvP exchanges inputs; with NetFrame 3 these are frames 3, 6, 9
    /// and so on, and frame 0 is never one.
    /// </summary>
    public bool IsKeyFrame
    {
        get
        {
            return battleFrame > 0 && battleFrame % BattleDefine.NetFrame == 0;
        }
    }



    /// <summary>
    /// For each nonzero hero feature whose actions include ReplaceUnit, swaps the old tower ID in
    /// towerList for the new one, keeps its level and slot, and records the mapping in
    /// ReplaceTowerDict.
    /// </summary>
    private void ReplaceTower(BattleInfo battleInfo)
    {
        foreach (var kv in battleInfo.hero.heroFeatures)
        {
            // A feature value of 0 means the feature is not active, so its actions are skipped.
            if (kv.Value == 0)
            {
                continue;
            }
            var heroFeatureDefine = ResManager.Config.GetHeroFeatureByid(kv.Key);
            foreach (var actionId in heroFeatureDefine.ActionList)
            {
                var heroFeatureActionDefine = ResManager.Config.GetHeroFeatureActionByid(actionId);
                if (heroFeatureActionDefine.HeroFeatureType != table.HeroFeatureType.ReplaceUnit)
                {
                    continue;
                }
                // The old and new tower IDs come from the first entry of the action's two argument
                // arrays.
                int oldID = (int)(long)heroFeatureActionDefine.ActionArgs1[0];
                int newID = (int)(long)heroFeatureActionDefine.ActionArgs2[0];
                var tower = battleInfo.GetTower(oldID);
                if (tower == null)
                {
                    continue;
                }
                //这个id已经存在过了，不能替换
                if (battleInfo.towerList.Where(x => x.ID == newID).ToList().Count > 0)
                {
                    // Skips the swap when the new ID is already in the list, so one tower ID never
                    // appears twice.
                    continue;
                }
                // Inserting before removing keeps the slot: for [A,B,C] with B replaced, Insert at
                // 1 gives [A,B',B,C] and Remove(B) leaves [A,B',C].
                int index = battleInfo.towerList.IndexOf(tower);
                //创建塔用了replace后的id
                battleInfo.towerList.Insert(index, new BattleInfo.Tower { ID = newID, Level = tower.Level });
                battleInfo.towerList.Remove(tower);
                battleInfo.ReplaceTowerDict.Add(oldID, newID);
            }
        }
    }


    /// <summary>
    /// Must run once after construction and after RootGo and the views are in place; the order
    /// feeds map data to the limits, events and spawner before the hero is placed.
    /// </summary>
    public void Init()
    {   
        BattleTech.Init();
        MapLimit.Init(Map.mapInfo.MapLimitInfos);
        if (PropController != null)
        {
            PropController.Init();
        }
        // Starting gold is the map's base value plus the property bonus. It is also added to
        // BattleResult.GetGold below so the starting gold counts as income.
        Gold = (Fix64)Map.mapInfo.InitGold + BattleProperty.InitGold;
        MapEventManager.Init(Map.mapInfo.EventInfos.ObjEventInfoList);
        HeroFeature.Init();
        Map.Init();
        SpawnManager.Init();

        // The hero always starts on the map's hero-path start cell.
        BattleGrid heroStratPos = Map.mapInfo.GetHeroPathPos();
        Actions.SpawnHero(BattleInfo.hero.ID, new FixVector2((Fix64)heroStratPos.x, (Fix64)heroStratPos.y));

        if (DefenseAI != null)
        {
            DefenseAI.Init();
            // The first AI tick comes after 2 time units; UpdateDefenseAI then reschedules itself
            // every 1.
            BattleTimer.TimeOut((Fix64)2, UpdateDefenseAI);
        }
        if (BattleInfo.IsPvp)
        {
            // In PvP the first wave comes on a timer; otherwise waves depend on SpawnManager or on
            // SpawnWave inputs.
            BattleTimer.TimeOut(SpawnManager.PvpSpawnTime, SpawnManager.SpawnWave);
        }
        RegisterGameOver();
        BattleResult.GetGold += Gold;
        RegisterMonsterSpawn();
        Inited = true;
        BattleEvent.DispatchBattleInited();
    }

    /// <summary>
    /// Links game-over events to GameResult. In PvE a win or loss ends the battle at once. In PvP,
    /// winning alone only sets GameState to Win and waits, and the other side's outcome then
    /// settles win, lose or draw.
    /// </summary>
    void RegisterGameOver()
    {
        if (BattleInfo.OpponentBattle != null)
        {
            // Fires when the opponent's battle ends; this side reacts to the other side's result.
            BattleInfo.OpponentBattle.BattleEvent.GameOver+=(isWin =>
            {
                // The opponent lost, so this side wins unless it has already lost.
                if (isWin == false)
                {
                    if (BattleInfo.GameState != GameState.Lose)
                    {
                        BattleInfo.GameState = GameState.Win;
                        GameResult(1);
                    }
                }
                else
                {
                    // Both sides reached a win; if this side won first, the match becomes a draw.
                    if (BattleInfo.GameState == GameState.Win)
                    {
                        GameResult(0);
                    }
                }
            });
        }
        // Fires when this side's own battle ends.
        BattleEvent.GameOver += (isWin =>
        {
            BattleInfo.GameState = isWin ? GameState.Win : GameState.Lose;
            if (BattleInfo.IsPvp == false)
            {
                GameResult(isWin ? 1 : -1);
            }
            else
            {
                // This side won after the opponent had already won, so it is a draw; winning first
                // leaves GameState as Win with no result yet.
                if (isWin && BattleInfo.OpponentBattle.BattleInfo.GameState == GameState.Win)
                {
                    GameResult(0);
                    return;
                }
                else
                {
                    if (isWin == false)
                    {
                        GameResult(-1);
                        return;
                    }
                }
            }
        });
    }

    /// <summary>
    /// Builds the comparable end-state text for one side: uid, path end index, raw fixed-point
    /// gold, hero life and frame. Using the raw gold keeps the comparison exact.
    /// </summary>
    string GetResultStatus(Battle battle)
    {
        string ret = string.Empty;
        int movePoint = battle.Map.HasTempMove() ? battle.Hero.Prop.OrigalMovePoint : battle.Hero.Prop.MovePoint;
        ret = string.Format("uid:{0},path:{1},gold:{2},life:{3},frame{4}", battle.BattleInfo.Playerinfo.uid, 
            battle.Map.ValidEndIndex, battle.gold.RawValue, battle.Hero.Prop.Life, battle.Frame);
        return ret;
    }

    /// <summary>
    /// Takes 0 for draw, 1 for win and any other value for loss. It writes the mirrored state onto
    /// the opponent, freezes the battle, settles the replay check and stops both sides' monsters.
    /// </summary>
    void GameResult(int ret)
    {
        if (ret == 0)
        {
            BattleInfo.GameState = GameState.Draw;
        }
        else if (ret == 1)
        {
            BattleInfo.GameState = GameState.Win;
        }
        else
        {
            BattleInfo.GameState = GameState.Lose;
        }
        // The opponent gets the opposite result, so a win here becomes a loss there and a draw
        // stays a draw.
        if (BattleInfo.OpponentBattle != null)
        {
            if (ret == 0)
            {
                BattleInfo.OpponentBattle.BattleInfo.GameState = GameState.Draw;
            }
            else if (ret == 1)
            {
                BattleInfo.OpponentBattle.BattleInfo.GameState = GameState.Lose;
            }
            else
            {
                BattleInfo.OpponentBattle.BattleInfo.GameState = GameState.Win;
            }
        }

        // Pausing and setting IsOver stop Update and the PvP catch-up loop, and LastFrameID
        // records where the battle stopped.
        Pause = true;
        IsOver = true;
        BattleInfo.LastFrameID = Frame;
        string ResultStatus = string.Empty;
        if (BattleInfo.IsPvp)
        {
            List<Battle> list = new List<Battle>() { this, BattleInfo.OpponentBattle };
            // Ordering by uid makes both Battle instances produce the same joined string,
            // whichever side calls GameResult.
            list.Sort((a,b)=>
            {
                return a.BattleInfo.Playerinfo.uid.CompareTo(b.BattleInfo.Playerinfo.uid);
            });
            ResultStatus = string.Format("{0}_{1}",GetResultStatus(list[0]), GetResultStatus(list[1]));
        }
        else
        {
            ResultStatus = GetResultStatus(this);
        }
        // A preset Result, such as one carried by a replay, is compared instead of overwritten,
        // and the match decides Pass or NoPass.
        if (string.IsNullOrEmpty(BattleInfo.Result) == false)
        {
            BattleInfo.ReplayCheck = ResultStatus == BattleInfo.Result ? ReplayCheck.Pass : ReplayCheck.NoPass;  
            global::BattleLog.Debug(BattleInfo.Result + " " + ResultStatus);
        }
        else
        {
            // With no stored result, this run's status becomes the result for both sides.
            BattleInfo.Result = ResultStatus;
            if (BattleInfo.OpponentBattle != null)
            {
                BattleInfo.OpponentBattle.BattleInfo.Result = ResultStatus;
            }
        }
        BattleEvent.DispatchGameResult(ret);
        // Resets any speed-up so the end screen runs at normal time.
        Time.timeScale = 1;
        AudioManager.Instance.PlaySound(ret >= 0 ? "winner" : "lost");
        // Turns off the per-frame driver on the root object, so no more simulation ticks run after
        // the result.
        RootGo.GetComponent<BattleUpdate>().enabled = false;
        // Stops monsters on both fields so nothing moves after the result.
        AllMonsterStun();
        if (BattleInfo.OpponentBattle != null)
        {
            BattleInfo.OpponentBattle.AllMonsterStun();
        }
    }

    /// <summary>
    /// Forces every monster into Stun and runs one FSM update right away, so the new state is
    /// entered now rather than on the next tick.
    /// </summary>
    public void AllMonsterStun()
    {
        for (int i = 0; i < Monsters.Count; i++)
        {
            var monster = Monsters[i];
            monster.Fsm.ForceChangeState(MonsterState.Stun);
            monster.Fsm.Update();
        }
    }

    public void AllMonsterRun()
    {
        for (int i = 0; i < Monsters.Count; i++)
        {
            var monster = Monsters[i];
            monster.Fsm.ForceChangeState(MonsterState.MonsterRun);
            monster.Fsm.Update();
        }
    }

    /// <summary>
    /// Kills each monster through Actions; they leave the list later, when RemoveDeadUnit sees them
    /// dead.
    /// </summary>
    public void AllMonsterDie()
    {
        for (int i = 0; i < Monsters.Count; i++)
        {
            var monster = Monsters[i];
            Actions.Kill(monster as Monster);
        }
    }

    void Start()
    {
        BattleEvent.DispatchGameStart();
    }

    /// <summary>
    /// only update interpolation value && gameObject position and rotation
    /// despite pause or not,battle should update view
    /// </summary>
    public void UpdateView(float interpolation)
    {
        // Interpolation runs from LastPos to Pos, so 0 shows the previous simulation frame and 1
        // shows the current one.
        for (int i = 0; i < Monsters.Count; i++)
        {
            var unit = Monsters[i];
            UpdatePositionView(unit.View.transform, unit.Prop, interpolation);
        }
        // The hero is lerped the same way as the monsters.
        UpdatePositionView(Hero.View.transform, Hero.Prop, interpolation);
       
        for (int i = 0; i < BulletManager.Bullets.Count; i++)
        {
            var bullet = BulletManager.Bullets[i];
            // Bullets with no transform have no view to move; rotation is lerped the same way as
            // position.
            if (bullet.bulletTr != null)
            {
                UpdatePositionView(bullet.bulletTr, bullet, interpolation);
                bullet.bulletTr.rotation = Quaternion.Lerp(bullet.LastRotation, bullet.Roation, interpolation);
            }
        }
    }

    /// <summary>
    /// record all body last pos (use to interpolate pos of body)
    /// </summary>
    private void RecordLastPos()
    {
        // Called at the start of each InnerUpdate, before anything moves, so LastPos holds the
        // previous frame's position for UpdateView.
        for (int i = 0; i < Monsters.Count; i++)
        {
            var unit = Monsters[i];
            unit.Prop.LastPos = unit.Prop.Pos;
        }
        Hero.Prop.LastPos = Hero.Prop.Pos;
        for (int i = 0; i < BulletManager.Bullets.Count; i++)
        {
            var bullet = BulletManager.Bullets[i];
            bullet.LastPos = bullet.Pos;
            bullet.LastRotation = bullet.Roation;
        }
    }

    /// <summary>
    /// A LastPos of zero is taken as unset, for example for a newly spawned body, so the view snaps
    /// to Pos instead of sliding in from the origin.
    /// </summary>
    private void UpdatePositionView(Transform tr, Body body, float interpolation)
    {
        if (body.LastPos == FixVector3.Zero)
        {
            
            body.LastPos = body.Pos;
        }
        tr.localPosition = Vector3.Lerp(body.LastPos.ToVector3(), body.Pos.ToVector3(), interpolation);
    }
    /// <summary>
    /// Only works while paused; it steps the simulation two frames, skipping the Update pause
    /// check.
    /// </summary>
    public void ForceUpdate()
    {
        if (isPause == false)
        {
            return;
        }
        InnerUpdate();
        InnerUpdate();
    }
    /// <summary>
    /// Runs one simulation frame; the order below fixes what each system sees during the frame.
    /// </summary>
    public void InnerUpdate()
    {
        RecordLastPos();
        // The frame is bumped before CheckInput so the key-frame test uses the new frame number.
        battleFrame++;
        if (CheckInput() == false)
        {
            // When input is missing the frame is undone, so the next call retries the same frame.
            // LastPos already equals Pos, so the view holds still.
            battleFrame--;
            return;
        }
        // Timers fire first, so scheduled callbacks such as waves and AI act before units move.
        BattleTimer.Update();
        UpdateUnit();
        // Dead units are removed after every unit has updated, so removal never changes a list
        // while it is being iterated.
        RemoveDeadUnit();
        BulletManager.Update();
        SpawnManager.Update();
        if (PropController != null)
        {
            PropController.Update();
        }
    }

    /// <summary>
    /// Self-rescheduling AI tick: one update per time unit for as long as the timer keeps running.
    /// </summary>
    void UpdateDefenseAI()
    {
        DefenseAI.Update();
        BattleTimer.TimeOut((Fix64)1, UpdateDefenseAI);
    }

    /// <summary>
    /// Entry point for each tick: one frame when not paused, and in live PvP extra frames to catch
    /// up with received inputs.
    /// </summary>
    public void Update()
    {
        if (isPause)
        {
            return;
        }
        InnerUpdate();
        if (BattleInfo.IsPvp && BattleInfo.IsReplay == false)
        {
            // Catches up while received input batches run more than one ahead of the current net
            // frame. Example: NetFrame 3, Frame 6 (net frame 2) and 5 inputs give 5-2=3, so
            // another frame runs.
            while(BattleInfo.BattleRecord.Inputs.Count - Frame / BattleDefine.NetFrame > 1)
            {
                if (testLoop >= 1000)
                {
                    break;
                }
                // Stops as soon as either side ends so neither battle runs past the result.
                if (IsOver || BattleInfo.OpponentBattle.IsOver)
                {
                    break;
                }
                int tempFrame = Frame;
                InnerUpdate();
                // A frame that did not advance was blocked waiting for input and counts toward the
                // 1000-pass limit.
                if (tempFrame == Frame)
                {
                    testLoop++;
                }
            }
            if (testLoop == 1000)
            {
                global::BattleLog.LogError("掉帧了 " + Frame / BattleDefine.NetFrame +"  "+ Frame);
            }
        }
    }

    /// <summary>
    /// Fixed order each frame: towers, then monsters, then dummies, then the hero.
    /// </summary>
    private void UpdateUnit()
    {
        for (int i = 0; i < Towers.Count; i++)
        {
            Towers[i].Update();
        }
        for (int i = 0; i < Monsters.Count; i++)
        {
            Monsters[i].Update();
        }
        for (int i = 0; i < Dummys.Count; i++)
        {
            Dummys[i].Update();
        }
        // The hero updates last, after all other units.
        Hero.Update();
    }

    private void RemoveDeadUnit()
    {
        Towers.RemoveAll((unit) =>
        {
            return unit.IsDead;
        });
        Monsters.RemoveAll((unit) =>
        {
            return unit.IsDead;
        });
        Dummys.RemoveAll((unit) =>
        {
            return unit.IsDead;
        });
    }

    /// <summary>
    /// Applies the inputs for the current frame. It returns false only in online PvP, when a key
    /// frame has no inputs yet, and InnerUpdate then undoes the frame. A null input set counts as
    /// nothing to do.
    /// </summary>
    public bool CheckInput()
    {
        List<BattleRecord.Input> inputs = null;
        // PvE and offline play never block. Autoplay replays the recorded inputs for this frame;
        // live play takes the pending input and saves it to the record.
        if (BattleInfo.IsPvp == false || BattleInfo.IsOffline)
        {
            if (BattleInfo.IsAutoPlay)
            {
                inputs = BattleInfo.BattleRecord.GetInput(Frame);
            }
            else
            {
                inputs = BattleInfo.BattleRecord.CurInput;
                if (inputs != null)
                {
                    BattleInfo.BattleRecord.SaveCurInput();
                }
            }
            if (inputs == null)
            {
                return true;
            }
        }
        else
        {
            //当前不是关键帧则返回
            if (IsKeyFrame == false)
            {
                // Online PvP only applies inputs on key frames, so frames in between run with no
                // input.
                return true;
            }
            inputs = BattleInfo.BattleRecord.GetInput(Frame);
            //如果关键帧还没有输入则返回，并阻塞战场
            if (inputs == null)
            {
                // Missing inputs for a key frame stall the battle until they arrive.
                return false;
            }
        }
        
        foreach (var input in inputs)
        {
            switch (input.type)
            {
                // Args are tower ID, x, y as whole grid units. Inputs that are too short are
                // ignored.
                case InputType.BuildingTower:
                    if (input.args.Count < 3)
                    {
                        break;
                    }
                    int towerID = input.args[0];
                    int x = input.args[1];
                    int y = input.args[2];
                    // Build coordinates are whole-unit integers, while skill and item targets
                    // below are raw fixed-point values read with FromRaw.
                    FixVector2 pos = new FixVector2((Fix64)x, (Fix64)y);
                    Tower tower = Actions.SpawnTower(towerID, pos);//创建一个塔
                    // Stats only count towers that were really spawned, and only outside replays.
                    if (tower != null && !BattleInfo.IsReplay)
                    {
                        StatBattleEnd.AddTower(towerID, BattleInfo.GetTower(towerID).Level);
                    }
                    BattleLog.LogFile("BuildTower");
                    break;
                case InputType.SellTower:
                    if (input.args.Count < 1)
                    {
                        break;
                    }
                    int sellTowerID = input.args[0];
                    BuildManager.SellTower(sellTowerID);
                    break;
                case InputType.UpgradeTower:
                    if (input.args.Count < 1)
                    {
                        break;
                    }
                    int upgradeTowerID = input.args[0];
                    BuildManager.UpgradeTower(upgradeTowerID);
                    break;
                case InputType.UseSkill:
                    if (input.args.Count < 1)
                    {
                        break;
                    }
                    int skillID = input.args[0];
                    //进入技能状态
                    var skill = Hero.GetActiveSkillByID(skillID);
                    // An unknown skill ID is ignored.
                    if (skill == null)
                    {
                        break;
                    }
                    bool isHandle = false;
                    // Event listeners can set isHandle to take over the skill use, and the normal
                    // cast below is then skipped.
                    BattleEvent.DispatchHeroUseSkill(skill, ref isHandle);
                    if (isHandle)
                    {
                        break;
                    }
                    if (skill.IsStateValid() == false)
                    {
                        break;
                    }
                    // The optional target is args 1 and 2 as raw fixed-point values; without them
                    // the skill keeps its own targeting.
                    if (input.args.Count > 2)
                    {
                        int px = input.args[1];
                        int py = input.args[2];
                        skill.FindTarget(new FixVector2(Fix64.FromRaw(px), Fix64.FromRaw(py)));
                    }
                    Hero.Fsm.ForceChangeState(HeroState.Skill, skill);
                    // Casting any skill resets the hero's shared skill cooldown to the global
                    // value.
                    Hero.Prop.SkillCD = BattleDefine.SkillCD;
                    break;
                case InputType.MoveHero:
                    List<BattleGrid> path = new List<BattleGrid>();
                    // Args are read as x,y pairs; an unpaired trailing value is dropped. Example:
                    // [1,2,3,4,5] gives cells (1,2) and (3,4).
                    for (int i = 0; i + 1 < input.args.Count; i += 2)
                    {
                        path.Add(new BattleGrid(input.args[i], input.args[i + 1]));
                    }
                    // The whole move is refused if any cell is a key in the map's PathIndexMap.
                    if (path.Any(grid => Map.PathIndexMap.ContainsKey(grid)))
                    {
                        break;
                    }
                    Map.Move(path);
                    if (DefenseAI != null)
                    {
                        DefenseAI.DoHeroWalk(path);
                    }
                    //上一个状态如果是移动则不再执行该帧移动操作
                    Hero.Fsm.ForceChangeState(HeroState.HeroRun, false);
                    // Forces the run state with false as its argument.
                    break;
                case InputType.SpawnWave:
                    BattleLog.LogFile("spawn wave");
                    // Cancels the pending wave timer so a manual call does not also fire a timed
                    // wave.
                    SpawnManager.CancelSpawnTimer();
                    SpawnManager.SpawnWave();
                    break;
                case InputType.DoEvent:
                    break;
                case InputType.Quit:
                    // Marks the end type as a quit only when it was still 1; the hero's life is
                    // then zeroed and a loss is dispatched.
                    if (StatBattleEnd.end_type == 1)
                    {
                        StatBattleEnd.end_type = 3;
                    }
                    Hero.Prop.Life = 0;
                    BattleEvent.DispatchGameOver(false);
                    break;
                case InputType.UseItem:
                    // Items exist only where a PropController was created, which is PvP.
                    if (input.args.Count < 1 || PropController == null)
                    {
                        break;
                    }
                    int propID = input.args[0];
                    // Unknown or missing item data is logged and ignored.
                    var prop = PropController.GetPropItemData(propID);
                    if (prop == null)
                    {
                        global::BattleLog.Debug("cant use prop, data is null");
                        break;
                    }
                    BattleEvent.DispatchUseItem(prop);
                    // Each action of the item runs in turn. When a target position is given,
                    // targets are found again for each action using that action's side and target
                    // args.
                    for (int j = 0; j < prop.ActionList.Count; ++j)
                    {
                        var propDefine = prop.ActionList[j];
                        if (input.args.Count > 2)
                        {
                            int px = input.args[1];
                            int py = input.args[2];
                            prop.FindTarget(new FixVector2(Fix64.FromRaw(px), Fix64.FromRaw(py)), propDefine.PropSide, propDefine.TargetArgs, prop.TargetArgs);
                        }

                        if (propDefine != null)
                        {
                            if (propDefine.Action == "AddBuff" || propDefine.Action == "StrongBuff")
                            {
                                if (prop.Targets.Count > 0)
                                {
                                    int level = 1;
                                    // The level is the one from the last matching PropList entry,
                                    // or 1 if none match. It is a 1-based index, so level 2 reads
                                    // entry [1] of the arrays.
                                    foreach (var temp in BattleInfo.PropList)
                                    {
                                        if (temp.ID == prop.PropDefine.Id)
                                        {
                                            level = temp.Level;
                                        }
                                    }
                                    foreach (var target in prop.Targets)
                                    {
                                        if (propDefine.Action == "StrongBuff")
                                        {
                                            // StrongBuff passes the buff ID, the level's value,
                                            // the level and, as an extra argument, the first value
                                            // of ActionPara2.
                                            target.BuffManager.AddBuff(null, (int)(long)propDefine.ActionPara1[0], propDefine.ActionPara2[level - 1], level, propDefine.ActionPara2[0]);
                                        }
                                        else
                                        {
                                            target.BuffManager.AddBuff(null, (int)(long)propDefine.ActionPara1[0], propDefine.ActionPara2[level - 1], level);
                                        }
                                    }
                                }
                            }
                            else if (propDefine.Action == "ResumeHP")
                            {
                                if (prop.Targets.Count > 0)
                                {
                                    foreach (var target in prop.Targets)
                                    {
                                        // Targets are cast to Monster for healing; the prop side
                                        // decides whether this field's or the opponent's Actions
                                        // does the healing.
                                        var monster = target as Monster;
                                        int level = 1;
                                        foreach (var temp in BattleInfo.PropList)
                                        {
                                            if (temp.ID == prop.PropDefine.Id)
                                            {
                                                level = temp.Level;
                                            }
                                        }
                                        //self
                                        if (prop.PropDefine.PropSide == table.PropSide.Self)
                                        {
                                            Actions.HealByValue(monster, propDefine.ActionPara1[level - 1]);
                                            // The rate is given in percent; for example 30 becomes
                                            // 0.3 of max HP.
                                            Actions.HealByRate(monster, propDefine.ActionPara2[0] / 100);
                                        }
                                        else
                                        {
                                            BattleInfo.OpponentBattle.Actions.HealByValue(monster, propDefine.ActionPara1[level - 1]);
                                            BattleInfo.OpponentBattle.Actions.HealByRate(monster, propDefine.ActionPara2[0] / 100);
                                        }
                                    }
                                }
                            }
                            else if (propDefine.Action == "SpawnMonster")
                            {
                                Fix64 hpModNum = Fix64.One;
                                Fix64 goldModNum = Fix64.One;
                                int level = 1;
                                foreach (var temp in BattleInfo.PropList)
                                {
                                    if (temp.ID == prop.PropDefine.Id)
                                    {
                                        level = temp.Level;
                                    }
                                }
                                // HP scaling is ActionPara4 for the level over 100, for example
                                // 150 gives 1.5. Gold growth ends up as the GoldGrowUp of the last
                                // enemy entry, and both stay One if the list is empty.
                                foreach (var temp in Map.mapInfo.MapEnemyInfos.EnemyInfoList)
                                {
                                    hpModNum = propDefine.ActionPara4[level - 1] / 100f;
                                    goldModNum = temp.GoldGrowUp;
                                }
                                //self
                                if (prop.PropDefine.PropSide == table.PropSide.Self)
                                {
                                    // The monster spawns at the first path cell of the chosen
                                    // side's field.
                                    Actions.SpawnMonster((int)(long)propDefine.ActionPara1[0], Map.Path[0], propDefine.ActionPara2[0], hpModNum, goldModNum, true, false);
                                }
                                else
                                {
                                    BattleInfo.OpponentBattle.Actions.SpawnMonster((int)(long)propDefine.ActionPara1[0], BattleInfo.OpponentBattle.Map.Path[0], propDefine.ActionPara2[0], hpModNum, goldModNum, true, false);
                                }
                            }
                            else if (propDefine.Action == "StealGold")
                            {
                                Fix64 stealGold = Fix64.Zero;
                                // Moves a percentage of the opponent's gold. Example: opponent
                                // gold 200 and value 25 gives 50 taken from them and 50 added
                                // here, and both assignments go through the clamping Gold setter.
                                stealGold = BattleInfo.OpponentBattle.Gold * (int)(long)propDefine.ActionPara1[0] / 100;
                                BattleInfo.OpponentBattle.Gold -= stealGold;
                                Gold += stealGold;
                            }
                            else if (propDefine.Action == "HeroSkillCD")
                            {
                                for (int k = 0; k < Hero.ActiveSkills.Count; k++)
                                {
                                    if (!(Hero.ActiveSkills[k] is NormalAttack))
                                    {
                                        // Cuts the cooldown of each non-basic skill by a
                                        // percentage. Example: CD 10 and value 20 gives 10 - 2 =
                                        // 8.
                                        Hero.ActiveSkills[k].CD -= Hero.ActiveSkills[k].CD * (int)(long)propDefine.ActionPara1[0] / 100;
                                    }
                                }
                            }
                            else if (propDefine.Action == "ForbidenProp")
                            {
                                int level = 1;
                                foreach (var temp in BattleInfo.PropList)
                                {
                                    if (temp.ID == prop.PropDefine.Id)
                                    {
                                        level = temp.Level;
                                    }
                                }
                                // Sets the forbid duration for the level on the chosen side's
                                // PropController and restarts its countdown from that value.
                                if (prop.PropDefine.PropSide == table.PropSide.Self)
                                {
                                    PropController.ForBiddenTime = propDefine.ActionPara1[level - 1];
                                    PropController.ForBiddenTimeCountDown = PropController.ForBiddenTime;
                                }
                                else
                                {
                                    BattleInfo.OpponentBattle.PropController.ForBiddenTime = propDefine.ActionPara1[level - 1];
                                    BattleInfo.OpponentBattle.PropController.ForBiddenTimeCountDown = BattleInfo.OpponentBattle.PropController.ForBiddenTime;
                                }
                            }
                            else if (propDefine.Action == "BornEffect")
                            {
                                var effect = ResManager.Config.GetEffectByid((int)(long)propDefine.ActionPara1[0]);
                                string name = effect.EffectName[0];
                                if (prop.PropDefine.PropSide == table.PropSide.Self)
                                {
                                    // Pooled effects sit at the effect height, on the path start
                                    // of the chosen side.
                                    PoolManager.Pools["Effect"].Spawn(name, new Vector3(Map.Path[0].x, 0.2f, Map.Path[0].y), Quaternion.identity);
                                }
                                else
                                {
                                    PoolManager.Pools["Effect"].Spawn(name, new Vector3(BattleInfo.OpponentBattle.Map.Path[0].x, 0.2f, BattleInfo.OpponentBattle.Map.Path[0].y), Quaternion.identity);
                                }
                            }
                            else if (propDefine.Action == "FireEffect")
                            {
                                // Fire effects need a target position, given as raw fixed-point
                                // args 1 and 2.
                                if (input.args.Count > 2)
                                {
                                    int px = input.args[1];
                                    int py = input.args[2];
                                    FixVector2 targetVec = new FixVector2(Fix64.FromRaw(px), Fix64.FromRaw(py));
                                    var effect = ResManager.Config.GetEffectByid((int)(long)propDefine.ActionPara1[0]);
                                    string name = effect.EffectName[0];
                                    //self
                                    if (prop.PropDefine.PropSide == table.PropSide.Self)
                                    {
                                        PoolManager.Pools["Effect"].Spawn(name, new Vector3((float)targetVec.x, 0.2f, (float)targetVec.y), Quaternion.identity);
                                    }
                                    else
                                    {
                                        PoolManager.Pools["Effect"].Spawn(name, new Vector3((float)targetVec.x, 0.2f, (float)targetVec.y), Quaternion.identity);
                                    }
                                }
                            }
                            else if (propDefine.Action == "BuildTower")
                            {
                                if (input.args.Count > 2)
                                {
                                    int level = 1;
                                    foreach (var temp in BattleInfo.PropList)
                                    {
                                        if (temp.ID == prop.PropDefine.Id)
                                        {
                                            level = temp.Level;
                                        }
                                    }
                                    int px = input.args[1];
                                    int py = input.args[2];
                                    FixVector2 targetVec = new FixVector2(Fix64.FromRaw(px), Fix64.FromRaw(py));
                                    int spriteTowerID = (int)(long)propDefine.ActionPara1[0];
                                    Fix64 time = propDefine.ActionPara2[0];
                                    Fix64 life = propDefine.ActionPara3[0];
                                    Fix64 offset = propDefine.ActionPara4[0];
                                    // The sprite tower is placed at the target shifted by the same
                                    // offset on both axes, with the duration, life and level taken
                                    // from the action.
                                    Actions.SpawnSpriteTower(spriteTowerID, null, new FixVector2(targetVec.x + offset, targetVec.y + offset), time, level, life);
                                }

                            }
                            else if (propDefine.Action == "RemoveBuff")
                            {
                                if (prop.Targets.Count > 0)
                                {
                                    foreach (var target in prop.Targets)
                                    {
                                        // Removes buffs with the ID from ActionPara1, passing the
                                        // value from ActionPara2 as the second argument.
                                        target.BuffManager.RemoveBuff(new List<int>() { (int)(long)propDefine.ActionPara1[0] }, (int)(long)propDefine.ActionPara2[0]);
                                    }
                                }
                            }
                        }
                    }

                    // The item slot is cleared once all of its actions have run.
                    PropController.ClearItem(propID);
                    break;
                case InputType.BuySlot:
                    { PropController.BuySlot(); }
                    break;
                case InputType.BuyTimeCount:
                    { PropController.BuyTimeCount(); }
                    break;
                case InputType.Reborn:
                    Hero.Reborn();
                    break;
                default:
                    break;
            }
        }
        return true;
    }

    /// <summary>
    /// Polls every 3 time units and declares a win once no monsters are left.
    /// </summary>
    public void CheckGameWin()
    {
        if (Monsters.Count == 0)
        {
            BattleEvent.DispatchGameOver(true);
        }
        else
        {
            BattleTimer.TimeOut((Fix64)3.0f, CheckGameWin);
        }
 
    }

    bool playingBossBgm;
    /// <summary>
    /// In PvP only side 0 subscribes, so the boss music is driven once for both fields.
    /// </summary>
    void RegisterMonsterSpawn()
    {
        if (BattleInfo.IsPvp)
        {
            if (BattleInfo.Side != 0)
            {
                return;
            }
        }
        // Every monster spawned on this field passes through OnMonsterSpawn.
        BattleEvent.MonsterSpawn += OnMonsterSpawn;
    }

    private void OnMonsterSpawn(Monster monster)
    {
        // While boss music is playing, further spawns are ignored until CheckBossBgm clears the
        // flag.
        if (playingBossBgm)
        {
            return;
        }
        if (monster.Tags.HasTag((int)table.Tag.Boss))
        {
            playingBossBgm = true;
            AudioManager.Instance.PlayMusic(ResManager.Config.GetMusicByID("boss").Music, true);
            // Starts the boss-count check right away; it keeps polling every 10 time units.
            CheckBossBgm();
            return;
        }
  
    }

    /// <summary>
    /// Restores the map's music once no boss remains on this field, or on either field in PvP;
    /// otherwise it checks again after 10 time units.
    /// </summary>
    private void CheckBossBgm()
    {
        if (playingBossBgm == false)
        {
            return;
        }
        int bossCount = Monsters.Where(m => m.Tags.HasTag((int)table.Tag.Boss)).Count();
        if (BattleInfo.IsPvp)
        {
            bossCount += BattleInfo.OpponentBattle.Monsters.Where(m => m.Tags.HasTag((int)table.Tag.Boss)).Count();
        }
        if (bossCount == 0)
        {
            AudioManager.Instance.PlayMusic(ResManager.Config.GetMusicByID(BattleInfo.MapID).Music, true);
            playingBossBgm = false;
        }
        else
        {
            BattleTimer.TimeOut((Fix64)10.0f, CheckBossBgm);
        }
    }



}
