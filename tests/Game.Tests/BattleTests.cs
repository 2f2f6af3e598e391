// The battle simulation through the game's own code: a PvE battle built from the shipped tables and map,
// run frame by frame with recorded inputs, its replay, and a building rule.
// Battle.cs sits in one compile cycle with BattleInput, BattleController and its HUD widgets, UIManager and
// PlayerSystem: these tests can only build once all of them are in the build.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using FixMath.NET;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// xUnit never runs two tests of one collection at once. These tests share the static tables,
    /// pools and manager singletons that World sets up, so they must not run side by side.
    /// </summary>
    [Collection("Config tables")]
    public class BattleTests : EngineTest
    {
        const int Seed = 4242;
        const int TowerID = 1011;          // tower type 101, level 1, cost 50
        const string MapName = "map_a1_1.Text";

        // what the battle reaches outside itself: tables, pools, audio, the Battle panel, BattleSystem
        static void World()
        {
            // Each part is made only when it is missing, so the first test builds the world and
            // later tests reuse it.
            if (ResManager.Config == null)
            {
                new GameObject("GameApp").AddComponent<ResManager>().LoadConfig(() => { });
            }
            foreach (var pool in new[] { "Unit", "Effect", "UI", "Audio", "Path" })
            {
                if (!PathologicalGames.PoolManager.Pools.ContainsKey(pool))
                {
                    PathologicalGamesPools(pool);
                }
            }
            if (AudioManager.Instance == null)
            {
                GameObject app = new GameObject("Managers");
                Placeholders.Mark(app); // the scene's managers object, with its Music and Sound sources
                app.AddComponent<SaveManager>();
                app.AddComponent<AudioManager>();
            }
            if (UIManager.Instance == null)
            {
                // the uipanel scene: the Battle panel with its HUD (placeholder widgets), the other panels blank
                GameObject root = new GameObject("UIRoot");
                root.AddComponent<Canvas>();
                foreach (var node in new[] { "UIpanel", "Guide", "SortedPanel" })
                {
                    GameObject go = new GameObject(node);
                    go.transform.SetParent(root.transform);
                    Placeholders.Mark(go);
                }
                Placeholders.Mark(new GameObject("TowerBGUIRoot"));
                Placeholders.Mark(new GameObject("MapPVEUIRoot"));
                GameObject hud = new GameObject("Battle");
                hud.transform.SetParent(root.transform.Find("UIpanel"));
                Placeholders.Mark(hud);
                hud.GetComponent<BattleController>();
                new GameObject("UIManager").AddComponent<UIManager>().LoadPanel();
            }
            if (BattleSystem.Instance == null)
            {
                new GameObject("BattleSystem").AddComponent<BattleSystem>();
            }
            if (PlayerSystem.Instance == null)
            {
                new GameObject("PlayerSystem").AddComponent<PlayerSystem>();
            }
        }

        // the pools as BattleLoadController fills them (models, effects, bullets, HUD parts), plus the effects
        // the battle prefab's pools carry (road sign, ranges, hits)
        static void PathologicalGamesPools(string name)
        {
            var pool = PathologicalGames.PoolManager.Pools.Create(name);
            var config = ResManager.Config;
            var names = new List<string>();
            if (name == "Unit")
            {
                config.Hero.ForEach(d => names.Add(d.Model));
                config.Tower.ForEach(d => names.Add(d.Model));
                config.Monster.ForEach(d => names.AddRange(d.Model));
            }
            else if (name == "Effect")
            {
                names.AddRange(config.GetCommon().Effect);
                config.Hero.ForEach(d => names.AddRange(d.Effect));
                config.Tower.ForEach(d => names.AddRange(d.Effect));
                config.Monster.ForEach(d => names.AddRange(d.Effect));
                config.Effect.ForEach(d => names.AddRange(d.EffectName));
                config.Bullet.ForEach(d => { names.AddRange(d.BulletModel); names.Add(d.BulletBoomEffect); });
                names.AddRange(new[] { "signpost", "range", "born", "godhurt", "miss", "crit", "crithit", "aegisdie",
                    "arrange", "blessing", "prohibited", "poisongas" });
            }
            else if (name == "UI")
            {
                names.AddRange(new[] { "Battle/BuildingBar", "Battle/BloodBar", "Battle/TipsAddItem", "Battle/BigTipsAddItem" });
            }
            var added = new HashSet<string>();
            foreach (var path in names)
            {
                // The tables repeat model and effect names and leave some blank, so each prefab
                // gets only one pool entry.
                if (string.IsNullOrEmpty(path) || !added.Add(path))
                {
                    continue;
                }
                pool.CreatePrefabPool(new PathologicalGames.PrefabPool(ResManager.Instance.LoadPrefab(path).transform));
            }
        }

        // a campaign battle as BattleSystem.GetPlayerBattleInfo makes it: hero 1, one tower card, no techs or props
        static BattleInfo NewInfo()
        {
            var info = new BattleInfo();
            info.Playerinfo = new BattleInfo.PlayerInfo { uid = 7, name = "tester" };
            info.hero = new BattleInfo.Hero { ID = 1, Level = 1, Star = 0, heroFeatures = new Dictionary<int, int>() };
            info.towerList = new List<BattleInfo.Tower> { new BattleInfo.Tower { ID = TowerID, Type = 101, Level = 1 } };
            info.techs = new List<BattleInfo.Tech>();
            info.PropList = new List<BattleInfo.Prop>();
            info.MapID = MapName;
            info.PveID = 1011;
            info.RandomSeed = Seed;
            return info;
        }

        // what BattleLoadController does for one side, without the art
        static Battle Load(BattleInfo info)
        {
            World();
            var battle = new Battle(info);
            battle.RootGo = new GameObject("battle");
            // the camera of the Battle/battle prefab (RtsCamera, Highlight... are placeholders)
            GameObject camera = new GameObject("Camera");
            Placeholders.Mark(camera);
            battle.GameCamera = camera.GetComponent<Camera>();
            battle.BattleGo = new GameObject("Self");
            battle.BattleGo.transform.parent = battle.RootGo.transform;
            battle.DummyGo = new GameObject("Dummy");
            battle.DummyGo.transform.parent = battle.RootGo.transform;
            battle.Map.View = battle.BattleGo.AddComponent<MapView>();

            // The map file in StreamingAssets is CLZF2-packed UTF-8 text, and StringToData reads
            // it for the side the info names.
            byte[] packed = File.ReadAllBytes(Path.Combine(Application.streamingAssetsPath, info.MapID));
            byte[] data = CLZF2.Decompress(packed);
            battle.Map.mapInfo = new MapInfoLoad().StringToData(Encoding.UTF8.GetString(data, 0, data.Length), info.Side);
            battle.Init();
            // The second argument is the opponent's battle, and PvE has none.
            battle.RootGo.AddComponent<BattleUpdate>().Init(battle, null);
            return battle;
        }

        // an offline PvP battle as the GM's robot PvP makes it: both sides on one map file, each run by the defence AI
        static Battle[] LoadPvp()
        {
            World();
            var infos = new[] { NewInfo(), NewInfo() };
            // Side 1 reads the same map file for the other side. Uid 8 sorts after 7 in the joined
            // result, which the PvP test checks.
            infos[1].Side = 1;
            infos[1].Playerinfo.uid = 8;
            foreach (var info in infos)
            {
                info.MapID = "mappvp_a1_1.Text";
                info.PveID = 0;
                info.IsPvp = true;
                info.IsOffline = true;
                info.UseDefenseAI = true;
                info.PropList = new List<BattleInfo.Prop> { new BattleInfo.Prop { ID = 2000100, Level = 1 } };
            }
            // Each info points at the other side's battle before either battle runs Init.
            var battles = new[] { new Battle(infos[0]), new Battle(infos[1]) };
            infos[0].OpponentBattle = battles[1];
            infos[1].OpponentBattle = battles[0];
            foreach (var battle in battles)
            {
                battle.RootGo = new GameObject("battle");
                GameObject camera = new GameObject("Camera");
                Placeholders.Mark(camera);
                battle.GameCamera = camera.GetComponent<Camera>();
                battle.BattleGo = new GameObject(battle.BattleInfo.Side == 0 ? "Self" : "Opponent");
                battle.DummyGo = new GameObject("Dummy");
                battle.Map.View = battle.BattleGo.AddComponent<MapView>();
                byte[] data = CLZF2.Decompress(File.ReadAllBytes(Path.Combine(Application.streamingAssetsPath, battle.BattleInfo.MapID)));
                battle.Map.mapInfo = new MapInfoLoad().StringToData(Encoding.UTF8.GetString(data, 0, data.Length), battle.BattleInfo.Side);
            }
            battles[0].Init();
            battles[1].Init();
            // Only side 0's BattleUpdate is given both battles, and side 1's gets no Init call, so
            // the one driver steps both sides.
            battles[0].RootGo.AddComponent<BattleUpdate>().Init(battles[0], battles[1]);
            battles[1].RootGo.AddComponent<BattleUpdate>();
            return battles;
        }

        // runs logic frames until the battle ends; inputs[frame] is recorded just before that frame
        static void Run(Battle battle, Dictionary<int, Action<BattleRecord>> inputs, int maxFrames)
        {
            for (int i = 0; i < maxFrames && !battle.IsOver; i++)
            {
                Action<BattleRecord> input;
                // The key is battle.Frame, not the loop count. An input keyed to a frame after the
                // battle ends is never recorded.
                if (inputs != null && inputs.TryGetValue(battle.Frame, out input))
                {
                    input(battle.BattleInfo.BattleRecord);
                }
                battle.Update();
            }
        }

        static Dictionary<int, Action<BattleRecord>> Play()
        {
            // Frame 2 calls the first wave and frame 5 builds the tower card at grid (4,2). Both
            // replay tests start from these inputs.
            return new Dictionary<int, Action<BattleRecord>>
            {
                { 2, r => r.Record(InputType.SpawnWave) },
                { 5, r => r.Record(InputType.BuildingTower, TowerID, 4, 2) },
            };
        }

        [Fact]
        public void PveBattleEndsWithAResultAndItsReplayGivesTheSameResult()
        {
            var info = NewInfo();
            var battle = Load(info);
            Assert.True(battle.Inited);
            Assert.NotNull(battle.Hero);

            // 15 * 60 * 10 = 9000 logic frames, which is ten minutes at 15 frames a second.
            Run(battle, Play(), 15 * 60 * 10);

            Assert.True(battle.IsOver, "the battle did not end in 10 minutes of battle time");
            Assert.True(info.GameState == GameState.Win || info.GameState == GameState.Lose);
            // The result begins with the player's uid, which NewInfo sets to 7.
            Assert.StartsWith("uid:7,path:", info.Result);
            Assert.Single(battle.Towers);
            Assert.True(info.BattleRecord.Inputs.Count >= 2);

            // the replay: same seed and cards, the recorded inputs, the stored result to check against
            var replay = NewInfo();
            // The replay runs with no input callbacks. Everything it plays comes from the copied
            // record, and its end is checked against the stored replay.Result.
            replay.IsReplay = true;
            replay.Result = info.Result;
            foreach (var kv in info.BattleRecord.Inputs)
            {
                replay.BattleRecord.Inputs.Add(kv.Key, kv.Value);
            }
            var again = Load(replay);
            Run(again, null, 15 * 60 * 10);

            Assert.True(again.IsOver);
            Assert.Equal(ReplayCheck.Pass, replay.ReplayCheck);
            Assert.Equal(info.GameState, replay.GameState);
        }

        [Fact]
        public void ReplayWithAnotherInputDoesNotPass()
        {
            var info = NewInfo();
            Run(Load(info), Play(), 15 * 60 * 10);

            var replay = NewInfo();
            replay.IsReplay = true;
            replay.Result = info.Result;
            foreach (var kv in info.BattleRecord.Inputs)
            {
                replay.BattleRecord.Inputs.Add(kv.Key, kv.Value);
            }
            // a tower the original never built changes gold and fights
            replay.BattleRecord.Inputs.Add(40, new List<BattleRecord.Input>
            {
                new BattleRecord.Input { type = InputType.BuildingTower, args = new List<int> { TowerID, 3, 2 } },
            });
            Run(Load(replay), null, 15 * 60 * 10);

            Assert.Equal(ReplayCheck.NoPass, replay.ReplayCheck);
        }

        // BattleUpdate on the battle root steps Battle.Update on the fixed logic frame (FrameLen, 1/15 s) as the
        // engine's clock runs, and a paused battle stands still
        [Fact]
        public void BattleUpdateStepsTheBattleOnTheFixedFrameAndNotWhilePaused()
        {
            var battle = Load(NewInfo());
            // 1 s of engine time in 0.02 s steps is 50 engine frames. At 1/15 s a logic frame that
            // gives 15, with one either way for where the steps fall.
            EngineLoop.Run(1f, 0.02f);
            int frames = battle.Frame;
            Assert.InRange(frames, 14, 16);

            battle.Pause = true;
            EngineLoop.Run(0.5f, 0.02f);
            Assert.Equal(frames, battle.Frame);

            battle.Pause = false;
            EngineLoop.Run(0.5f, 0.02f);
            // 0.5 s gives 7.5 logic frames, so the range 6 to 8 allows for time left over from the
            // earlier runs.
            Assert.InRange(battle.Frame, frames + 6, frames + 8);
        }

        [Fact]
        public void OfflinePvpOfTwoAisEndsWithOneResultForBothSides()
        {
            var battles = LoadPvp();
            // Side 0's driver holds both battles, so each StepOnce below advances both sides
            // together.
            var driver = battles[0].RootGo.GetComponent<BattleUpdate>();
            Assert.Equal(2, driver.battleList.Count);
            Assert.NotNull(battles[0].PropController);
            // The prop card 2000100 that LoadPvp gives each side becomes one prop item.
            Assert.Single(battles[0].PropController.PropItemList);

            // At most 9000 steps, which is ten minutes at 15 logic frames a second.
            for (int i = 0; i < 15 * 60 * 10 && !battles[0].IsOver; i++)
            {
                driver.StepOnce();
            }

            Assert.True(battles[0].IsOver);
            var self = battles[0].BattleInfo;
            var other = battles[1].BattleInfo;
            Assert.NotEqual(GameState.None, self.GameState);
            // A draw must be a draw for both sides; otherwise the two sides must end in different
            // states.
            Assert.True(self.GameState == GameState.Draw ? other.GameState == GameState.Draw : other.GameState != self.GameState);
            // both sides sorted by uid, joined by '_'
            Assert.Equal(self.Result, other.Result);
            Assert.StartsWith("uid:7,", self.Result);
            Assert.Contains("_uid:8,", self.Result);
        }

        [Fact]
        public void TowersAreBuiltOnlyOnBuildableGroundAndWithEnoughGold()
        {
            var battle = Load(NewInfo());
            Fix64 gold = battle.Gold;
            // The starting gold must cover one build. Without it, the road case could be refused
            // for gold rather than for the ground.
            int cost = (int)battle.BattleProperty.GetBuildCost(ResManager.Config.GetTowerByid(TowerID));
            Assert.True(gold >= cost);

            // (2,1) is road: refused, nothing paid
            battle.BattleInfo.BattleRecord.Record(InputType.BuildingTower, TowerID, 2, 1);
            // An input that has been recorded takes effect on the next Update.
            battle.Update();
            Assert.Empty(battle.Towers);
            Assert.Equal(gold, battle.Gold);

            // grass but not enough gold: refused
            battle.Gold = (Fix64)(cost - 1);
            battle.BattleInfo.BattleRecord.Record(InputType.BuildingTower, TowerID, 3, 3);
            battle.Update();
            Assert.Empty(battle.Towers);
            Assert.Equal((Fix64)(cost - 1), battle.Gold);

            // grass and enough gold: built and paid; the same grid again is taken
            battle.Gold = (Fix64)(cost * 2);
            battle.BattleInfo.BattleRecord.Record(InputType.BuildingTower, TowerID, 3, 3);
            battle.Update();
            Assert.Single(battle.Towers);
            // Twice the cost less one build leaves exactly the cost.
            Assert.Equal((Fix64)cost, battle.Gold);
            battle.BattleInfo.BattleRecord.Record(InputType.BuildingTower, TowerID, 3, 3);
            battle.Update();
            // Gold still covers a build here, so this refusal comes from the grid being taken.
            Assert.Single(battle.Towers);
            Assert.Equal((Fix64)cost, battle.Gold);
        }
    }
}
