// Progression, shop, settings and audio jobs run through the game's own code after the Player's offline start: tech
// tree, workers, heroes, items and chests, player level, profile, shop, monthly card, pokedex, settings, audio; then
// the rules they rest on. Server replies go through the client's own dispatch.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class ProgressJobTests : EngineTest
    {
        public override void Dispose()
        {
            Zalsatra.UILocalize.SetLanguage(Zalsatra.Localize_language.English);
            base.Dispose();
        }

        static void Step(int frames = 2) { Frames(frames); }

        static void Click(Button button) { button.onClick.Invoke(); Step(); }

        static PlayerModel Me { get { return PlayerSystem.Instance.m_player; } }

        string Saved { get { return File.ReadAllText(Path.Combine(m_Dir, "Saved.data")); } }

        // the red tips shown so far
        static List<string> RedTips()
        {
            List<string> texts = new List<string>();
            foreach (TipsInfo tip in UIManager.Instance.Tips.GetComponentsInChildren<TipsInfo>())
                if (tip.m_text_red.gameObject.activeSelf) texts.Add(tip.m_text_red.text);
            return texts;
        }

        // Main's Civilization opens the tech tree; a tower's icon opens its InfoTower page, whose weapon upgrade spends the cards,
        // takes a worker and tells the server; when the worker's time is up the tech gains its level and the player the exp.
        [Fact]
        public void CivilizationUpgradesATechWhenItsWorkerIsDone()
        {
            StartAsThePlayer(true);
            Me.m_techs[210110].m_tech_level = 1;
            ItemSystem.Instance.AddItem(210110, 15);
            Click(Panel<MainController>(UIPanel.Main).m_button_civilization);
            TechController tech = Panel<TechController>(UIPanel.Tech);
            Assert.True(tech.gameObject.activeSelf);
            Assert.Equal("3/3", tech.m_text_worker.text);

            TechUnlockTowerIcon tower = tech.TowerPage.TowerUnlockModel.transform.parent.Find("TowerIcon101").GetComponent<TechUnlockTowerIcon>();
            Assert.Equal("15/10", tower.m_text_weapon_count.text);
            Assert.True(tower.m_obj_weapon_up.activeSelf);

            Click(tower.m_button_icon);
            InfoTowerController info = Panel<InfoTowerController>(UIPanel.InfoTower);
            Assert.True(info.gameObject.activeSelf);
            Assert.Equal("15/10", info.m_text_weapon_count.text);
            Click(info.m_button_upgrade_weapon);
            Assert.Equal(5, ItemSystem.Instance.GetItemCount(210110));
            Assert.False(info.m_button_upgrade_weapon.gameObject.activeSelf);
            Assert.Equal("2/3", tech.m_text_worker.text);
            Assert.True(tower.m_slider_weapon_time.gameObject.activeSelf);
            Assert.Contains("UpgradeTech+request", m_Sent);
            int exp = Me.m_exp;

            EngineLoop.Run(61, 1);
            Assert.Equal(2, Me.m_techs[210110].m_tech_level);
            Assert.Equal("3/3", tech.m_text_worker.text);
            Assert.Equal(exp + 5, Me.m_exp);
            Assert.Contains("UpgradeTechFinish+request", m_Sent);
            Assert.Empty(EngineLoop.exceptions);
        }

        // the tower tech's upgrade through Civilization and InfoTower; when its worker is done the tech has its level, the
        // player the exp and the next level, and the Task panel the task of the group opened at that level, to claim
        TaskIcon UpgradeTowerTech(int pieces, int seconds)
        {
            ItemSystem.Instance.AddItem(10100, pieces);
            Click(Panel<MainController>(UIPanel.Main).m_button_civilization);
            TechController tech = Panel<TechController>(UIPanel.Tech);
            Click(tech.TowerPage.TowerUnlockModel.transform.parent.Find("TowerIcon101").GetComponent<TechUnlockTowerIcon>().m_button_icon);
            Click(Panel<InfoTowerController>(UIPanel.InfoTower).m_button_upgrade_tower);
            Assert.Contains("UpgradeTech+request", m_Sent);
            EngineLoop.Run(seconds + 1, 1);
            Click(Panel<MainController>(UIPanel.Main).m_button_achive);
            TaskIcon task = Array.Find(Panel<TaskController>(UIPanel.Task).GetComponentsInChildren<TaskIcon>(), i => i.m_task.m_finished);
            Assert.NotNull(task);
            return task;
        }

        // the canned offline player (level 15, its towers at 12): a tower goes to 13, the player to 16, whose task is claimed
        [Fact]
        public void TheCannedPlayersTowerUpgradeTakesItALevelUpWithATaskToClaim()
        {
            StartAsThePlayer(true);
            TaskIcon task = UpgradeTowerTech(120, 720);
            Assert.Equal(13, Me.m_techs[10100].m_tech_level);
            Assert.Equal(16, Me.m_level);
            int crystals = ItemSystem.Instance.GetItemCount(ItemId.Crystal);
            Click(task.m_button_get);
            Assert.Equal(crystals + 100, ItemSystem.Instance.GetItemCount(ItemId.Crystal));
            Assert.Contains("TaskReceive+request", m_Sent);
            Assert.Empty(EngineLoop.exceptions);
        }

        // a new account (level 1, its starting tower's tech at 1) may upgrade it at once, which takes it to level 2 and its task
        [Fact]
        public void ANewAccountsFirstTowerUpgradeIsAllowedAtLevelOneAndTakesItToTwo()
        {
            StartAsThePlayer(true);
            Me.m_level = 1;
            Me.m_techs[10100].m_tech_level = 1;
            TaskIcon task = UpgradeTowerTech(10, 60);
            Assert.Equal(2, Me.m_level);
            Assert.Equal(1, Me.m_exp);
            Assert.Equal(5, task.m_task.m_task_id);
            Assert.Empty(EngineLoop.exceptions);
        }

        // Main's Workers lists the running jobs; Finish now pays a crystal a minute left and the job ends on the next
        // frame; Hire goes to the shop's worker tab.
        [Fact]
        public void WorkerListFinishesAJobNowForCrystalsAndHireOpensTheWorkerShop()
        {
            StartAsThePlayer(true);
            Me.m_techs[210110].m_tech_level = 1;
            ItemSystem.Instance.AddItem(210110, 10);
            Assert.True(TechSystem.Instance.UpgradeTech(210110));
            Click(Panel<MainController>(UIPanel.Main).m_button_workers);
            WorkerListController list = Panel<WorkerListController>(UIPanel.WorkerList);
            Assert.True(list.gameObject.activeSelf);
            WorkerListIcon job = Array.Find(list.WokerModel.transform.parent.GetComponentsInChildren<WorkerListIcon>(), i => i != list.WokerModel);
            Assert.Equal("1", job.m_text_finish_now_cost.text);

            Click(job.m_button_finish_now);
            Assert.Equal(4999, ItemSystem.Instance.GetItemCount(ItemId.Crystal));
            Assert.Equal(2, Me.m_techs[210110].m_tech_level);
            Assert.Empty(Me.m_wokers);
            Assert.Contains("UpgradeTechNow+request", m_Sent);
            Assert.True(job == null);

            ShopController shop = Panel<ShopController>(UIPanel.Shop);
            Click(list.m_button_hire);
            Assert.False(UIManager.Instance.IsOpened(UIPanel.WorkerList));
            Assert.True(shop.gameObject.activeSelf);
            Assert.True(shop.Toggles[1].isOn);
            Assert.Empty(EngineLoop.exceptions);
        }

        // Main's Heroes flies the camera to the heroes (its clip's end event) and lists them; a hero opens InfoHero,
        // whose exp book raises the hero a level (ShowHeroUp) and tells the server.
        [Fact]
        public void HeroListOpensAHeroWhoseExpBookRaisesItsLevel()
        {
            StartAsThePlayer(true);
            HeroModel hero = HeroSystem.Instance.GetHero(2);
            hero.m_level = 1;
            ItemSystem.Instance.AddItem(3001, 1);
            InfoHeroController info = Panel<InfoHeroController>(UIPanel.InfoHero);

            Click(Panel<MainController>(UIPanel.Main).m_button_hero_list);
            PveSystem.Instance.m_map_touch.SendMessage("OnReceiverPlayEnd");
            Step();
            HeroListController list = Panel<HeroListController>(UIPanel.HeroList);
            Assert.True(UIManager.Instance.IsOpened(UIPanel.HeroList));
            Click(list.m_icon_hero.transform.parent.Find("Hero2").GetComponent<HeroListHeroIcon>().m_button_icon);
            Assert.True(UIManager.Instance.IsOpened(UIPanel.InfoHero));
            Assert.Equal(Zalsatra.UILocalize.Get("Tech_U_level", 1), info.m_text_level.text);
            Assert.Equal("0/50", info.m_text_exp.text);

            Click(info.m_button_exp_book);
            Assert.True(info.m_obj_exp.activeSelf);
            HeroListBookIcon book = Array.Find(info.m_book_icon.transform.parent.GetComponentsInChildren<HeroListBookIcon>(), b => b.m_text_exp.text == "100");
            Click(book.m_button_use);
            Assert.Equal(2, hero.m_level);
            Assert.Equal(50, hero.m_exp);
            Assert.Equal(0, ItemSystem.Instance.GetItemCount(3001));
            Assert.Equal("50/100", info.m_text_exp.text);
            Assert.True(UIManager.Instance.IsOpened(UIPanel.ShowHeroUp));
            Assert.Contains("UseItemExpBook+request", m_Sent);
            Assert.Empty(EngineLoop.exceptions);
        }

        // A reward of crystals, a fixed chest and a chest the server opens: the crystals are added at once, the random
        // chest is asked of the server, then the Chest panel opens each chest (a click plays it, OK takes its items).
        [Fact]
        public void RewardChestsOpenInTheChestPanelAndOkTakesTheirItems()
        {
            StartAsThePlayer(true);
            NetManager.Instance.InitMsgHandler();
            ChestController panel = Panel<ChestController>(UIPanel.Chest);
            ChestHelper reward = new GameObject("Reward").AddComponent<ChestHelper>();
            reward.SetItems(new List<ItemModel> { new ItemModel(6001, 1), new ItemModel(6101, 1), new ItemModel(1, 50) });
            reward.UseNotInChestItems();
            reward.UseChest();
            reward.OpenChest();
            Step();
            Assert.Equal(5050, ItemSystem.Instance.GetItemCount(ItemId.Crystal));
            Assert.Contains("UseItemChestRandom+request", m_Sent);
            Assert.False(UIManager.Instance.IsOpened(UIPanel.Chest));

            SprotoType.UseItemChestRandom.response opened = new SprotoType.UseItemChestRandom.response { item_id = 6101 };
            opened.items = new List<SprotoType.player.Item> { new SprotoType.player.Item { id = 9001, count = 7 } };
            NetManager.Instance.mNetClient.DispatchMessage((int)S2C.UseItemChestRandom, opened);
            EngineLoop.Run(0.5f, 0.1f);
            Assert.True(UIManager.Instance.IsOpened(UIPanel.Chest));
            Assert.Equal(107, ItemSystem.Instance.GetItemCount(9001));
            Assert.True(panel.ChestModels[0].activeSelf);

            Click(panel.ClickButton);
            EngineLoop.Run(1, 0.1f);
            Assert.True(panel.OKButton.gameObject.activeSelf);
            Click(panel.OKButton);
            Assert.Equal(5150, ItemSystem.Instance.GetItemCount(ItemId.Crystal));
            Assert.Equal(510, ItemSystem.Instance.GetItemCount(2));
            Assert.True(panel.ChestModels[1].activeSelf);
            Click(panel.ClickButton);
            EngineLoop.Run(1, 0.1f);
            Click(panel.OKButton);
            Assert.False(UIManager.Instance.IsOpened(UIPanel.Chest));
            Assert.Empty(EngineLoop.exceptions);
        }

        // A finished tech's exp takes a level-2 player over the line: level 3, the level's reward, and the exp panel,
        // whose animation (its own clip's event) counts the exp up and shows the new level.
        [Fact]
        public void TechExpRaisesThePlayerALevelWithItsRewardAndTheExpPanel()
        {
            StartAsThePlayer(true);
            Me.m_level = 2;
            Me.m_exp = 6;
            Me.m_techs[210110].m_tech_level = 1;
            ItemSystem.Instance.AddItem(210110, 10);
            Assert.True(TechSystem.Instance.UpgradeTech(210110));
            EngineLoop.Run(61, 1);
            Assert.Equal(3, Me.m_level);
            Assert.Equal(3, Me.m_exp);
            Assert.Equal(520, ItemSystem.Instance.GetItemCount(2));
            ShowPlayerExpController panel = Panel<ShowPlayerExpController>(UIPanel.ShowPlayerExp);
            Assert.True(UIManager.Instance.IsOpened(UIPanel.ShowPlayerExp));
            Assert.Equal("5", panel.m_text_add_value.text);

            // its clip's event (OnPlayAdd) counts the exp up
            EngineLoop.Run(2, 0.1f);
            Assert.Equal("3", panel.m_text_player_level.text);
            Assert.Equal("3/12", panel.m_text_player_exp.text);
            ShowPlayerExpLevelUp up = Array.Find(panel.m_level_up.transform.parent.GetComponentsInChildren<ShowPlayerExpLevelUp>(), u => u != panel.m_level_up);
            Assert.Equal("3", up.m_text_level.text);
            Assert.Empty(EngineLoop.exceptions);
        }

        // Main's player icon shows the own profile; its Rename panel (free the first time) takes the name on the server's yes;
        // a visit (a rank entry's photo) shows the other player's profile from GetPlayerInfo, without Rename.
        [Fact]
        public void ProfileShowsMeTakesANewNameAndShowsAVisitedPlayer()
        {
            StartAsThePlayer(true);
            NetManager.Instance.InitMsgHandler();
            Click(Panel<MainController>(UIPanel.Main).m_button_player_icon);
            InfoPlayerController info = Panel<InfoPlayerController>(UIPanel.InfoPlayer);
            Assert.True(UIManager.Instance.IsOpened(UIPanel.InfoPlayer));
            Assert.Equal("帮凶", info.m_text_name.text);
            Assert.Equal("92432", info.m_text_player_id.text);
            Assert.True(info.m_button_rename.gameObject.activeSelf);
            Assert.Equal(Zalsatra.UILocalize.Get(BattleFunc.GetGrade(Me.m_medal).Name), info.m_text_grade_value.text);

            Click(info.m_button_rename);
            RenameController rename = Panel<RenameController>(UIPanel.Rename);
            Assert.Equal("0", rename.m_text_cost.text);
            rename.m_input_name.text = "Ada";
            Click(rename.m_button_ok);
            Assert.Contains("UseItemRename+request", m_Sent);
            NetManager.Instance.mNetClient.DispatchMessage((int)S2C.ReName, new SprotoType.UseItemRename.response { code = 0 });
            Assert.Equal("Ada", Me.m_name);
            Assert.False(UIManager.Instance.IsOpened(UIPanel.Rename));

            PlayerSystem.Instance.VisitPlayer(77, p => { });
            Assert.Contains("GetPlayerInfo+request", m_Sent);
            SprotoType.player.VisiPlayer other = new SprotoType.player.VisiPlayer { uid = 77, name = "Bo", level = 9, medal = 0, medal_max = 10 };
            other.check_points = new Dictionary<long, SprotoType.player.CheckPoint>();
            other.card_sets = new SprotoType.player.CardSet { hero = 3, towers = new List<long> { 101, 201 } };
            SprotoType.GetPlayerInfo.response found = new SprotoType.GetPlayerInfo.response();
            found.players = new Dictionary<long, SprotoType.player.VisiPlayer> { { 77, other } };
            NetManager.Instance.mNetClient.DispatchMessage((int)S2C.PlayerInfo, found);
            Step();
            Assert.Equal("Bo", info.m_text_name.text);
            Assert.Equal(Zalsatra.UILocalize.Get("Tech_U_level", 9), info.m_text_level.text);
            Assert.False(info.m_button_rename.gameObject.activeSelf);
            Assert.Empty(EngineLoop.exceptions);
        }

        // Two weapon upgrades finished at once, one after the other: the second exp panel counts up from the exp before it,
        // as the first panel's clips have ended, and plays its closing clip (ShowPlayerExp2) when the count is done.
        [Fact]
        public void ASecondUpgradesExpPanelCountsUpFromTheExpBeforeIt()
        {
            StartAsThePlayer(true);
            ShowPlayerExpController panel = Panel<ShowPlayerExpController>(UIPanel.ShowPlayerExp);
            foreach (int tower in new[] { 101, 102 })
            {
                ItemSystem.Instance.AddItem(200010 + tower * 100, 50);   // its weapon's pieces
                Click(Panel<MainController>(UIPanel.Main).m_button_civilization);
                TechController tech = Panel<TechController>(UIPanel.Tech);
                Click(tech.TowerPage.TowerUnlockModel.transform.parent.Find("TowerIcon" + tower).GetComponent<TechUnlockTowerIcon>().m_button_icon);
                Click(Panel<InfoTowerController>(UIPanel.InfoTower).m_button_upgrade_weapon);
                Click(Panel<MainController>(UIPanel.Main).m_button_workers);
                WorkerListController list = Panel<WorkerListController>(UIPanel.WorkerList);
                Click(Array.Find(list.WokerModel.transform.parent.GetComponentsInChildren<WorkerListIcon>(), i => i != list.WokerModel).m_button_finish_now);
                EngineLoop.Run(5, 0.1f);
            }
            Assert.Equal("25", panel.m_text_add_value.text);
            Assert.Equal("50/60", panel.m_text_player_exp.text);
            Assert.Equal(50, Me.m_exp);
            Assert.NotNull(panel.m_anim["ShowPlayerExp2"]);
            Assert.Empty(panel.m_anim.m_Queued);
            Assert.Empty(EngineLoop.exceptions);
        }

        // the Shop's Card Pack (a random chest) shows its tips on Buy: the least count of the chest's cards it includes
        [Fact]
        public void ShopCardPackBuyShowsItsChestTips()
        {
            StartAsThePlayer(true);
            ShopController shop = Panel<ShopController>(UIPanel.Shop);
            Click(Panel<MainController>(UIPanel.Main).m_button_shop);
            new Player.Commands(TextWriter.Null).Run("click UIRoot/UIpanel/Shop/Toggle1");
            Click(Array.Find(shop.ShopGroupList[1].GoodsParent.GetComponentsInChildren<ShopGoods>(), g => g.goodsDefine.Items[0] == 6101).BuyButton);
            Assert.True(shop.GoodsInfo.ItemIconTips.IncludeGo.activeSelf);
            Assert.Equal("5", shop.GoodsInfo.ItemIconTips.IncludeCountTexts[0].text);
            Assert.Empty(EngineLoop.exceptions);
        }

        // Main's Shop: a worker's Buy asks to confirm at the Lua price, the confirm sends BuyGoods; the server's yes
        // charges the crystals, counts the purchase, hires the worker and raises the next price.
        [Fact]
        public void ShopSellsAWorkerForCrystalsOnTheServersYes()
        {
            StartAsThePlayer(true);
            NetManager.Instance.InitMsgHandler();
            ShopController shop = Panel<ShopController>(UIPanel.Shop);
            Click(Panel<MainController>(UIPanel.Main).m_button_shop);
            Assert.True(shop.gameObject.activeSelf);
            Assert.True(shop.Toggles[0].isOn);
            Assert.Equal("200", shop.WorkerGoods.CostValueAfter.text);

            Click(shop.WorkerGoods.BuyButton);
            Assert.True(shop.GoodsInfo.gameObject.activeSelf);
            Assert.Equal("200", shop.GoodsInfo.GoodsInfoPriceValue.text);
            Click(shop.GoodsInfo.GoodsInfoConfirmButton);
            Assert.Contains("BuyGoods+request", m_Sent);
            Assert.False(shop.GoodsInfo.gameObject.activeSelf);

            NetManager.Instance.mNetClient.DispatchMessage((int)S2C.BuyGoods, new SprotoType.BuyGoods.response { code = 0, goods_id = 1 });
            Step();
            Assert.Equal(4800, ItemSystem.Instance.GetItemCount(ItemId.Crystal));
            Assert.Equal(4, Me.m_worker_list.Count);
            Assert.Equal("4", shop.WorkerNum.text);
            Assert.Equal(1, PlayerSystem.Instance.GetPurchasedCount(1));
            Assert.Equal("400", shop.WorkerGoods.CostValueAfter.text);
            Assert.Empty(EngineLoop.exceptions);
        }

        // Main's +crystal opens the Shop on its crystal tab; each list holds the goods of its ShowGroup (common goods, packs,
        // crystals); a crystal good's Buy starts its real-money order at once
        [Fact]
        public void ShopListsTheGoodsOfEachGroupAndACrystalGoodIsOrderedAtOnce()
        {
            StartAsThePlayer(true);
            ShopController shop = Panel<ShopController>(UIPanel.Shop);
            Click(Panel<MainController>(UIPanel.Main).m_button_crystal_add);
            Assert.True(shop.Toggles[3].isOn);
            string[] lists = new string[3];
            for (int g = 0; g < 3; g++)
                foreach (ShopGoods goods in shop.ShopGroupList[g].GoodsParent.GetComponentsInChildren<ShopGoods>()) lists[g] += goods.goodsDefine.id + " ";
            Assert.Equal(new[] { "2 3 ", "7 8 9 ", "10 " }, lists);

            Click(shop.ShopGroupList[2].GoodsParent.GetComponentInChildren<ShopGoods>().BuyButton);
            Assert.Contains("CreatePayOrder+request", m_Sent);
            Assert.False(shop.GoodsInfo.gameObject.activeSelf);
            Assert.Empty(EngineLoop.exceptions);
        }

        // The shop's monthly card: Buy starts a real-money order, which buys nothing by itself; a card holder's
        // Receive asks the server, whose answer adds the day's crystals and marks the card received.
        [Fact]
        public void MonthlyCardBuyOnlyOrdersItAndItsHolderReceivesTheDaysCrystals()
        {
            StartAsThePlayer(true);
            NetManager.Instance.InitMsgHandler();
            ShopController shop = Panel<ShopController>(UIPanel.Shop);
            Click(Panel<MainController>(UIPanel.Main).m_button_shop);
            MonthlyCard card = shop.MonthlyCard;
            Assert.True(card.BeforePurch.activeSelf);
            Click(card.BuyButton);
            Assert.Contains("CreatePayOrder+request", m_Sent);
            Assert.False(Me.purched_monthly_card);

            Me.InitMonthlyCard(new SprotoType.player.MonthlyCard { state = 1, left_count = 30, get_ts = 0 });
            Assert.True(card.BeforeReceive.activeSelf);
            Click(card.ReceiveButton);
            Assert.Contains("ReceiveMonthlyCard+request", m_Sent);
            SprotoType.ReceiveMonthlyCard.response got = new SprotoType.ReceiveMonthlyCard.response { code = 0 };
            got.monthly_card_info = new SprotoType.player.MonthlyCard { state = 2, left_count = 29, get_ts = GameTime.GameSystemTime + 3600 };
            got.items = new List<SprotoType.player.Item> { new SprotoType.player.Item { id = 1, count = 300 } };
            NetManager.Instance.mNetClient.DispatchMessage((int)S2C.ReceiveMonthlyCard, got);
            Step();
            Assert.Equal(5300, ItemSystem.Instance.GetItemCount(ItemId.Crystal));
            Assert.True(card.AfterReceive.activeSelf);
            Assert.Equal(Common.TimeShow(3600), card.ReceiveLeftTimeText.text);
            Assert.Empty(EngineLoop.exceptions);
        }

        // Main's Pokedex lists the enemies, locked until met (the login's pokedex); a met enemy opens its page, an
        // unmet one only tells it is locked.
        [Fact]
        public void PokedexOpensTheMetEnemysPageAndKeepsTheOthersLocked()
        {
            StartAsThePlayer(true);
            PlayerSystem.Instance.PokedexDic[1] = 1;
            Click(Panel<MainController>(UIPanel.Main).m_button_pokedex);
            PokedexController pokedex = Panel<PokedexController>(UIPanel.Pokedex);
            Assert.True(UIManager.Instance.IsOpened(UIPanel.Pokedex));
            PokedexIcon met = pokedex.MonsterPokedexDic[101], unmet = pokedex.MonsterPokedexDic[102];
            Assert.False(met.Image_LockIcon.gameObject.activeSelf);
            Assert.True(unmet.Image_LockIcon.gameObject.activeSelf);

            Click(unmet.Button_Introduce);
            Assert.False(UIManager.Instance.IsOpened(UIPanel.PokedexEnemy));
            Click(met.Button_Introduce);
            Assert.True(UIManager.Instance.IsOpened(UIPanel.PokedexEnemy));
            // the tower tab shows the tower page
            UIManager.Close(UIPanel.PokedexEnemy);
            pokedex.Toggle_Tower.isOn = true;
            Assert.True(pokedex.Obj_TowerView.activeSelf);
            Assert.False(pokedex.Obj_EnemyView.activeSelf);
            Assert.Empty(EngineLoop.exceptions);
        }

        // Main's Settings: music and sound switch off (volume 0) and are saved, Low quality is saved, and a language
        // button saves the language and restarts the game in it.
        [Fact]
        public void SettingsSaveMusicSoundQualityAndTheLanguageTheGameRestartsIn()
        {
            StartAsThePlayer(true);
            Click(Panel<MainController>(UIPanel.Main).m_button_setting);
            SettingController setting = Panel<SettingController>(UIPanel.Setting);
            Assert.True(setting.m_obj_music_on.activeSelf);
            Assert.Equal(PlayerSystem.Instance.m_player.m_player_id.ToString(), setting.m_text_player_id.text);

            Click(setting.m_button_music);
            Click(setting.m_button_sound);
            Assert.True(setting.m_obj_music_off.activeSelf);
            Assert.True(setting.m_obj_sound_off.activeSelf);
            Assert.Equal(0, AudioManager.Instance.m_music.volume);
            Assert.Equal(0, AudioManager.Instance.m_sound.volume);
            Assert.Contains("\"BattleMusicOn\":false,\"BattleSoundOn\":false", Saved);

            // High keeps the screen's size
            int width = Screen.width, height = Screen.height;
            Click(setting.m_button_quality);
            setting.m_toggle_qualityHigh.isOn = true;
            setting.m_toggle_qualityMedium.isOn = setting.m_toggle_qualityLow.isOn = false;
            Click(setting.m_button_qualityOk);
            Step();
            Assert.Equal(width, Screen.width);
            Assert.Equal(height, Screen.height);

            Click(setting.m_button_quality);
            Assert.True(setting.m_window_Quality.activeSelf);
            // Low picked: its group turns the others off
            setting.m_toggle_qualityLow.isOn = true;
            Assert.False(setting.m_toggle_qualityMedium.isOn);
            Click(setting.m_button_qualityOk);
            Assert.False(setting.m_window_Quality.activeSelf);
            Assert.Contains("\"QualityLevel\":1", Saved);
            Assert.Equal("Graphics: Low", setting.m_text_quality.text);

            // the language list's Chinese
            Click(setting.m_button_language);
            Click(setting.m_obj_language.transform.Find("Chinese").GetComponent<Button>());
            Assert.Contains("\"Language\":0", Saved);
            UntilLoaded();
            Assert.Equal(Zalsatra.Localize_language.Chinese, Zalsatra.UILocalize.language);
            Assert.Equal("低", Zalsatra.UILocalize.Get("UI_Setting_Graphics_Low"));
            Assert.Empty(EngineLoop.exceptions);
        }

        // Main plays the UI music (a looped clip from Resources/Audio/Music) at full volume; a game whose saved
        // settings have the music off starts it muted.
        [Fact]
        public void MainPlaysTheUiMusicMutedWhenTheSettingsSaySo()
        {
            StartAsThePlayer(true);
            AudioSource music = AudioManager.Instance.m_music;
            Assert.True(music.isPlaying);
            Assert.Equal("music_ui", music.clip.name);
            Assert.True(music.loop);
            Assert.Equal(1, music.volume);
            AudioManager.Instance.m_battle_music_on = false;

            GameApp.ReloadLevel();
            UntilLoaded();
            music = AudioManager.Instance.m_music;
            Assert.True(music.isPlaying);
            Assert.Equal(0, music.volume);
            Assert.Empty(EngineLoop.exceptions);
        }

        // With its one worker busy, a second upgrade keeps its cards and opens the worker list; the job's ad button
        // stays hidden and does nothing (the ad stand-in never has an ad ready); Finish now without the crystals
        // offers the shop and leaves the job running.
        [Fact]
        public void WorkerRulesNoFreeWorkerNoAdReadyNoCrystalsLeaveTheJobRunning()
        {
            StartAsThePlayer(true);
            Me.m_worker_list.RemoveRange(1, 2);
            Me.m_techs[210110].m_tech_level = Me.m_techs[210210].m_tech_level = 1;
            ItemSystem.Instance.AddItem(210110, 10);
            ItemSystem.Instance.AddItem(210210, 10);
            Assert.True(TechSystem.Instance.UpgradeTech(210110));
            Assert.False(TechSystem.Instance.UpgradeTech(210210));
            Step();
            Assert.Equal(10, ItemSystem.Instance.GetItemCount(210210));
            Assert.Contains(Zalsatra.UILocalize.Get("Tech_Not_Enough_Worker"), RedTips());
            Assert.True(UIManager.Instance.IsOpened(UIPanel.WorkerList));

            // an ad button by the running job, as the tower's info page holds one
            GameObject holder = new GameObject("AdsButton");
            Placeholders.Mark(holder);
            AdsButton ads = holder.GetComponent<AdsButton>();
            // its [HideInInspector] button and text, which the prefab holds but the stand-in leaves empty
            ads.Button_AdsPlay = holder.transform.Find("Button").GetComponent<Button>();
            ads.TextTime = holder.transform.Find("TextTime").GetComponent<Text>();
            ads.AdsCdDownType = EnumAdsCdDownType.tech;
            ads.InitButtonData(210110);
            EngineLoop.Run(1.2f, 0.1f);
            Assert.False(ads.Obj_Button.activeSelf);
            Click(ads.Button_AdsPlay);
            Assert.Equal(60, WorkerSysten.Instance.GetWorkingTech(210110).m_upgrade_time);
            Assert.DoesNotContain("AdsReduceTime+request", m_Sent);

            ItemSystem.Instance.UseItem(ItemId.Crystal, 5000);
            WorkerListController list = Panel<WorkerListController>(UIPanel.WorkerList);
            WorkerListIcon job = Array.Find(list.WokerModel.transform.parent.GetComponentsInChildren<WorkerListIcon>(), i => i != list.WokerModel);
            Click(job.m_button_finish_now);
            Assert.True(UIManager.Instance.IsOpened(UIPanel.WinTwoButton));
            Assert.Equal(Zalsatra.UILocalize.Get("Common_Need_Crystal"), Panel<WinTwoButtonController>(UIPanel.WinTwoButton).Info1.text);
            Assert.Single(Me.m_wokers);
            Assert.Equal(1, Me.m_techs[210110].m_tech_level);
            Assert.Empty(EngineLoop.exceptions);
        }

        // InfoHero of hero 1 opened on its talent page, talent 101 tapped
        static InfoHeroController ChooseTalent101()
        {
            InfoHeroController info = Panel<InfoHeroController>(UIPanel.InfoHero);
            UIManager.Open(UIPanel.InfoHero, 1);
            Step();
            info.m_toggle_feature.isOn = true;
            HeroListFeatureIcon talent = Array.Find(info.m_feature_stage.transform.parent.GetComponentsInChildren<HeroListFeatureIcon>(), i => i.m_define != null && i.m_define.id == 101);
            Click(talent.m_button_icon);
            return info;
        }

        // A talent point added on InfoHero's talent page is kept only on Save (HeroSaveFeature); Reset asks to pay
        // the Lua price, and its OK charges it, clears the points and tells the server.
        [Fact]
        public void HeroTalentsAreSavedAndResetForCrystals()
        {
            StartAsThePlayer(true);
            HeroModel hero = HeroSystem.Instance.GetHero(1);
            InfoHeroController info = ChooseTalent101();
            Click(info.m_button_point_add);
            Assert.False(hero.m_features.ContainsKey(101));
            Click(info.m_button_save);
            Assert.Equal(1, hero.m_features[101].m_point);
            Assert.Contains("HeroSaveFeature+request", m_Sent);

            Click(info.m_button_reset);
            WinTwoButtonController ask = Panel<WinTwoButtonController>(UIPanel.WinTwoButton);
            Assert.True(UIManager.Instance.IsOpened(UIPanel.WinTwoButton));
            Click(ask.ButtonOK);
            Assert.False(hero.m_features.ContainsKey(101));
            Assert.Equal(4900, ItemSystem.Instance.GetItemCount(ItemId.Crystal));
            Assert.Contains("HeroResetFeature+request", m_Sent);
            Assert.Empty(EngineLoop.exceptions);
        }

        // Shards of a hero the player lacks bring the hero (ShowNewHero) and, past a wake step's cost, a star
        // (ShowHeroWake), the popups one after the other.
        [Fact]
        public void HeroShardsBringTheHeroAndAWakeStar()
        {
            StartAsThePlayer(true);
            Me.m_heroes.Remove(5);
            ShowHeroWakeController wake = Panel<ShowHeroWakeController>(UIPanel.ShowHeroWake);

            ItemSystem.Instance.AddItem(1005, 12);
            HeroModel hero = HeroSystem.Instance.GetHero(5);
            Assert.Equal(1, hero.m_star);
            Assert.Equal(2, ItemSystem.Instance.GetItemCount(1005));
            EngineLoop.Run(0.5f, 0.1f);
            Assert.True(UIManager.Instance.IsOpened(UIPanel.ShowNewHero));
            Click(Panel<ShowNewHeroController>(UIPanel.ShowNewHero).m_button_get);
            EngineLoop.Run(0.5f, 0.1f);
            Assert.True(wake.gameObject.activeInHierarchy);
            Assert.Equal(Zalsatra.UILocalize.Get(ResManager.Config.GetHeroByid(5).Name), wake.m_text_name.text);
            // its stars: the hero's one; its attack, as InfoHero shows it, at the hero's level and star
            Assert.True(wake.m_list_star[0].activeSelf && !wake.m_list_star[1].activeSelf);
            var define = ResManager.Config.GetHeroByid(5);
            Assert.Equal(define.GetAttackMinByLevel(hero.m_level, hero.m_star) + "~" + define.GetAttackMaxByLevel(hero.m_level, hero.m_star), wake.m_text_att.text);
            Assert.Empty(EngineLoop.exceptions);
        }

        // Cards beyond what a tech still needs up to its top level turn into stardust (Lua GetStardust, per piece).
        [Fact]
        public void SurplusTechCardsTurnIntoStardust()
        {
            StartAsThePlayer(true);
            ItemSystem.Instance.AddItem(10100, 125);
            Assert.Equal(120, ItemSystem.Instance.GetItemCount(10100));
            Assert.Equal(505, ItemSystem.Instance.GetItemCount(ItemId.Stardust));

            Me.m_techs[210110].m_tech_level = 3;
            ItemSystem.Instance.AddItem(210110, 150);
            Assert.Equal(120, ItemSystem.Instance.GetItemCount(210110));
            Assert.Equal(535, ItemSystem.Instance.GetItemCount(ItemId.Stardust));
        }

        // A worker the crystals do not cover offers the crystal shop and asks nothing of the server; a purchase the
        // server refuses shows its code's tip and charges and grants nothing.
        [Fact]
        public void ShopRefusesWithoutTheCrystalsOrOnTheServersNo()
        {
            StartAsThePlayer(true);
            NetManager.Instance.InitMsgHandler();
            ShopController shop = Panel<ShopController>(UIPanel.Shop);
            Click(Panel<MainController>(UIPanel.Main).m_button_shop);
            ItemSystem.Instance.UseItem(ItemId.Crystal, 4900);
            Click(shop.WorkerGoods.BuyButton);
            Click(shop.GoodsInfo.GoodsInfoConfirmButton);
            Assert.True(UIManager.Instance.IsOpened(UIPanel.WinTwoButton));
            Assert.DoesNotContain("BuyGoods+request", m_Sent);

            ItemSystem.Instance.AddItem(1, 900);
            Click(shop.WorkerGoods.BuyButton);
            Click(shop.GoodsInfo.GoodsInfoConfirmButton);
            Assert.Contains("BuyGoods+request", m_Sent);
            NetManager.Instance.mNetClient.DispatchMessage((int)S2C.BuyGoods, new SprotoType.BuyGoods.response { code = 3, goods_id = 1 });
            Step();
            Assert.Contains(Zalsatra.UILocalize.Get("Shop_Goods3"), RedTips());
            Assert.Equal(1000, ItemSystem.Instance.GetItemCount(ItemId.Crystal));
            Assert.Equal(3, Me.m_worker_list.Count);
            Assert.Equal(0, PlayerSystem.Instance.GetPurchasedCount(1));
            Assert.Empty(EngineLoop.exceptions);
        }

        // Rename asks nothing for an empty name, or for a paid one the crystals do not cover; on the server's no it
        // shows the tip, stays open and keeps the name.
        [Fact]
        public void RenameRefusesAnEmptyNameAnUnpaidOneAndOnTheServersNo()
        {
            StartAsThePlayer(true);
            NetManager.Instance.InitMsgHandler();
            Me.m_rename_count = 1;
            ItemSystem.Instance.UseItem(ItemId.Crystal, 4950);
            UIManager.Open(UIPanel.Rename);
            RenameController rename = Panel<RenameController>(UIPanel.Rename);
            Assert.Equal("100", rename.m_text_cost.text);
            Click(rename.m_button_ok);
            rename.m_input_name.text = "Ada";
            Click(rename.m_button_ok);
            Assert.Contains(Zalsatra.UILocalize.Get("Common_Need_Crystal"), RedTips());
            Assert.DoesNotContain("UseItemRename+request", m_Sent);

            ItemSystem.Instance.AddItem(1, 50);
            Click(rename.m_button_ok);
            NetManager.Instance.mNetClient.DispatchMessage((int)S2C.ReName, new SprotoType.UseItemRename.response { code = 2 });
            Step();
            Assert.Contains(Zalsatra.UILocalize.Get("Player_Game_Error"), RedTips());
            Assert.True(UIManager.Instance.IsOpened(UIPanel.Rename));
            Assert.Equal("帮凶", Me.m_name);
            Assert.Equal(100, ItemSystem.Instance.GetItemCount(ItemId.Crystal));
            Assert.Empty(EngineLoop.exceptions);
        }

        // The InfoTower page refuses an upgrade below its player level with the tip and keeps the cards; opened with a
        // limited battle config (EditTeam) it shows the config's levels and offers no upgrade.
        [Fact]
        public void InfoTowerRefusesBelowThePlayerLevelAndShowsALimitedConfigWithoutUpgrade()
        {
            StartAsThePlayer(true);
            Me.m_level = 2;
            Me.m_techs[210110].m_tech_level = 2;
            ItemSystem.Instance.AddItem(210110, 20);
            UIManager.Open(UIPanel.InfoTower, 101);
            Step();
            InfoTowerController info = Panel<InfoTowerController>(UIPanel.InfoTower);
            Click(info.m_button_upgrade_weapon);
            Assert.Contains(Zalsatra.UILocalize.Get("Pve_Need_Age", 3), RedTips());
            Assert.Equal(20, ItemSystem.Instance.GetItemCount(210110));
            Assert.Null(WorkerSysten.Instance.GetWorkingTech(210110));

            table.BattleConfig config = new table.BattleConfig { m_techs = new Dictionary<int, int> { { 10100, 3 } } };
            UIManager.Open(UIPanel.InfoTower, 101, config);
            Step();
            Assert.Equal(Zalsatra.UILocalize.Get("Tech_U_level", 3), info.m_text_level.text);
            Assert.False(info.m_button_upgrade_tower.gameObject.activeSelf);
            Assert.False(info.m_obj_weapon.activeSelf);
            Assert.Empty(EngineLoop.exceptions);
        }

        // The shop opened with no tab (as InfoHero's lack of crystals opens it) starts on the first tab; its Add buttons
        // still switch to the worker and crystal tabs.
        [Fact]
        public void ShopOpenedWithoutATabSwitchesTabsOnItsAddButtons()
        {
            StartAsThePlayer(true);
            UIManager.Open(UIPanel.Shop);
            Step();
            ShopController shop = Panel<ShopController>(UIPanel.Shop);
            Assert.True(shop.Toggles[0].isOn);
            Click(shop.AddCrystal);
            Assert.True(shop.Toggles[3].isOn);
            Click(shop.AddWorker);
            Assert.True(shop.Toggles[1].isOn);
            Assert.Empty(EngineLoop.exceptions);
        }

        // A PvP item's page shows the grey "Requires player level" button while the player is below the level its next
        // upgrade needs, and not once the player has that level.
        [Fact]
        public void InfoPvpItemShowsTheGreyButtonOnlyBelowTheNeededPlayerLevel()
        {
            StartAsThePlayer(true);
            Me.m_prop_info[2000100].Level = 2;
            InfoPvpItemController info = Panel<InfoPvpItemController>(UIPanel.InfoPvpItem);
            Me.m_level = 2;
            UIManager.Open(UIPanel.InfoPvpItem, 2000100);
            Step();
            Assert.Equal(Zalsatra.UILocalize.Get("UH_Need_Age", 3), info.Text_ButtonUnlockDes.text);
            Assert.True(info.ButtonGray.gameObject.activeSelf);

            UIManager.Close(UIPanel.InfoPvpItem);
            Me.m_level = 5;
            UIManager.Open(UIPanel.InfoPvpItem, 2000100);
            Step();
            Assert.False(info.ButtonGray.gameObject.activeSelf);
            Assert.Empty(EngineLoop.exceptions);
        }

        // The pokedex's enemy and terrain tabs hide the tower page that the tower tab showed.
        [Fact]
        public void PokedexTabsHideTheTowerPage()
        {
            StartAsThePlayer(true);
            Click(Panel<MainController>(UIPanel.Main).m_button_pokedex);
            PokedexController pokedex = Panel<PokedexController>(UIPanel.Pokedex);
            pokedex.Toggle_Tower.isOn = true;
            pokedex.Toggle_Enemy.isOn = true;
            Assert.True(pokedex.Obj_EnemyView.activeSelf);
            Assert.False(pokedex.Obj_TowerView.activeSelf);
            pokedex.Toggle_Tower.isOn = true;
            pokedex.Toggle_Terrain.isOn = true;
            Assert.True(pokedex.Obj_TerrainView.activeSelf);
            Assert.False(pokedex.Obj_TowerView.activeSelf);
            Assert.Empty(EngineLoop.exceptions);
        }

        // A bought fixed chest (the shop's goods 2, chest 6001) opens in the Chest panel with no item list: a click plays it,
        // its items come from the chest's definition and OK takes them.
        [Fact]
        public void ABoughtFixedChestShowsItsDefinedItemsAndOkTakesThem()
        {
            StartAsThePlayer(true);
            NetManager.Instance.InitMsgHandler();
            ChestController panel = Panel<ChestController>(UIPanel.Chest);
            NetManager.Instance.mNetClient.DispatchMessage((int)S2C.BuyGoods, new SprotoType.BuyGoods.response { code = 0, goods_id = 2 });
            Step();
            Assert.True(UIManager.Instance.IsOpened(UIPanel.Chest));
            int crystals = ItemSystem.Instance.GetItemCount(ItemId.Crystal);

            Click(panel.ClickButton);
            EngineLoop.Run(1, 0.1f);
            Assert.True(panel.OKButton.gameObject.activeSelf);
            Click(panel.OKButton);
            Assert.Equal(crystals + 100, ItemSystem.Instance.GetItemCount(ItemId.Crystal));
            Assert.False(UIManager.Instance.IsOpened(UIPanel.Chest));
            Assert.Empty(EngineLoop.exceptions);
        }

        // Restore after a level-1 hero's one talent point is spent gives it back: Add takes it again
        [Fact]
        public void RestoredTalentPointsCanBeAddedAgain()
        {
            StartAsThePlayer(true);
            HeroModel hero = HeroSystem.Instance.GetHero(1);
            hero.m_level = 1;
            InfoHeroController info = ChooseTalent101();
            Click(info.m_button_point_add);
            Assert.Equal(1, hero.m_features_pre[101].m_point);
            Click(info.m_button_restore);
            Assert.Empty(hero.m_features_pre);
            Click(info.m_button_point_add);
            Assert.Equal(1, hero.m_features_pre[101].m_point);
            Assert.Empty(EngineLoop.exceptions);
        }
    }
}
