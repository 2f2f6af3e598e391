// The PvP arena and replay jobs through the game's own code: the offline start as the Player
// runs it, then the user's clicks, and the server's replies and pushes handed to the client's own dispatch.
using System.Collections.Generic;
using System.IO;
using Player;
using SprotoType;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The tests share singletons such as UIManager and BattleSystem. xUnit never runs tests of one
    /// collection in parallel.
    /// </summary>
    [Collection("Engine")]
    public class PvpJobTests : EngineTest
    {
        // the offline start to the Main screen as the Player runs it, then the message handlers GameApp adds online
        static void StartGame()
        {
            StartAsThePlayer(true);
            Assert.True(UIManager.Instance.IsOpened(UIPanel.Main));
            // These handlers are added only on the online path; without them the replies sent
            // through Reply would reach no handler.
            NetManager.Instance.InitMsgHandler();
        }

        static void Reply(S2C id, Sproto.SprotoTypeBase body)
        {
            // The reply goes through the client's own dispatch by message id, as a server message
            // would.
            NetManager.Instance.mNetClient.DispatchMessage((int)id, body);
        }

        static pvp.PvpCountryRank Rank(int rank, int uid, int medal)
        {
            return new pvp.PvpCountryRank { rank = rank, player = new player.BasicPlayer { uid = uid, name = "p" + uid, medal = medal } };
        }

        // the arena as Main's PvP button opens it
        static PvpController OpenPvp()
        {
            // Two frames after the click let the PvP panel open before its controller is fetched.
            Panel<MainController>(UIPanel.Main).m_button_openPvp.onClick.Invoke();
            Frames(2);
            return Panel<PvpController>(UIPanel.Pvp);
        }

        const int Opponent = 555;

        // a battlefield as the server makes it: the player (left, side 0) against a player on the right (side 1)
        static pvp.BattleField Field(int ready, int frame)
        {
            pvp.BattleField field = new pvp.BattleField { bf_id = "77", map_id = "mappvp_a1_1.Text", frame_id = frame,
                battle_basic = new pvp.BattleBasic { version = Setting.RepVersion }, user_info = new Dictionary<long, pvp.PvpUserInfo>() };
            foreach (int uid in new[] { PlayerSystem.Instance.m_player.m_player_id, Opponent })
            {
                // map_left puts the opponent on side 1 and the player on side 0. Both sides share
                // random seed 4242.
                field.user_info.Add(uid, new pvp.PvpUserInfo { uid = uid, name = "p" + uid, ready = ready, random_seed = 4242,
                    map_left = uid == Opponent ? 1 : 0, towers = new List<long> { 101 }, hero = new rep.Hero { id = 1, level = 1 } });
            }
            return field;
        }

        [Fact]
        public void PvpButtonOpensTheArenaWithOwnMedalAndTheRankReplyFillsTheRanking()
        {
            StartGame();
            PvpController pvp = OpenPvp();
            Assert.True(UIManager.Instance.IsOpened(UIPanel.Pvp));
            Assert.Contains("PvpRank+request", m_Sent);
            Assert.Contains("PvpTreasureboxCdtime+request", m_Sent);
            Assert.Equal(PlayerSystem.Instance.m_player.m_medal.ToString(), pvp.MedalNumber.text);

            Reply(S2C.PvpRank, new PvpRank.response
            {
                current_season_timeleft = 3600,
                self_rankinfo = Rank(7, PlayerSystem.Instance.m_player.m_player_id, 3000),
                all_rankinfo = new List<pvp.PvpCountryRank> { Rank(1, 5, 4000), Rank(2, 6, 3500) },
            });
            Assert.True(pvp.RankView.activeSelf);
            Assert.Equal("7", pvp.Text_SelfRank.text);
            Assert.True(pvp.Rank1.gameObject.activeSelf);
            Assert.Equal(3600, PvpSystem.Instance.SeasonTimeLeft);
            // closed, the ranking opens again on Rank with the server's new list
            pvp.Button_CloseRank.onClick.Invoke();
            Assert.False(pvp.RankView.activeSelf);
            m_Sent.Clear();
            pvp.Button_Rank.onClick.Invoke();
            Assert.Contains("PvpRank+request", m_Sent);
            Reply(S2C.PvpRank, new PvpRank.response { self_rankinfo = Rank(7, PlayerSystem.Instance.m_player.m_player_id, 3000), all_rankinfo = new List<pvp.PvpCountryRank>() });
            Assert.True(pvp.RankView.activeSelf);

            // the arenas, one icon per row of the table; the player's last battles, each with its replay
            pvp.Button_Chapter.onClick.Invoke();
            Assert.True(pvp.ArenaView.activeSelf);
            Assert.Equal(ResManager.Config.Arena.Count, pvp.ArenaInfoList.Count);
            pvp.Button_Replay.onClick.Invoke();
            Assert.Equal("PvpReplay+request", m_Sent[m_Sent.Count - 1]);
            pvp.BattleField last = Field(1, 0);
            // The battle counts as won only when winner is the player's id; that is what shows
            // Obj_Win on the entry.
            last.battle_basic.winner = PlayerSystem.Instance.m_player.m_player_id;
            Reply(S2C.PvpReplay, new PvpReplay.response { replayinfo = new List<pvp.BattleField> { last } });
            Frames(1);
            Assert.True(pvp.ReplayView.activeSelf);
            Assert.False(pvp.NoneReplayInfoTip.activeSelf);
            // The model row is a template among the entries, so it is left out of the search.
            PvpBattleLog entry = System.Array.Find(pvp.PvpReplayModel.transform.parent.GetComponentsInChildren<PvpBattleLog>(), l => l != pvp.PvpReplayModel);
            Assert.True(entry.Obj_Win.activeSelf);
            entry.Button_Share.onClick.Invoke();
            Assert.Equal("ShareReplay+request", m_Sent[m_Sent.Count - 1]);
            entry.Button_Replay.onClick.Invoke();
            Assert.Equal("GetPvpBattleLog+request", m_Sent[m_Sent.Count - 1]);
            Assert.False(pvp.ReplayView.activeSelf);
            Assert.Empty(EngineLoop.exceptions);
        }

        [Fact]
        public void PairOpensMatchingAndTheMatchReplyOpensThePrepareScreen()
        {
            StartGame();
            OpenPvp().Button_Pair.onClick.Invoke();
            Assert.True(UIManager.Instance.IsOpened(UIPanel.Matching));
            Assert.Equal("PvpMatch+request", m_Sent[m_Sent.Count - 1]);

            pvp.BattleField field = Field(0, 1);
            Reply(S2C.PvpMatch, new PvpMatch.response { code = 0, battlefield = field });
            Assert.True(UIManager.Instance.IsOpened(UIPanel.PvpPrepare));
            Assert.False(UIManager.Instance.IsOpened(UIPanel.Pvp));
            Assert.False(UIManager.Instance.IsOpened(UIPanel.Matching));
            Assert.Same(field, PvpSystem.Instance.m_battle_field);
        }

        // no match: a notice whose OK closes Matching; Cancel closes Matching, the cancel reply is taken quietly
        [Fact]
        public void AFailedMatchShowsTheNoticeAndCancelLeavesMatching()
        {
            StartGame();
            PvpController pvp = OpenPvp();
            pvp.Button_Pair.onClick.Invoke();
            Reply(S2C.PvpMatch, new PvpMatch.response { code = 1 });
            Frames(1);
            WinOneButtonController notice = Panel<WinOneButtonController>(UIPanel.WinOneButton);
            Assert.True(UIManager.Instance.IsOpened(UIPanel.WinOneButton));
            Assert.Equal(Zalsatra.UILocalize.Get("Pvp_MatchFailure"), notice.m_text_content.text);
            notice.m_button_ok.onClick.Invoke();
            Assert.False(UIManager.Instance.IsOpened(UIPanel.Matching));
            Assert.True(UIManager.Instance.IsOpened(UIPanel.Pvp));

            pvp.Button_Pair.onClick.Invoke();
            Frames(1);
            Panel<MatchingController>(UIPanel.Matching).m_button_match_cancel.onClick.Invoke();
            Assert.Equal("CancelPvpMatch+request", m_Sent[m_Sent.Count - 1]);
            // Code 0 on the cancel reply opens no notice; Matching is already closed by the click.
            Reply(S2C.CancelPvpMatch, new CancelPvpMatch.response { code = 0 });
            Assert.False(UIManager.Instance.IsOpened(UIPanel.Matching));
            Assert.True(UIManager.Instance.IsOpened(UIPanel.Pvp));
            Assert.Empty(EngineLoop.exceptions);
        }

        // the server's update for net frame n: the inputs of that frame
        static PvpBattleUpdateNotify.request Frame(int n, params rep.PvpOneInput[] inputs)
        {
            return new PvpBattleUpdateNotify.request { inputs = new rep.PvpInput { frame_id = n, one_input = new List<rep.PvpOneInput>(inputs) } };
        }

        // The online PvP start as the server runs it: matched, ready, the field with both ready; both sides load on one field and wait,
        // paused, for the server's start
        static Battle LoadOnlineBattle(params long[] moreTowers)
        {
            StartGame();
            pvp.BattleField field = Field(1, 1);
            // Only the player's entry gets the extra towers; the opponent keeps the single tower
            // 101 from Field.
            field.user_info[PlayerSystem.Instance.m_player.m_player_id].towers.AddRange(moreTowers);
            OpenPvp().Button_Pair.onClick.Invoke();
            Reply(S2C.PvpMatch, new PvpMatch.response { code = 0, battlefield = Field(0, 1) });
            PvpPrepareController prepare = Panel<PvpPrepareController>(UIPanel.PvpPrepare);
            prepare.m_button_ready.onClick.Invoke();
            Assert.False(prepare.m_button_ready.gameObject.activeSelf);
            Reply(S2C.PvpReadyNotify, new PvpReadyNotify.request { uid = Opponent });
            // The player's own Ready click hides the button but does not mark the player's icon;
            // only the opponent's notify has marked a side ready so far.
            Assert.True(prepare.m_icon_opponent.m_is_ready && !prepare.m_icon_self.m_is_ready);
            Reply(S2C.PvpBattleFieldNotify, new PvpBattleFieldNotify.request { battlefield = field });
            // Waits at most 300 frames for a battle that exists and is paused: paused means loaded
            // and waiting for the server's start. The bound lets a failed load end in the test's
            // assertions instead of a hang.
            for (int i = 0; i < 300 && (BattleSystem.Instance.m_battle == null || !BattleSystem.Instance.m_battle.Pause); i++) Frames(1);
            return BattleSystem.Instance.m_battle;
        }

        // A field where one side is not ready yet brings the prepare screen back and starts nothing
        [Fact]
        public void AFieldWithASideNotReadyReopensThePrepareScreenAndStartsNoBattle()
        {
            StartGame();
            OpenPvp();
            pvp.BattleField field = Field(1, 1);
            field.user_info[Opponent].ready = 0;
            Reply(S2C.PvpBattleFieldNotify, new PvpBattleFieldNotify.request { battlefield = field });
            Frames(30);
            Assert.True(UIManager.Instance.IsOpened(UIPanel.PvpPrepare));
            Assert.False(UIManager.Instance.IsOpened(UIPanel.Pvp));
            Assert.False(UIManager.Instance.IsOpened(UIPanel.BattleLoad));
            Assert.Null(BattleSystem.Instance.m_battle);
            Assert.Same(field, PvpSystem.Instance.m_battle_field);
            PvpPrepareController prepare = Panel<PvpPrepareController>(UIPanel.PvpPrepare);
            Assert.True(prepare.m_icon_self.m_is_ready && !prepare.m_icon_opponent.m_is_ready);
            Assert.False(prepare.m_button_ready.gameObject.activeSelf);   // the player, ready already, cannot send it again
            Assert.Empty(EngineLoop.exceptions);
        }

        [Fact]
        public void AnOnlinePvpBattleStartsWhenBothAreReadyRunsOnTheServersFramesAndEndsWithTheMedalReply()
        {
            Battle battle = LoadOnlineBattle();
            // Slots(1, 0, 0) gives slot 1 status 1 and slots 2 and 3 status 0. The won chest must
            // land in slot 2, the first of the two, and slot 3 must stay locked.
            Reply(S2C.PvpBuySlot, Slots(1, 0, 0));
            Battle opponent = battle.BattleInfo.OpponentBattle;
            Assert.True(battle.Inited && opponent.Inited);
            Assert.Equal(Opponent, opponent.BattleInfo.Playerinfo.uid);
            Assert.Equal(1, opponent.BattleInfo.Side);
            Assert.Contains("ReadyForBattle+request", m_Sent);
            Assert.Contains("PvpLoadUpdate+request", m_Sent);
            Reply(S2C.PvpBattleStartNotify, new PvpBattleStartNotify.request());
            Frames(30);
            Assert.True(UIManager.Instance.IsOpened(UIPanel.Battle));
            Assert.False(UIManager.Instance.IsOpened(UIPanel.BattleLoad));

            // The battle stops at its first key frame until the server's frame; the player's build is sent, not
            // applied, and comes back in that frame; the opponent's quit comes in a later frame and ends the battle
            int frame = battle.Frame;
            Frames(10);
            // The frame has not moved after 10 frames, so the battle waits at its first key frame
            // until the server's frame 1 comes.
            Assert.Equal(frame, battle.Frame);
            int self = PlayerSystem.Instance.m_player.m_player_id;
            battle.BattleInfo.BattleRecord.Record(InputType.BuildingTower, 1011, 4, 2);
            Frames(10);
            // The build recorded locally is only sent as a PvpBattleUpdate request; no tower
            // stands until the server echoes it.
            Assert.Empty(battle.Towers);
            Assert.Equal("PvpBattleUpdate+request", m_Sent[m_Sent.Count - 1]);
            // The echo of the player's own build, index 0 at grid 4,2, is what places the tower.
            Reply(S2C.PvpBattleUpdateNotify, Frame(1, Build(self, 0, 4, 2)));
            Frames(10);
            Assert.Single(battle.Towers);
            // Net frames 2 to 10 are empty, with 6 engine frames each to step through them; the
            // battle must still run after them.
            for (int n = 2; n <= 10; n++)
            {
                Reply(S2C.PvpBattleUpdateNotify, Frame(n));
                Frames(6);
            }
            Assert.False(battle.IsOver);
            // Frame 11 carries the opponent's quit, which ends the battle as a win for the player.
            Reply(S2C.PvpBattleUpdateNotify, Frame(11, new rep.PvpOneInput { uid = Opponent, type = (int)InputType.Quit }));
            Frames(60);
            Assert.True(battle.IsOver);
            Assert.Equal(GameState.Win, battle.BattleInfo.GameState);

            // The result goes up (after the loser's fall), a won chest waits in the first empty slot; the reply adds
            // the medals, opens the PvP result and then the promotion
            Frames(120);
            Assert.Contains("PvpBattleResult+request", m_Sent);
            Assert.Equal((int)TreasureboxStatus.Wait, PvpSystem.Instance.TreasureBoxDic[2].status);
            Assert.Equal((int)TreasureboxStatus.Lock, PvpSystem.Instance.TreasureBoxDic[3].status);
            int medal = PlayerSystem.Instance.m_player.m_medal;
            // Medals 25 and one Crystal item count of 30 give the sums checked below.
            // grade_level_up = 1 is what opens the promotion after the result.
            Reply(S2C.PvpBattleResult, new PvpBattleResult.response { code = 0, medal = 25, hero_exp = 10, daily_victory_count = 1, grade_level_up = 1,
                grade_level_up_items = new List<player.Item> { new player.Item { id = (int)ItemId.Crystal, count = 30 } } });
            Frames(2);
            Assert.Equal(medal + 25, PlayerSystem.Instance.m_player.m_medal);
            BattleEndController end = Panel<BattleEndController>(UIPanel.BattleEnd);
            Assert.True(UIManager.Instance.IsOpened(UIPanel.BattleEnd));
            Assert.True(end.WinGo.activeSelf);
            Assert.Equal("+25", end.PvpMedalText.text);
            Frames(90);
            Assert.True(UIManager.Instance.IsOpened(UIPanel.PvpGradeUp));

            // the promotion's OK gives its items and closes it; the result screen goes on to its end
            int crystal = ItemSystem.Instance.GetItemCount(ItemId.Crystal);
            Panel<PvpGradeUpController>(UIPanel.PvpGradeUp).m_button_ok.onClick.Invoke();
            Assert.False(UIManager.Instance.IsOpened(UIPanel.PvpGradeUp));
            Assert.Equal(crystal + 30, ItemSystem.Instance.GetItemCount(ItemId.Crystal));
            // BlockGo is still shown while the result screen runs and is gone 200 frames later, at
            // its end.
            Assert.True(end.BlockGo.activeSelf);
            Frames(200);
            Assert.False(end.BlockGo.activeSelf);
            Assert.Empty(EngineLoop.exceptions);
        }

        static rep.PvpOneInput Build(int uid, int index, int x, int y)
        {
            return new rep.PvpOneInput { uid = uid, index = index, type = (int)InputType.BuildingTower, args = new List<long> { 1011, x, y } };
        }

        // the inputs of one net frame apply in their index order, as the replay of that battle applies them
        // (BattleFunc.FillWithPvpInputs): two builds on one grid, the first in index order stands
        [Fact]
        public void InputsOfOneNetFrameApplyInTheirIndexOrderAsInTheReplay()
        {
            Battle battle = LoadOnlineBattle(201);
            Reply(S2C.PvpBattleStartNotify, new PvpBattleStartNotify.request());
            Frames(30);
            int self = PlayerSystem.Instance.m_player.m_player_id;
            rep.PvpOneInput second = Build(self, 1, 4, 2);
            second.args[0] = 2011;
            // The builds are listed in reverse, with index 1 before index 0, and both target grid
            // 4,2. Index 0 (1011) applies first and stands; index 1 (2011) finds the grid taken.
            Reply(S2C.PvpBattleUpdateNotify, Frame(1, second, Build(self, 0, 4, 2)));
            Frames(10);
            Assert.Single(battle.Towers);
            Assert.Equal(1011, ((Tower)battle.Towers[0]).Prop.TowerDefine.id);
        }

        // Frames that arrive together (the client fell behind) are caught up within the next step, both sides alike
        [Fact]
        public void ABattleBehindTheServerCatchesUpItsFramesAtOnce()
        {
            Battle battle = LoadOnlineBattle();
            Reply(S2C.PvpBattleStartNotify, new PvpBattleStartNotify.request());
            Frames(30);
            for (int n = 1; n <= 20; n++) Reply(S2C.PvpBattleUpdateNotify, Frame(n));
            Frames(1);
            // All 20 net frames are queued before a single engine frame, and that step reaches
            // them all. With NetFrame n, the frame lies between 20n and 20n + 2.
            Assert.InRange(battle.Frame, 20 * BattleDefine.NetFrame, 20 * BattleDefine.NetFrame + 2);
            // The opponent's battle steps with the player's, so both stay on one frame.
            Assert.Equal(battle.Frame, battle.BattleInfo.OpponentBattle.Frame);
            Assert.Empty(EngineLoop.exceptions);
        }

        [Fact]
        public void AReplayIdTypedOnMainIsFetchedAndThePvpBattleReplaysToItsEnd()
        {
            StartGame();
            MainController main = Panel<MainController>(UIPanel.Main);
            main.m_button_rec.onClick.Invoke();
            Frames(1);
            // The "p" prefix asks for a PvP log, so the request is GetPvpBattleLog. The id after
            // the prefix, 77, is what the replay's end screen shows.
            main.m_win_rec.m_input_rid.text = "p77";
            main.m_win_rec.m_button_watch.onClick.Invoke();
            Assert.Equal("GetPvpBattleLog+request", m_Sent[m_Sent.Count - 1]);

            // the server's log: both players, the player's build in net frame 1, the opponent's quit in frame 11
            pvp.BattleField log = Field(1, 12);
            int self = PlayerSystem.Instance.m_player.m_player_id;
            log.inputs = new Dictionary<long, rep.PvpInput>
            {
                { 1, Frame(1, Build(self, 0, 4, 2)).inputs },
                { 11, Frame(11, new rep.PvpOneInput { uid = Opponent, type = (int)InputType.Quit }).inputs },
            };
            Reply(S2C.PvpBattleLog, new GetPvpBattleLog.response { battlefield = log });
            // Waits at most 600 frames for the replay's end screen.
            for (int i = 0; i < 600 && !UIManager.Instance.IsOpened(UIPanel.BattleEndPvPReplay); i++) Frames(1);

            Battle battle = BattleSystem.Instance.m_battle;
            Assert.True(battle.BattleInfo.IsReplay);
            Assert.True(battle.IsOver);
            Assert.Single(battle.Towers);
            Assert.Equal(GameState.Win, battle.BattleInfo.GameState);
            Assert.True(UIManager.Instance.IsOpened(UIPanel.BattleEndPvPReplay));
            Assert.Equal("77", Panel<BattleEndPvpReplayController>(UIPanel.BattleEndPvPReplay).m_text_rid.text);
            Assert.Empty(EngineLoop.exceptions);
        }

        // A replay of a campaign log ("e" id): one of another replay version is refused with a notice, one of this version
        // replays (the player's quit at frame 30) to its result screen
        [Fact]
        public void ACampaignReplayOfAnotherVersionIsRefusedAndOfThisVersionReplaysToItsEnd()
        {
            StartGame();
            MainController main = Panel<MainController>(UIPanel.Main);
            main.m_button_rec.onClick.Invoke();
            Frames(1);
            // The "e" prefix asks for a campaign log (GetBattleLog); its id is "5".
            main.m_win_rec.m_input_rid.text = "e5";
            main.m_win_rec.m_button_watch.onClick.Invoke();
            Assert.Equal("GetBattleLog+request", m_Sent[m_Sent.Count - 1]);

            battle.BattleLog log = new battle.BattleLog { log_id = "5", map_id = "map_a1_1.Text", mode = 1011, random_seed = 4242,
                version = "old", towers = new List<long> { 1011 }, hero = new rep.Hero { id = 1, level = 1 },
                player = new player.BasicPlayer { uid = 7, name = "p7" },
                inputs = new Dictionary<long, rep.Input> { { 30, new rep.Input { frame_id = 30, one_input = new List<rep.OneInput> { new rep.OneInput { type = (int)InputType.Quit } } } } } };
            Reply(S2C.BattleLog, new GetBattleLog.response { battle_log = log });
            Frames(2);
            // A version other than Setting.RepVersion opens no load screen; only a red tip with
            // the version message appears.
            Assert.False(UIManager.Instance.IsOpened(UIPanel.BattleLoad));
            Assert.Contains(UIManager.Instance.Tips.GetComponentsInChildren<TipsInfo>(), t => t.m_text_red.text == Zalsatra.UILocalize.Get("Battle_Error_Version_Video"));

            // The same log with the current version is accepted and replayed.
            log.version = Setting.RepVersion;
            Reply(S2C.BattleLog, new GetBattleLog.response { battle_log = log });
            for (int i = 0; i < 600 && !UIManager.Instance.IsOpened(UIPanel.BattleEnd); i++) Frames(1);
            Battle replay = BattleSystem.Instance.m_battle;
            Assert.True(replay.BattleInfo.IsReplay);
            // The Quit input at frame 30 is the player's own, so the replay ends on that frame as
            // a loss.
            Assert.Equal(30, replay.Frame);
            Assert.Equal(GameState.Lose, replay.BattleInfo.GameState);
            Assert.True(UIManager.Instance.IsOpened(UIPanel.BattleEnd));
            Assert.Empty(EngineLoop.exceptions);
        }

        // On the PvP result: Share (once) and Report, a prefilled e-mail naming the opponent and the battle
        [Fact]
        public void ThePvpResultSharesTheReplayOnceAndReportsTheOpponentByEmail()
        {
            Battle battle = LoadOnlineBattle();
            Reply(S2C.PvpBattleStartNotify, new PvpBattleStartNotify.request());
            Frames(30);
            Reply(S2C.PvpBattleUpdateNotify, Frame(1, new rep.PvpOneInput { uid = Opponent, type = (int)InputType.Quit }));
            Frames(150);
            Assert.True(battle.IsOver);
            Reply(S2C.PvpBattleResult, new PvpBattleResult.response { code = 0, medal = 25 });
            Frames(2);

            BattleEndController end = Panel<BattleEndController>(UIPanel.BattleEnd);
            Assert.True(end.ShareButton.gameObject.activeSelf);
            end.ShareButton.onClick.Invoke();
            // Share hides itself on its first click, so a battle can be shared only once from this
            // screen.
            Assert.False(end.ShareButton.gameObject.activeSelf);
            Assert.Equal("ShareReplay+request", m_Sent[m_Sent.Count - 1]);
            end.ReportButton.onClick.Invoke();
            // The mailto URL is percent-encoded, so it is decoded before the text checks.
            string mail = System.Uri.UnescapeDataString(Application.lastOpenedURL);
            Assert.StartsWith("mailto:", mail);
            Assert.Contains("p" + Opponent + "(" + Opponent + ") is reported by", mail);
            Assert.Contains("on pvp through video 77", mail);
            Assert.Empty(EngineLoop.exceptions);
        }

        // The server's check of a battle log is only logged: 1 (pass) as a plain line, any other code as an error
        [Fact]
        public void TheServersReplayCheckIsLoggedAPassPlainlyACheatAsAnError()
        {
            StartGame();
            List<string> lines = new List<string>();
            // Only lines with "id:77" are kept, so other output logged meanwhile does not count.
            // Each kept line is prefixed with its LogType.
            System.Action<string, LogType> log = (text, type) => { if (text.Contains("id:77")) lines.Add(type + " " + text); };
            Debug.logged += log;
            // Debug.logged is static; the finally removes the handler even when a dispatch throws,
            // so later tests collect nothing through it.
            try
            {
                Reply(S2C.CheckBattleLogNotify, new CheckBattleLogNotify.request { log_id = "77", code = 1 });
                Reply(S2C.CheckBattleLogNotify, new CheckBattleLogNotify.request { log_id = "77", code = 2 });
            }
            finally
            {
                Debug.logged -= log;
            }
            Assert.Equal(2, lines.Count);
            // lines[0] comes from code 1 and lines[1] from code 2, in dispatch order.
            Assert.StartsWith("Log ", lines[0]);
            Assert.EndsWith("正确", lines[0]);
            Assert.StartsWith("Error ", lines[1]);
            Assert.EndsWith("作弊", lines[1]);
        }

        static PvpBuySlot.response Slots(params int[] status)
        {
            PvpBuySlot.response slots = new PvpBuySlot.response { pvp_chest_groove = new List<player.PvpChestGroove>() };
            // idx is 1-based: status[0] is slot 1.
            for (int i = 0; i < status.Length; i++) slots.pvp_chest_groove.Add(new player.PvpChestGroove { idx = i + 1, status = status[i] });
            return slots;
        }

        // Opening the arena asks the chest cd; a slot is bought for Lua's crystal price and the server's slots are
        // shown; Refresh is refused at the daily limit, else paid at Lua's price and the server's slots come back
        [Fact]
        public void ChestSlotsAreBoughtAndRefreshedForCrystalsAndShownAsTheServerSends()
        {
            StartGame();
            PvpController pvp = OpenPvp();
            // The cd time is kept as the server sends it.
            Reply(S2C.TreasureboxCdTime, new PvpTreasureboxCdtime.response { service_cdtime = 1700000000 });
            Assert.Equal(1700000000, PvpSystem.Instance.TreasureBoxCdTime);

            int crystal = ItemSystem.Instance.GetItemCount(ItemId.Crystal);
            pvp.Button_AddSlot.onClick.Invoke();
            Frames(1);
            Assert.True(pvp.DailyBuyView.gameObject.activeSelf);
            Assert.Equal("50", pvp.DailyBuyView.Text_Number.text);
            pvp.DailyBuyView.Button_Ok.onClick.Invoke();
            Assert.Equal(crystal - 50, ItemSystem.Instance.GetItemCount(ItemId.Crystal));
            Assert.Equal("PvpBuySlot+request", m_Sent[m_Sent.Count - 1]);
            Reply(S2C.PvpBuySlot, Slots(1, 0, 2));
            TreasureBoxStatus[] shown = System.Array.FindAll(pvp.ModelBoxStatus.transform.parent.GetComponentsInChildren<TreasureBoxStatus>(), b => b.gameObject.activeSelf);
            Assert.Equal(2, shown.Length);
            Assert.Contains(shown, b => b.Index == 1 && b.Obj_AlreadyGet.activeSelf);
            Assert.Contains(shown, b => b.Index == 2 && b.Obj_Empty.activeSelf);
            // Slot 2 has status 0 (empty), and while a slot is empty Refresh is hidden.
            Assert.False(pvp.Button_Refresh.gameObject.activeSelf);   // an empty slot left: nothing to refresh

            Reply(S2C.PvpBuySlot, Slots(1, 1, 2));
            Assert.True(pvp.Button_Refresh.gameObject.activeSelf);
            // At 0 refreshes left the click opens no confirm window and charges nothing.
            PlayerSystem.Instance.m_player.m_refresh_count = 0;
            pvp.Button_Refresh.onClick.Invoke();
            Assert.False(UIManager.Instance.IsOpened(UIPanel.WinTwoButton));
            PlayerSystem.Instance.m_player.m_refresh_count = 2;   // as the player's load gives it (reset_treasurebox_remain)
            crystal = ItemSystem.Instance.GetItemCount(ItemId.Crystal);
            pvp.Button_Refresh.onClick.Invoke();
            Frames(1);
            Panel<WinTwoButtonController>(UIPanel.WinTwoButton).ButtonOK.onClick.Invoke();
            // A paid refresh costs 20 crystals, taken on OK before the reset request goes out.
            Assert.Equal(crystal - 20, ItemSystem.Instance.GetItemCount(ItemId.Crystal));
            Assert.Equal("PvpResetTreasurebox+request", m_Sent[m_Sent.Count - 1]);
            // The reset reply replaces the slots; slot 1 goes from 1 to 0.
            Reply(S2C.PvpResetTreasurebox, new PvpResetTreasurebox.response { pvp_chest_groove = Slots(0, 0, 2).pvp_chest_groove });
            Assert.Equal(0, PvpSystem.Instance.TreasureBoxDic[1].status);
            Assert.Empty(EngineLoop.exceptions);
        }

        // A piece unlocks an item; Civilization, the PvP items page, an item's info: Upgrade spends its pieces and a worker; when the work is
        // done the item is a level up; Finish now pays crystals and the next level comes at once
        [Fact]
        public void APvpItemIsUnlockedByAPieceAndUpgradedByItsWorkerOrAtOnceForCrystals()
        {
            StartGame();
            // unlock: the first piece of an item the player lacks brings the item at level 1 and its "new item" window
            PlayerSystem.Instance.m_player.m_prop_info.Remove(2000300);
            ItemSystem.Instance.AddItem(2000301, 1);
            Frames(2);
            Assert.Equal(1, PropSystem.Instance.GetPropById(2000300).Level);
            Assert.True(UIManager.Instance.IsOpened(UIPanel.ShowNewPvpItem));

            const int Prop = 2000100, Pieces = 2000101;
            ItemSystem.Instance.AddItem(Pieces, 5 + 10);
            Panel<MainController>(UIPanel.Main).m_button_civilization.onClick.Invoke();
            Frames(2);
            TechController tech = Panel<TechController>(UIPanel.Tech);
            // The tower page is switched off before the PvP item page is switched on, so ItemPage
            // holds the item icons.
            tech.m_toggle_tower.isOn = false;
            tech.m_toggle_pvp_item.isOn = true;
            Frames(2);
            PropUnlockIcon icon = System.Array.Find(tech.ItemPage.GetComponentsInChildren<PropUnlockIcon>(), i => i.PropId == Prop);
            icon.Button_DetailInfo.onClick.Invoke();
            Frames(2);
            InfoPvpItemController info = Panel<InfoPvpItemController>(UIPanel.InfoPvpItem);
            Assert.True(UIManager.Instance.IsOpened(UIPanel.InfoPvpItem));
            Assert.Equal(Zalsatra.UILocalize.Get("UH_Need_Age", ResManager.Config.GetPropById(Prop).GetPlayerLevel(1)), info.Text_ButtonUnlockDes.text);

            int exp = PlayerSystem.Instance.m_player.m_exp;
            info.Button_Upgrade.onClick.Invoke();
            Assert.Equal(10, ItemSystem.Instance.GetItemCount(Pieces));
            Assert.NotNull(WorkerSysten.Instance.GetWorkingProp(Prop));
            Assert.Equal("PvpPropUpgrade+request", m_Sent[m_Sent.Count - 1]);
            Assert.True(info.Button_FinishNow.gameObject.activeSelf);
            // After this run the worker's job is done: level 2, no working prop, more exp and a
            // PvpPropFinish request.
            EngineLoop.Run(61, 1);
            Assert.Equal(2, PropSystem.Instance.GetPropById(Prop).Level);
            Assert.Null(WorkerSysten.Instance.GetWorkingProp(Prop));
            Assert.True(PlayerSystem.Instance.m_player.m_exp > exp);
            Assert.Contains("PvpPropFinish+request", m_Sent);

            int crystal = ItemSystem.Instance.GetItemCount(ItemId.Crystal);
            info.Button_Upgrade.onClick.Invoke();
            Assert.Equal(0, ItemSystem.Instance.GetItemCount(Pieces));
            info.Button_FinishNow.onClick.Invoke();
            Frames(1);
            Panel<WinTwoButtonController>(UIPanel.WinTwoButton).ButtonOK.onClick.Invoke();
            Frames(2);
            // Finish now costs Common.TimeToCrystal(120), paid only after the confirm window's OK.
            Assert.Equal(crystal - Common.TimeToCrystal(120), ItemSystem.Instance.GetItemCount(ItemId.Crystal));
            Assert.Equal(3, PropSystem.Instance.GetPropById(Prop).Level);
            Assert.Contains("PvpPropFinishNow+request", m_Sent);
            Assert.Empty(EngineLoop.exceptions);
        }

        // GM Pvp(), the robot PvP with the test HUD: a card dragged from its bar builds; with life enough to wait
        // for the PvP item bar's first item to charge, the item tapped is selected, and dragged onto the field it is used
        [Fact]
        public void InTheGmRobotPvpACardBuildsAndTheChargedItemIsSelectedByATapAndUsedByADrag()
        {
            StartGame();
            Commands commands = new Commands(TextWriter.Null);
            // The GM commands run in order. Pvp() starts the robot battle; AddLife(10000) keeps
            // the player alive long enough for the item bar to charge.
            foreach (string gm in new[] { "Pvp()", "AddLife(10000)" })
            {
                // F1 brings up the Gm panel whose input field and submit button the next two
                // commands use.
                commands.Run("key F1");
                Frames(2);
                commands.Run("type UIRoot/UIpanel/Gm/InputField " + gm);
                commands.Run("click UIRoot/UIpanel/Gm/SubmitButton");
                Frames(150);
            }
            Battle battle = BattleSystem.Instance.m_battle;
            var gold = battle.Gold;
            commands.Run("drag UIRoot/UIpanel/Battle/BattleTest/BattleUnitSkill/Tower0 4,2");
            Frames(10);
            Assert.Single(battle.Towers);
            Assert.True(battle.Gold < gold);

            PropItemData item = battle.PropController.PropItemList[0];
            // Waits at most 1200 frames for the first item to charge before tapping it.
            for (int i = 0; i < 1200 && !item.IsCDReady; i++) Frames(1);
            commands.Run("tap UIRoot/UIpanel/Battle/BattlePvp/PropBattle/Item0");
            Frames(3);
            Assert.Equal(InputState.SelectProp, battle.BattleInput.CurrentState);
            for (int use = 0; use < 2; use++)
            {
                // The id is read before the drag: after a use the slot's item takes the next one
                // in place, and item.ID changes.
                int id = item.ID;
                commands.Run("drag UIRoot/UIpanel/Battle/BattlePvp/PropBattle/Item0 4,2");
                Frames(10);
                // A use counts when some recorded frame holds a UseItem input whose first argument
                // is that id.
                Assert.Contains(battle.BattleInfo.BattleRecord.Inputs.Values, f => f.Exists(i => i.type == InputType.UseItem && i.args[0] == id));
                // the slot's item takes the next one in place: a tap doesn't select it until it has charged
                Assert.Same(item, battle.PropController.PropItemList[0]);
                commands.Run("tap UIRoot/UIpanel/Battle/BattlePvp/PropBattle/Item0");
                Frames(3);
                // The next item has not charged, so the tap leaves the input state out of
                // SelectProp.
                Assert.NotEqual(InputState.SelectProp, battle.BattleInput.CurrentState);
                for (int i = 0; i < 1200 && !item.IsCDReady; i++) Frames(1);
            }
            Assert.Empty(EngineLoop.exceptions);
        }

        // The PvP result's Replay: the server's log of that battle (its net frames, the sides' result) replays
        // to the same result, which the replay finds verified
        [Fact]
        public void ThePvpResultsReplayRunsTheBattlesLogToTheSameVerifiedResult()
        {
            Battle battle = LoadOnlineBattle();
            Reply(S2C.PvpBattleStartNotify, new PvpBattleStartNotify.request());
            Frames(30);
            int self = PlayerSystem.Instance.m_player.m_player_id;
            pvp.BattleField log = Field(1, 12);
            log.inputs = new Dictionary<long, rep.PvpInput>();
            for (int n = 1; n <= 11; n++)
            {
                PvpBattleUpdateNotify.request frame = n == 1 ? Frame(1, Build(self, 0, 4, 2))
                    : n == 11 ? Frame(11, new rep.PvpOneInput { uid = Opponent, type = (int)InputType.Quit }) : Frame(n);
                log.inputs[n] = frame.inputs;
                Reply(S2C.PvpBattleUpdateNotify, frame);
                Frames(6);
            }
            Frames(150);
            Assert.True(battle.IsOver);
            // Each side's result in the served log is set to the online battle's result. The
            // replay compares its own outcome with these, which gives ReplayCheck.Pass.
            foreach (pvp.PvpUserInfo user in log.user_info.Values) user.result = battle.BattleInfo.Result;
            Reply(S2C.PvpBattleResult, new PvpBattleResult.response { code = 0, medal = 25 });
            Frames(2);

            Panel<BattleEndController>(UIPanel.BattleEnd).ReplayButton.onClick.Invoke();
            Assert.Equal("GetPvpBattleLog+request", m_Sent[m_Sent.Count - 1]);
            Reply(S2C.PvpBattleLog, new GetPvpBattleLog.response { battlefield = log });
            for (int i = 0; i < 600 && !UIManager.Instance.IsOpened(UIPanel.BattleEndPvPReplay); i++) Frames(1);
            Battle replay = BattleSystem.Instance.m_battle;
            // The replay runs as a new Battle, not on the finished online one.
            Assert.NotSame(battle, replay);
            Assert.True(replay.IsOver);
            Assert.Equal(battle.BattleInfo.Result, replay.BattleInfo.Result);
            Assert.Equal(ReplayCheck.Pass, replay.BattleInfo.ReplayCheck);
            Assert.Empty(EngineLoop.exceptions);
        }

        // re-joining a running battle (the server's field at net frame 30): the reload screen stays while the
        // battle catches up, then, with the server's next frame, closes with the battle sound as it was
        [Fact]
        public void ARejoinedBattleKeepsItsReloadScreenUntilCaughtUpThenGivesTheSoundBack()
        {
            StartGame();
            // A both-ready field at net frame 30, with no match or prepare step before it, is a
            // re-join of a running battle.
            Reply(S2C.PvpBattleFieldNotify, new PvpBattleFieldNotify.request { battlefield = Field(1, 30) });
            for (int i = 0; i < 300 && !UIManager.Instance.IsOpened(UIPanel.BattleReplayLoad); i++) Frames(1);
            Battle battle = BattleSystem.Instance.m_battle;
            Assert.True(UIManager.Instance.IsOpened(UIPanel.BattleReplayLoad));
            // The battle sound stays off while the reload screen is up.
            Assert.False(AudioManager.Instance.m_battle_sound_on);
            Frames(1);
            Assert.True(UIManager.Instance.IsOpened(UIPanel.BattleReplayLoad));
            Frames(5);
            // The server's frame 30 lets the catching-up battle reach the field's frame and close
            // the reload screen.
            Reply(S2C.PvpBattleUpdateNotify, Frame(30));
            for (int i = 0; i < 300 && UIManager.Instance.IsOpened(UIPanel.BattleReplayLoad); i++) Frames(1);
            Assert.False(UIManager.Instance.IsOpened(UIPanel.BattleReplayLoad));
            Assert.True(battle.Frame >= 30 * BattleDefine.NetFrame);
            Assert.True(AudioManager.Instance.m_battle_sound_on);
            Assert.Empty(EngineLoop.exceptions);
        }
    }
}
