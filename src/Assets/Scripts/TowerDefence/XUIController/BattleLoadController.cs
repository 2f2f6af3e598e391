/*
 * Builds a battle scene behind a loading screen. Open takes the "self" BattleInfo and, if present,
 * the "opponent" one from the first context table, cross-links the two Battle objects and starts
 * the Load coroutine. Load creates the battle root and its child objects and five spawn pools,
 * then generates the map through InitMap before any pooling, because the pooling steps read map
 * data. PoolUnit fills the towerList and monsterList fields that PoolEffect then reads. After
 * setting up shadows, battles, input and the camera, Load either opens the battle UI or, for a PvP
 * battle with LastFrameID 3, reports full progress to the server and stays paused until
 * OnPvpBattleStart fires.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;

class BattleLoadController : UIController
{
    public UnityEngine.UI.Text Text;

    /// <summary>
    /// Load advances this through 10, 20, 40, 60, 70, 80 and 100, with state holding the matching
    /// stage label.
    /// </summary>
    int progress = 0;
    string state = string.Empty;

    /// <summary>
    /// Decompressed UTF-8 map text written by MapFileData; InitMap parses it once for each side it
    /// builds.
    /// </summary>
    string mapFileData = string.Empty;
    MapInfoLoad mapInfoLoad;

    PathologicalGames.SpawnPool UnitPool, EffectPool, UIPool, PathPool, AudioPool;
    UnityEngine.Transform PoolTr, BattleTr, MapTr, UITr;
    BattleInfo battleInfo, opponentInfo;

    table.Config config;
    ResManager resManager;
    UnityEngine.Camera gameCamera;

    public Battle battle, opponentBattle;

    /// <summary>
    /// Contexts[0] must be an XTable holding a BattleInfo under "self"; an "opponent" entry
    /// switches on every two-sided branch below.
    /// </summary>
    public override void Open()
    {
        resManager = ResManager.Instance;
        config = ResManager.Config;

        //获取战斗信息
        XTable xTable = Contexts[0] as XTable;
        battleInfo = xTable["self"] as BattleInfo;
        battle = new Battle(battleInfo);
        if (xTable.Contains("opponent"))
        {
            opponentInfo = xTable["opponent"] as BattleInfo;
            opponentBattle = new Battle(opponentInfo);

            // Registers the server's start signal, which releases the battles that Load pauses on
            // the PvP path.
            PvpSystem.Instance.OnPvpBattleStart = OnPvpBattleStart;
            battle.BattleInfo.OpponentBattle = opponentBattle;
            opponentBattle.BattleInfo.OpponentBattle = battle;
        }
        else
        {
            opponentBattle = null;
            opponentInfo = null;
        }
        
        BattleSystem.Instance.m_battle = battle;

        // The coroutine runs until its first yield, WaitForEndOfFrame, so the music and tip setup
        // below finish before any loading work.
        StartCoroutine(Load());

        var musicDefine = config.GetMusicByID(battleInfo.MapID);
        if (musicDefine != null)
        {
            AudioManager.Instance.PlayMusic(musicDefine.Music);
        }
        if (!battle.BattleInfo.IsPvp)
        {
            Text.gameObject.SetActive(true);
            // Random.Range with ints excludes the upper bound, so with TipsNum 5 the key is one of
            // Battle_Load_Tips1 to Battle_Load_Tips5.
            var s = string.Format("Battle_Load_Tips{0}", Random.Range(1, config.Common[0].TipsNum + 1));
            Text.text = Zalsatra.UILocalize.Get(s);
        }
        else
        {
            Text.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Collects the monster definitions summoned by each prop in the battle's PropList. Duplicates
    /// are kept, and a null PropList gives an empty list.
    /// </summary>
    List<table.MonsterDefine> GetAllMonsters(Battle btl)
    {
        var ret = new List<table.MonsterDefine>();
        if (btl.BattleInfo.PropList != null)
        {
            foreach (var info in btl.BattleInfo.PropList)
            {
                table.PropDefine pd = config.GetPropById(info.ID);
                foreach (int mon_tid in pd.SummonMonster)
                {
                    ret.Add(config.GetMonsterByid(mon_tid));
                }
            }
        }

        return ret;
    }    

    /// <summary>
    /// With PoolAllUnit set, returns the whole tower table. Otherwise it lists the battle's towers,
    /// their summons, hero summons, prop summons and the neutral towers of the map, then adds every
    /// upgrade step. The result may hold duplicates; PoolUnit removes them by model.
    /// </summary>
    List<table.TowerDefine> GetAllTowers(Battle btl)
    {
        var info = btl.BattleInfo;

        if (info.PoolAllUnit)
        {
            return config.Tower;
        }
        else
        {
            List<table.TowerDefine> towerList = new List<table.TowerDefine>();

            foreach (var tower in info.towerList)
            {
                table.TowerDefine tw = config.GetTowerByid(tower.ID);
                towerList.Add(tw);
            }
            // Iterates a snapshot because summons are appended to the same list, so summons are
            // expanded only one level here.
            foreach (var v in towerList.ToArray())
            {
                foreach (int tid in v.SummonUnit)
                {
                    towerList.Add(config.GetTowerByid(tid));
                }
            }

            //add hero towers
            table.HeroDefine heroDef = ResManager.Config.GetHeroByid(info.hero.ID);
            foreach (int tid in heroDef.SummonUnit)
            {
                towerList.Add(config.GetTowerByid(tid));
            }

            //add monster tower
            if (btl.BattleInfo.PropList != null)
            {
                foreach (var info2 in btl.BattleInfo.PropList)
                {
                    table.PropDefine pd = config.GetPropById(info2.ID);
                    foreach (int tid in pd.SummonTower)
                    {
                        towerList.Add(config.GetTowerByid(tid));
                    }
                }
            }

            //add map tower
            foreach (var eventInfo in battle.Map.mapInfo.EventInfos.ObjEventInfoList)
            {
                if (eventInfo.BrushType == EnumBrushType.NeutralTower)
                {
                    // EventStr is taken as a tower id; int.Parse throws if it is not numeric.
                    towerList.Add(config.GetTowerByid(int.Parse(eventInfo.EventStr)));
                }
            }

            // Count is re-read on each pass, so appended upgrades are walked too. Example: A
            // upgrades to B, B to C, and C has UpgradeTo -1. Visiting A appends B and C, and
            // visiting B appends C again.
            for (int i = 0; i < towerList.Count; ++i)
            {
                var temp = towerList[i];
                while (temp.UpgradeTo != -1)
                {
                    temp = config.GetTowerByid(temp.UpgradeTo);
                    towerList.Add(temp);
                }
            }

            return towerList;
        }
    }

    List<table.TowerDefine> towerList;
    List<table.MonsterDefine> monsterList;

    /// <summary>
    /// Must run after InitMap, since GetAllTowers and the enemy list read battle.Map.mapInfo.
    /// Gathers towers and monsters for both sides, turns them into a set of model paths and
    /// registers one unit pool per model. Monsters listed on the map are taken only from the self
    /// battle's map.
    /// </summary>
    void PoolUnit()
    {
        towerList = new List<table.TowerDefine>();
        towerList.AddRange(GetAllTowers(battle));
        if (opponentBattle != null)
        {
            towerList.AddRange(GetAllTowers(opponentBattle));
        }

        monsterList = new List<table.MonsterDefine>();
        if (battle.BattleInfo.PoolAllUnit)
        {
            monsterList.AddRange(config.Monster);
        }
        else
        {
            monsterList.AddRange(battle.Map.mapInfo.MapEnemyInfos.GetAllMonsters());
        }
        monsterList.AddRange(GetAllMonsters(battle));
        if (opponentBattle != null)
        {
            monsterList.AddRange(GetAllMonsters(opponentBattle));
        }

        //获得召唤物怪物
        foreach (var tw in towerList)
        {
            foreach (int tid in tw.SummonMonster)
            {
                monsterList.Add(config.GetMonsterByid(tid));
            }
        }

        // The sets collapse shared models, so each prefab gets a single pool even when many
        // definitions use it.
        HashSet<string> towermodels = new HashSet<string>(towerList.Select(tower => tower.Model));

        HashSet<string> monstermodels = new HashSet<string>();
        foreach (var m in monsterList)
        {
            foreach (var model in m.Model)
            {
                monstermodels.Add(model);
            }
        }

        HashSet<string> models = new HashSet<string>(towermodels);
        models.UnionWith(monstermodels);
        models.Add(config.GetHeroByid(battle.BattleInfo.hero.ID).Model);

        if (opponentBattle != null)
        {
            models.Add(config.GetHeroByid(opponentBattle.BattleInfo.hero.ID).Model);
        }

        foreach (var m in models)
        {
            // Each model is preloaded twice and has no instance cap; despawned copies are culled
            // after a delay of 200, at most 3 per pass.
            PathologicalGames.PrefabPool preAdd = new PathologicalGames.PrefabPool(resManager.LoadPrefab(m).transform);
            preAdd.preloadAmount = 2;
            preAdd.limitInstances = false;
            preAdd.cullDespawned = true;
            preAdd.cullDelay = 200;
            preAdd.cullMaxPerPass = 3;
            UnitPool.CreatePrefabPool(preAdd);
        }
    }

    /// <summary>
    /// Depends on the towerList and monsterList fields from PoolUnit, so it must run after it.
    /// Merges effect paths from towers, monsters, both heroes, the common config and both sides'
    /// props into one set, then registers one effect pool per path.
    /// </summary>
    void PoolEffect()
    {
        List<string> heroEffs = new List<string>();
        heroEffs.AddRange(config.GetHeroByid(battle.BattleInfo.hero.ID).Effect);
        if (opponentBattle != null)
        {
            heroEffs.AddRange(config.GetHeroByid(opponentBattle.BattleInfo.hero.ID).Effect);
        }

        HashSet<string> effPaths = new HashSet<string>();
        foreach (var tw in towerList)
        {
            foreach (var path in tw.Effect)
            {
                effPaths.Add(path);
            }
        }

        foreach (var mon in monsterList)
        {
            foreach (var path in mon.Effect)
            {
                effPaths.Add(path);
            }
        }

        foreach (var path in heroEffs)
        {
            effPaths.Add(path);
        }

        foreach (var path in config.GetCommon().Effect)
        {
            effPaths.Add(path);
        }

        if (battle.BattleInfo.PropList != null)
        {
            foreach (var info in battle.BattleInfo.PropList)
            {
                table.PropDefine prodef = config.GetPropById(info.ID);
                foreach (string path in prodef.Effect)
                {
                    effPaths.Add(path);
                }
            }
        }

        if (opponentBattle != null)
        {
            if (opponentBattle.BattleInfo.PropList != null)
            {
                foreach (var info in opponentBattle.BattleInfo.PropList)
                {
                    table.PropDefine prodef = config.GetPropById(info.ID);
                    foreach (string path in prodef.Effect)
                    {
                        effPaths.Add(path);
                    }
                }
            }
        }

        foreach (var path in effPaths)
        {
            PathologicalGames.PrefabPool preAdd = new PathologicalGames.PrefabPool(resManager.LoadPrefab(path).transform);
            preAdd.preloadAmount = 1;
            preAdd.limitInstances = false;
            preAdd.cullDespawned = true;
            preAdd.cullDelay = 200;
            preAdd.cullMaxPerPass = 3;
            EffectPool.CreatePrefabPool(preAdd);
        }
    }

    /// <summary>
    /// Pools a fixed set of ten road prefabs, loaded through ResManager like the units and effects.
    /// </summary>
    void PoolPath()
    {
        string[] paths = { "road1", "road2", "road3", "road4", "road5", "road6", "road7", "road8", "road9", "road10" };
        foreach (var path in paths)
        {
            PathologicalGames.PrefabPool preAdd = new PathologicalGames.PrefabPool(resManager.LoadPrefab(path).transform);
            preAdd.preloadAmount = 1;
            preAdd.limitInstances = false;
            preAdd.cullDespawned = true;
            preAdd.cullDelay = 200;
            preAdd.cullMaxPerPass = 3;
            PathPool.CreatePrefabPool(preAdd);
        }
    }

    /// <summary>
    /// Needs gameCamera, which Load sets before calling this; if it is missing, the error is logged
    /// and no UI pool is filled.
    /// </summary>
    void PoolUI()
    {
        if(gameCamera==null)
        {
            Debug.LogError("gameCamera is null");
            return;
        }

        List<string> paths = new List<string>{
            "Battle/BuildingBar",
            "Battle/BloodBar",
            "Battle/TipsAddItem",
            "Battle/BigTipsAddItem",
        };
        // The damage panel is pooled only for test battles.
        if (BattleSystem.Instance.m_battle_type == BattleType.Test)
        {
            paths.Add("Battle/DamagePanel");
        }

        foreach (var path in paths)
        {
            // These prefabs come from Resources rather than through ResManager.
            Transform prefab = UnityEngine.Resources.Load<Transform>(path);
            PathologicalGames.PrefabPool preAdd = new PathologicalGames.PrefabPool(prefab);
            preAdd.preloadAmount = 1;
            preAdd.limitInstances = false;
            preAdd.cullDespawned = true;
            preAdd.cullDelay = 200;
            preAdd.cullMaxPerPass = 3;
            UIPool.CreatePrefabPool(preAdd);
        }
    }

    /// <summary>
    /// Pools every prefab that ResManager loads from "audio", capped at 3 live instances each. With
    /// limitFIFO off, a spawn past the cap does not recycle the oldest instance, and despawned
    /// copies are never culled.
    /// </summary>
    void PoolAudio()
    {
        GameObject[] prefabs = ResManager.Instance.LoadAllPrefab("audio");
        foreach (var obj in prefabs)
        {
            PathologicalGames.PrefabPool preAdd = new PathologicalGames.PrefabPool(obj.transform);
            preAdd.preloadAmount = 1;
            preAdd.limitAmount = 3;
            preAdd.limitInstances = true;
            preAdd.limitFIFO = false;
            preAdd.cullDespawned = false;
            AudioPool.CreatePrefabPool(preAdd);
        }
    }

    IEnumerator Load()
    {
        // Lets Open and the current frame finish before any heavy work starts.
        yield return new WaitForEndOfFrame();

        //2单挑动画
        if (opponentBattle != null)
        {
            // The pairing screen stays up for 2 seconds before the scene is built.
            UIManager.Open(UIPanel.PvpPair, battle.BattleInfo.Playerinfo, opponentBattle.BattleInfo.Playerinfo);
            yield return new WaitForSeconds(2);
        }

        //3场景布置
        var prefab = UnityEngine.Resources.Load<GameObject>("Battle/battle");
        var go = Instantiate(prefab) as GameObject;
        go.name = "BattleRoot";
        BattleTr = go.transform;
        battle.RootGo = go;

        // One camera, found in the root prefab, serves both sides.
        gameCamera = BattleTr.GetComponentInChildren<UnityEngine.Camera>();
        battle.GameCamera = gameCamera;

        if (opponentBattle != null)
        {
            opponentBattle.RootGo = go;
            opponentBattle.GameCamera = gameCamera;
        }

        // UITr is the "Bar" child of the battle panel, so that panel must already exist for GetUI
        // to find it.
        var battleUI = UIManager.GetUI<BattleController>(UIPanel.Battle).gameObject;
        UITr = battleUI.FindGameObjectInChildrenRecursively("Bar").transform;
        {
            //4地图布置
            var selfRoot = new GameObject("Self");
            selfRoot.transform.parent = BattleTr;
            battle.BattleGo = selfRoot;
            battle.Map.View = selfRoot.AddComponent<MapView>();
        }
        if (opponentBattle != null)
        {
            var oppoRoot = new GameObject("Opponent");
            oppoRoot.transform.parent = BattleTr;
            opponentBattle.BattleGo = oppoRoot;
            opponentBattle.Map.View = oppoRoot.AddComponent<MapView>();
        }

        // MapTr must exist before InitMap, because GenerateWorld builds the map under it.
        PoolTr = new GameObject("Pool").transform;
        MapTr = new GameObject("Map").transform;
        PoolTr.SetParent(BattleTr);
        MapTr.SetParent(BattleTr);

        battle.MapGo = MapTr.gameObject;

        GameObject dummyGo = new GameObject("Dummy");
        dummyGo.transform.parent = BattleTr;
        battle.DummyGo = dummyGo;

        if (opponentBattle != null)
        {
            opponentBattle.MapGo = MapTr.gameObject;
            opponentBattle.DummyGo = dummyGo;
        }

        UnitPool = PathologicalGames.PoolManager.Pools.Create("Unit");
        UnitPool.group.SetParent(PoolTr);

        EffectPool = PathologicalGames.PoolManager.Pools.Create("Effect");
        EffectPool.group.SetParent(PoolTr);

        PathPool = PathologicalGames.PoolManager.Pools.Create("Path");
        PathPool.group.SetParent(PoolTr);

        // The UI pool lives under the battle panel's bar, and its scale is reset to one after
        // reparenting under the UI.
        UIPool = PathologicalGames.PoolManager.Pools.Create("UI");
        UIPool.group.SetParent(UITr);
        UIPool.transform.localScale = Vector3.one;

        AudioPool = PathologicalGames.PoolManager.Pools.Create("Audio");
        AudioPool.group.SetParent(PoolTr);

        // Each yield null below spreads one stage over a separate frame.
        yield return null;

        //4初始化地图
        yield return InitMap();
        progress = 10;
        state = "InitMap";

        yield return null;

        //7池化battle用的东西
        PoolUnit();
        progress = 20;
        state = "poolTower";

        yield return null;

        PoolEffect();
        progress = 40;
        state = "poolEffect";

        yield return null;

        progress = 60;
        state = "Pool UI";
        PoolUI();

        yield return null;

        progress = 70;
        state = "Pool Audio";
        PoolAudio();

        yield return null;

        progress = 80;
        state = "PoolPath";
        PoolPath();

        yield return null;

        progress = 100;
        state = "loading over";

        //8初始化地面
        InitShadow(new Vector2(battle.Map.mapInfo.MapLeft + battle.Map.mapInfo.MapX / 2f, battle.Map.mapInfo.MapDown + battle.Map.mapInfo.MapY / 2f),
                    battle.Map.mapInfo.MapX,
                    battle.Map.mapInfo.MapY);

        //9初始化各种
        battle.Init();
        if (opponentBattle != null)
        {
            opponentBattle.Init();
        }

        BattleInput battleInput = BattleTr.gameObject.AddMissingComponent<BattleInput>();
        battle.BattleInput = battleInput;
        battleInput.Init(battle);

        //播放出生动画
        RtsCamera rts = battle.GameCamera.GetComponent<RtsCamera>();
        // In PvP the camera bounds are the union of both maps, taking the minimum of the mins and
        // the maximum of the maxes.
        var minBounds = battle.Map.mapInfo.MinBounds;
        var maxBounds = battle.Map.mapInfo.MaxBounds;
        if (opponentBattle != null)
        {
            minBounds = new BattleGrid(System.Math.Min(minBounds.x, opponentBattle.Map.mapInfo.MinBounds.x),
                System.Math.Min(minBounds.y, opponentBattle.Map.mapInfo.MinBounds.y));
            maxBounds = new BattleGrid(System.Math.Max(maxBounds.x, opponentBattle.Map.mapInfo.MaxBounds.x),
                                        System.Math.Max(maxBounds.y, opponentBattle.Map.mapInfo.MaxBounds.y));
        }
        rts.MinBounds = new Vector3(minBounds.x, 0, minBounds.y);
        rts.MaxBounds = new Vector3(maxBounds.x, 0, maxBounds.y);

        //摄像机镜头讲究
        rts.Smoothing = false;
        rts.LookAt.x = battle.Hero.View.transform.localPosition.x;
        rts.LookAt.z = battle.Hero.View.transform.localPosition.z;
        // Sets the rotation halfway between the camera's rotation limits.
        rts.Rotation = Mathf.Lerp(rts.MaxRotation, rts.MinRotaion, 0.5f);
        DOTween.To(v => rts.Distance = v, 32, 16, 2).OnComplete(() =>
        {
            StartSmoothing();
        });
        DOTween.To(v => rts.Tilt = v, 80, 35, 2);
        
        
        GMSystem.Instance.InitBattle(battle, opponentBattle);

        // On this PvP path, Load reports 100 percent progress with message tag 205 and pauses both
        // battles. The switch to the battle UI then waits for OnPvpBattleStart.
        if (opponentBattle != null && BattleSystem.Instance.m_battle_type == BattleType.Pvp && battle.BattleInfo.LastFrameID==3)
        {
            //10 请求服务器
            var req = new SprotoType.PvpLoadUpdate.request();
            req.progress = 100;
            NetManager.Instance.SendToServer(req, 205);

            battle.Pause = true;
            opponentBattle.Pause = true;
        }
        else
        {
            // Otherwise the pairing screen plays its exit animation for 0.5 seconds before the
            // loader hands over to the battle panel; opponentBattle is null in PvE.
            if (opponentBattle != null)
            {
                UIManager.GetUI(UIPanel.PvpPair).GetComponent<Animation>().Play("PvpPairOut");
                yield return new WaitForSeconds(0.5f);
                UIManager.Close(UIPanel.PvpPair);
            }

            UIManager.Close(this);
            UIManager.Open(UIPanel.Battle, battle, opponentBattle);

        }
    }


    void OnPvpBattleStart()
    {
        StartCoroutine(WaitOneMoment());
    }

    /// <summary>
    /// Reached only through the PvP callback set in Open, where opponentBattle is non-null.
    /// Unpauses both battles and performs the same handover to the battle panel as Load.
    /// </summary>
    IEnumerator WaitOneMoment()
    {
        if (opponentBattle != null)
        {
            UIManager.GetUI(UIPanel.PvpPair).GetComponent<Animation>().Play("PvpPairOut");
            yield return new WaitForSeconds(0.5f);
            UIManager.Close(UIPanel.PvpPair);
        }

        battle.Pause = false;
        opponentBattle.Pause = false;

        UIManager.Close(this);
        UIManager.Open(UIPanel.Battle, battle, opponentBattle);
    }

    void StartSmoothing()
    {
        battle.GameCamera.GetComponent<RtsCamera>().Smoothing = true;
    }

    /// <summary>
    /// Loads the map file through WWW and decompresses it with CLZF2. The bytes are decoded as
    /// UTF-8 into mapFileData for InitMap to parse.
    /// </summary>
    IEnumerator MapFileData(string mapName)
    {
        //加载地图
        string url = ResManager.Instance.GetFilePath(mapName);
        WWW www = new WWW(url);
        yield return www;
        if (www.error != null)
            Debug.Log("Loading error : " + www.url + "\n" + www.error);

        //解压缩
        byte[] fileData = www.bytes;
        fileData = CLZF2.Decompress(fileData);
        this.mapFileData = System.Text.Encoding.UTF8.GetString(fileData, 0, fileData.Length);
    }

    /// <summary>
    /// For a normal map, reads the file and generates the self side. With an opponent, it also
    /// generates the opponent side and the shared side 2, all under MapTr with one
    /// MapElementCombine. An invade battle uses the map held by PveSystem and reads no file.
    /// </summary>
    IEnumerator InitMap()
    {
        mapInfoLoad = new MapInfoLoad();
        MapElementCombine mec = new MapElementCombine();
        if (!battleInfo.IsInvade)
        {    //1: 加载文件
            yield return MapFileData(battleInfo.MapID);

            //2：翻译json
            MapInfo mapInfo = mapInfoLoad.StringToData(this.mapFileData, battle.BattleInfo.Side);
            //设置方: 0己方 1 对方 2公共

            //3: 加载模型
            battle.Map.mapInfo = mapInfo;
            battle.Map.MapElementCombine = mec;

            yield return mapInfoLoad.GenerateWorld(mapInfo, MapTr, null, mec);

            if (opponentInfo != null)
            {
                MapInfo mapInfo2 = mapInfoLoad.StringToData(this.mapFileData, opponentBattle.BattleInfo.Side);
                opponentBattle.Map.mapInfo = mapInfo2;
                yield return mapInfoLoad.GenerateWorld(mapInfo2, MapTr, null, mec);
                MapInfo mapInfo3 = mapInfoLoad.StringToData(this.mapFileData, 2);
                yield return mapInfoLoad.GenerateWorld(mapInfo3, MapTr, null, mec);
                opponentBattle.Map.MapElementCombine = mec;
            }

            if (opponentBattle != null)
            {
                // A BattleRegion linking the two battles is added only in two-sided battles.
                BattleRegion br = BattleTr.gameObject.AddMissingComponent<BattleRegion>();
                br.Init(battle, opponentBattle);
            }
        }
        else
        {
            MapInfo mapInfo = PveSystem.Instance.m_invade_map;
            battle.Map.mapInfo = mapInfo;
            battle.Map.MapElementCombine = mec;
            yield return mapInfoLoad.GenerateWorld(mapInfo, MapTr, null, mec);
        }
    }

    /// <summary>
    /// Needs the "ShadowProjector" and "ShadowReceiver" children of the battle root prefab. The
    /// receiver is scaled by size/8, so a 40-wide map gives scale 5.
    /// </summary>
    void InitShadow(Vector2 center, int sizeX, int sizeY)
    {
        ShadowProjector sp = BattleTr.gameObject.
                                FindGameObjectInChildrenRecursively("ShadowProjector").
                                GetComponent<ShadowProjector>();
        sp.Init(center, sizeX, sizeY);

        Transform receiver = BattleTr.gameObject.FindGameObjectInChildrenRecursively("ShadowReceiver").transform;
        receiver.localPosition = new Vector3(center.x, 0.03f, center.y);
        receiver.localScale = new Vector3(sizeX / 8f, 1, sizeY / 8f);
    }
}
