// The guest login, the player load and the transport against the server stand-in (stubs/GameServer), in process on a free loopback port, through the game's
// own code: the managers and systems on a GameObject as GameApp adds them, NetManager's NetClientImpl pumped frame by
// frame, the guest login and the player load as the loading screen runs them; the launch screen's default start
// against its HTTP side too (version check, guide, operations); a new account played online.
using System;
using System.Diagnostics;
using System.IO;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class ServerTests : EngineTest
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own server and port.
        /// </summary>
        readonly GameServer m_Server = new GameServer();
        /// <summary>
        /// Captured before any test runs GM SkipPve, so Dispose can restore the shared static.
        /// </summary>
        readonly bool m_SkipPve = Setting.SkipPve;   // GM SkipPve sets it

        public ServerTests()
        {
            // Port 0 lets the system pick a free port, which is read back from m_port after Start.
            m_Server.Start(0);
            Setting.ServerId = "127.0.0.1";
            Setting.ServerPort = m_Server.m_port;
        }

        public override void Dispose()
        {
            // The client is closed before the server it talks to. A test that stopped before
            // StartGame has no client.
            if (NetManager.Instance != null && NetManager.Instance.mNetClient != null) NetManager.Instance.DisConnect();
            m_Server.Stop();
            Setting.SkipPve = m_SkipPve;
            base.Dispose();
        }

        // the game's managers and systems, added as GameApp.LoadUIScene adds them, then connected as GameApp does online
        static void StartGame()
        {
            MendTests.LoadShippedTables();
            GameObject app = new GameObject("GameApp");
            // Kept in GameApp's order: components are added one at a time, so a system that looks
            // up another's Instance sees only those added before it.
            foreach (Type type in new Type[] { typeof(UIManager), typeof(LuaManager), typeof(NetManager), typeof(SaveManager),
                typeof(LoginManager), typeof(AudioManager), typeof(GuideManager), typeof(FBManager), typeof(GPManager),
                typeof(ShareManager), typeof(DataAnalytics), typeof(PlatformServiceManager), typeof(PaymentManager),
                typeof(NotificationManager), typeof(AccountSystem), typeof(AchievementSystem), typeof(PlayerSystem),
                typeof(PveSystem), typeof(PvpSystem), typeof(CardSetSystem), typeof(ItemSystem), typeof(TechSystem),
                typeof(HeroSystem), typeof(TowerSystem), typeof(BattleSystem), typeof(OperationSystem), typeof(StatSystem),
                typeof(GMSystem), typeof(MailSystem), typeof(FriendSystem), typeof(PropSystem), typeof(TaskSystem),
                typeof(WorkerSysten), typeof(SignSystem), typeof(PaymentSystem) })
            {
                app.AddComponent(type);
            }
            // Handlers are registered before Connect, so no reply arrives without one.
            NetManager.Instance.InitMsgHandler();
            NetManager.Instance.Connect();
        }

        // steps frames (the client takes one packet a frame) until done, for at most a few seconds of wall time
        static bool Pump(Func<bool> done)
        {
            Stopwatch clock = Stopwatch.StartNew();
            // The 10 s wall-time cap keeps a silent server from hanging the run. Callers decide
            // what a timeout means from the result.
            while (!done() && clock.Elapsed.TotalSeconds < 10)
            {
                EngineLoop.Step(0.05f);
                // Gives the server thread time to answer between frames.
                System.Threading.Thread.Sleep(2);
            }
            // Checked once more, so a condition met on the last frame still counts.
            return done();
        }

        static int Login()
        {
            // Stays -1 if the login never answers, and the callers' expected code then fails.
            int code = -1;
            Assert.True(Pump(() => NetManager.Instance.mNetClient.IsConnected()));
            AccountSystem.Instance.LoginAccount(c => code = c);
            Pump(() => code != -1);
            return code;
        }

        [Fact]
        public void The_online_start_creates_a_guest_loads_it_to_the_main_screen_and_the_next_start_is_the_same_uid()
        {
            StartAsThePlayer(false);
            Assert.True(UIManager.Instance.IsOpened(UIPanel.Main));
            int uid = AccountSystem.Instance.m_user_id;
            PlayerModel player = PlayerSystem.Instance.m_player;
            Assert.True(uid > 0);
            Assert.Equal(uid, player.m_player_id);
            Assert.Empty(player.m_items);
            Assert.Empty(player.m_check_points);
            Assert.Equal(player.m_card_set.m_hero, Assert.Single(player.m_heroes).Key);
            // The saved account is what the second start reads to log in as the same uid.
            Assert.True(File.Exists(Path.Combine(m_Dir, "AccountInfo.data")));
            // Game time is taken from the server, not left at zero.
            Assert.True(GameTime.GameSystemTime > 1700000000);

            // Disconnect and reset the engine, so the second start is a fresh launch with only the
            // saved files left.
            NetManager.Instance.DisConnect();
            EngineLoop.Reset();
            StartAsThePlayer(false);
            Assert.True(UIManager.Instance.IsOpened(UIPanel.Main));
            Assert.Equal(uid, AccountSystem.Instance.m_user_id);
            Assert.Empty(EngineLoop.exceptions);
        }

        // typed commands, each followed by frames that leave the socket its time, as the Player runs them; each must find
        // its object
        static void Run(params string[] lines)
        {
            StringWriter output = new StringWriter();
            Commands commands = new Commands(output);
            foreach (string line in lines)
            {
                commands.Run(line);
                // 30 frames per command, because the client takes one packet a frame and a request
                // and its reply need several.
                for (int i = 0; i < 30; i++)
                {
                    EngineLoop.Step(Scenes.FrameTime());
                    System.Threading.Thread.Sleep(2);
                }
            }
            // Commands writes only when a line fails, for example when an object is not found, so
            // any output fails the test.
            Assert.Equal("", output.ToString());
        }

        static string Text(string path)
        {
            return Commands.Find(path).GetComponent<UnityEngine.UI.Text>().text;
        }

        // a new account's Rename (the name typed) and the sign-in panel closed: Main as the player sees it first
        static void StartNew(string name = null)
        {
            StartAsThePlayer(false);
            // With no name, Rename is closed without naming.
            if (name == null) Run("click UIRoot/UIpanel/Rename/m_button_close");
            else Run("type UIRoot/UIpanel/Rename/m_input_name " + name, "click UIRoot/UIpanel/Rename/m_button_ok");
            Run("click UIRoot/UIpanel/Event/Button_Back");
        }

        // A new player's card set holds the beginner's towers (101, 201): two cards in the first level, one dragged
        // onto the field builds its tower for its cost
        [Fact]
        public void The_first_level_of_a_new_account_has_two_cards_and_a_drag_builds_a_tower()
        {
            StartNew();
            Run("tap PveMap/world/world/am/Rotate/mainland1", "tap PveMap/Level1/101", "click UIRoot/UIpanel/Pve/m_button_fight",
                "click UIRoot/UIpanel/EditTeam/m_button_fight");
            Assert.True(Pump(() => UIManager.Instance.IsOpened(UIPanel.Battle) && !UIManager.Instance.IsOpened(UIPanel.BattleLoad)));
            Frames(60);   // the camera's opening flight
            Assert.Equal(2, UIManager.GetUI(UIPanel.Battle).GetComponentsInChildren<BattleTowerIcon>().Length);
            // Starting gold is 200 and 150 after the build, so the dragged card costs 50.
            Assert.Equal("200", Text("UIRoot/UIpanel/Battle/BattlePve/GoldText"));

            Run("drag UIRoot/UIpanel/Battle/BattlePve/BattleUnitSkill/Tower0 4,2");
            Assert.Equal("150", Text("UIRoot/UIpanel/Battle/BattlePve/GoldText"));
            // The build is reported to the server.
            Assert.Contains("PveBattleUpdate+request", m_Sent);
            Assert.Empty(EngineLoop.exceptions);
        }

        // BuyGoods answered with its goods_id: a worker hired for its price, then a shop good bought for its
        // crystals (GM AddItem gives them)
        [Fact]
        public void Shop_buys_a_worker_and_a_good_for_their_crystals()
        {
            StartNew();
            // F1 opens the GM panel, and AddItem(1,1000) gives 1000 crystals.
            Run("key F1", "type UIRoot/UIpanel/Gm/InputField AddItem(1,1000)", "click UIRoot/UIpanel/Gm/SubmitButton",
                "click UIRoot/UIpanel/Gm/CloseButton", "click UIRoot/UIpanel/Main/m_button_workers", "click UIRoot/UIpanel/WorkerList/m_button_hire",
                "click UIRoot/UIpanel/Shop/WorkerBar/WorkerGoods/BuyButton", "click UIRoot/UIpanel/Shop/GoodsInfo/GoodsInfoConfirmButton");
            // 1000 crystals minus the hire's 200 leaves 800.
            Assert.Equal("800", Text("UIRoot/UIpanel/Shop/CrystalNum"));
            Assert.Equal("1", Text("UIRoot/UIpanel/Shop/WorkerNum"));

            // the arena offer: 500 crystals for a chest
            Run("click UIRoot/UIpanel/Shop/ShopGroup1/GoodsParent/ShopGoods(Clone)/BuyButton",
                "click UIRoot/UIpanel/Shop/GoodsInfo/GoodsInfoConfirmButton");
            // 800 minus the chest's 500 leaves 300.
            Assert.Equal("300", Text("UIRoot/UIpanel/Shop/CrystalNum"));
            Assert.True(UIManager.Instance.IsOpened(UIPanel.Chest));
            Assert.Empty(EngineLoop.exceptions);
        }

        // The PvP rank view's own entry (the asker's uid and name in PvpRank) visits the player the server holds
        [Fact]
        public void The_PvP_rank_views_own_entry_shows_the_players_info_with_the_name_given_by_Rename()
        {
            StartNew("Tester");
            Run("click UIRoot/UIpanel/Main/m_button_openPvp", "click UIRoot/UIpanel/Pvp/Button_Rank");
            Assert.Equal("0", Panel<PvpController>(UIPanel.Pvp).Text_SelfRank.text);
            Assert.Equal("Tester", Text("UIRoot/UIpanel/Pvp/PvpMapRank00/PlayerName"));

            Run("click UIRoot/UIpanel/Pvp/PvpMapRank00/ButtonPlayerInfo");
            Assert.True(UIManager.Instance.IsOpened(UIPanel.InfoPlayer));
            Assert.Equal("Tester", Panel<InfoPlayerController>(UIPanel.InfoPlayer).m_text_name.text);
            // No Waiting panel is left, so the info reply arrived and was handled.
            Assert.Null(Commands.Find("UIRoot/SortedPanel/Waiting"));
            Assert.Empty(EngineLoop.exceptions);
        }

        // With chapter 1's levels cleared (GM SkipPve), Main asks level 106's rank and the reply carries its
        // pve_level back: Main shows the level's top icon, and the level opens
        [Fact]
        public void Main_with_chapter_1_cleared_shows_the_endless_levels_top_icon()
        {
            StartNew();
            Run("key F1", "type UIRoot/UIpanel/Gm/InputField SkipPve(true)", "click UIRoot/UIpanel/Gm/SubmitButton",
                "click UIRoot/UIpanel/Gm/CloseButton", "tap PveMap/world/world/am/Rotate/mainland1");
            // Levels 101 to 105, each fought and quit. With SkipPve on, each counts as cleared.
            for (int level = 101; level <= 105; level++)
            {
                Run("tap PveMap/Level1/" + level, "click UIRoot/UIpanel/Pve/m_button_fight",
                    "click UIRoot/UIpanel/EditTeam/m_button_fight", "click UIRoot/UIpanel/BattleEnd/QuitButton");
            }
            Assert.True(UIManager.Instance.IsOpened(UIPanel.Main));
            Assert.Contains("GetPveBranchRank+request", m_Sent);
            Assert.NotNull(Commands.Find("UIRoot/UIpanel/Main/m_branch_iconHolder/m_branch_icon(Clone)"));
            // the icon beside the level lets its press through: level 106's panel opens
            Run("tap PveMap/Level1/106");
            Assert.True(UIManager.Instance.IsOpened(UIPanel.PveBranch));
            Assert.Empty(EngineLoop.exceptions);
        }

        // Start without Local config: the version check, the data update (guide.dat) and the notice over HTTP, then the
        // tutorial's first step. The HTTP port is fixed (8080): the server takes a loopback address of its own, which
        // the launch screen's server list names.
        [Fact]
        public void The_default_start_checks_the_version_downloads_the_guide_and_shows_its_first_step()
        {
            System.Random random = new System.Random();
            GameServer server = new GameServer();
            // A random loopback address of its own, so the fixed HTTP port can be bound beside the
            // constructor's server. The first and last parts are never 0 or 255.
            server.m_address = System.Net.IPAddress.Parse("127." + random.Next(1, 255) + "." + random.Next(0, 256) + "." + random.Next(1, 255));
            server.Start(0);
            HttpServer http = new HttpServer();
            http.Start(server.m_address);
            // The game server's port still comes from Setting; only the address comes from the
            // dropdown.
            Setting.ServerPort = server.m_port;
            try
            {
                Scenes.Register();
                SceneManager.LoadScene("launch");
                EngineLoop.Step(Scenes.FrameTime());
                // The first entry is pointed at this server. The text is the address, a space,
                // then a name.
                Commands.Find("Launch/IPInput").GetComponent<UnityEngine.UI.Dropdown>().options[0].text = server.m_address + " test";
                // Output is discarded; the asserts check the outcome instead.
                Commands commands = new Commands(TextWriter.Null);
                commands.Run("click Launch/StartButton");
                UntilLoaded(false);
                Frames(2);

                Assert.Equal(HttpServer.DataVersion, LoginManager.Instance.DataList.version);
                Assert.Contains(GuideConfig.FileName, File.ReadAllText(Path.Combine(m_Dir, "data_list.dat")));
                Assert.Equal(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, GuideConfig.FileName)),
                    File.ReadAllText(Path.Combine(m_Dir, GuideConfig.FileName)));
                Assert.Equal(HttpServer.Notice, Panel<LoginNoticeController>(UIPanel.LoginNotice).m_text_content.text);
                GuideDialogue dialogue = GameObject.Find("UIRoot/Guide/Dialogue").GetComponent<GuideDialogue>();
                Assert.True(dialogue.gameObject.activeInHierarchy);
                Assert.Equal(Zalsatra.UILocalize.Get("Battle_Load_Tips1"), dialogue.m_text_content.text);
                Assert.Contains("GuideUpdate+request", m_Sent);
                Assert.Empty(EngineLoop.exceptions);
            }
            finally
            {
                // In finally, so a failed assert still frees the fixed HTTP port and the servers
                // for the next test.
                NetManager.Instance.DisConnect();
                http.Stop();
                server.Stop();
            }
        }

        [Fact]
        public void Saved_account_the_server_does_not_know_gets_the_login_buttons_code()
        {
            // A saved uid with a token the server does not accept.
            XTable account = new XTable();
            account["UserId"] = 77L;
            account["CheckString"] = "not-a-token";
            XFile.CreatePersisitentFile("AccountInfo.data", account.ToString());
            StartGame();

            // 1 is the code for the login buttons.
            Assert.Equal(1, Login());
        }

        [Fact]
        public void Closed_port_ends_in_the_clients_net_error()
        {
            // Stopped before StartGame, so Connect meets a closed port.
            m_Server.Stop();
            StartGame();
            bool error = false;
            NetManager.Instance.mNetClient.AddNetErrorEventHandler(() => error = true);

            // the client retries every 3 s of game time, 15 times, then drops the socket
            Stopwatch clock = Stopwatch.StartNew();
            while (!error && clock.Elapsed.TotalSeconds < 20)
            {
                // 15 retries 3 s apart need 45 s of game time. That is 90 frames of 0.5 s, well
                // inside the 20 s wall cap.
                EngineLoop.Step(0.5f);
                System.Threading.Thread.Sleep(2);
            }
            Assert.True(error);
            Assert.True(NetManager.Instance.mNetClient.IsNetError());
            Assert.False(NetManager.Instance.mNetClient.IsConnected());
        }
    }
}
