// The mends that change what the game does, through the game's own code: a grid step in each
// direction, the item-type codes under their three names sorting a chest reward, the two achievement messages
// under their own ids, the PvP start that stops while a battle runs, the sign-in countdown on elapsed time, and the
// data_version file read through XFile.StreamingAssetsPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using FixMath.NET;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class MendTests : EngineTest
    {
        internal static void LoadShippedTables()
        {
            // Config is set by the time LoadConfig returns, with no frame stepped.
            new GameObject("GameApp").AddComponent<ResManager>().LoadConfig(() => { });
            Assert.NotNull(ResManager.Config);
        }

        // the systems a battle start reaches, with the offline player (PlayerSystem.TestLoad); no server, no panels
        static BattleSystem OfflinePlayer()
        {
            LoadShippedTables();
            // NetManager is offline with its send queue cleared, so the packets a battle start
            // sends are queued instead of going out.
            OfflineSendQueue();
            GameObject app = new GameObject("GameApp");
            app.AddComponent<UIManager>();
            app.AddComponent<AccountSystem>();
            app.AddComponent<PlayerSystem>();
            app.AddComponent<CardSetSystem>();
            app.AddComponent<HeroSystem>();
            app.AddComponent<PveSystem>();
            app.AddComponent<DataAnalytics>();
            BattleSystem battleSystem = app.AddComponent<BattleSystem>();
            // TestLoad comes after every system is added.
            PlayerSystem.Instance.TestLoad();
            return battleSystem;
        }

        [Fact]
        public void BattleGrid_GoTo_steps_one_cell_each_way_and_GetDir_names_that_step()
        {
            BattleGrid start = new BattleGrid(3, 4);
            // Up adds 1 to the second coordinate and Down takes 1 away; Left and Right do the same
            // to the first. Dir.Invalid leaves the cell as it is.
            Assert.Equal(new BattleGrid(3, 5), start.GoTo(Dir.Up));
            Assert.Equal(new BattleGrid(3, 3), start.GoTo(Dir.Down));
            Assert.Equal(new BattleGrid(2, 4), start.GoTo(Dir.Left));
            Assert.Equal(new BattleGrid(4, 4), start.GoTo(Dir.Right));
            Assert.Equal(start, start.GoTo(Dir.Invalid));
            foreach (Dir dir in new Dir[] { Dir.Up, Dir.Down, Dir.Left, Dir.Right })
            {
                Assert.Equal(dir, BattleFunc.GetDir(start, start.GoTo(dir)));
                // A step one way and then back with InverseDir always ends on the start cell.
                Assert.Equal(start, start.GoTo(dir).GoTo(BattleFunc.InverseDir(dir)));
            }
        }

        // Map's brushes add a buff as (source, id, duration): level 1 and no extra rate, on a dummy unit spawned
        // without a duration (one that stays)
        [Fact]
        public void Buff_added_with_the_defaults_is_level_1_without_extra_rate()
        {
            BattleInfo info = OfflinePlayer().GetPlayerBattleInfo();
            info.MapID = "map_a1_1.Text";
            Battle battle = new Battle(info);
            // as BattleLoadController gives them: the dummies' root, and the effect pool with the buff's effect
            battle.DummyGo = new GameObject("Dummy");
            PathologicalGames.SpawnPool effects = PathologicalGames.PoolManager.Pools.Create("Effect");
            effects.CreatePrefabPool(new PathologicalGames.PrefabPool(ResManager.Instance.LoadPrefab("fx_powerup").transform));
            Unit dummy = battle.Actions.SpawnDummyUnit(new FixVector2(Fix64.One, Fix64.One));

            // The buff has no source, id 2 and a zero duration.
            Buff buff = dummy.BuffManager.AddBuff(null, 2, Fix64.Zero);

            Assert.NotNull(buff);
            // With the defaults, the rate is the table's level-1 value.
            Assert.Equal(ResManager.Config.GetBuffByid(2).BuffArgs.GetAttackRateByLevel(1), dummy.Prop.AttackRateBuff);
            Assert.False(dummy.IsDead);
        }

        // ItemType.ChestFixed/ChestRandomServer are table.ItemDefine.type's Chest (5) and ChestRandom (6): a hero
        // piece (type 3, once taken for a chest) and an exp book stay out of the chests.
        [Fact]
        public void ChestHelper_sorts_a_reward_by_the_item_table_codes()
        {
            LoadShippedTables();
            ChestHelper helper = new GameObject("chest").AddComponent<ChestHelper>();

            // The first chest's ids and counts come from the shipped item table, so the expected
            // values below follow that table.
            helper.SetItems(new List<ItemModel> { new ItemModel(6001, 1), new ItemModel(6101, 1), new ItemModel(1001, 5), new ItemModel(3001, 1) });

            Assert.True(helper.HasChest);
            List<ItemModel> content = helper.GetFirstChestContent();
            Assert.Equal(new int[] { 1, 2 }, content.ConvertAll(i => i.m_id).ToArray());
            Assert.Equal(new int[] { 100, 10 }, content.ConvertAll(i => i.m_count).ToArray());
            Assert.True(helper.HasNotInChestItem);
            Assert.Equal(ItemType.ExpIteam, ResManager.Config.GetItemByid(3001).item_type);
            Assert.Equal(ITEM_TYPE.GIFTBOX, ResManager.Config.GetItemByid(6001).item_type);
        }

        // GM "pve <level>" starts that level's checkpoint (difficulty 1, or 0 where the level has only that one)
        [Fact]
        public void GM_pve_starts_the_checkpoint_of_that_level()
        {
            BattleSystem battleSystem = OfflinePlayer();
            GMSystem gm = battleSystem.gameObject.AddComponent<GMSystem>();

            gm.Pve(102);
            // Index 1 of the level's entry is difficulty 1.
            Assert.Equal(ResManager.Config._check_point_levels[102][1], battleSystem.m_check_point_battle);
            // For level 102, PveID falls between 1020 and 1029, because integer division by ten
            // drops the last digit.
            Assert.Equal(102, battleSystem.BattleInfo.PveID / 10);
            Assert.Equal(BattleSystem.BattleStage.Battling, battleSystem.m_stage);

            gm.Pve(106);
            // Level 106 has only difficulty 0.
            Assert.Equal(0, battleSystem.m_check_point_battle.Difficult);
            Assert.Equal(106, battleSystem.m_check_point_battle.Level);
        }

        // the packets the client queued (the socket is never connected here)
        static Queue<byte[]> OfflineSendQueue()
        {
            Setting.OffLine = true;
            Setting.ServerId = "127.0.0.1";
            NetManager net = new GameObject("GameApp").AddComponent<NetManager>();
            // The private fields are read by reflection, so renaming them breaks these tests.
            object connection = typeof(NetClientImpl).GetField("mConnection", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(net.mNetClient);
            Queue<byte[]> queue = (Queue<byte[]>)typeof(NetConnection).GetField("mSendMessageQueue", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(connection);
            // The queue is cleared so the test sees only the packets it sends.
            queue.Clear();
            return queue;
        }

        [Fact]
        public void Achievement_update_and_receive_go_under_their_own_ids()
        {
            Queue<byte[]> queue = OfflineSendQueue();
            new GameObject("PlayerSystem").AddComponent<PlayerSystem>().m_player = new PlayerModel();
            AchievementSystem achievements = new GameObject("AchievementSystem").AddComponent<AchievementSystem>();

            achievements.CSAchUpdate(AchType.PassPve);
            achievements.CSAchReceive(AchType.PassPve, 1);

            // The queue keeps send order: the update first, then the receive.
            NetMessage update = SprotoMessagePacker.GenNetMessage(queue.Dequeue());
            NetMessage receive = SprotoMessagePacker.GenNetMessage(queue.Dequeue());
            Assert.Equal((int)MessageId.AchUpdate, update.id);
            Assert.IsType<SprotoType.AchUpdate.request>(update.data);
            Assert.Equal((int)MessageId.AchReceive, receive.id);
            Assert.IsType<SprotoType.AchReceive.request>(receive.data);
        }

        // A battlefield notice while a battle runs is dropped (it went on into a second PvP battle the next frame).
        [Fact]
        public void PvP_battlefield_notice_while_battling_starts_nothing()
        {
            GameObject app = new GameObject("GameApp");
            BattleSystem battleSystem = app.AddComponent<BattleSystem>();
            PvpSystem pvp = app.AddComponent<PvpSystem>();
            // The stage is Battling before the notice arrives.
            battleSystem.SetBattleStage(BattleSystem.BattleStage.Battling);
            SprotoType.PvpBattleFieldNotify.request notice = new SprotoType.PvpBattleFieldNotify.request();
            notice.battlefield = new SprotoType.pvp.BattleField();
            notice.battlefield.user_info = new Dictionary<long, SprotoType.pvp.PvpUserInfo>();

            pvp.SCPvpBattleFieldNotify(notice);
            // Two frames are stepped because the second battle began the frame after the notice.
            EngineLoop.Step(0.1f);
            EngineLoop.Step(0.1f);

            Assert.Equal(BattleType.Pve, battleSystem.m_battle_type);
            Assert.Empty(EngineLoop.exceptions);
        }

        // the next sign-in countdown goes down by the time that passed, whatever the frame rate
        [Fact]
        public void Sign_countdown_follows_elapsed_time()
        {
            SignSystem sign = new GameObject("GameApp").AddComponent<SignSystem>();
            sign.SignSymbol = true;
            sign.NextUpdateTime = (Fix64)10;

            EngineLoop.Step(0.5f);
            EngineLoop.Step(0.5f);

            // Two half-second frames take 1 s off 10, giving 9. The range allows for float
            // rounding.
            Assert.InRange((float)sign.NextUpdateTime, 8.99f, 9.01f);
        }

        // LoginManager reads data_version.lua at Path.Combine(XFile.StreamingAssetsPath, name) through WWW
        [Fact]
        public void Data_version_is_read_from_the_streaming_assets()
        {
            WWW www = new WWW(Path.Combine(XFile.StreamingAssetsPath, "data_version.lua"));

            Assert.Null(www.error);
            // The file is compared with the repository's own streaming-assets copy.
            Assert.Equal(File.ReadAllText(Path.Combine(RepoStreamingAssets(), "data_version.lua")), www.text);
        }
    }
}
