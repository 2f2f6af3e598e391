using System;
using System.Collections.Generic;
using System.IO;
using table;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The tests in this collection share ResManager.Instance and the static ResManager.Config, so
    /// they run one at a time.
    /// </summary>
    [CollectionDefinition("Config tables", DisableParallelization = true)]
    public class ConfigTablesCollection
    {
    }

    // The design tables as the game loads them: StreamingAssets/Config.txt through ResManager.LoadConfig
    // (tabtoy.DataReader, Config.Deserialize, Config.PreSet).
    [Collection("Config tables")]
    public class ConfigTests : EngineTest
    {
        // Loads the shipped tables the way the LoadResources stage does; returns whether it called back.
        static bool LoadShipped()
        {
            // LoadConfig below must run on the singleton that the game code and the later asserts
            // read, so the new component has to be ResManager.Instance.
            ResManager res = new GameObject("GameApp").AddComponent<ResManager>();
            Assert.Same(res, ResManager.Instance);
            bool called = false;
            // The callback comes only after a successful load; a refused file leaves called false,
            // as MissingConfigFileKeepsTheTablesAndDoesNotCallBack checks.
            res.LoadConfig(() => { called = true; });
            return called;
        }

        [Fact]
        public void ShippedTablesLoadAndPreSetBuildsTheirIndexes()
        {
            Assert.True(LoadShipped());
            Config config = ResManager.Config;
            Assert.NotNull(config);
            Assert.NotNull(config.GetCommon());

            // PreSet: tower levels by type, the upgrade chain and the normal attack's cd as attack speed
            TowerDefine first = config.GetTowerByTypeAndLevel(101, 1);
            TowerDefine second = config.GetTowerByTypeAndLevel(101, 2);
            // Level 1 of type 101 must point at the row of level 2 through UpgradeTo.
            Assert.Equal(second.id, first.UpgradeTo);
            Assert.Equal(config.GetActiveSkillByid(first.NormalAttack).cd, first.AttackSpeed);
            Assert.Equal(first.id, config.GetBaseTowerByType(101));
            Assert.Contains((int)Tag.all_tower, first.Tag);
            Assert.Contains((int)Tag.melee_tower, first.Tag);

            // campaign: chapter 1 ends with an endless level, which makes level 105 its boss level
            Assert.Equal(0, config.GetBaseCheckPointDefine(106).Difficult);
            // Chapter 1, position 6 in the big-level index is level 106.
            Assert.Equal(106, config._check_point_big_level[1][6]);
            Assert.True(config.GetBaseCheckPointDefine(105).is_boss_level);
            Assert.Equal(102, config.GetBaseCheckPointDefine(101).next_level);

            // every tech has its pieces item, which is how TechSystem pays for an upgrade
            foreach (int techType in config._tech_types.Keys)
            {
                // A pieces item's param_int holds the tech type it pays for.
                Assert.Equal(techType, config.GetItemByTechType(techType).param_int);
            }
            // After star 2, hero 1's next wake step is star 3.
            Assert.Equal(3, config.GetHeroWakeNext(1, 2).Star);
        }

        [Fact]
        public void TechCostsFollowTheLevel()
        {
            Assert.True(LoadShipped());
            TechDefine tech = ResManager.Config.GetTechByTechType(10100);

            // the cost of the upgrade from level n is the n-th entry; the last level is the max
            Assert.Equal(tech.CostItems[0], tech.GetCost(1));
            Assert.Equal(tech.CostItems[2], tech.GetCost(3));
            Assert.Equal(tech.CostTime[4], tech.GetCostTime(5));
            Assert.Equal(tech.PlayerLevel[1], tech.GetPlayerLevel(2));
            // Only LevelCount itself counts as the max level.
            Assert.False(tech.IsMaxLevel(tech.LevelCount - 1));
            Assert.True(tech.IsMaxLevel(tech.LevelCount));
            // past the list, the last entry
            Assert.Equal(tech.CostItems[tech.CostItems.Count - 1], tech.GetCost(tech.LevelCount + 3));

            TechDefine skillTech = ResManager.Config.GetTechByTechType(210110);
            Assert.Equal(TechActionType.UpgradeTowerSkillLevel, skillTech.TechActionType);
            Assert.True(ResManager.Config.ContainActiveSkill(skillTech.GetWeaponSkill(1)));
            // At level 2 this tech gives no weapon skill, so GetWeaponSkill returns 0.
            Assert.Equal(0, skillTech.GetWeaponSkill(2));
        }

        [Fact]
        public void MissingIdGoesThroughTheErrorPathAndGivesTheDefault()
        {
            Assert.True(LoadShipped());
            Config config = ResManager.Config;
            // The count is taken first so that lines logged by earlier calls or tests do not
            // matter.
            int before = config.TableLogger.Lines.Count;

            Assert.Null(config.GetTowerByid(-1));
            Assert.Equal(before + 1, config.TableLogger.Lines.Count);
            // Each missed lookup adds exactly one line, in the form "<getter> failed, id: <id>".
            Assert.Equal("GetTowerByid failed, id: -1", config.TableLogger.Lines[before]);

            // with a default given, the default comes back and nothing is reported
            MusicDefine fallback = new MusicDefine();
            Assert.Same(fallback, config.GetMusicByID("no such map", fallback));
            Assert.Equal(before + 1, config.TableLogger.Lines.Count);
        }

        [Fact]
        public void MissingConfigFileKeepsTheTablesAndDoesNotCallBack()
        {
            Assert.True(LoadShipped());
            Config loaded = ResManager.Config;
            // A fresh, uniquely named folder, so it holds no config file.
            string empty = Path.Combine(Path.GetTempPath(), "config-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(empty);
            string shipped = Application.streamingAssetsPath;
            try
            {
                // Restored in finally, so that later tests still find the shipped tables.
                Application.streamingAssetsPath = empty;
                bool called = false;
                ResManager.Instance.LoadConfig(() => { called = true; });
                Assert.False(called);
                // A refused load keeps the Config object that was already loaded.
                Assert.Same(loaded, ResManager.Config);

                // a file that is not the tables' text form is refused too
                File.WriteAllText(Path.Combine(empty, ResManager.ConfigFileName), "655369 PlayerLevel {\n}\n");
                ResManager.Instance.LoadConfig(() => { called = true; });
                Assert.False(called);
                Assert.Same(loaded, ResManager.Config);
            }
            finally
            {
                Application.streamingAssetsPath = shipped;
                Directory.Delete(empty, true);
            }
        }

        [Fact]
        public void RowHelpersReadTheirLists()
        {
            Assert.True(LoadShipped());
            Config config = ResManager.Config;

            // a fixed chest holds id and count pairs
            ItemDefine chest = config.GetItemByid(6001);
            Assert.Equal((int)ItemDefine.type.Chest, chest.item_type);
            Dictionary<int, int> items = chest.GetChestItems();
            Assert.Equal(100, items[1]);
            Assert.Equal(10, items[2]);

            // map limits: slot count and banned tower style in ActionArgs1 (Fix64, 12 fractional bits)
            Assert.Equal(4, config.GetMapLimitByID(1).GetSlotCount());
            Assert.Equal(new List<int>() { (int)TowerStyle.machine }, config.GetMapLimitByID(2).GetBanTowers());
            // 3277 / 4096 (12 fractional bits) is about 0.8.
            Assert.Equal(3277L, config.GetMapLimitByID(4).ActionArgs1.RawValue);
            BattleConfig battleConfig = config.GetMapLimitByID(3).GetBattleConfig();
            Assert.Equal(1, battleConfig.FirstHero);
            Assert.Equal(new List<int>() { 101, 201 }, battleConfig.m_towers);

            // hero features: the hero level needed for each point, the last past the end
            HeroFeatureDefine feature = config.GetHeroFeatureByid(102);
            // GeHeroLevelByPoint(p) reads HeroLevels[p - 1], so point 2 gives entry 1.
            Assert.Equal(feature.HeroLevels[1], feature.GeHeroLevelByPoint(2));
            Assert.Equal(feature.HeroLevels[feature.HeroLevels.Count - 1], feature.GeHeroLevelByPoint(feature.PointMax + 1));

            // task rewards by item id
            Dictionary<int, ItemModel> reward = config.GetTaskByid(3).reward;
            Assert.Equal(200, reward[1].m_count);
            Assert.Equal(5, reward[2].m_count);

            // the real-money goods are the ones PaymentSystem lists by ProductId
            foreach (ShopDefine goods in config.Shop)
            {
                if (goods.PriceType == (int)ShopDefine.type.RMB)
                {
                    // Every real-money row needs a store product id of this form.
                    Assert.StartsWith("com.", goods.ProductId);
                }
            }
            // MonthlyCardGoods is the same object as shop row 6, not a copy.
            Assert.Same(config.GetShopByid(6), config.MonthlyCardGoods);
        }
    }
}
