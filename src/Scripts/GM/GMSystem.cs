/*
 * Runs GM commands typed into the console as Lua calls on this component, keeps a record of those
 * commands between sessions, and offers cheats on the current battle along with an automated map
 * test loop. Awake loads the command record from the persistent "gmrecord" file and creates the
 * Lua environment. OnDestroy writes the record back and disposes the environment. The cheat
 * methods act on the battle and opponentBattle fields, so InitBattle must set those first.
 * AutoTest collects map file names, and TestNextMap starts one battle per map, chaining to the
 * next map when that battle's GameResult event fires.
 */
using System;
using Zalsatra;
using System.IO;
using System.Linq;
using XLua;
using LitJson;
using table;
using UnityEngine;
using SprotoType;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Marked for xLua so the Lua strings built in DoString can reach public members through
/// CS.GMSystem.Instance.
/// </summary>
[LuaCallCSharp(GenFlag.No)]
public class GMSystem : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; every Lua command reaches the component through this field, so only the most
    /// recently awakened instance receives commands.
    /// </summary>
    public static GMSystem Instance;
    /// <summary>
    /// A single environment shared by every DoString call, so Lua globals left by one command are
    /// still visible to later ones.
    /// </summary>
    public LuaEnv luaEnv;
    /// <summary>
    /// History of entered commands, deserialized from and serialized to the persistent "gmrecord"
    /// file as JSON.
    /// </summary>
    public GMRecord GMRecord;

    /// <summary>
    /// Set by InitBattle; the cheat methods use it without a null check, so InitBattle must run
    /// before any of them.
    /// </summary>
    private Battle battle;
    /// <summary>
    /// Set only for PVP and null otherwise; AddLife applies to it as well when it is present.
    /// </summary>
    private Battle opponentBattle;
    /// <summary>
    /// Filled by GetAllMapName with bare file names, not full paths.
    /// </summary>
    private List<string> mapNameList;
    /// <summary>
    /// Index of the next map to test. It keeps growing and is wrapped with a modulo, and TestOneMap
    /// also uses it as the battle's random seed.
    /// </summary>
    private int mapIdx;

    public void Awake()
    {
        GMSystem.Instance = this;
        // Missing or empty content produces a fresh record instead of attempting deserialization.
        string json = XFile.LoadPersisitentFile("gmrecord");
        if (string.IsNullOrEmpty(json))
        {
            GMRecord = new GMRecord();
        }
        else
        {
            GMRecord = JsonMapper.ToObject<GMRecord>(json);
        }

        luaEnv = new LuaEnv();
    }

    public void OnDestroy()
    {
        // Serialized before the Lua environment is disposed, so the record is saved even if
        // disposal fails.
        string gmRecordStr = JsonMapper.ToJson(GMRecord);
        XFile.CreatePersisitentFile("gmrecord", gmRecordStr);

        luaEnv.Dispose();
    }

    /// <summary>
    /// Prefixes the input with "CS.GMSystem.Instance:", so "AddGold(500)" runs as AddGold on this
    /// instance. The shortcut "1" instead grants 10000 gold, move points and life. Both branches
    /// record the raw input before running it.
    /// </summary>
    public void DoString(string str)
    {
        if (str == "1")
        {
            GMRecord.Record(str);
            luaEnv.DoString(
            $@"CS.GMSystem.Instance:AddGold(10000);
                                CS.GMSystem.Instance:AddMP(10000);
                                CS.GMSystem.Instance:AddLife(10000);");
        }
        else
        {
            GMRecord.Record(str);
            str = "CS.GMSystem.Instance:" + str;
            luaEnv.DoString(str);
        }
    }

    /// <summary>
    /// Pass null for opponentBattle outside PVP; AddLife relies on that null to skip the second
    /// side.
    /// </summary>
    public void InitBattle(Battle battle, Battle opponentBattle)
    {
        this.battle = battle;
        this.opponentBattle = opponentBattle;
    }

    public void AddLife(int life)
    {
        AddLife(battle, life);
        if (opponentBattle != null)
        {
            AddLife(opponentBattle, life);
        }
    }

    /// <summary>
    /// Raises MaxLife when the gain would exceed it and never lowers it. For example, with Life 80,
    /// MaxLife 100 and life 50, MaxLife becomes 130 before ChangeLife applies the 50.
    /// </summary>
    private void AddLife(Battle battle, int life)
    {
        if (battle.Hero.Prop.MaxLife < battle.Hero.Prop.Life + life)
        {
            battle.Hero.Prop.MaxLife = battle.Hero.Prop.Life + life;
        }
        battle.Hero.ChangeLife(life);
    }

    public void AddGold(int gold)
    {
        battle.Gold += gold;
    }

    /// <summary>
    /// Affects only the player's own battle, not the opponent.
    /// </summary>
    public void AddMP(int movePoint)
    {
        battle.Hero.Prop.MovePoint += movePoint;
    }

    /// <summary>
    /// When the battle UI has a BattlePauseSpeed, the value overwrites the entry at its current
    /// index and the UI refreshes, so the UI shows the value. Otherwise the method sets
    /// Time.timeScale directly. The Battle panel must be obtainable.
    /// </summary>
    public void SetSpd(float spd)
    {
        var battleController = UIManager.GetUI<BattleController>(UIPanel.Battle);
        BattlePauseSpeed s = battleController.GetComponent<BattleCommonUI>().BattlePauseSpeed;
        if (s == null)
        {
            Time.timeScale = spd;
        }
        else
        {
            s.Spds[s.spd] = spd;
            s.RefeshSpd();
        }
    }

    public void SetWave(int wave)
    {
        // Shifts the value down by two and clamps it to the range 0 to TotalWave - 2. With
        // TotalWave 10, SetWave(5) sets CurWave to 3, SetWave(1) gives 0 and SetWave(20) gives 8.
        wave -= 2;
        wave = BattleFunc.Clamp(wave, 0, battle.SpawnManager.TotalWave - 2);
        battle.SpawnManager.CurWave = wave;
    }

    public void PrintWeaponDesc(int level)
    {
        // Only tech entries of type UpgradeTowerSkillLevel that have at least one argument are
        // used, and the first argument is the id passed to the description lookup.
        foreach (TechDefine techDefine in ResManager.Config.Tech)
        {
            if (techDefine.TechArgs1.Count > 0 && techDefine.TechActionType == TechActionType.UpgradeTowerSkillLevel)
            {
                Debug.Log("id " + techDefine.TechArgs1[0]);
                Debug.Log(ResManager.Config.GetWeaponDesc(techDefine.TechArgs1[0], level));
            }
        }
    }

    public void PrintWeaponUpgradeDesc(int level)
    {
        foreach (TechDefine techDefine in ResManager.Config.Tech)
        {
            if (techDefine.TechArgs1.Count > 0 && techDefine.TechActionType == TechActionType.UpgradeTowerSkillLevel)
            {
                Debug.Log("id " + techDefine.TechArgs1[0]);
                Debug.Log(ResManager.Config.GetWeaponUpgradeDesc(techDefine.TechArgs1[0], level));
            }
        }
    }

    public void PrintPropUpgradeDesc(int level)
    {
        // Logs the id, then the upgrade description at the given level, for every prop in the
        // config.
        foreach (PropDefine propDefine in ResManager.Config.Prop)
        {
            Debug.Log("id " + propDefine.Id);
            Debug.Log(ResManager.Config.GetPropUpgradeDesc(propDefine.Id, level));
        }
    }

    public void PrintActiveSkillDesc(int level)
    {
        // The skill, passive and feature loops below log only the description, with no id line.
        foreach (ActiveSkillDefine item in ResManager.Config.ActiveSkill)
        {
            Debug.Log(ResManager.Config.GetActiveSkillDesc(item.id, level));
        }
    }

    public void PrintPassiveSkillDesc(int level)
    {
        foreach (PassiveSkillDefine item in ResManager.Config.PassiveSkill)
        {
            Debug.Log(ResManager.Config.GetPassiveSkillDesc(item.id, level));
        }
    }

    public void PrintHeroFeatureDesc(int level)
    {
        foreach (HeroFeatureDefine item in ResManager.Config.HeroFeature)
        {
            Debug.Log(ResManager.Config.GetHeroFeatureDesc(item.id, level));
        }
    }

    /// <summary>
    /// Asks the server for a stored battle log by id: the PVP request goes with command 212 and the
    /// PVE request with 119. Nothing here waits for the reply.
    /// </summary>
    public void Replay(bool pvp, string logID)
    {
        if (pvp)
        {
            SprotoType.GetPvpBattleLog.request request = new SprotoType.GetPvpBattleLog.request();
            request.log_id = logID;
            NetManager.Instance.SendToServer(request, 212);
        }
        else
        {
            SprotoType.GetBattleLog.request request = new SprotoType.GetBattleLog.request();
            request.log_id = logID;
            NetManager.Instance.SendToServer(request, 119);
        }
    }

    public void SpawnMonster()
    {
        // Schedules 1000 spawns, one per time unit from 0 to 999, and passes the monster id
        // cycling 1, 2, 3. For example, i = 0 gives id 1 and i = 4 gives id 2.
        for (int i = 0; i < 1000; i++)
        {
            battle.BattleTimer.TimeOut((Fix64)i, TestSpawnMonster, i % 3 + 1);
        }
    }

    private void TestSpawnMonster(params object[] userData)
    {
        // The id arrives as the extra argument given to TimeOut, and the monster spawns at the
        // first grid of the map path.
        int monsterId = (int)userData[0];
        battle.Actions.SpawnMonster(monsterId, battle.Map.Path[0], Fix64.Zero, Fix64.One, Fix64.One, false, false);
    }

    public void Pvp(string mapName = "mappvp_a1_1.Text")
    {
        BattleSystem.Instance.StartRobotPvp(mapName);
    }

    private void GetAllMapName()
    {
        // Collects .Text files from StreamingAssets under the data path and from the persistent
        // data path. A name present in both folders is kept twice.
        List<string> list = Directory.GetFiles(Path.Combine(Application.dataPath, "StreamingAssets"), "*.Text").ToList();
        list.AddRange(Directory.GetFiles(XFile.PersistentDataPath, "*.Text"));
        mapNameList = new List<string>(list.Select(c => Path.GetFileName(c)));
        //balance.test和Demo(新手教程关)不测试
        mapNameList.RemoveAll(c => !c.StartsWith("map"));
    }

    /// <summary>
    /// Turns on random AI tower building, then tests maps in order starting at index id.
    /// </summary>
    public void AutoTest(int id = 0)
    {
        Setting.ISAIRandomCreat = true;
        mapIdx = id;
        GetAllMapName();
        TestNextMap();
    }

    private void TestNextMap()
    {
        // An empty map list ends the loop with no battle started.
        if (mapNameList.Count == 0)
        {
            return;
        }
        // After each full pass, when mapIdx reaches a nonzero multiple of Count, it logs
        // completion and then tests the list again from the first map. With 4 maps, index 4 logs
        // the message and runs map 0.
        if (mapIdx % mapNameList.Count == 0 && mapIdx != 0)
        {
            Debug.Log("AutoTest over!");
        }
        TestOneMap(mapNameList[mapIdx % mapNameList.Count]);
        mapIdx++;
    }

    private void RemoveNoAITower(BattleInfo battleInfo)
    {
        // Keeps only towers whose Type has an AITowerAttack entry.
        battleInfo.towerList.RemoveAll(
            tower => ResManager.Config.AITowerAttack.Find(def => def.TowerID == tower.Type) == null);
    }

    /// <summary>
    /// Chooses the setup by map name. Names containing "pvp" start a robot PVP. Names containing
    /// "monster" invade test.Text with the named map. Any other name starts a normal battle with
    /// defense AI. Every branch hooks GameResult so the next map starts when the battle ends.
    /// </summary>
    private void TestOneMap(string name)
    {
        var setModel = CardSetSystem.Instance.GetCardSetEnable();
        var hid = setModel.m_hero;
        BattleInfo info = BattleSystem.Instance.GetTestInfo(hid);
        RemoveNoAITower(info);
        info.RandomSeed = mapIdx;
        Debug.Log("AutoTest " + name + " " + mapIdx);
        if (name.Contains("pvp"))
        {
            BattleSystem.Instance.StartRobotPvp(name, true);
            var battleLoadController = UIManager.GetUI<BattleLoadController>(UIPanel.BattleLoad);
            InitBattle(battleLoadController.battle, battleLoadController.opponentBattle);
            // Seeds both sides with mapIdx after StartRobotPvp has created them, so each map is
            // reproducible.
            battle.BattleInfo.RandomSeed = opponentBattle.BattleInfo.RandomSeed = mapIdx;
            battle.BattleEvent.GameResult += c => StartCoroutine(WaitTestNextMap());
            // Each side gets 10000 life once initialized, through the private overload so only
            // that side changes.
            battle.BattleEvent.BattleInited += () => { AddLife(battle, 10000); };
            opponentBattle.BattleEvent.BattleInited += () => { AddLife(opponentBattle, 10000); };
        }
        else if (name.Contains("monster"))
        {
            // The second load starts inside the first callback, and the battle starts inside the
            // second, so in this branch battle is set asynchronously while BattleStarted is
            // already polling.
            UIManager.Instance.LoadInvadeMapInfo("test.Text", invadedMapInfo =>
            {
                UIManager.Instance.LoadInvadeMapInfo(name, mapInfo =>
                {
                    BattleFunc.Invade(invadedMapInfo, mapInfo, 1, new List<int>(), 0, 1);
                    PveSystem.Instance.m_invade_map = invadedMapInfo;
                    info.UseDefenseAI = true;
                    info.IsInvade = true;
                    info.MapID = "test.Text";
                    BattleSystem.Instance.StartBattle(info);
                    var battleLoadController = UIManager.GetUI<BattleLoadController>(UIPanel.BattleLoad);
                    InitBattle(battleLoadController.battle, null);
                    battle.BattleEvent.GameResult += c => StartCoroutine(WaitTestNextMap());

                });
            });
        }
        else
        {
            info.MapID = name;
            info.UseDefenseAI = true;
            BattleSystem.Instance.StartBattle(info);
            var battleLoadController = UIManager.GetUI<BattleLoadController>(UIPanel.BattleLoad);
            InitBattle(battleLoadController.battle, null);
            battle.BattleEvent.GameResult += c => StartCoroutine(WaitTestNextMap());
        }

        // Starts for every branch.
        StartCoroutine(BattleStarted());
    }

    /// <summary>
    /// Checks once per second until the Battle panel is open, waits for the end of the frame, then
    /// runs the test at speed 32.
    /// </summary>
    private IEnumerator BattleStarted()
    {
        while (!UIManager.Instance.IsOpened(UIPanel.Battle))
        {
            yield return new WaitForSeconds(1);
        }
        yield return new WaitForEndOfFrame();
        SetSpd(32f);
    }

    /// <summary>
    /// Starts the next map three frames after GameResult rather than from inside the event handler.
    /// </summary>
    private IEnumerator WaitTestNextMap()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        TestNextMap();
    }

    // F1 opens the GM console, online as offline
    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.F1))
        {
            UIManager.Open(UIPanel.Gm);
        }
    }

    /// <summary>
    /// Zeroes the cooldown only for the hero's skills triggered by CD or CDRandom, and leaves other
    /// trigger types unchanged.
    /// </summary>
    public void ResetSkillCD()
    {
        for (int i = 0; i < battle.Hero.ActiveSkills.Count; i++)
        {
            ActiveSkill skill = battle.Hero.ActiveSkills[i];
            if (skill.SkillTriggerType == SkillTriggerType.CD ||
                skill.SkillTriggerType == SkillTriggerType.CDRandom)
            {
                skill.CD = Fix64.Zero;
            }
        }
    }

    public void Pve(int pve_id)
    {
        BattleSystem.Instance.StartBattlePve(ResManager.Config.GetBaseCheckPointDefine(pve_id));
    }

    /// <summary>
    /// An empty or null map name falls back to "test.Text".
    /// </summary>
    public void Test(int heroID, string mapName)
    {
        BattleInfo battleInfo = BattleSystem.Instance.GetTestInfo(heroID);
        battleInfo.MapID = string.IsNullOrEmpty(mapName) ? "test.Text" : mapName;
        battleInfo.PoolAllUnit = true;
        BattleSystem.Instance.StartBattle(battleInfo);
    }

    /// <summary>
    /// Prints the new monster's ID to the GM console; KillUnit, AddActiveSkill and AddPassiveSkill
    /// accept that ID.
    /// </summary>
    public void SpawnMonster(int monsterID)
    {
        BattleGrid birthPoint = battle.Map.Path[0];
        Monster monster = battle.Actions.SpawnMonster(monsterID, birthPoint, Fix64.Zero, Fix64.One, Fix64.One, false, false);
        Print("spawnMonster ID:" + monster.Prop.ID);
    }

    /// <summary>
    /// Units that are neither Monster nor Tower are left in place.
    /// </summary>
    public void KillUnit(int unitID)
    {
        Unit unit = GetUnitByID(unitID);
        if (unit == null)
        {
            return;
        }
        if (unit is Monster)
        {
            battle.Actions.DespawnMonster(unit as Monster);
        }
        else if (unit is Tower)
        {
            battle.Actions.DespawnTower(unit as Tower);
        }
    }

    /// <summary>
    /// Checks the hero, then towers, monsters and dummies in that order, and returns the first unit
    /// whose Prop.ID matches. A miss is reported on the GM console and returns null.
    /// </summary>
    private Unit GetUnitByID(int unitID)
    {
        if (battle.Hero.Prop.ID == unitID)
        {
            return battle.Hero;
        }
        for (int i = 0; i < battle.Towers.Count; i++)
        {
            if (battle.Towers[i].Prop.ID == unitID)
            {
                return battle.Towers[i];
            }
        }
        for (int i = 0; i < battle.Monsters.Count; i++)
        {
            if (battle.Monsters[i].Prop.ID == unitID)
            {
                return battle.Monsters[i];
            }
        }
        for (int i = 0; i < battle.Dummys.Count; i++)
        {
            if (battle.Dummys[i].Prop.ID == unitID)
            {
                return battle.Dummys[i];
            }
        }
        Print("no unit with id:" + unitID);
        return null;
    }

    /// <summary>
    /// Appends a line to the GM panel's Info text, so the Gm panel must be obtainable.
    /// </summary>
    private void Print(string msg)
    {
        var gmUI = UIManager.GetUI<GmController>(UIPanel.Gm);
        gmUI.Info.text += msg + "\n";
    }

    /// <summary>
    /// The skill is added at level 1, and the passive overload below does the same.
    /// </summary>
    public void AddActiveSkill(int unitID, int skillID)
    {
        Unit unit = GetUnitByID(unitID);
        if (unit == null)
        {
            return;
        }

        unit.AddActiveSkill(skillID, 1);
    }

    public void AddPassiveSkill(int unitID, int skillID)
    {
        Unit unit = GetUnitByID(unitID);
        if (unit == null)
        {
            return;
        }

        unit.AddPassiveSkill(skillID, 1);
    }

    /// <summary>
    /// Showing adds the Fps component if it is absent and enables it. Hiding only disables it, so
    /// the component stays on the object.
    /// </summary>
    public void ShowFps(bool show)
    {
        if (show)
        {
            Fps fps = GameApp.Instance.gameObject.AddMissingComponent<Fps>();
            fps.enabled = true;
        }
        else if (GameApp.Instance.gameObject.GetComponent<Fps>() != null)
        {
            GameApp.Instance.gameObject.GetComponent<Fps>().enabled = false;
        }
    }

    public void AddItem(int item_id, int count)
    {
        ItemSystem.Instance.AddItem(item_id, count, true);
    }
    //跳过PVE赛前动画
    public void SkipPve(bool skip)
    {
        Setting.SkipPve = skip;
    }
    //启用AI主动释放
    public void StartAI(bool isStart)
    {
        Setting.IsAIStart = isStart;
    }
    //启用AI随机建塔
    public void AIRandomBuild(bool isRandom)
    {
        Setting.ISAIRandomCreat = isRandom;
    }
    //改变AI建塔ID
    public void AppointTowerId(int Towerid)
    {
        Setting.AppointTowerID = Towerid;
    }
}
