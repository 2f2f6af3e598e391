// The main hub and the PvE campaign through the game's own code, as the Player starts it offline: Main's header and
// buttons, a level opened on the campaign map, its team edited, the battle loaded, played and ended on its result screen.
using System;
using System.IO;
using FixMath.NET;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class PveJobTests : EngineTest
    {
        bool m_SkipPve = Setting.SkipPve, m_AI = Setting.IsAIStart, m_CanAI = Setting.CanOpenAI;
        public PveJobTests()
        {
            StartAsThePlayer(true);
        }

        public override void Dispose()
        {
            Setting.SkipPve = m_SkipPve;
            Setting.IsAIStart = m_AI;
            Setting.CanOpenAI = m_CanAI;
            Time.timeScale = 1;
            base.Dispose();
        }

        static bool Opened(UIPanel panel)
        {
            return UIManager.Instance.IsOpened(panel);
        }

        // a typed click, which must find an active button or toggle there
        static void Click(string path)
        {
            StringWriter output = new StringWriter();
            new Commands(output).Run("click " + path);
            Assert.Equal("", output.ToString());
        }

        // a typed tap or drag, which must find its objects on screen, then frames for the pointer's and the game's part
        static void Pointer(string command, int frames)
        {
            StringWriter output = new StringWriter();
            new Commands(output).Run(command);
            Assert.Equal("", output.ToString());
            Frames(frames);
        }

        // a level's icon on the campaign map, tapped: first its chapter's land when the chapter's icons are not shown (the
        // camera flies there in 0.3 s)
        static void OpenLevel(int level)
        {
            if (Commands.Find("PveMap/Level1/" + level) == null) Pointer("tap PveMap/world/world/am/Rotate/mainland" + level / 100, 15);
            Pointer("tap PveMap/Level1/" + level, 4);
        }

        // from the map through the level panel's Fight and EditTeam's Fight (with the dialog's OK) to the battle, loaded
        static Battle FightLevel(int level, UIPanel panel)
        {
            OpenLevel(level);
            Assert.True(Opened(panel));
            Click("UIRoot/UIpanel/" + panel + "/m_button_fight");
            Frames(1);
            Click("UIRoot/UIpanel/EditTeam/m_button_fight");
            Frames(1);
            Click("UIRoot/UIpanel/WinTwoButton/ButtonOK");
            Frames(30);
            return BattleSystem.Instance.m_battle;
        }

        // a card of the HUD's bar dragged and dropped on the map's grid x,z, once the camera's opening flight (2 s) is over
        static BattleTowerIcon DragCard(int towerType, string grid)
        {
            Frames(60);
            BattleTowerIcon icon = Array.Find(UIManager.GetUI(UIPanel.Battle).GetComponentsInChildren<BattleTowerIcon>(), i => i.TowerDefine.TowerType == towerType);
            Pointer("drag UIRoot/UIpanel/Battle/BattlePve/BattleUnitSkill/" + icon.name + " " + grid, 7);
            return icon;
        }

        // the server's invasion push on level 102 (or the player's load with it), its invader map merged; the map limits given
        static void InvadePush(params long[] limits)
        {
            NetManager.Instance.InitMsgHandler();
            var push = new SprotoType.InvadeBattleNotify.request();
            push.invade_info = new SprotoType.player.InvadeBattleInfo { map_level_id = 1021, invade_id = 1, cur_count = 3, path_idx = 1,
                reward = new System.Collections.Generic.Dictionary<long, SprotoType.player.Item> { { 1, new SprotoType.player.Item { id = 1, count = 200 } } } };
            if (limits.Length > 0) push.invade_info.limit_id = new System.Collections.Generic.List<long>(limits);
            NetManager.Instance.mNetClient.DispatchMessage((int)S2C.InvadeBattleNotify, push);
            Frames(2);
            Assert.True(PveSystem.Instance.IsInvade(102));
            Assert.NotNull(PveSystem.Instance.m_invade_map);
        }

        // the invasion push, the level's icon, the panel's Fight, EditTeam's: the invade battle, loaded
        static Battle InvadeBattle()
        {
            InvadePush();
            OpenLevel(102);
            Assert.True(Opened(UIPanel.PveInvade));
            Click("UIRoot/UIpanel/PveInvade/FightButton");
            Assert.True(Opened(UIPanel.EditTeam));
            Frames(1);
            Click("UIRoot/UIpanel/EditTeam/m_button_fight");
            Frames(1);
            Click("UIRoot/UIpanel/WinTwoButton/ButtonOK");
            Frames(30);
            return BattleSystem.Instance.m_battle;
        }

        // a wave lost in an invasion: the continue panel opens
        static void LoseAWave()
        {
            Click("UIRoot/UIpanel/Battle/BattlePve/StartButton");
            for (int n = 0; n < 600 && !Opened(UIPanel.BattleEndInvadeContinue) && !Opened(UIPanel.BattleEnd); n++) EngineLoop.Step(0.5f);
            Assert.True(Opened(UIPanel.BattleEndInvadeContinue));
            Frames(1);
        }

        // Battle panel open; the wave plate's Start; engine frames at 0.5 s until the result screen
        static Battle PlayToEnd()
        {
            Assert.True(Opened(UIPanel.Battle));
            Click("UIRoot/UIpanel/Battle/BattlePve/StartButton");
            for (int n = 0; n < 600 && !Opened(UIPanel.BattleEnd); n++) EngineLoop.Step(0.5f);
            Assert.True(Opened(UIPanel.BattleEnd));
            return BattleSystem.Instance.m_battle;
        }

        // the core path: map icon, level panel, EditTeam, BattleLoad, a card dragged and the waves called, the result
        // screen and its statistics, Quit back to Main
        [Fact]
        public void ACampaignLevelOpenedOnTheMapIsFoughtThroughEditTeamToItsResult()
        {
            OpenLevel(101);
            Assert.True(Opened(UIPanel.Pve));
            Click("UIRoot/UIpanel/Pve/m_button_fight");
            Assert.True(Opened(UIPanel.EditTeam));
            Frames(1);

            // a tower card into the set, then the battle with it
            CardSetModel set = PlayerSystem.Instance.m_player.m_card_set;
            Assert.DoesNotContain(301, set.m_towers);
            Click("UIRoot/UIpanel/EditTeam/EditTeamTower301/m_button_use");
            Assert.Contains(301, set.m_towers);
            Click("UIRoot/UIpanel/EditTeam/m_button_fight");
            Frames(1);
            // the set has free slots: the dialog asks, in words
            Assert.NotEqual("Battle_NeedTower", UIManager.GetUI<WinTwoButtonController>(UIPanel.WinTwoButton).Info1.text);
            Click("UIRoot/UIpanel/WinTwoButton/ButtonOK");
            Assert.True(Opened(UIPanel.BattleLoad));
            Frames(30);

            Battle battle = BattleSystem.Instance.m_battle;
            Assert.True(battle.Inited);
            Assert.Equal(1011, battle.BattleInfo.PveID);
            Assert.Contains(battle.BattleInfo.towerList, t => t.Type == 301);
            Assert.NotNull(battle.RootGo.GetComponent<BattleInput>());
            Assert.NotEmpty(battle.Map.mapInfo.PathList);
            // the loading's random tip, localised
            Assert.DoesNotContain(UIManager.GetUI(UIPanel.BattleLoad).GetComponentsInChildren<UnityEngine.UI.Text>(true), t => t.text.StartsWith("Battle_"));

            // the new card dragged from the HUD's bar onto a free grid of the map: recorded and built there
            BattleTowerIcon icon = DragCard(301, "4,2");
            Frames(10);
            Assert.Contains(battle.Towers, u => ((Tower)u).Prop.TowerDefine.TowerType == 301 && ((Tower)u).Prop.GridPos.x == 4 && ((Tower)u).Prop.GridPos.y == 2);
            Assert.Contains(battle.BattleInfo.BattleRecord.Inputs.Values, f => f.Exists(i => i.type == InputType.BuildingTower && i.args[0] == icon.TowerDefine.id));

            // Start calls the first wave; the wave plate, shown for the next one, is its Fight now
            Click("UIRoot/UIpanel/Battle/BattlePve/StartButton");
            for (int n = 0; n < 300 && Commands.Find("UIRoot/UIpanel/Battle/BattlePve/BattleWavePlate") == null; n++) Frames(1);
            Frames(5);   // (a call in the battle frame of the last input is taken for a replayed one)
            Click("UIRoot/UIpanel/Battle/BattlePve/BattleWavePlate");
            Frames(10);
            int calls = 0;
            foreach (var frame in battle.BattleInfo.BattleRecord.Inputs.Values) calls += frame.FindAll(i => i.type == InputType.SpawnWave).Count;
            Assert.Equal(2, calls);
            for (int n = 0; n < 600 && !Opened(UIPanel.BattleEnd); n++) EngineLoop.Step(0.5f);
            BattleEndController end = UIManager.GetUI<BattleEndController>(UIPanel.BattleEnd);
            Assert.Equal(battle.BattleResult.Star > 0, end.WinGo.activeSelf);
            // the statistics uploaded with the result: a campaign battle of this player on this map
            Assert.Equal(1, battle.StatBattleEnd.battle_type);
            Assert.Equal(PlayerSystem.Instance.m_player.m_player_id, battle.StatBattleEnd.uid);
            Assert.Equal("map_a1_1.Text", battle.StatBattleEnd.map_id);
            Assert.Equal(battle.BattleResult.Star, battle.StatBattleEnd.star);
            Assert.True(battle.StatBattleEnd.wave >= 1);
            Assert.Equal(1, battle.StatBattleEnd.towers[icon.TowerDefine.id].count);
            Frames(30);
            Click("UIRoot/UIpanel/BattleEnd/QuitButton");
            Frames(5);
            Assert.True(Opened(UIPanel.Main));
            Assert.Equal(BattleSystem.BattleStage.UnBattle, BattleSystem.Instance.m_stage);
            // a second battle has its Start again
            FightLevel(101, UIPanel.Pve);
            Click("UIRoot/UIpanel/Battle/BattlePve/StartButton");
            Assert.Empty(EngineLoop.exceptions);
        }

        // a hero skill dragged from the HUD's skill bar onto the field: recorded and cast; a campaign HUD has no PvP items
        [Fact]
        public void AHeroSkillDraggedOntoTheFieldIsRecordedAndCast()
        {
            Battle battle = FightLevel(101, UIPanel.Pve);
            Assert.Empty(UIManager.GetUI(UIPanel.Battle).GetComponentsInChildren<PropBattle>());
            Frames(60);
            Pointer("drag UIRoot/UIpanel/Battle/BattlePve/BattleUnitSkill/Skill0 4,2", 10);
            ActiveSkill skill = battle.Hero.ActiveSkills.Find(s => !(s is NormalAttack));
            Assert.Contains(battle.BattleInfo.BattleRecord.Inputs.Values, f => f.Exists(i => i.type == InputType.UseSkill && i.args[0] == skill.ActiveSkillDefine.id));
            Assert.NotEqual(Fix64.Zero, battle.Hero.Prop.SkillCD);
            Assert.Empty(EngineLoop.exceptions);
        }

        // Main's header and the buttons that open panels
        [Fact]
        public void TheMainScreenShowsThePlayerAndItsButtonsOpenTheirPanels()
        {
            PlayerModel player = PlayerSystem.Instance.m_player;
            MainController main = UIManager.GetUI<MainController>(UIPanel.Main);
            Assert.Equal(player.m_name, main.m_text_name.text);
            Assert.Equal(player.m_level + "", main.m_text_level.text);
            Assert.Equal(ItemSystem.Instance.GetItemCount(ItemId.Crystal) + "", main.m_text_crystal.text);

            var buttons = new[] {
                Tuple.Create("m_button_crystal_add", UIPanel.Shop), Tuple.Create("m_button_edit_team", UIPanel.EditTeam),
                Tuple.Create("m_button_civilization", UIPanel.Tech), Tuple.Create("m_button_openPvp", UIPanel.Pvp),
                Tuple.Create("m_button_pokedex", UIPanel.Pokedex), Tuple.Create("m_button_mail", UIPanel.Mail),
                Tuple.Create("m_button_achive", UIPanel.Task), Tuple.Create("m_button_workers", UIPanel.WorkerList),
            };
            foreach (var b in buttons)
            {
                Click("UIRoot/UIpanel/Main/" + b.Item1);
                Assert.True(Opened(b.Item2), b.Item1);
                UIManager.Close(b.Item2);
                Frames(1);
            }
            Assert.Empty(EngineLoop.exceptions);
        }

        // the hidden switch: ten taps on Main's AI button within 5 s; then the defence AI plays the level
        [Fact]
        public void TenTapsOnTheHiddenButtonLetTheDefenceAiPlayTheLevel()
        {
            Setting.CanOpenAI = true;
            for (int i = 0; i < 10; i++)
            {
                Assert.False(Setting.IsAIStart);
                Click("UIRoot/UIpanel/Main/m_button_ai");
            }
            Assert.True(Setting.IsAIStart);

            Battle battle = FightLevel(101, UIPanel.Pve);
            Assert.True(battle.BattleInfo.UseDefenseAI);
            // it builds from the card set through the battle's record (replayable)
            for (int n = 0; n < 300 && battle.Towers.Count == 0; n++) EngineLoop.Step(0.5f);
            Assert.NotEmpty(battle.Towers);
            var inputs = new System.Collections.Generic.List<BattleRecord.Input>();
            foreach (var frame in battle.BattleInfo.BattleRecord.Inputs.Values) inputs.AddRange(frame);
            Assert.Contains(inputs, i => i.type == InputType.BuildingTower);
            Assert.Contains(battle.Towers, u => battle.BattleInfo.towerList.Exists(t => t.Type == ((Tower)u).Prop.TowerDefine.TowerType));
            // and it plays through the last wave (the boss's) to the result, finding every skill, buff and monster it needs in the tables
            Click("UIRoot/UIpanel/Battle/BattlePve/StartButton");
            for (int n = 0; n < 600 && !Opened(UIPanel.BattleEnd); n++) EngineLoop.Step(0.5f);
            Assert.True(Opened(UIPanel.BattleEnd));
            Assert.Equal(battle.SpawnManager.TotalWave - 1, battle.SpawnManager.CurWave);
            // on the way it walks its hero onto the road beside the path's end and casts the hero's skills (hero 1's)
            foreach (var frame in battle.BattleInfo.BattleRecord.Inputs.Values) inputs.AddRange(frame);
            Assert.Contains(inputs, i => i.type == InputType.MoveHero && i.args[0] == 11);
            Assert.Contains(inputs, i => i.type == InputType.UseSkill && (i.args[0] == 100110 || i.args[0] == 100130));
            Assert.Empty(ResManager.Config.TableLogger.Lines);
            Assert.Empty(EngineLoop.exceptions);
        }

        // Restart on the result screen: the new battle ends with its own result, not checked against the last one's
        [Fact]
        public void ARestartedBattleEndsWithItsOwnResult()
        {
            Battle battle = FightLevel(101, UIPanel.Pve);
            DragCard(101, "4,2");
            Click("UIRoot/UIpanel/Battle/BattlePve/StartButton");
            for (int n = 0; n < 600 && !Opened(UIPanel.BattleEnd); n++) EngineLoop.Step(0.5f);
            string first = battle.BattleInfo.Result;
            Frames(30);
            Click("UIRoot/UIpanel/BattleEnd/RestartButton");
            Frames(30);
            battle = BattleSystem.Instance.m_battle;
            Assert.Empty(battle.Towers);
            Click("UIRoot/UIpanel/Battle/BattlePve/StartButton");
            for (int n = 0; n < 600 && !Opened(UIPanel.BattleEnd); n++) EngineLoop.Step(0.5f);
            Assert.True(Opened(UIPanel.BattleEnd));
            Assert.NotEqual(first, battle.BattleInfo.Result);
            Assert.Equal((ReplayCheck)0, battle.BattleInfo.ReplayCheck);
            Assert.Empty(EngineLoop.exceptions);
        }

        // the hero dragged from the path's end along the road beside it, then Confirm: the move is recorded and the hero walks
        // one grid, all its move points (a road grid costs one step, 10 points, shown as 1), and no further
        [Fact]
        public void TheHeroDraggedOntoTheRoadBesideThePathsEndWalksThereOnConfirm()
        {
            Battle battle = FightLevel(101, UIPanel.Pve);
            Frames(60);
            Pointer("drag BattleRoot/Pool/UnitPool/" + battle.Hero.View.name + " 11,3", 7);
            Click("UIRoot/UIpanel/Battle/FunctionHero/MoveConfirm");
            Frames(90);
            var inputs = new System.Collections.Generic.List<BattleRecord.Input>();
            foreach (var frame in battle.BattleInfo.BattleRecord.Inputs.Values) inputs.AddRange(frame);
            Assert.Contains(inputs, i => i.type == InputType.MoveHero && string.Join(",", i.args) == "11,5");
            Assert.Equal(new BattleGrid(11, 5), BattleFunc.GetGridPos(battle.Hero.Prop.Pos.ToFixVector2()));
            Assert.Equal(battle.Hero.Prop.HeroDefine.MovePoint - 10, battle.Hero.Prop.MovePoint);
            Assert.Empty(EngineLoop.exceptions);
        }

        // GM SkipPve(true): EditTeam's Fight opens the result of the unplayed battle at once; Quit goes back to Main
        [Fact]
        public void WithSkipPveTheFightOpensTheResultWithoutPlaying()
        {
            GMSystem.Instance.SkipPve(true);
            FightLevel(101, UIPanel.Pve);
            Assert.True(Opened(UIPanel.BattleEnd));
            Assert.False(Opened(UIPanel.BattleLoad));
            Assert.False(Opened(UIPanel.Pve));
            BattleEndController end = UIManager.GetUI<BattleEndController>(UIPanel.BattleEnd);
            // the unplayed battle loses no life: a win, its stars kept on the level and its loot shown
            Assert.True(end.WinGo.activeSelf);
            Assert.True(PveSystem.Instance.m_check_points[101].m_star >= 3);
            Assert.True(end.LootGo.activeSelf);

            Click("UIRoot/UIpanel/BattleEnd/QuitButton");
            Frames(2);
            Assert.True(Opened(UIPanel.Main));
            Assert.False(Opened(UIPanel.BattleEnd));
            Assert.Empty(EngineLoop.exceptions);
        }

        // an endless level: the server's ranking that Main asked for shows its top player above the level, whose icon still
        // takes the tap; its panel shows the ranking's list; fought to the waves reached
        [Fact]
        public void AnEndlessLevelShowsItsRankingAndIsFoughtToTheWavesReached()
        {
            NetManager.Instance.InitMsgHandler();
            int level = PveSystem.Instance.GetBranchPveLevelByBigLevel(1);
            var ranks = new SprotoType.GetPveBranchRank.response();
            ranks.pve_level = level;
            ranks.rank = 1;
            ranks.rank_player = new System.Collections.Generic.List<SprotoType.pvp.PveBranchRank> {
                new SprotoType.pvp.PveBranchRank { rank = 1, wave = 8, score = 900, player = new SprotoType.player.BasicPlayer { uid = 7, name = "first" },
                    battle_log = new SprotoType.battle.BattleLog { hero = new SprotoType.rep.Hero { id = 1, level = 30, star = 3 },
                        towers = new System.Collections.Generic.List<long> { 1011, 2011 } } } };
            NetManager.Instance.mNetClient.DispatchMessage((int)S2C.PveBranchRank, ranks);
            Frames(1);
            Assert.Equal("first", UIManager.GetUI<MainController>(UIPanel.Main).GetComponentInChildren<MainBranchTopIcon>().m_text_name.text);
            OpenLevel(level);
            Assert.True(Opened(UIPanel.PveBranch));
            PveBranchController panel = UIManager.GetUI<PveBranchController>(UIPanel.PveBranch);
            PveBranchRank entry = panel.GetComponentInChildren<PveBranchRank>();
            Assert.Equal("1", entry.m_text_rank.text);
            // the entry's team: the hero and an icon for each of the log's tower ids
            Assert.Equal(2, Array.FindAll(entry.GetComponentsInChildren<CommonIcon>(), i => i != entry.m_icon_hero).Length);
            Assert.False(panel.m_obj_no_rep.activeSelf);
            // its prizes by wave
            Assert.NotEmpty(panel.GetComponentsInChildren<PveBranchRewardIcon>());

            Battle battle = FightLevel(level, UIPanel.PveBranch);
            Assert.Equal(level, ResManager.Config.GetCheckPointByid(battle.BattleInfo.PveID).Level);
            PlayToEnd();
            BattleEndController end = UIManager.GetUI<BattleEndController>(UIPanel.BattleEnd);
            Assert.True(end.EndlessGo.activeSelf);
            Assert.Empty(EngineLoop.exceptions);
        }

        // the server's invasion push marks a level; its icon opens the invasion panel, whose Fight leads to an invade battle
        [Fact]
        public void AnInvasionPushMarksTheLevelWhoseFightStartsAnInvadeBattle()
        {
            Battle battle = InvadeBattle();
            Assert.True(battle.BattleInfo.IsInvade);
            Assert.True(Opened(UIPanel.Battle));

            // a wave lost: the panel offers a reborn; Die ends the battle, and the server's answer opens the invasion's result
            LoseAWave();
            Click("UIRoot/UIpanel/BattleEndInvadeContinue/DieButton");
            for (int n = 0; n < 100 && !battle.IsOver; n++) EngineLoop.Step(0.5f);
            Frames(5);
            Assert.Equal(GameState.Lose, battle.BattleInfo.GameState);
            Assert.False(Opened(UIPanel.BattleEnd));
            NetManager.Instance.mNetClient.DispatchMessage((int)S2C.InvadeBattleEnd, new SprotoType.InvadeBattleEnd.response());
            Assert.True(Opened(UIPanel.BattleEnd));
            Assert.Empty(EngineLoop.exceptions);
        }

        // an unfinished campaign battle from the player's load: the dialog's OK reloads it and catches up to the saved frame
        [Fact]
        public void AnUnfinishedBattleIsResumedAtItsSavedFrame()
        {
            PlayerModel player = PlayerSystem.Instance.m_player;
            player.m_unfinish_pve_id = 1011;
            player.m_unfinish_log = new SprotoType.battle.BattleLog { version = Setting.RepVersion, frame_id = 150, random_seed = 99, mode = 1011,
                player = new SprotoType.player.BasicPlayer { uid = player.m_player_id, name = player.m_name },
                hero = new SprotoType.rep.Hero { id = 1, level = 30, star = 3 }, towers = new System.Collections.Generic.List<long> { 1011 },
                inputs = new System.Collections.Generic.Dictionary<long, SprotoType.rep.Input> { { 9, new SprotoType.rep.Input { frame_id = 9,
                    one_input = new System.Collections.Generic.List<SprotoType.rep.OneInput> { new SprotoType.rep.OneInput { type = (int)InputType.SpawnWave } } } } } };
            // what the loading's last stage does
            PveSystem.Instance.ReconectBattle();
            Frames(1);
            Assert.NotEqual("Pve_Continue_Fight", UIManager.GetUI<WinTwoButtonController>(UIPanel.WinTwoButton).Info1.text);
            Click("UIRoot/UIpanel/WinTwoButton/ButtonOK");
            Assert.True(Opened(UIPanel.BattleLoad));
            for (int n = 0; n < 100 && !Opened(UIPanel.BattleReplayLoad); n++) Frames(1);
            Assert.True(Opened(UIPanel.BattleReplayLoad));
            Battle battle = BattleSystem.Instance.m_battle;
            Frames(3);
            Assert.DoesNotContain("Battle_reload_Tips", UIManager.GetUI<BattleReplayLoadController>(UIPanel.BattleReplayLoad).TipsText.text);
            for (int n = 0; n < 200 && Opened(UIPanel.BattleReplayLoad); n++) Frames(1);
            Assert.False(Opened(UIPanel.BattleReplayLoad));
            Assert.True(battle.Frame >= 150);
            Assert.True(Opened(UIPanel.Battle));
            Assert.Empty(EngineLoop.exceptions);
        }

        // an unfinished invasion of level 102 from the player's load, resumed with the dialog's OK: a wave lost, Reborn,
        // and the inputs sent to the server hold the Reborn
        [Fact]
        public void AResumedInvasionSendsItsReborn()
        {
            InvadePush();
            PlayerModel player = PlayerSystem.Instance.m_player;
            player.m_unfinish_invade_id = 1021;
            player.m_unfinish_log = new SprotoType.battle.BattleLog { version = Setting.RepVersion, frame_id = 30, random_seed = 99, mode = 1021,
                map_id = "map_a1_1.Text", player = new SprotoType.player.BasicPlayer { uid = player.m_player_id, name = player.m_name },
                hero = new SprotoType.rep.Hero { id = 1, level = 30, star = 3 }, towers = new System.Collections.Generic.List<long> { 1011 },
                inputs = new System.Collections.Generic.Dictionary<long, SprotoType.rep.Input>() };
            string sent = "";
            Action<string, LogType> onSend = (text, type) => { if (text.Contains("InvadeBattleUpdate+request")) sent = text; };
            Debug.logged += onSend;
            try
            {
                PveSystem.Instance.ReconectBattle();
                Frames(1);
                Click("UIRoot/UIpanel/WinTwoButton/ButtonOK");
                for (int n = 0; n < 300 && !Opened(UIPanel.Battle); n++) Frames(1);
                Assert.True(BattleSystem.Instance.m_battle.BattleInfo.IsInvade);
                Frames(30);
                LoseAWave();
                Click("UIRoot/UIpanel/BattleEndInvadeContinue/RebornButton");
                Frames(5);
            }
            finally
            {
                Debug.logged -= onSend;
            }
            Assert.Contains("type:" + (int)InputType.Reborn + ";", sent);
            Assert.Empty(EngineLoop.exceptions);
        }

        static int RedTips(string key)
        {
            return Array.FindAll(UIManager.Instance.Tips.GetComponentsInChildren<TipsInfo>(), t => t.m_text_red.text == Zalsatra.UILocalize.Get(key)).Length;
        }

        // the map's gates: a level needs the previous one passed and the player's level; a chapter needs its progress
        [Fact]
        public void ALevelOpensOnlyAfterThePreviousOneAndAtThePlayersLevel()
        {
            // a player who has passed 101 only
            CheckPointModel last = PveSystem.Instance.m_last_check_point;
            PveSystem.Instance.m_last_check_point = new CheckPointModel(101, 3, 10);
            OpenLevel(103);
            Assert.False(Opened(UIPanel.Pve));
            Assert.Equal(1, RedTips("Pve_Need_Pass"));
            // a double tap leaves the chapter; chapter 2's land, tapped
            Pointer("tap PveMap/world/world/am/Rotate/mainland1", 0);
            Pointer("tap PveMap/world/world/am/Rotate/mainland1", 15);
            Pointer("tap PveMap/world/world/am/Rotate/mainland2", 15);
            Assert.Equal(2, RedTips("Pve_Need_Pass"));
            Assert.NotNull(Commands.Find("UIRoot/UIpanel/Main/m_button_back_bigmap"));   // Main stays, with its way back
            OpenLevel(102);
            Assert.True(Opened(UIPanel.Pve));
            UIManager.Close(UIPanel.Pve);

            // chapter 2 wants player level 5
            PveSystem.Instance.m_last_check_point = last;
            PlayerSystem.Instance.m_player.m_level = 4;
            Pointer("tap PveMap/world/world/am/Rotate/mainland1", 0);
            Pointer("tap PveMap/world/world/am/Rotate/mainland1", 15);
            OpenLevel(201);
            Assert.False(Opened(UIPanel.Pve));
            Assert.True(Opened(UIPanel.WinOneButton));
            Assert.Empty(EngineLoop.exceptions);
        }

        // a tutorial script (persistent guide.dat, loaded and started as the online loading does): it waits for the
        // battle and a tower built, then gives gold and forbids building on a grid
        [Fact]
        public void ATutorialWaitsForATowerThenGivesGoldAndForbidsAGrid()
        {
            string step = "{{\"t\":{0},\"s\":{1},\"p\":\"{2}\"}}";
            string guide = "{\"guides\":[{\"id\":1,\"trigger\":0,\"steps\":[" + string.Join(",",
                string.Format(step, (int)GuideEventType.Wait, 1, (int)GuideWaitType.OpenUI + "," + (int)UIPanel.Battle),
                string.Format(step, (int)GuideEventType.Wait, 2, (int)GuideWaitType.BuildTower),
                string.Format(step, (int)GuideEventType.Start, 3, (int)GuideStartType.AddGold + ",500"),
                string.Format(step, (int)GuideEventType.Start, 4, (int)GuideStartType.ForbidBuildStart + ",(2,4)")) + "]}],\"names\":[]}";
            File.WriteAllText(Path.Combine(m_Dir, "guide.dat"), guide);
            Setting.CloseGuide = false; // the launch screen's Guide toggle, ticked
            GuideManager.Instance.LoadGuide();
            GuideManager.Instance.StartGuide();
            Frames(2);

            Battle battle = FightLevel(101, UIPanel.Pve);
            Frames(2);
            Fix64 gold = battle.Gold;
            int cost = (int)battle.BattleProperty.GetBuildCost(ResManager.Config.GetTowerByid(battle.BattleInfo.towerList[0].ID));
            DragCard(battle.BattleInfo.towerList[0].Type, "4,2");
            Frames(5);
            Assert.Single(battle.Towers);
            Assert.Equal(gold - cost + 500, battle.Gold);

            // the guide's forbidden grid, free: the drop is refused
            DragCard(battle.BattleInfo.towerList[1].Type, "2,4");
            Frames(5);
            Assert.Single(battle.Towers);
            Assert.Empty(EngineLoop.exceptions);
        }

        // the first sight of a terrain in an online battle: a tip in the battle, the entry unlocked and marked new.
        // Online only (ShowNewTips reads Setting.OffLine): the offline start stands in for the login, then the flag is
        // left as an online session has it and the server's pokedex reply (nothing seen yet) is handed to the dispatch
        [Fact]
        public void ATerrainSeenFirstInABattleIsTippedAndUnlocked()
        {
            Setting.OffLine = false;
            NetManager.Instance.InitMsgHandler();
            var seen = new SprotoType.GetPokedex.response();
            seen.pokedex_info = new System.Collections.Generic.List<SprotoType.player.PokedexInfo>();
            foreach (var p in ResManager.Config.Pokedex) seen.pokedex_info.Add(new SprotoType.player.PokedexInfo { id = p.Id, status = 0 });
            NetManager.Instance.mNetClient.DispatchMessage((int)S2C.GetPokedex, seen);

            FightLevel(101, UIPanel.Pve);
            BattleController hud = UIManager.GetUI<BattleController>(UIPanel.Battle);
            Assert.NotEmpty(hud.PokedexTipList);
            foreach (PokedexTipInBattle tip in hud.PokedexTipList)
            {
                Assert.Equal(1, PlayerSystem.Instance.PokedexDic[tip.PokedexID]);
                Assert.Equal((int)EnumPokedex.Terrain, ResManager.Config.GetPokedexById(tip.PokedexID).Type);
            }
            Assert.True(UIManager.GetUI<MainController>(UIPanel.Main).m_obj_pokedex_new.activeSelf);

            // the first wave's enemy, tipped too: More info pauses the battle for its page; the page closed, the battle goes on
            Click("UIRoot/UIpanel/Battle/BattlePve/StartButton");
            Frames(5);
            PokedexTipInBattle enemy = hud.PokedexTipList.Find(t => ResManager.Config.GetPokedexById(t.PokedexID).Type == (int)EnumPokedex.Enemy);
            enemy.Button_MoreInfo.onClick.Invoke();
            Frames(1);
            Assert.True(hud.battle.Pause);
            Click("UIRoot/UIpanel/PokedexEnemy/Button_Close");
            Assert.False(hud.battle.Pause);
            Assert.Equal(1f, Time.timeScale);
            Assert.Empty(EngineLoop.exceptions);
        }

        // Main's Edit team: cards join the set up to the player level's slots, a full set refuses one more with a red tip,
        // a card of the set leaves it on a tap, a hero tapped leads it
        [Fact]
        public void TheCardSetTakesCardsUpToItsSlotsAndAHeroOnATap()
        {
            Click("UIRoot/UIpanel/Main/m_button_edit_team");
            Frames(1);
            CardSetModel set = PlayerSystem.Instance.m_player.m_card_set;
            int slots = CardSetSystem.Instance.CardSetCount;
            foreach (int type in new[] { 102, 103, 104, 202, 203, 204, 301, 302, 303, 304 })
            {
                if (set.m_towers.Count == slots) break;
                Click("UIRoot/UIpanel/EditTeam/EditTeamTower" + type + "/m_button_use");
                Frames(1);
            }
            Assert.Equal(slots, set.m_towers.Count);
            Click("UIRoot/UIpanel/EditTeam/EditTeamTower404/m_button_use");
            Assert.Equal(slots, set.m_towers.Count);
            Assert.DoesNotContain(404, set.m_towers);
            Assert.Equal(1, RedTips("Battle_Not_Enough"));

            Click("UIRoot/UIpanel/EditTeam/EditTeamTower101/m_button_use");
            Assert.DoesNotContain(101, set.m_towers);
            Assert.Equal(slots - 1, set.m_towers.Count);

            EditTeamHero hero = Array.Find(UIManager.GetUI(UIPanel.EditTeam).GetComponentsInChildren<EditTeamHero>(), h => h.m_hero_id == 2);
            hero.m_button_use.onClick.Invoke();
            Assert.Equal(2, set.m_hero);
            Assert.Empty(EngineLoop.exceptions);
        }

        // Reborn on a lost invasion wave pays its crystals and the battle goes on with the hero alive
        [Fact]
        public void RebornOnALostInvasionWavePaysCrystalsAndGoesOn()
        {
            Battle battle = InvadeBattle();
            LoseAWave();
            int crystals = ItemSystem.Instance.GetItemCount(ItemId.Crystal);
            Click("UIRoot/UIpanel/BattleEndInvadeContinue/RebornButton");
            Frames(5);
            Assert.Equal(crystals - ResManager.Config.GetCommon().InvadeRebornCost[1], ItemSystem.Instance.GetItemCount(ItemId.Crystal));
            Assert.False(battle.IsOver);
            Assert.True(battle.Hero.Prop.Life > 0);
            Assert.Empty(EngineLoop.exceptions);
        }

        // a drop on the tutorial's forbidden grid is refused and ends the drag: the map's input is back to normal
        [Fact]
        public void ADropOnTheTutorialsForbiddenGridEndsTheDrag()
        {
            string step = "{{\"t\":{0},\"s\":{1},\"p\":\"{2}\"}}";
            string guide = "{\"guides\":[{\"id\":1,\"trigger\":0,\"steps\":[" + string.Join(",",
                string.Format(step, (int)GuideEventType.Wait, 1, (int)GuideWaitType.OpenUI + "," + (int)UIPanel.Battle),
                string.Format(step, (int)GuideEventType.Start, 2, (int)GuideStartType.ForbidBuildStart + ",(2,4)")) + "]}],\"names\":[]}";
            File.WriteAllText(Path.Combine(m_Dir, "guide.dat"), guide);
            Setting.CloseGuide = false;
            GuideManager.Instance.LoadGuide();
            GuideManager.Instance.StartGuide();
            Frames(2);

            Battle battle = FightLevel(101, UIPanel.Pve);
            Frames(2);
            DragCard(battle.BattleInfo.towerList[0].Type, "2,4");
            Frames(5);
            Assert.Empty(battle.Towers);
            Assert.Equal(InputState.Normal, battle.BattleInput.CurrentState);
            Assert.Empty(EngineLoop.exceptions);
        }

        // an invasion's team set under its own hero and towers (map limit 3), then Main's Edit team: the player's own
        // towers are back, and a tap on one goes into the player's set
        [Fact]
        public void MainsEditTeamAfterARestrictedInvasionEditsThePlayersOwnSet()
        {
            InvadePush(3);
            OpenLevel(102);
            Click("UIRoot/UIpanel/PveInvade/FightButton");
            Frames(1);
            Assert.Null(Commands.Find("UIRoot/UIpanel/EditTeam/EditTeamTower301"));
            Click("UIRoot/UIpanel/EditTeam/m_button_back");
            Frames(30);
            Click("UIRoot/UIpanel/PveInvade/CloseButton");
            Frames(30);
            Click("UIRoot/UIpanel/Main/m_button_edit_team");
            Frames(1);

            Click("UIRoot/UIpanel/EditTeam/EditTeamTower301/m_button_use");
            Assert.Contains(301, PlayerSystem.Instance.m_player.m_card_set.m_towers);
            Assert.Empty(EngineLoop.exceptions);
        }
    }
}
