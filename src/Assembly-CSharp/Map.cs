/*
 * Holds the battle map's grid data and the hero's path, and answers grid and path queries for the
 * rest of the battle. Path is split at validEndIndex: grids up to it are committed, and grids
 * after it are tentative steps added by MoveTemp. Move commits a new list, rebuilds PathIndexMap
 * and the brush-on-path lists, and resets Way. Init needs mapInfo and View to be set first; it
 * builds the path, sets up the map skills, poison timers and tower-spawn hook, and may lengthen
 * the wave list before the enemy infos are initialised. Chests register through AddOneTreasure and
 * pay out when the hero steps on them.
 */
using System.Collections.Generic;
using UnityEngine;

public class Map
{
    /// <summary>
    /// Must be assigned before Init; it supplies the path, the grid infos keyed by position in
    /// PosMgifDic, the map bounds and the wave data.
    /// </summary>
    public MapInfo mapInfo;
    private Battle battle;

    //存储路径
    public List<BattleGrid> Path = new List<BattleGrid>();
    //路径对应索引记录
    public Dictionary<BattleGrid, int> PathIndexMap = new Dictionary<BattleGrid, int>();

    //宝箱列表
    private List<BattleGrid> treasureList = new List<BattleGrid>();

    private BuildManager buildManager;

    /// <summary>
    /// Maps each of the four function brush types to its grids that lie on Path; it is built lazily
    /// and rebuilt on every Move.
    /// </summary>
    private Dictionary<EnumBrushType, List<BattleGrid>> functionGridsOnPath;

    /// <summary>
    /// Index of the last committed grid in Path. It starts at 0, Init sets it to Path.Count - 1,
    /// and after that only MoveTo changes it.
    /// </summary>
    private int validEndIndex;
    public int ValidEndIndex { get { return validEndIndex; } }

    public Way Way;
    public MapView View;
    private MapElementCombine mapElementCombine;
    public MapElementCombine MapElementCombine;

    public Map(Battle battle)
    {
        this.battle = battle;
        Way = new Way(this.battle);
    }

    public void Init()
    {
        buildManager = battle.BuildManager;

        List<BattleGrid> pathGrids = new List<BattleGrid>();
        for (int i = 0; i < mapInfo.PathList.Count; i++)
        {
            var path = mapInfo.PathList[i];
            pathGrids.Add(path);
        }

        // Builds Path, PathIndexMap and the function-grid lists; the next line then commits the
        // whole initial path.
        Move(pathGrids);

        validEndIndex = Path.Count - 1;

        View.Init(battle);
        InitMapUnit();

        // Runs for PvP when the defense AI flag is off, or for a PvE checkpoint whose config
        // Difficult is 0. It appends five copies of the original wave list, so there are six
        // rounds in all.
        if (battle.BattleInfo.IsPvp && (!battle.BattleInfo.UseDefenseAI || !battle.BattleInfo.UseDefenseAI) || (battle.BattleInfo.PveID > 0 && ResManager.Config.GetCheckPointByid(battle.BattleInfo.PveID).Difficult == 0))
        {
            var list = mapInfo.MapEnemyInfos.EnemyInfoList;
            var newList = new List<SheetInfo>(list);
            // The growth seed for the first copy is the last original wave's HpGrowUp; after each
            // pass it becomes the last copy's value, so growth compounds from pass to pass.
            var hpGrow = list[list.Count - 1].HpGrowUp;
            var totalC = list.Count;
            var needDiffic = new Dictionary<int, Fix64>();
            // needDiffic starts as a copy of the original difficulty table and gains one key per
            // copied wave; WaveDifficultDic must hold keys 1..n for n original waves, and Add
            // throws if a new key already exists.
            foreach (var item in mapInfo.WaveDifficultDic)
            {
                needDiffic.Add(item.Key, item.Value);
            }

            for (int i = 0; i < 5; i++)
            {
                var curAddList = new List<SheetInfo>();
                for (int j = 0; j < list.Count; j++)
                {
                    var d = (SheetInfo)list[j].Clone();
                    // Works out to list[j].HpGrowUp + hpGrow × W[n] / W[j+1], where W is the
                    // original difficulty table. With n = 2, W[1] = 1, W[2] = 2 and HpGrowUp
                    // values 1 and 3, hpGrow is 3, so the first copies get 3×2/1+1 = 7 and 3×2/2+3
                    // = 6, and the next pass uses 6 as hpGrow.
                    d.HpGrowUp = (hpGrow * mapInfo.WaveDifficultDic[list.Count] + list[j].HpGrowUp * mapInfo.WaveDifficultDic[(j + 1)]) / mapInfo.WaveDifficultDic[(j + 1)];
                    // Copied waves are numbered on from the running total, so with n = 2 the
                    // passes add ids 3-4, 5-6 and so on up to 12.
                    d.WaveId = totalC + j + 1;

                    // Each copy reuses the difficulty of the original wave it came from.
                    needDiffic.Add(totalC + j + 1, mapInfo.WaveDifficultDic[(j + 1)]);

                    curAddList.Add(d);
                }
                hpGrow = curAddList[curAddList.Count - 1].HpGrowUp;
                newList.AddRange(curAddList);
                totalC = newList.Count;
            }
            mapInfo.MapEnemyInfos.EnemyInfoList = newList;
            mapInfo.WaveDifficultDic = needDiffic;

            // The original list plus five copies.
            battle.BattleInfo.copyWaveCount = 6;
        }

        // Runs in every case, after any extension, so the enemy infos see the final wave list.
        mapInfo.MapEnemyInfos.Init(battle);
    }

    private void InitMapUnit()
    {
        InitSlowUnit();
        InitPoisonUnit();
        InitSilenceUnit();
        InitDecreaceDEFUnit();
        InitMapGridFunction();
    }

    //物流折扣
    private void InitSlowUnit()
    {
        // The map-wide slow effect is carried by a dummy unit at (1,1) that casts the skill
        // through a DummyState machine. The silence and defense-down setups below follow the same
        // pattern with a different skill and raw Fix64 argument.
        var dummy = battle.Actions.SpawnDummyUnit(new FixVector2(Fix64.One, Fix64.One));
        dummy.AddActiveSkill(BattleTableID.MapSlowSkillID, 1);

        dummy.Fsm = StateMachine.CreateWithInitState(typeof(DummyState), DummyState.DummySkill, dummy, Fix64.FromRaw(1024));
    }

    //毒气
    private void InitPoisonUnit()
    {
        // Covers every poison grid on the map, not only those on Path. Each grid gets its own
        // timer loop, started after a random delay between 5 and 10.
        var posionList = GetGridByBrush(EnumBrushType.Posion);
        foreach (var mgi in posionList)
        {
            Fix64 delay = battle.Random.Next((Fix64)5, (Fix64)10);
            // A new BattleGrid is passed as the timer argument; Posion reads it back from args[0]
            // and reschedules itself with that same grid.
            battle.BattleTimer.TimeOut(delay, Posion, new BattleGrid(mgi.GridPosX, mgi.GridPosY));
        }
    }

    //沉默浮岛
    private void InitSilenceUnit()
    {
        var dummy = battle.Actions.SpawnDummyUnit(new FixVector2(Fix64.One, Fix64.One));
        dummy.AddActiveSkill(BattleTableID.MapSilenceSkillID, 1);

        dummy.Fsm = StateMachine.CreateWithInitState(typeof(DummyState), DummyState.DummySkill, dummy, Fix64.FromRaw(409));
    }

    //减防浮岛
    private void InitDecreaceDEFUnit()
    {
        var dummy = battle.Actions.SpawnDummyUnit(new FixVector2(Fix64.One, Fix64.One));
        dummy.AddActiveSkill(BattleTableID.MapDecreaseDEFSkillID, 1);

        dummy.Fsm = StateMachine.CreateWithInitState(typeof(DummyState), DummyState.DummySkill, dummy, Fix64.FromRaw(409));
    }

    private void InitMapGridFunction()
    {
        // Subscribed once in Init, so the lambda runs for every tower spawned afterwards; towers
        // tagged 13 get no terrain buffs.
        battle.BattleEvent.TowerSpawn += (tower) =>
        {
            if (tower.Tags.HasTag(13))
                return;

            var towerDefine = tower.Prop.TowerDefine;
            var gridsDefine = ResManager.Config.GetGridsByID(towerDefine.GridID);

            // Grid x comes from Pos.x and grid y from Pos.z, both cast to int.
            var x = (int)tower.Prop.Pos.x;
            var y = (int)tower.Prop.Pos.z;

            bool onStage = false;
            bool onBase = false;
            bool onBlueHoly = false;
            bool onPurpleHoly = false;
            // gridsDefine.Grid stores footprint offsets as (dx, dy) pairs, so i steps by 2. Each
            // covered cell must exist in PosMgifDic, because HasBrush reads the info's brush list.
            for (int i = 0; i < gridsDefine.Grid.Count; i += 2)
            {
                int gridX = gridsDefine.Grid[i] + x;
                int gridY = gridsDefine.Grid[i + 1] + y;
                MapGridInfo mgi = GetGridInfo(gridX, gridY);
                if (HasBrush(mgi, EnumBrushType.Stage))
                    onStage = true;
                if (HasBrush(mgi, EnumBrushType.Base))
                    onBase = true;
                if (HasBrush(mgi, EnumBrushType.BlueHoly))
                    onBlueHoly = true;
                if (HasBrush(mgi, EnumBrushType.PurpleHoly))
                    onPurpleHoly = true;
            }

            // The flags merge the whole footprint, so each buff is added at most once per tower,
            // even when several cells carry the same brush.
            if (onStage)
                tower.BuffManager.AddBuff(null, BattleTableID.MapStageRangeBuffID, Fix64.Zero);
            if (onBase)
                tower.BuffManager.AddBuff(null, BattleTableID.MapShrubAttackBuffID, Fix64.Zero);
            if (onBlueHoly)
                tower.BuffManager.AddBuff(null, BattleTableID.MapGreenHolyBuffID, Fix64.Zero);
            if (onPurpleHoly)
                tower.BuffManager.AddBuff(null, BattleTableID.MapPurpleHolyBuffID, Fix64.Zero);
        };
    }

    /// <summary>
    /// 判断地表是否在寻路上
    /// </summary>
    private bool IsMapGridOnPath(MapGridInfo mapGridInfo)
    {
        // Linear scan over all of Path, tentative tail included.
        for (int i = 0; i < Path.Count; i++)
        {
            if (mapGridInfo.GridPosX == Path[i].x
                && mapGridInfo.GridPosY == Path[i].y)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 查找所有具有功能性的地表刷子
    /// </summary>
    private void FindFunctionGridsOnPath()
    {
        functionGridsOnPath = new Dictionary<EnumBrushType, List<BattleGrid>>();

        // Only these four types get entries; calling GetFunctionGridsOnPath with any other type
        // throws KeyNotFoundException.
        var brushList = new EnumBrushType[] { EnumBrushType.Posion, EnumBrushType.Swamp, EnumBrushType.BlueHoly, EnumBrushType.PurpleHoly };

        foreach (var brushType in brushList)
        {
            var temp = new List<BattleGrid>();
            // The list is registered before it is filled, so a type with no grid on the path still
            // maps to an empty list.
            functionGridsOnPath.Add(brushType, temp);

            var infoList = GetGridByBrush(brushType);
            // The cost is the number of grids with this brush times the Path length, and it is
            // paid again on every Move.
            infoList.RemoveAll(mapGridInfo => !IsMapGridOnPath(mapGridInfo));

            foreach (var mapGridInfo in infoList)
            {
                temp.Add(new BattleGrid(mapGridInfo.GridPosX, mapGridInfo.GridPosY));
            }
        }
    }

    public List<BattleGrid> GetFunctionGridsOnPath(EnumBrushType brushType)
    {
        // Built on first request if no Move has run yet.
        if (functionGridsOnPath == null)
        {
            FindFunctionGridsOnPath();
        }

        return functionGridsOnPath[brushType];
    }

    private List<MapGridInfo> GetGridByBrush(EnumBrushType brushType)
    {
        var infoList = new List<MapGridInfo>();
        foreach (var mapGridInfo in mapInfo.MapGridInfoList)
        {
            if (HasBrush(mapGridInfo, brushType))
                infoList.Add(mapGridInfo);
        }
        return infoList;
    }

    public HashSet<int> GetAllBrushType()
    {
        var set = new HashSet<int>();
        foreach (var mapInfo in mapInfo.MapGridInfoList)
        {
            var infos = mapInfo.BrushObjInfoList;
            foreach (var info in infos)
            {
                set.Add((int)info.BrushType);
            }
        }
        // Adds Treasurebox when any chest was registered through AddOneTreasure, whether or not a
        // grid carries that brush.
        if (treasureList.Count > 0)
        {
            set.Add((int)EnumBrushType.Treasurebox);
        }
        return set;
    }

    private bool HasBrush(MapGridInfo gridInfo, EnumBrushType brushType)
    {
        List<BrushInfo> brushList = gridInfo.BrushObjInfoList;
        for (int i = 0; i < brushList.Count; i++)
        {
            BrushInfo brush = brushList[i];
            if (brush.BrushType == brushType)
            {
                return true;
            }
        }
        return false;
    }

    public bool HasBrush(int x, int y, EnumBrushType brushType)
    {
        // Unlike GetGridInfo, this indexer throws KeyNotFoundException for a position that is not
        // in PosMgifDic.
        var info = mapInfo.PosMgifDic[new BattleGrid(x, y)];
        return HasBrush(info, brushType);
    }

    public bool IsWay(BattleGrid pos)
    {
        // Tentative steps count too, so grids walked by MoveTemp already block troops, and
        // IsValidMove refuses them unless the move is a step back.
        for (int i = 0; i < Path.Count; i++)
        {
            if (pos == Path[i])
            {
                return true;
            }
        }
        return false;
    }

    //移动
    public void Move(List<BattleGrid> path)
    {
        // Called with validEndIndex + 1, so the committed grids stay and the tentative tail gives
        // way to path; a null path only drops the tail.
        Path.RemoveFromToEnd(validEndIndex + 1);
        if (path != null)
        {
            Path.AddRange(path);
        }

        PathIndexMap.Clear();
        // PathIndexMap.Add throws on a repeated grid, so Path must never hold a grid twice;
        // IsValidMove keeps this by refusing any step onto the path except a step back.
        for (int i = 0; i < Path.Count; i++)
        {
            PathIndexMap.Add(Path[i], i);
        }

        //重新构建有效格子与索引
        FindFunctionGridsOnPath();

        Way.ResetPath(Path);
    }

    public void MoveTo(BattleGrid grid)
    {
        // Commits the path up to grid. It throws KeyNotFoundException if grid is not in
        // PathIndexMap, and steps added by MoveTemp since the last Move are not in it.
        validEndIndex = PathIndexMap[grid];
    }

    /// <summary>
    /// Codes: 1 allowed, -1 outside the map bounds, -2 onto the path other than a step back, -3
    /// onto a placed tower, -4 onto an unwalkable grid, -5 not enough move points. goback is set
    /// when the target is Path[ValidEndIndex] or the grid just before the current end.
    /// </summary>
    private int IsValidMove(Dir dir, out bool goback)
    {
        goback = false;

        BattleGrid start = Path[Path.Count - 1];
        BattleGrid target = start.GoTo(dir);

        // Valid x runs from MapLeft to MapRight - 1 and valid y from MapDown to MapUp - 1; for
        // example, MapLeft 0 and MapRight 10 allow x from 0 to 9.
        if (target.x < mapInfo.MapLeft || target.y < mapInfo.MapDown
            || target.x > mapInfo.MapRight - 1 || target.y > mapInfo.MapUp - 1)
        {
            return -1;
        }

        if (IsWay(target))
        {
            // Grids in PathIndexMap were on the path at the last Move; of those, only the
            // committed end may be entered again.
            if (PathIndexMap.ContainsKey(target))
            {
                if (target == Path[ValidEndIndex])
                {
                    goback = true;
                    return 1;
                }
                return -2;
            }
            else
            {
                // A grid added since the last Move may be entered only if it is the one just
                // before the current end, which undoes the last step.
                if (Path.Count >= 2 && Path[Path.Count - 2] == target)
                {
                    goback = true;
                    return 1;
                }
                return -2;
            }
        }

        if (buildManager.HasPlacedTower(target.x, target.y))
        {
            return -3;
        }

        // The in-bounds position must also exist in PosMgifDic, or the indexer throws.
        MapGridInfo mgi = mapInfo.PosMgifDic[new BattleGrid(target.x, target.y)];
        if (mgi.CanWalk == false)
        {
            return -4;
        }

        // The cost is that of the grid being entered; MoveTemp refunds the same amount when the
        // step is undone.
        int cost = GetCostMovePoint(target);
        if (battle.Hero.Prop.MovePoint < cost)
        {
            return -5;
        }

        return 1;
    }

    public bool HasTempMove()
    {
        return validEndIndex < Path.Count - 1;
    }

    public int MoveTemp(Dir dir)
    {
        bool goback;
        int result = IsValidMove(dir, out goback);
        if (result != 1)
        {
            return result;
        }

        if (goback == true)
        {
            // Refunds the cost of the grid being left, which is what was paid to enter it, then
            // drops that grid.
            BattleGrid start = Path[Path.Count - 1];
            int cost = GetCostMovePoint(start);
            battle.Hero.Prop.MovePoint += cost;
            Path.RemoveAt(Path.Count - 1);
        }
        else
        {
            BattleGrid start = Path[Path.Count - 1];
            BattleGrid target = start.GoTo(dir);
            int cost = GetCostMovePoint(target);
            battle.Hero.Prop.MovePoint -= cost;
            Path.Add(target);
        }

        // Reached only on success; rejected codes return earlier with Path, move points and view
        // unchanged.
        View.RefreshPath();
        View.SetRoadSignVisible(true);

        return 1;
    }

    public int[] GetPathArray(int start, int end)
    {
        List<int> pathArray = new List<int>();
        // Inclusive at both ends and flattened as x, y pairs: start 2 and end 3 give [x2, y2, x3,
        // y3].
        for (int i = start; i <= end; i++)
        {
            pathArray.Add(Path[i].x);
            pathArray.Add(Path[i].y);
        }
        return pathArray.ToArray();
    }

    public int GetCostMovePoint(BattleGrid pos)
    {
        var gridInfo = GetGridInfo(pos);
        // Logs and returns 1000 when the grid has no brush definition. pos must be in PosMgifDic,
        // since a null info is not checked.
        if (gridInfo.BrushDefine == null)
        {
            BattleLog.LogError("gridInfo.brushDefine is null");
            return 1000;
        }
        return gridInfo.BrushDefine.MovePoint;
    }

    public void MoveTemp(List<BattleGrid> path)
    {
        // Starts from the committed end, not the tentative end, so path should begin next to
        // Path[ValidEndIndex] with no tentative steps pending. Each step's result code is ignored,
        // and from moves to the listed grid either way.
        BattleGrid from = Path[ValidEndIndex];
        for (int i = 0; i < path.Count; i++)
        {
            BattleGrid to = path[i];
            Dir dir = BattleFunc.GetDir(from, to);
            MoveTemp(dir);
            from = to;
        }
    }

    public BattleGrid GetPathEndPoint(bool validPath)
    {
        if (validPath)
        {
            // true gives the committed end and false the tentative end; the two are the same grid
            // when HasTempMove is false.
            return Path[validEndIndex];
        }
        return Path[Path.Count - 1];
    }

    public MapGridInfo GetGridInfo(int x, int y)
    {
        var battleGrid = new BattleGrid(x, y);
        // Returns null for a position without map data; the BattleGrid and FixVector2 overloads
        // both route here.
        if (!mapInfo.PosMgifDic.ContainsKey(battleGrid))
        {
            return null;
        }
        return mapInfo.PosMgifDic[battleGrid];
    }

    public MapGridInfo GetGridInfo(BattleGrid grid)
    {
        return GetGridInfo(grid.x, grid.y);
    }

    public MapGridInfo GetGridInfo(FixVector2 grid)
    {
        return GetGridInfo((int)grid.x, (int)grid.y);
    }

    public BattleGrid GetNearestPath(Unit unit)
    {
        var pos = unit.Prop.Pos.ToFixVector2();
        return GetNearestPath(pos);
    }

    public BattleGrid GetNearestPath(FixVector2 pos)
    {
        BattleGrid gridPos = pos.GetGridPos();
        int dis = int.MaxValue;
        // Searches only committed grids, from validEndIndex down to 0, by squared grid distance;
        // because of <=, a tie goes to the lower index. From (0,0), with Path[0] = (1,0) and
        // Path[1] = (0,1) both at distance 1, Path[0] is returned. Path must not be empty.
        BattleGrid target = Path[0];
        for (int i = validEndIndex; i >= 0; i--)
        {
            var end = Path[i];
            int temp = (gridPos.x - end.x) * (gridPos.x - end.x) + (gridPos.y - end.y) * (gridPos.y - end.y);
            if (temp <= dis)
            {
                dis = temp;
                target = end;
            }
        }
        return target;
    }

    public int InPathIndex(FixVector2 pos)
    {
        BattleGrid gridPos = pos.GetGridPos();
        // An exact hit uses PathIndexMap; otherwise the method falls back to the index of the
        // nearest committed grid.
        if (PathIndexMap.ContainsKey(gridPos))
        {
            return PathIndexMap[gridPos];
        }
        else
        {
            return PathIndexMap[GetNearestPath(pos)];
        }
    }

    public int InPathIndex(Unit unit)
    {
        return InPathIndex(unit.Prop.Pos.ToFixVector2());
    }

    void Posion(params object[] args)
    {
        // Timer callback; args[0] is the grid passed by InitPoisonUnit or by the reschedule at the
        // end of this method.
        BattleGrid grid = (BattleGrid)args[0];

        PathologicalGames.PoolManager.Pools["Effect"].Spawn("poisongas", new Vector3(grid.x, 0, grid.y), Quaternion.identity);
        // Only monsters standing on this exact grid are hit.
        battle.Monsters.ForEach((unit) =>
        {
            var monsterGrid = BattleFunc.GetGridPos(unit.Prop.Pos.ToFixVector2());
            if (monsterGrid != grid)
            {
                return;
            }

            var monster = unit as Monster;
            //利刃无法对能力增强的单位造成减益效果
            if (monster.Tags.HasTag(6))
            {
                return;
            }
            // Damage is Args[0] of brush config 10 divided by 100, times the monster's MaxHP,
            // dealt as real damage with no source unit.
            var percent = ResManager.Config.GetBrushByid(10).Args[0] / 100;
            var damageValue = percent * monster.Prop.MaxHP;

            var damageTarget = table.DamageType.Real;

            battle.Actions.Damage(null, monster, damageValue, damageTarget);
        });

        // Reschedules with a new random delay between 5 and 10, so each poison grid keeps ticking
        // for as long as the battle timer runs.
        Fix64 delay = battle.Random.Next((Fix64)5, (Fix64)10);
        battle.BattleTimer.TimeOut(delay, Posion, grid);
    }

    public bool CanSetTroops(BattleGrid pos)
    {
        // Grids on the path, tentative steps included, and chest positions cannot take troops.
        return !IsWay(pos) && !treasureList.Contains(pos);
    }

    #region 宝箱功能

    public void AddOneTreasure(BattleGrid pos, List<ItemModel> itemModels)
    {
        // The pool key is built from the enum name, giving Treasurebox^Treasurebox1.
        var gameobj = battle.Map.MapElementCombine.GetObj(string.Format("{0}^{1}{2}", EnumBrushType.Treasurebox, EnumBrushType.Treasurebox, "1"));
        gameobj.transform.SetParent(battle.MapGo.transform);
        gameobj.transform.localPosition = new Vector3(pos.x, 0, pos.y);
        // Checks every hero move against this chest's position; on a match it starts the popups,
        // hides the chest and grants the items, and it leaves interruptMove unchanged.
        battle.BattleEvent.HeroMoveEvent += (BattleGrid battleGrid, ref bool interruptMove) =>
        {
            if (battleGrid != pos)
            {
                return;
            }

            // ShowItems is a coroutine and Map is not a MonoBehaviour, so the UIManager instance
            // runs it.
            UIManager.Instance.StartCoroutine(ShowItems(itemModels));

            gameobj.SetActive(false);
            AudioManager.Instance.PlaySound("Fight_Gold"); // the tables have no AudioLinker (its sound 10820)
            AddItem(itemModels);
        };
        // Recorded so that CanSetTroops and GetAllBrushType see the chest.
        treasureList.Add(pos);
    }

    private void AddItem(List<ItemModel> items)
    {
        foreach (var item in items)
        {
            // Item ids are cast directly to BattleItemType; an id with no matching case is only
            // logged.
            var t = (BattleItemType)item.m_id;
            var count = item.m_count;
            switch (t)
            {
                case BattleItemType.Gold:
                    battle.Gold += count;
                    battle.BattleResult.GetGold += (Fix64)count;
                    break;
                case BattleItemType.Life:
                    battle.Hero.ChangeLife(count);
                    break;
                case BattleItemType.MovePoint:
                    battle.Hero.Prop.MovePoint += count;
                    break;
                default:
                    BattleLog.Log("res need item " + t);
                    break;
            }
        }
    }

    /// <summary>
    /// Shows one popup every 0.4 seconds, in list order.
    /// </summary>
    private System.Collections.IEnumerator ShowItems(List<ItemModel> items)
    {
        foreach (var item in items)
        {
            ShowOneItem(item);
            yield return new WaitForSeconds(0.4f);
        }
    }

    private void ShowOneItem(ItemModel itemModel)
    {
        var trans = PathologicalGames.PoolManager.Pools["UI"].Spawn("BigTipsAddItem");
        trans.GetComponent<ItemIcon>().UpdateIcon(itemModel);
        // Placed at the hero's screen position, taken from the game camera.
        XUtility.SetPos(trans, battle.GameCamera.WorldToScreenPoint(battle.Hero.View.transform.position));
    }

    #endregion
}
