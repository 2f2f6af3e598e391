// Managers through the game's own code: ResManager's files (persistent copy first, text and map loading, an
// unreachable URL), the localisation table through UILocalize, and a pause through the battle HUD (BattleController's
// option button, BattlePause's resume) as the battle's frames see it.
using System;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // the engine stand-in is static: tests that step it run one at a time
    [Collection("Engine")]
    public class ManagerTests : EngineTest
    {
        public ManagerTests()
        {
            // Time.timeScale is static, and the hot-key and pause tests change it, so each test
            // starts and ends at 1.
            Time.timeScale = 1;
        }

        public override void Dispose()
        {
            Time.timeScale = 1;
            // UILocalize's language is static too, so the Chinese switch must not carry into other
            // tests.
            Zalsatra.UILocalize.SetLanguage(Zalsatra.Localize_language.English);
            base.Dispose();
        }

        static ResManager NewResManager()
        {
            return new GameObject("GameApp").AddComponent<ResManager>();
        }

        [Fact]
        public void GetFilePathPrefersThePersistentCopy()
        {
            ResManager res = NewResManager();
            // a file of this test's own (the persistent folder is shared with the other tests)
            const string name = "manager-tests-probe.lua";
            // With no persistent copy, the path falls back to the streaming assets.
            Assert.Equal(Path.Combine(Application.streamingAssetsPath, name), res.GetFilePath(name));

            // a hot update put a newer copy in the persistent folder
            string updated = Path.Combine(m_Dir, name);
            File.WriteAllText(updated, "return {}");
            Assert.Equal(updated, res.GetFilePath(name));

            string text = null;
            res.LoadTextUrl(res.GetFilePath(name), t => text = t);
            // LoadTextUrl answers in a frame, not in the call.
            EngineLoop.Step(0.02f);
            Assert.Equal("return {}", text);
        }

        [Fact]
        public void MapFilesAreReadDecompressedAndUrlsFailThroughTheErrorCallback()
        {
            ResManager res = NewResManager();
            // Map files are stored CLZF2-compressed, and LoadTextUri gives back the decompressed
            // text.
            File.WriteAllBytes(Path.Combine(m_Dir, "m.Text"), CLZF2.Compress(Encoding.UTF8.GetBytes("map 1,2,3")));
            string map = null;
            res.LoadTextUri(res.GetFilePath("m.Text"), t => map = t);

            string text = null;
            int code = 0;
            // a port that nothing listens on
            System.Net.Sockets.TcpListener closed = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            closed.Start();
            int port = ((System.Net.IPEndPoint)closed.LocalEndpoint).Port;
            closed.Stop();
            res.LoadTextUrl("http://127.0.0.1:" + port + "/notice.txt", t => text = t, (c, e) => code = c);
            int missing = 0;
            res.LoadTextUrl("file://" + Path.Combine(m_Dir, "none.txt"), t => text = t, (c, e) => missing = c);
            Assert.Equal(0, missing);   // never in the frame it is asked for
            EngineLoop.Step(0.02f);

            Assert.Equal("map 1,2,3", map);
            // A missing local file reports 404 after one frame.
            Assert.Equal(404, missing);
            System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
            while (code == 0 && clock.Elapsed.TotalSeconds < 10) EngineLoop.Step(0.02f);
            Assert.Null(text);
            // A failed request calls only the error callback, with code -1, and the text callback
            // never runs.
            Assert.Equal(-1, code);
        }

        // The hot update downloads what the update list names and the persistent copy lacks, checked by MD5.
        [Fact]
        public void UpdateResourcesDownloadsTheListedFilesWhoseCopyDiffers()
        {
            string server = Path.Combine(m_Dir, "server");
            Directory.CreateDirectory(server);
            byte[] map = Encoding.UTF8.GetBytes("new map");
            File.WriteAllBytes(Path.Combine(server, "map_a1_1.Text"), map);
            File.WriteAllBytes(Path.Combine(server, "broken.Text"), Encoding.UTF8.GetBytes("not what the list says"));
            File.WriteAllText(Path.Combine(m_Dir, "same.lua"), "return 1");

            GameObject app = new GameObject("GameApp");
            ResManager res = app.AddComponent<ResManager>();
            LoginManager login = app.AddComponent<LoginManager>();
            login.DataList = new DataUpdateList();
            login.DataList.root_url = "file://" + server + "/";
            // broken.Text is listed with the MD5 of "new map", which its server copy does not
            // match. same.lua's persistent copy matches its entry.
            login.DataList.data["map_a1_1.Text"] = XFile.GetFileMD5(map);
            login.DataList.data["broken.Text"] = XFile.GetFileMD5(map);
            login.DataList.data["same.lua"] = XFile.GetFileMD5(Encoding.UTF8.GetBytes("return 1"));

            bool done = false;
            res.UpdateResources(() => done = true);
            // This is ten frames of 0.02 s.
            EngineLoop.Run(0.2f, 0.02f);

            Assert.True(done);
            // Two of the three files count: same.lua is skipped, while broken.Text counts even
            // though it is thrown away.
            Assert.Equal(2, res.update_number_total);
            Assert.Equal(2f, res.update_number);
            Assert.Equal(Path.Combine(m_Dir, "map_a1_1.Text"), res.GetFilePath("map_a1_1.Text"));
            Assert.Equal(map, File.ReadAllBytes(Path.Combine(m_Dir, "map_a1_1.Text")));
            // a download that does not match its MD5 is not kept
            Assert.False(File.Exists(Path.Combine(m_Dir, "broken.Text")));
        }

        // Offline hot-keys: ctrl+q hides the UI canvas, ctrl+w stops the clock; both toggle back.
        [Fact]
        public void TheOfflineHotKeysHideTheUIAndPauseTheGame()
        {
            Canvas canvas = new GameObject("UIRoot").AddComponent<Canvas>();
            TestSimulation sim = new GameObject("GameApp").AddComponent<TestSimulation>();
            EngineLoop.Step(0.02f);

            // Control stays held for every press below and is let go at the end, so no other test
            // sees it.
            Input.SetKey(KeyCode.LeftControl, true);
            Input.PressKey(KeyCode.Q);
            EngineLoop.Run(0.06f, 0.02f);
            Assert.False(canvas.enabled);

            Input.PressKey(KeyCode.W);
            EngineLoop.Run(0.06f, 0.02f);
            Assert.Equal(0f, Time.timeScale);
            Assert.True(sim.m_paused);

            // the GM console disables it: keys typed there do nothing
            sim.enabled = false;
            Input.PressKey(KeyCode.W);
            EngineLoop.Run(0.06f, 0.02f);
            // The clock stays stopped because the press was ignored.
            Assert.Equal(0f, Time.timeScale);

            sim.enabled = true;
            Input.PressKey(KeyCode.W);
            Input.PressKey(KeyCode.Q);
            // One run handles both presses: the clock goes back to 1 and the canvas shows again.
            EngineLoop.Run(0.1f, 0.02f);
            Assert.Equal(1f, Time.timeScale);
            Assert.True(canvas.enabled);
            Input.SetKey(KeyCode.LeftControl, false);
        }

        // Bundles hold blank prefabs named after AssetBundles.txt; a cleaning keeps the common one and tells the holders.
        [Fact]
        public void BundlesGiveTheListedPrefabsAndACleaningKeepsTheCommonOne()
        {
            ResManager res = NewResManager();
            res.LoadAssetBundleMainfest();
            GameObject[] pieces = null;
            res.LoadAllPrefabAsync("Mountain", gos => pieces = gos);
            // The async load answers only in the next frame.
            Assert.Null(pieces);
            EngineLoop.Step(0.02f);
            Assert.Contains(pieces, go => go.name == "stage1^stage1_47");
            GameObject rain = res.LoadPrefab("grasscommon^rain1");
            Assert.Contains(rain, res.LoadAllPrefab("common"));
            Assert.Empty(res.LoadAllPrefab("no_such_bundle"));

            int cleaned = 0;
            res.CleanedAllBundle += () => cleaned++;
            res.UnLoadAllAssetBundleWithoutMainfestAndCommonMap(true);
            // The event fires once per cleaning.
            Assert.Equal(1, cleaned);
            // After the cleaning the common prefab is the same object, and the mountain bundle
            // still loads, asked for here in lower case.
            Assert.Same(rain, res.LoadPrefab("grasscommon^rain1"));
            Assert.NotEmpty(res.LoadAllPrefab("mountain"));
        }

        [Fact]
        public void UILocalizeFormatsAKeyAndSwitchesLanguage()
        {
            Zalsatra.UILocalize.SetLanguage(Zalsatra.Localize_language.English);
            // SetLanguage loads the table at once, so the state is LoadFinish with no frame step.
            Assert.Equal(Zalsatra.LoadStat.LoadFinish, Zalsatra.UILocalize.load);
            Assert.Equal("Day 3", Zalsatra.UILocalize.Get("Activity_Day_Tip", 3));

            // the language of the settings (LanguageType) is cast to the table's
            Zalsatra.UILocalize.SetLanguage((Zalsatra.Localize_language)LanguageType.Chinese);
            Assert.Equal("第3天", Zalsatra.UILocalize.Get("Activity_Day_Tip", 3));

            // a key the table lacks gives itself back
            Assert.Equal("No_Such_Key", Zalsatra.UILocalize.Get("No_Such_Key"));
        }

        // The battle HUD as the uipanel scene holds it (its widgets are placeholders the engine stand-in fills) over a
        // PvE battle with no map yet, and the speed button of the PvE HUD, as BattleController.Open hands it on.
        static BattleController OpenHud(Battle battle, out BattlePauseSpeed speed)
        {
            GameObject panel = new GameObject("Battle");
            // Mark fills the object with the placeholders, which is why GetComponent finds a
            // BattleController.
            Placeholders.Mark(panel);
            BattleController controller = panel.GetComponent<BattleController>();
            controller.battle = battle;
            controller.BattlePause.Init(controller);
            controller.BattleCommonUI.Reset();

            GameObject widget = new GameObject("BattlePauseSpeed");
            Placeholders.Mark(widget);
            speed = widget.GetComponent<BattlePauseSpeed>();
            // This is set before speed.Init, in the order BattleController.Open hands it on.
            controller.BattleCommonUI.BattlePauseSpeed = speed;
            speed.Init(controller);
            return controller;
        }

        // the managers the HUD and the battle use (the tables, the sound settings), then the battle
        static Battle NewBattle()
        {
            GameObject app = new GameObject("GameApp");
            // The callback is null because nothing waits for the load.
            app.AddComponent<ResManager>().LoadConfig(null);
            app.AddComponent<SaveManager>();
            app.AddComponent<AudioManager>();

            BattleInfo info = new BattleInfo();
            info.hero = new BattleInfo.Hero();
            info.hero.heroFeatures = new System.Collections.Generic.Dictionary<int, int>();
            return new Battle(info);
        }

        [Fact]
        public void ThePauseStopsTheClockAndResumeGivesBackTheHudsSpeed()
        {
            Battle battle = NewBattle();
            BattlePauseSpeed speed;
            BattleController controller = OpenHud(battle, out speed);
            Assert.False(controller.BattlePause.gameObject.activeSelf);

            speed.SpeedButton.onClick.Invoke();
            // One press from the starting speed gives 2.
            Assert.Equal(2f, Time.timeScale);

            controller.OptionButton.onClick.Invoke();
            Assert.True(controller.BattlePause.gameObject.activeSelf);
            Assert.True(battle.Pause);
            Assert.Equal(0f, Time.timeScale);

            // the speed chosen while paused waits for the resume
            speed.SpeedButton.onClick.Invoke();
            speed.SpeedButton.onClick.Invoke();
            Assert.Equal(0f, Time.timeScale);

            controller.BattlePause.ResumeButton.onClick.Invoke();
            Assert.False(controller.BattlePause.gameObject.activeSelf);
            Assert.False(battle.Pause);
            Assert.Equal(2f, Time.timeScale);
        }
    }
}
