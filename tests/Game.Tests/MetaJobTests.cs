// The session and meta jobs (restart, account, time, pushes, sign-in, events, invites, friends, mail, tasks, guide,
// operations, analytics, GM) through the game's own code, from the Player's offline start (the log-out online, against
// the server stand-in); the server's replies go to the client's dispatch.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The class shares the Engine collection with the other engine test classes, so these tests
    /// never step the static engine while another test is stepping it.
    /// </summary>
    [Collection("Engine")]
    public class MetaJobTests : EngineTest
    {
        // what the game logged, its sends among them ("Send : <type> (<id>,...):<fields>")
        List<string> m_log = new List<string>();

        /// <summary>
        /// xUnit creates a new instance of the class for each test, so subscribing here gives every
        /// test its own empty m_log.
        /// </summary>
        public MetaJobTests()
        {
            Debug.logged += OnLog;
        }

        /// <summary>
        /// Debug.logged is reached through the type, so it outlives this instance. Without the
        /// removal, later tests' logs would keep being added to this instance's list.
        /// </summary>
        public override void Dispose()
        {
            Debug.logged -= OnLog;
            base.Dispose();
        }

        /// <summary>
        /// Every message is kept whatever its LogType, and assertions search the text only.
        /// </summary>
        void OnLog(string text, LogType type)
        {
            m_log.Add(text);
        }

        /// <summary>
        /// m_Sent comes from the base class and is searched as a collection, so the name must match
        /// a whole entry. Sent("Bind") is true only for a "Bind+request" entry, not for
        /// "BindFriend+request".
        /// </summary>
        bool Sent(string type)
        {
            return m_Sent.Contains(type + "+request");
        }

        // the server's answer to the mailbox request: one mail from now until expires_in seconds, with its items
        static void LoadMail(string id, int expires_in, params SprotoType.player.Item[] items)
        {
            // The mail was sent a minute before the current game time and expires expires_in
            // seconds after it; for example, LoadMail("note", 2) expires two seconds after the
            // call. The response goes through DispatchMessage as if it had come over the network,
            // so callers run InitMsgHandler first.
            SprotoType.player.Mail mail = new SprotoType.player.Mail();
            mail.mail_id = id;
            mail.sender = "GM";
            mail.title = "Gift";
            mail.content = "For you";
            mail.send_ts = GameTime.GameSystemTime - 60;
            mail.expire_ts = GameTime.GameSystemTime + expires_in;
            mail.attachment = new List<SprotoType.player.Item>(items);
            SprotoType.LoadMail.response loaded = new SprotoType.LoadMail.response();
            loaded.mails = new Dictionary<string, SprotoType.player.Mail> { { id, mail } };
            NetManager.Instance.mNetClient.DispatchMessage((int)S2C.LoadMail, loaded);
        }

        // frames with the wall clock running, for the socket, for at most a few seconds
        static bool Pump(Func<bool> done)
        {
            // Frames of the Player's frame time are stepped until done holds, with a 2 ms sleep
            // per frame so that wall-clock time passes for the socket. After ten seconds it stops
            // and returns done() once more, so the caller's Assert.True reports the timeout.
            System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
            while (!done() && clock.Elapsed.TotalSeconds < 10)
            {
                EngineLoop.Step(Player.Scenes.FrameTime());
                System.Threading.Thread.Sleep(2);
            }
            return done();
        }

        static SprotoType.player.Item Item(int id, int count)
        {
            SprotoType.player.Item item = new SprotoType.player.Item();
            item.id = id;
            item.count = count;
            return item;
        }

        /// <summary>
        /// F1 opens the GM console. Two frames let the key be read and the panel open before
        /// IsOpened is checked.
        /// </summary>
        static GmController OpenGm()
        {
            Input.PressKey(KeyCode.F1);
            Frames(2);
            Assert.True(UIManager.Instance.IsOpened(UIPanel.Gm));
            return Panel<GmController>(UIPanel.Gm);
        }

        // restart
        [Fact]
        public void Restart_in_place_loads_the_game_again()
        {
            // true starts the Player offline. The online tests pass false and first start a
            // GameServer whose port goes into Setting.ServerPort.
            StartAsThePlayer(true);
            GameApp first = GameApp.Instance;
            // The clock is stopped here so the reload can be seen to set Time.timeScale back to 1.
            Time.timeScale = 0;

            // ReloadLevel returns with loading already at its Begin stage, and UntilLoaded then
            // waits out the reload.
            GameApp.ReloadLevel();
            Assert.Equal(LoadingStage.Begin, LoadingController.m_current_stage);
            UntilLoaded();

            // A different GameApp instance shows that the scene was loaded again rather than the
            // old app being kept.
            Assert.NotSame(first, GameApp.Instance);
            Assert.Equal(1f, Time.timeScale);
            Assert.True(UIManager.Instance.IsOpened(UIPanel.Main));
        }

        // account bind
        [Fact]
        public void Bind_to_Facebook_or_Google_Play_ends_unbound_when_the_SDK_does_not_sign_in()
        {
            StartAsThePlayer(true);
            Panel<MainController>(UIPanel.Main).m_button_setting.onClick.Invoke();
            Frames(1);
            SettingController setting = Panel<SettingController>(UIPanel.Setting);

            // Both bind buttons are pressed. The SDKs do not sign in here, so neither press may
            // send Bind, set LoginFB or LoginGP, or open a one-button error window.
            setting.m_button_fackbook.onClick.Invoke();
            setting.m_button_googleplay.onClick.Invoke();
            Frames(2);

            Assert.False(Sent("Bind"));
            Assert.Equal(0, SaveManager.Instance.m_setting.LoginFB);
            Assert.Equal(0, SaveManager.Instance.m_setting.LoginGP);
            Assert.False(UIManager.Instance.IsOpened(UIPanel.WinOneButton));
            Assert.Empty(EngineLoop.exceptions);
        }

        // Log out, online, against the server stand-in: the restart after Back to login stops at the login buttons
        [Fact]
        public void Back_to_login_forgets_the_account_and_the_restart_shows_the_login_buttons()
        {
            // Port 0 lets the server choose a free port. That port is read from m_port and put
            // into Setting before the Player starts, so the client connects to this server.
            GameServer server = new GameServer();
            server.Start(0);
            Setting.ServerPort = server.m_port;
            // Disconnecting and stopping in finally keeps a failed assertion from leaving a socket
            // or listener open for the next test.
            try
            {
                StartAsThePlayer(false);
                Panel<MainController>(UIPanel.Main).m_button_setting.onClick.Invoke();
                Frames(1);

                Panel<SettingController>(UIPanel.Setting).m_button_back_login.onClick.Invoke();
                // Back to login restarts the game over the network, so Pump waits on the wall
                // clock until loading reaches LoginAccount, the stage where it waits for a login
                // choice.
                Assert.True(Pump(() => LoadingController.m_current_stage == LoadingStage.LoginAccount));
                // Thirty more frames give the loading panel time to swap its widgets before they
                // are checked.
                Frames(30);

                // the login code 1: the progress bar gives way to the login buttons and the loading waits there
                LoadingController loading = Panel<LoadingController>(UIPanel.Loading);
                Assert.Equal(LoadingStage.LoginAccount, LoadingController.m_current_stage);
                Assert.False(loading.m_slider_load.gameObject.activeSelf);
                Assert.True(loading.m_obj_login.activeSelf);
                // The forgotten account is checked on disk: Saved.data must hold AccountType -1.
                Assert.Contains("\"AccountType\":-1", File.ReadAllText(Path.Combine(m_Dir, "Saved.data")));
                Assert.Empty(EngineLoop.exceptions);
            }
            finally
            {
                NetManager.Instance.DisConnect();
                server.Stop();
            }
        }

        // time sync
        [Fact]
        public void Battle_end_syncs_the_time_with_the_server()
        {
            StartAsThePlayer(true);
            // InitMsgHandler registers the handlers that DispatchMessage calls; the tests that
            // dispatch replies by hand call it first.
            NetManager.Instance.InitMsgHandler();

            // OnResultEnd sends SyncTime. The reply is dispatched by hand with a timestamp five
            // seconds ahead of the current game time, and afterwards the battle stage must be
            // UnBattle.
            BattleSystem.Instance.OnResultEnd();
            SprotoType.SyncTime.response reply = new SprotoType.SyncTime.response();
            reply.timestamp = GameTime.GameSystemTime + 5;
            NetManager.Instance.mNetClient.DispatchMessage((int)S2C.SyncTime, reply);

            Assert.True(Sent("SyncTime"));
            Assert.Equal(BattleSystem.BattleStage.UnBattle, BattleSystem.Instance.m_stage);
            Assert.Empty(EngineLoop.exceptions);
        }

        // server pushes
        [Fact]
        public void Oops_notice_opens_WinOops_and_OK_restarts_the_game()
        {
            StartAsThePlayer(true);
            NetManager.Instance.InitMsgHandler();
            GameApp first = GameApp.Instance;
            SprotoType.OopsNotify.request oops = new SprotoType.OopsNotify.request();
            oops.code = "E42";

            // The window must show the Oops code as given. OK then reloads the game, which is
            // proven by a new GameApp instance.
            NetManager.Instance.mNetClient.DispatchMessage((int)S2C.OOPSNotify, oops);
            WinOopsController win = Panel<WinOopsController>(UIPanel.WinOops);
            Assert.True(UIManager.Instance.IsOpened(UIPanel.WinOops));
            Assert.Equal("E42", win.m_text_content.text);
            Frames(1);
            win.m_button_ok.onClick.Invoke();
            UntilLoaded();

            Assert.NotSame(first, GameApp.Instance);
        }

        // server pushes
        [Fact]
        public void Kicked_for_a_login_elsewhere_says_so_and_OK_quits()
        {
            StartAsThePlayer(true);
            NetManager.Instance.InitMsgHandler();
            // quitRequested is cleared before the push so that only this test's OK can set it, and
            // cleared again at the end so it does not carry over to later tests.
            Application.quitRequested = false;
            SprotoType.Kicked.request kicked = new SprotoType.Kicked.request();
            // Code 1 is the kick whose window text must be the localized Player_Landed.
            kicked.code = 1;

            NetManager.Instance.mNetClient.DispatchMessage((int)S2C.EndSession, kicked);
            WinTipsOneButtonController win = Panel<WinTipsOneButtonController>(UIPanel.WinTipsOneButton);
            Assert.Equal(Zalsatra.UILocalize.Get("Player_Landed"), win.m_text_content.text);
            Frames(1);
            win.m_button_ok.onClick.Invoke();

            Assert.True(Application.quitRequested);
            Application.quitRequested = false;
        }

        // daily sign-in
        [Fact]
        public void Daily_sign_in_gives_the_day_s_reward()
        {
            StartAsThePlayer(true);
            NetManager.Instance.InitMsgHandler();
            // the first start of a session opens the events on the sign-in page
            Assert.True(UIManager.Instance.IsOpened(UIPanel.Event));
            Frames(1);
            // The day's reward is looked up the same way SignSystem does it: current sign id, then
            // sign item id, then the DailySign table row, whose ItemId and Number the reply pays
            // out.
            table.DailySignDefine day = ResManager.Config.GetDailySignById(SignSystem.Instance.GetSignItemId(SignSystem.Instance.CurrentSignId));
            int before = ItemSystem.Instance.GetItemCount(day.ItemId);

            // The button sends the request, and the server's code-1 reply carrying the day's item
            // is dispatched by hand. The item count must then rise by exactly day.Number and
            // SignSymbol must turn true.
            Panel<EventController>(UIPanel.Event).SignView.Button_Sign.onClick.Invoke();
            SprotoType.SignGetReward.response reward = new SprotoType.SignGetReward.response();
            reward.code = 1;
            reward.items = new List<SprotoType.player.Item> { Item(day.ItemId, day.Number) };
            NetManager.Instance.mNetClient.DispatchMessage((int)S2C.GetReward, reward);

            // The logged send must carry the offline player's uid among its fields.
            Assert.Contains(m_log, t => t.Contains("SignGetReward+request") && t.Contains("{uid:92432;}"));
            Assert.Equal(before + day.Number, ItemSystem.Instance.GetItemCount(day.ItemId));
            Assert.True(SignSystem.Instance.SignSymbol);
            Assert.Empty(EngineLoop.exceptions);
        }

        // Daily sign-in: the server refuses the sign-in (already signed, or failed): a tip, and the button may be pressed again
        [Fact]
        public void Refused_sign_in_gives_nothing_and_lets_the_button_be_pressed_again()
        {
            StartAsThePlayer(true);
            NetManager.Instance.InitMsgHandler();
            Frames(1);
            SignController sign = Panel<EventController>(UIPanel.Event).SignView;
            int gold = ItemSystem.Instance.GetItemCount(1);
            // Commands writes its complaints to output, so the rejected second click shows up as
            // text.
            StringWriter output = new StringWriter();
            Player.Commands commands = new Player.Commands(output);

            commands.Run("click UIRoot/UIpanel/Event/SignView/Button_Sign");
            // waiting for the answer the button is disabled: a click does nothing
            commands.Run("click UIRoot/UIpanel/Event/SignView/Button_Sign");
            Assert.Equal("disabled button or toggle at UIRoot/UIpanel/Event/SignView/Button_Sign", output.ToString().Trim());
            // Only one request is recorded even though the button was clicked twice.
            Assert.Single(m_Sent, "SignGetReward+request");
            SprotoType.SignGetReward.response refused = new SprotoType.SignGetReward.response();
            // Code 0 is the refusal. No items arrive, SignSymbol stays false, the count of item 1
            // is unchanged, and the button is enabled again.
            refused.code = 0;
            NetManager.Instance.mNetClient.DispatchMessage((int)S2C.GetReward, refused);

            Assert.True(sign.Button_Sign.enabled);
            Assert.False(SignSystem.Instance.SignSymbol);
            Assert.Equal(gold, ItemSystem.Instance.GetItemCount(1));
            Assert.Empty(EngineLoop.exceptions);
        }

        // events
        [Fact]
        public void Events_panel_opens_on_the_asked_page_and_links_the_Facebook_page()
        {
            StartAsThePlayer(true);
            // The events panel opened at start is closed first, so the gift button opens it anew.
            Panel<EventController>(UIPanel.Event).Button_Back.onClick.Invoke();
            Frames(1);
            Panel<MainController>(UIPanel.Main).Button_Gift.onClick.Invoke();
            Frames(1);
            EventController events = Panel<EventController>(UIPanel.Event);
            // Main's gift button opens the events on the third toggle (index 2), whose page is the
            // first recharge.
            Assert.True(events.Toggles[2].isOn);
            Assert.False(events.Toggles[0].isOn);
            // each tab shows its own page only
            Assert.True(events.FirstRecharge.gameObject.activeInHierarchy);
            Assert.False(events.SignView.gameObject.activeInHierarchy);
            Assert.False(events.m_button_facebook.gameObject.activeInHierarchy);

            // TextWriter.Null is used because only the effects of the clicks are checked, not any
            // output.
            Player.Commands commands = new Player.Commands(TextWriter.Null);
            commands.Run("click UIRoot/UIpanel/Event/Toggle1");
            Assert.False(events.FirstRecharge.gameObject.activeInHierarchy);
            commands.Run("click UIRoot/UIpanel/Event/FacebookPage/m_button_facebook");
            Assert.Equal("https://facebook.example/game", Application.lastOpenedURL);
            Assert.Empty(EngineLoop.exceptions);
        }

        // invite codes
        [Fact]
        public void Invite_code_of_a_friend_binds_and_gives_the_reward()
        {
            StartAsThePlayer(true);
            NetManager.Instance.InitMsgHandler();
            PlayerSystem.Instance.m_player.m_level = 5; // a new player may still enter a friend's code
            Frames(1);
            InvitationController invite = Panel<EventController>(UIPanel.Event).BindFriendView;
            new Player.Commands(TextWriter.Null).Run("click UIRoot/UIpanel/Event/Toggle0");   // the invite page
            Frames(1);

            // Button_New shows the code input. After the code is sent and a code-1 reply with 50
            // of item 2 is dispatched, the input closes, the player is marked bound, and the count
            // of item 2 rises by 50.
            invite.Button_New.onClick.Invoke();
            Assert.True(invite.Obj_Invitation.activeSelf);
            invite.Input_Code.text = "FRIEND7";
            invite.Button_InputCode.onClick.Invoke();
            SprotoType.BindFriend.response bound = new SprotoType.BindFriend.response();
            bound.code = 1;
            bound.items = new List<SprotoType.player.Item> { Item(2, 50) };
            // The count is read after the request is sent but before the reply, so only the
            // reply's items are counted.
            int before = ItemSystem.Instance.GetItemCount(2);
            NetManager.Instance.mNetClient.DispatchMessage((int)S2C.BindFriendResult, bound);

            Assert.Contains(m_log, t => t.Contains("BindFriend+request") && t.Contains("bindCode:FRIEND7"));
            Assert.False(invite.Obj_Invitation.activeSelf);
            Assert.True(PlayerSystem.Instance.m_player.m_BindStatus);
            Assert.Equal(before + 50, ItemSystem.Instance.GetItemCount(2));
        }

        // Facebook friends
        [Fact]
        public void Facebook_account_asks_the_server_for_its_friends()
        {
            StartAsThePlayer(true);
            NetManager.Instance.InitMsgHandler();
            // With AccountType 1, OnPlayerLoad must send GetFriendsInfo.
            SaveManager.Instance.m_setting.AccountType = 1;

            // what the player's load does online (PlayerSystem.OnLoadOver)
            FBManager.Ins.OnPlayerLoad();
            SprotoType.GetFriendsInfo.response friends = new SprotoType.GetFriendsInfo.response();
            friends.friends = new List<SprotoType.player.FriendBaseInfo>();
            // An empty friends list is enough for FriendSystem to count as loaded and to fill m_me
            // from the player.
            NetManager.Instance.mNetClient.DispatchMessage((int)S2C.GetFriendsInfo, friends);

            Assert.True(Sent("GetFriendsInfo"));
            Assert.True(FriendSystem.Instance.m_loaded);
            Assert.Equal(92432, FriendSystem.Instance.m_me.m_player_id);
            Assert.Empty(EngineLoop.exceptions);
        }

        // Facebook friends: a device that had signed in to Facebook signs in again at the player's load; the SDK does not, so the
        // setting is dropped and saved
        [Fact]
        public void Facebook_sign_in_that_fails_at_load_is_forgotten()
        {
            StartAsThePlayer(true);
            // A saved LoginFB of 1 makes OnPlayerLoad try the SDK sign-in again. That fails here,
            // so the flag must be 0 both in memory and in Saved.data, and no friends request may
            // go out.
            SaveManager.Instance.m_setting.LoginFB = 1;

            FBManager.Ins.OnPlayerLoad();

            Assert.Equal(0, SaveManager.Instance.m_setting.LoginFB);
            Assert.Contains("\"LoginFB\":0", File.ReadAllText(Path.Combine(m_Dir, "Saved.data")));
            Assert.False(Sent("GetFriendsInfo"));
        }

        // mail
        [Fact]
        public void Mail_panel_shows_the_loaded_mail_and_Get_receives_its_attachment()
        {
            StartAsThePlayer(true);
            NetManager.Instance.InitMsgHandler();
            // One mail, valid for a day and carrying 100 of item 1, is loaded before the mailbox
            // is opened.
            LoadMail("m1", 86400, Item(1, 100));

            Panel<MainController>(UIPanel.Main).m_button_mail.onClick.Invoke();
            Frames(2);
            // Icons without a mail are skipped; the first icon bound to a mail is the one under
            // test.
            MailIcon icon = Array.Find(Panel<MailController>(UIPanel.Mail).GetComponentsInChildren<MailIcon>(), i => i.m_mail != null);
            Assert.Equal("Gift", icon.m_text_title.text);
            Assert.True(icon.m_obj_new.activeSelf);
            int before = ItemSystem.Instance.GetItemCount(1);

            // Get must add the 100 items, empty the mail's attachment, write the mail to Mail.data
            // and send MailReceive.
            icon.m_button_get.onClick.Invoke();
            Frames(2);

            Assert.Equal(before + 100, ItemSystem.Instance.GetItemCount(1));
            Assert.Empty(MailSystem.Instance.m_mails["m1"].m_attachment);
            Assert.Contains("\"m1\"", File.ReadAllText(Path.Combine(m_Dir, "Mail.data")));
            Assert.True(Sent("MailReceive"));
            Assert.Empty(EngineLoop.exceptions);
        }

        // Mail: a mail without attachment is kept on the device and listed until it expires; the open mailbox drops the
        // expired ones when an icon finds its mail expired
        [Fact]
        public void Expired_mails_leave_the_mailbox_and_the_device()
        {
            StartAsThePlayer(true);
            NetManager.Instance.InitMsgHandler();
            // The note expires after 2 seconds and the gift after 3. Only the note, which has no
            // attachment, must already be in Mail.data.
            LoadMail("note", 2);
            LoadMail("gift", 3, Item(1, 100));
            Assert.Contains("\"note\"", File.ReadAllText(Path.Combine(m_Dir, "Mail.data")));

            Panel<MainController>(UIPanel.Main).m_button_mail.onClick.Invoke();
            Frames(1);
            Assert.Contains(Panel<MailController>(UIPanel.Mail).GetComponentsInChildren<MailIcon>(), i => i.m_mail != null && i.m_mail.m_mail_id == "note");
            // Six seconds of frames run past both expiry times, so the icons meet their mails
            // expired.
            EngineLoop.Run(6f, Player.Scenes.FrameTime());

            // GetComponentsInChildren(true) also searches inactive icons, so a hidden icon still
            // holding the gift fails the check.
            Assert.DoesNotContain(Panel<MailController>(UIPanel.Mail).GetComponentsInChildren<MailIcon>(true), i => i.m_mail != null && i.m_mail.m_mail_id == "gift");
            Assert.DoesNotContain("\"note\"", File.ReadAllText(Path.Combine(m_Dir, "Mail.data")));
            Assert.Empty(EngineLoop.exceptions);
        }

        // Mail: a mail the server pushes lights Main's mail dot; opening the mailbox puts it out (nothing to receive)
        [Fact]
        public void Pushed_mail_lights_the_mail_dot_until_the_mailbox_is_opened()
        {
            StartAsThePlayer(true);
            NetManager.Instance.InitMsgHandler();
            MainController main = Panel<MainController>(UIPanel.Main);
            // The dot is the New child of Main's mail button.
            GameObject dot = main.m_button_mail.transform.Find("New").gameObject;
            // Twenty frames run first, so any dot update from the start has happened and the dot
            // is known to be off before the push.
            Frames(20);
            Assert.False(dot.activeSelf);
            SprotoType.player.Mail mail = new SprotoType.player.Mail();
            mail.mail_id = "news";
            mail.title = "News";
            mail.send_ts = GameTime.GameSystemTime;
            mail.expire_ts = GameTime.GameSystemTime + 86400;
            SprotoType.MailNotify.request push = new SprotoType.MailNotify.request();
            push.mails = new Dictionary<string, SprotoType.player.Mail> { { "news", mail } };

            NetManager.Instance.mNetClient.DispatchMessage((int)S2C.MailNotify, push);
            Frames(20);
            Assert.True(dot.activeSelf);
            // The pushed mail is also written to Mail.data on arrival.
            Assert.Contains("\"news\"", File.ReadAllText(Path.Combine(m_Dir, "Mail.data")));
            main.m_button_mail.onClick.Invoke();
            Frames(20);

            Assert.False(dot.activeSelf);
            Assert.Empty(EngineLoop.exceptions);
        }

        // tasks
        [Fact]
        public void Finished_task_is_claimed_from_the_task_panel()
        {
            StartAsThePlayer(true);
            // the first task group, as the server's player holds it: task 1 is passing a big level
            PlayerSystem.Instance.m_player.m_task_groups.Add(1, new TaskGroupModel(1));
            // One PassBigLevel point finishes task 1, which lights the New dot on the task button
            // within the next frames.
            TaskSystem.Instance.AddPoint(TaskType.PassBigLevel);
            Frames(20);
            GameObject dot = Panel<MainController>(UIPanel.Main).m_button_achive.transform.Find("New").gameObject;
            Assert.True(dot.activeSelf);

            Panel<MainController>(UIPanel.Main).m_button_achive.onClick.Invoke();
            Frames(1);
            // Icons are named TaskIcon plus the task id, so TaskIcon1 is the finished task.
            TaskIcon icon = Array.Find(Panel<TaskController>(UIPanel.Task).GetComponentsInChildren<TaskIcon>(), i => i.name == "TaskIcon1");
            Assert.True(icon.m_obj_finished.activeSelf);
            // the unfinished task is listed too
            Assert.Contains(Panel<TaskController>(UIPanel.Task).GetComponentsInChildren<TaskIcon>(), i => i.name == "TaskIcon2");
            int before = ItemSystem.Instance.GetItemCount(1);

            // Claiming must add 100 of item 1, remove task 1 from its group, put the dot out, and
            // send both TaskUpdate and TaskReceive.
            icon.m_button_get.onClick.Invoke();
            Frames(20);

            Assert.Equal(before + 100, ItemSystem.Instance.GetItemCount(1));
            Assert.False(PlayerSystem.Instance.m_player.m_task_groups[1].m_tasks.ContainsKey(1));
            Assert.False(dot.activeSelf);
            Assert.True(Sent("TaskUpdate"));
            Assert.True(Sent("TaskReceive"));
            Assert.Empty(EngineLoop.exceptions);
        }

        // guide
        [Fact]
        public void Guide_speaks_waits_for_its_button_and_saves_its_progress()
        {
            // guide.dat as the data update leaves it: guide 1 starts by itself, shows the first speaker, says a line,
            // and waits for a click on Main's mail button
            File.WriteAllText(Path.Combine(m_Dir, "guide.dat"), "{\"guides\":[{\"id\":1,\"trigger\":0,\"steps\":[" +
                "{\"t\":3,\"s\":1,\"p\":\"1\"},{\"t\":18,\"s\":2,\"p\":\",Guide_Hello\"},{\"t\":4,\"s\":3,\"p\":\"0\"}," +
                "{\"t\":0,\"s\":4,\"p\":\"\"}]}],\"names\":[\"UIRoot/UIpanel/Main/m_button_mail\",\"UIRoot/Guide/Dialogue\"]}");
            // guide.dat is written to m_Dir before the Player starts, and LoadGuide then reads the
            // guides from it.
            StartAsThePlayer(true, guide: true);
            // what the loading does online once the player is loaded
            GuideManager.Instance.LoadGuide();
            GuideManager.Instance.StartGuide();
            Frames(3);
            // The dialogue must show the localized Guide_Hello, the key that follows the comma in
            // the second step's parameter.
            GuideDialogue dialogue = GameObject.Find("UIRoot/Guide/Dialogue").GetComponent<GuideDialogue>();
            Assert.Equal(Zalsatra.UILocalize.Get("Guide_Hello"), dialogue.m_text_content.text);

            // Next ends the line of speech, but the guide keeps running while it waits for the
            // mail button.
            dialogue.m_button_next.onClick.Invoke();
            Frames(5);
            Assert.True(GuideManager.Instance.IsRuning);
            // Clicking the awaited button ends the guide: id 1 is recorded as executed and
            // GuideUpdate is sent. The click still opens the mailbox as a normal click would.
            Panel<MainController>(UIPanel.Main).m_button_mail.onClick.Invoke();
            Frames(5);

            Assert.False(GuideManager.Instance.IsRuning);
            Assert.Contains(1L, PlayerSystem.Instance.m_player.m_guide_progress.excuted_ids);
            Assert.True(Sent("GuideUpdate"));
            Assert.True(UIManager.Instance.IsOpened(UIPanel.Mail));
            Assert.Empty(EngineLoop.exceptions);
        }

        // Guide: a guide that starts on a button starts when that button is clicked (the click selects it)
        [Fact]
        public void Guide_on_a_button_starts_when_the_button_is_clicked()
        {
            // Trigger 2 starts the guide from the button whose path is in trigger_p. The guide has
            // one step and an empty names list.
            File.WriteAllText(Path.Combine(m_Dir, "guide.dat"), "{\"guides\":[{\"id\":2,\"trigger\":2,\"trigger_p\":" +
                "\"UIRoot/UIpanel/Main/m_button_shop\",\"steps\":[{\"t\":0,\"s\":1,\"p\":\"\"}]}],\"names\":[]}");
            StartAsThePlayer(true, guide: true);
            GuideManager.Instance.LoadGuide();
            GuideManager.Instance.StartGuide();
            Frames(3);
            // Before the click the guide must not be done: either no progress exists yet or the
            // executed ids lack 2.
            Assert.True(PlayerSystem.Instance.m_player.m_guide_progress == null || !PlayerSystem.Instance.m_player.m_guide_progress.excuted_ids.Contains(2));

            Button shop = Panel<MainController>(UIPanel.Main).m_button_shop;
            // Pointer down and click are executed as events rather than through onClick.Invoke, so
            // the shop opens by the same path as a real tap. Guide 2 must be recorded as executed
            // afterwards.
            PointerEventData pointer = new PointerEventData(EventSystem.current);
            ExecuteEvents.Execute(shop.gameObject, pointer, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.Execute(shop.gameObject, pointer, ExecuteEvents.pointerClickHandler);
            Frames(3);

            Assert.Contains(2L, PlayerSystem.Instance.m_player.m_guide_progress.excuted_ids);
            Assert.True(UIManager.Instance.IsOpened(UIPanel.Shop));
            Assert.Empty(EngineLoop.exceptions);
        }

        // operations
        [Fact]
        public void Login_notice_is_fetched_beside_the_notice_url_and_shown()
        {
            StartAsThePlayer(true);
            // The text sits in a folder named 1 next to notice.php, in a file named after the
            // language's number. GetLoginNotice is given the notice.php URL and must fetch that
            // text beside it.
            Directory.CreateDirectory(Path.Combine(m_Dir, "notice", "1"));
            File.WriteAllText(Path.Combine(m_Dir, "notice", "1", (int)Setting.Language + ".txt"), "Maintenance at noon");

            // the version check hands over its notice_url
            OperationSystem.Instance.GetLoginNotice("file://" + Path.Combine(m_Dir, "notice", "notice.php"));
            Frames(2);

            LoginNoticeController notice = Panel<LoginNoticeController>(UIPanel.LoginNotice);
            Assert.True(UIManager.Instance.IsOpened(UIPanel.LoginNotice));
            Assert.Equal("Maintenance at noon", notice.m_text_content.text);
            notice.m_toggle_auto.isOn = true; // not again today
            notice.m_button_ok.onClick.Invoke();
            Frames(2);
            Assert.False(notice.gameObject.activeSelf);
            // The ticked toggle and OK store today's day of the month as NoticeDay in Saved.data.
            Assert.Contains("\"NoticeDay\":" + DateTime.Now.Day, File.ReadAllText(Path.Combine(m_Dir, "Saved.data")));
            Assert.Empty(EngineLoop.exceptions);
        }

        // operations
        [Fact]
        public void Login_notice_seen_today_is_not_shown_again()
        {
            StartAsThePlayer(true);
            File.WriteAllText(Path.Combine(m_Dir, (int)Setting.Language + ".txt"), "Maintenance at noon");
            // NoticeDay already equals today's day, so no notice is shown and m_login_notice stays
            // empty.
            SaveManager.Instance.m_setting.NoticeDay = DateTime.Now.Day;

            OperationSystem.Instance.GetLoginNotice("file://" + Path.Combine(m_Dir, "1", "notice.php"));
            Frames(2);

            Assert.False(UIManager.Instance.IsOpened(UIPanel.LoginNotice));
            Assert.Equal(string.Empty, OperationSystem.Instance.m_login_notice);
        }

        // Settings' Rate: under four stars the feedback page, four or more the store page
        [Fact]
        public void Rating_under_four_stars_asks_for_feedback_and_four_or_more_opens_the_store()
        {
            StartAsThePlayer(true);
            // Cleared so that the low rating below can prove no URL was opened.
            Application.lastOpenedURL = null;
            Panel<MainController>(UIPanel.Main).m_button_setting.onClick.Invoke();
            Frames(1);
            Panel<SettingController>(UIPanel.Setting).Button_Rate.onClick.Invoke();
            Frames(1);
            // RateView belongs to Main, and opening it closes the Settings panel.
            RateViewPanel rate = Panel<MainController>(UIPanel.Main).RateView;
            Assert.True(rate.gameObject.activeSelf);
            Assert.False(UIManager.Instance.IsOpened(UIPanel.Setting));

            // Two stars and Submit show the page for ratings under four. Its OK closes that page
            // without opening a URL and saves 2 as RateStar.
            rate.Button_Star2.onClick.Invoke();
            rate.Button_Submit.onClick.Invoke();
            Assert.True(rate.Button_AndRateDown4_OK.gameObject.activeInHierarchy);
            rate.Button_AndRateDown4_OK.onClick.Invoke();
            Assert.False(rate.Obj_And_Rate_Down4.activeSelf);
            Assert.Null(Application.lastOpenedURL);
            Assert.Equal(2, SaveManager.Instance.m_setting.RateStar);

            Panel<MainController>(UIPanel.Main).m_button_setting.onClick.Invoke();
            Panel<SettingController>(UIPanel.Setting).Button_Rate.onClick.Invoke();
            // Five stars and Submit show the page for four or more. Its OK opens the store page,
            // and 5 is written to Saved.data.
            rate.Button_Star5.onClick.Invoke();
            rate.Button_Submit.onClick.Invoke();
            Assert.True(rate.Button_AndRateUp4_OK.gameObject.activeInHierarchy);
            rate.Button_AndRateUp4_OK.onClick.Invoke();
            Assert.StartsWith("https://play.google.com/store/apps/", Application.lastOpenedURL);
            Assert.Contains("\"RateStar\":5", File.ReadAllText(Path.Combine(m_Dir, "Saved.data")));
        }

        // Settings' Help opens the localized help page in a web view
        [Fact]
        public void Help_opens_the_help_page_in_a_web_view()
        {
            StartAsThePlayer(true);
            Panel<MainController>(UIPanel.Main).m_button_setting.onClick.Invoke();
            Frames(1);

            Panel<SettingController>(UIPanel.Setting).m_button_help.onClick.Invoke();
            Frames(1);

            // The web view is found by its object's name, and its url is the page Help opened.
            UniWebView web = GameObject.Find("UniWebViewObject").GetComponent<UniWebView>();
            Assert.Equal("https://help.example/en/", web.url);
            Assert.Empty(EngineLoop.exceptions);
        }

        // analytics
        [Fact]
        public void Guide_steps_are_counted_for_analytics_and_saved_a_little_later()
        {
            StartAsThePlayer(true);

            // GuideExcute(1, 3) records step 3, but the save is delayed. Right after the call
            // Saved.data has no GstepSave starting with 3; after 2.5 seconds of frames it has.
            DataAnalytics.Instance.GuideExcute(1, 3);
            Assert.DoesNotContain("\"GstepSave\":[3", File.ReadAllText(Path.Combine(m_Dir, "Saved.data")));
            EngineLoop.Run(2.5f, Player.Scenes.FrameTime());

            Assert.Contains("\"GstepSave\":[3", File.ReadAllText(Path.Combine(m_Dir, "Saved.data")));
        }

        // GM server commands: online, against the server stand-in, F1 opens the console too and To server sends the command
        [Fact]
        public void GM_server_command_is_sent_to_the_server()
        {
            GameServer server = new GameServer();
            server.Start(0);
            Setting.ServerPort = server.m_port;
            try
            {
                Player.Commands commands = new Player.Commands(TextWriter.Null);
                StartAsThePlayer(false, commands);
                // Online, F1 opens the console as well. The command is typed into the server input
                // and sent with To server.
                commands.Run("key F1");
                Frames(2);
                commands.Run("type UIRoot/UIpanel/Gm/m_input_server add_item 1 10");
                commands.Run("click UIRoot/UIpanel/Gm/m_button_to_server");

                // The send is found in the log by its type, the id 1020 and the command text. The
                // console's server info must then show the command.
                Assert.Contains(m_log, t => t.Contains("GmDebug+request") && t.Contains("(1020,") && t.Contains("add_item 1 10"));
                Assert.Contains("add_item 1 10", Panel<GmController>(UIPanel.Gm).m_text_server_info.text);
            }
            finally
            {
                NetManager.Instance.DisConnect();
                server.Stop();
            }
        }

        // GM AutoTest(0) plays the maps of StreamingAssets one after another with the defence AI at speed 32
        [Fact]
        public void GM_AutoTest_plays_a_map_with_the_defence_AI_and_goes_on_to_the_next()
        {
            StartAsThePlayer(true);
            GmController gm = OpenGm();

            // AutoTest(0) is submitted as console text. Frames run until the battle HUD opens, for
            // at most 300 frames, then 40 more before the checks.
            gm.InputField.text = "AutoTest(0)";
            gm.SubmitButton.onClick.Invoke();
            for (int i = 0; i < 300 && !UIManager.Instance.IsOpened(UIPanel.Battle); i++) Frames(1);
            Frames(40);

            Assert.Contains(m_log, t => t.StartsWith("AutoTest map") && t.EndsWith(".Text 0"));
            BattleController hud = Panel<BattleController>(UIPanel.Battle);
            Assert.True(hud.battle.BattleInfo.UseDefenseAI);
            BattlePauseSpeed speed = hud.GetComponent<BattleCommonUI>().BattlePauseSpeed;
            // Spds holds the selectable speeds and spd indexes the current one, which must be 32.
            Assert.Equal(32f, speed.Spds[speed.spd]);
            Assert.Empty(EngineLoop.exceptions);
            // its result starts the next map, and the next: the PvP map with its item bars
            for (int i = 0; i < 300 && !m_log.Exists(t => t.StartsWith("AutoTest map") && t.EndsWith(".Text 1")); i++)
                EngineLoop.Run(1f, Player.Scenes.FrameTime());
            Assert.Contains(m_log, t => t.StartsWith("AutoTest map") && t.EndsWith(".Text 1"));
            for (int i = 0; i < 600 && !m_log.Exists(t => t.StartsWith("AutoTest map") && t.EndsWith(".Text 2")); i++)
                EngineLoop.Run(1f, Player.Scenes.FrameTime());
            Assert.Contains(m_log, t => t.StartsWith("AutoTest map") && t.EndsWith(".Text 2"));
            // Twenty more seconds of frames check that the battle goes on running without
            // exceptions.
            EngineLoop.Run(20f, Player.Scenes.FrameTime());
            Assert.Empty(EngineLoop.exceptions);
        }

        // Typed GM commands; ShowFps's label is shown while it is on, and each history button runs its own command
        [Fact]
        public void GM_ShowFps_shows_the_frame_rate_until_hidden_and_history_buttons_run_their_own_command()
        {
            StartAsThePlayer(true);
            StringWriter output = new StringWriter();
            Player.Commands commands = new Player.Commands(output);
            OpenGm();

            // ShowFps(true) is typed and submitted. After a second of frames, show prints the
            // OnGUI label, and the number after "OnGUI label: " is the frame rate; that prefix is
            // 13 characters, hence the Substring offset.
            commands.Run("type UIRoot/UIpanel/Gm/InputField ShowFps(true)");
            commands.Run("click UIRoot/UIpanel/Gm/SubmitButton");
            EngineLoop.Run(1f, Player.Scenes.FrameTime());
            commands.Run("show");
            string shown = output.ToString();
            int at = shown.IndexOf("OnGUI label: ");
            Assert.True(at >= 0, shown);
            // about the Player's 30 frames a second
            Assert.InRange(float.Parse(shown.Substring(at + 13).Trim(), System.Globalization.CultureInfo.InvariantCulture), 28f, 34f);
            // The output is cleared so that the last check can prove the history clicks printed
            // nothing.
            output.GetStringBuilder().Clear();
            commands.Run("type UIRoot/UIpanel/Gm/InputField ShowFps(false)");
            commands.Run("click UIRoot/UIpanel/Gm/SubmitButton");
            Frames(1);
            Assert.Empty(GUI.labels);

            // The history holds a button for each submitted command. The first clone reruns
            // ShowFps(true) and brings the label back; the second, addressed as #2, reruns
            // ShowFps(false) and removes it.
            commands.Run("click UIRoot/UIpanel/Gm/RecordParent/RecordButton(Clone)");
            Frames(1);
            Assert.Single(GUI.labels);
            commands.Run("click UIRoot/UIpanel/Gm/RecordParent/RecordButton(Clone)#2");
            Frames(1);
            Assert.Empty(GUI.labels);
            Assert.Equal("", output.ToString());
            Assert.Empty(EngineLoop.exceptions);
        }

        // a guide whose skip condition holds (the player is at level 1 or above) runs none of its steps and counts as done
        [Fact]
        public void Guide_whose_skip_condition_holds_is_not_played_and_counts_as_done()
        {
            // skip 1 with skip_p "1" is the level condition the offline player meets. None of the
            // steps run, yet id 1 is recorded as executed.
            File.WriteAllText(Path.Combine(m_Dir, "guide.dat"), "{\"guides\":[{\"id\":1,\"trigger\":0,\"skip\":1,\"skip_p\":\"1\",\"steps\":[" +
                "{\"t\":3,\"s\":1,\"p\":\"1\"},{\"t\":18,\"s\":2,\"p\":\",Guide_Hello\"},{\"t\":4,\"s\":3,\"p\":\"0\"}," +
                "{\"t\":0,\"s\":4,\"p\":\"\"}]}],\"names\":[\"UIRoot/UIpanel/Main/m_button_mail\",\"UIRoot/Guide/Dialogue\"]}");
            StartAsThePlayer(true, guide: true);
            GuideManager.Instance.LoadGuide();
            GuideManager.Instance.StartGuide();
            Frames(3);

            Assert.False(GuideManager.Instance.IsRuning);
            Assert.Contains(1L, PlayerSystem.Instance.m_player.m_guide_progress.excuted_ids);
            Assert.Empty(EngineLoop.exceptions);
        }

        // a guide's loop until level 101 has a star, with that star already won: the loop's body is passed over
        [Fact]
        public void Guide_loop_whose_level_is_already_passed_goes_on_after_its_end()
        {
            File.WriteAllText(Path.Combine(m_Dir, "guide.dat"), "{\"guides\":[{\"id\":1,\"trigger\":0,\"steps\":[" +
                "{\"t\":24,\"s\":1,\"p\":\"2|101|1\"},{\"t\":18,\"s\":2,\"p\":\",Guide_Hello\"},{\"t\":1,\"s\":3,\"p\":\"\"}," +
                "{\"t\":0,\"s\":4,\"p\":\"\"}]}],\"names\":[]}");
            StartAsThePlayer(true, guide: true);
            // A check point for level 101 is stored before the guide starts, so the loop's
            // condition already holds when the first step runs, and the dialogue step inside the
            // loop is passed over.
            PlayerSystem.Instance.m_player.m_check_points[101] = new CheckPointModel(101, 3, 10);
            GuideManager.Instance.LoadGuide();
            GuideManager.Instance.StartGuide();
            Frames(3);

            Assert.False(GuideManager.Instance.IsRuning);
            Assert.Contains(1L, PlayerSystem.Instance.m_player.m_guide_progress.excuted_ids);
            Assert.Empty(EngineLoop.exceptions);
        }

        // the first two invite rewards taken, the third's icon is the one shown
        [Fact]
        public void Invite_rewards_with_all_but_the_last_taken_show_the_last_one()
        {
            StartAsThePlayer(true);
            Panel<EventController>(UIPanel.Event).Button_Back.onClick.Invoke();
            Frames(1);
            // Three PlayerNumber rewards are added with grades 1 to 3. Status 1 marks grades 1 and
            // 2 as taken, and 0 leaves grade 3 open.
            for (int grade = 1; grade <= 3; grade++)
            {
                SprotoType.rep.BindFriendRewardInfo info = new SprotoType.rep.BindFriendRewardInfo();
                info.rewardType = (long)EnumRewardType.PlayerNumber;
                info.rewardGrade = grade;
                info.rewardStatus = grade < 3 ? 1 : 0;
                PlayerSystem.Instance.m_player.m_InviteRewardInfos.Add(info);
            }
            Panel<MainController>(UIPanel.Main).Button_Gift.onClick.Invoke();
            new Player.Commands(TextWriter.Null).Run("click UIRoot/UIpanel/Event/Toggle0");   // the invite page
            Frames(1);

            InvitationController invite = Panel<EventController>(UIPanel.Event).BindFriendView;
            // RewardFriendNumDic is keyed by grade: grade 2's icon must be hidden and grade 3's
            // shown.
            Assert.False(invite.RewardFriendNumDic[2].gameObject.activeSelf);
            Assert.True(invite.RewardFriendNumDic[3].gameObject.activeSelf);
            Assert.Empty(EngineLoop.exceptions);
        }

        // the Oops window's mail to support carries the server's log whole in its body
        [Fact]
        public void Oops_log_mailed_to_support_keeps_its_ampersands_and_lines()
        {
            StartAsThePlayer(true);
            NetManager.Instance.InitMsgHandler();
            SprotoType.OopsNotify.request oops = new SprotoType.OopsNotify.request();
            // The code holds an ampersand, an equals sign, a newline and a percent sign, each of
            // which changes a query string unless it is escaped.
            oops.code = "E42 a&b=1\n100%";
            NetManager.Instance.mNetClient.DispatchMessage((int)S2C.OOPSNotify, oops);
            WinOopsController win = Panel<WinOopsController>(UIPanel.WinOops);
            win.m_mail_to.Type = MailTo.MailType.ServerIssueLog;   // as the prefab sets it
            Frames(1);

            win.m_mail_to.GetComponent<Button>().onClick.Invoke();

            // The body is taken from the opened URL's query by splitting on the ampersand, so an
            // unescaped ampersand in the log would cut the body short. Once unescaped, the body
            // must begin with the whole code followed by a newline.
            string query = Application.lastOpenedURL.Substring(Application.lastOpenedURL.IndexOf('?') + 1);
            string body = Array.Find(query.Split('&'), p => p.StartsWith("body="));
            Assert.StartsWith(oops.code + "\n", Uri.UnescapeDataString(body.Substring(5)));
            Assert.Empty(EngineLoop.exceptions);
        }
    }
}
