/*
 * Holds battle-wide modifiers for gold, tower cost, tower sale, tower count and move points, and
 * turns them into concrete values. Cost and sale rates are percentage adjustments keyed by tower
 * tag. Place-count limits start from the level-1 tower config and grow through AddMaxPlaceCount.
 */
using System.Collections.Generic;
using table;

/// <summary>
/// 战斗属性（包括所有对局内修改值属性)
/// </summary>
public class BattleProperty
{
    /// <summary>
    /// 击杀怪物获得金币倍率
    /// </summary>
    public Fix64 KillGoldRate; //ps:几乎不做修正

    /// <summary>
    /// 初始金币
    /// </summary>
    public int InitGold; //等级修正

    /// <summary>
    /// 能放置塔数量上限
    /// </summary>
    public int TowerCountLimit = int.MaxValue; //状态修正

    /// <summary>
    /// 塔建造费用倍率
    /// </summary>
    public Dictionary<int, Fix64> TowerBuidlCostRate; //等级/状态修正

    //没有倍率修正，只能状态修正
    /// <summary>
    /// 出售塔返还基础倍率
    /// </summary>
    public Dictionary<int, Fix64> TowerSellGoldRate; //等级/状态修正

    /// <summary>
    /// 生成怪时间倍率
    /// </summary>
    public Fix64 SpawnMonsterTimeRate; //ps: 目前没什么影响

    //没有倍率修正，只能状态修正
    /// <summary>
    /// 是否可以回复行动力
    /// </summary>
    public bool CanMovePointRecover = true;

    /// <summary>
    /// 是否能回复生命
    /// </summary>
    public bool CanLifeRecover = true;

    /// <summary>
    /// 初始化行动力
    /// </summary>
    public int InitMovePoint = -1;

    /// <summary>
    /// 击杀怪获得行动力
    /// </summary>
    public int GetMovePoint = -1;

    /// <summary>
    /// Seeds both rate tables with 0 for the five tower tags, so a matching tag leaves values
    /// unchanged until a rate is changed.
    /// </summary>
    public BattleProperty(Battle battle)
    {
        //初始化字典
        TowerBuidlCostRate = new Dictionary<int, Fix64>();
        TowerSellGoldRate = new Dictionary<int, Fix64>();
        TowerBuidlCostRate.Add((int)table.TowerTag.ACTIVE, 0);
        TowerBuidlCostRate.Add((int)table.TowerTag.PASSIVE, 0);
        TowerBuidlCostRate.Add((int)table.TowerTag.ASSIST, 0);
        TowerBuidlCostRate.Add((int)table.TowerTag.VEIN, 0);
        TowerBuidlCostRate.Add((int)table.TowerTag.PERMANENT, 0);
        TowerSellGoldRate.Add((int)table.TowerTag.ACTIVE, 0);
        TowerSellGoldRate.Add((int)table.TowerTag.PASSIVE, 0);
        TowerSellGoldRate.Add((int)table.TowerTag.ASSIST, 0);
        TowerSellGoldRate.Add((int)table.TowerTag.VEIN, 0);
        TowerSellGoldRate.Add((int)table.TowerTag.PERMANENT, 0);
    }

    /// <summary>
    /// 获得塔的实际建造费用
    /// </summary>
    /// <returns></returns>
    public Fix64 GetBuildCost(TowerDefine towerDefine)
    {
        // Uses the first enumerated tag entry the tower carries and ignores any other matching
        // tags. A rate is a percentage change: cost 200 with rate 25 gives 250, with rate -50
        // gives 100.
        foreach (var r in TowerBuidlCostRate)
        {
            if (towerDefine.Tag.Contains(r.Key))
            {
                return towerDefine.Cost * (1 + r.Value / 100);
            }
        }
        return towerDefine.Cost;
    }

    /// <summary>
    /// 获得出售塔返还的金币
    /// </summary>
    /// <returns></returns>
    public Fix64 GetSellGold(TowerDefine towerDefine, Fix64 cost)
    {
        // For the first matching tag it applies the tower's SellRatio percent and then the rate:
        // cost 200, SellRatio 50 and rate 20 give 100 × 1.2 = 120. With no matching tag the cost
        // is returned as passed.
        foreach (var r in TowerSellGoldRate)
        {
            if (towerDefine.Tag.Contains(r.Key))
            {
                return cost * towerDefine.SellRatio / 100 * (1 + r.Value / 100);
            }
        }

        return cost;
    }

    /// <summary>
    /// Place limits for tower types that have been adjusted; types never adjusted read the config
    /// directly.
    /// </summary>
    private Dictionary<int, int> maxPlaceCountDict = new Dictionary<int, int>();

    /// <summary>
    /// 增加某类型塔的最大放塔数量
    /// </summary>
    /// <param name="towerType"></param>
    /// <param name="count"></param>
    public void AddMaxPlaceCount(int towerType, int count)
    {
        // The first call seeds the limit from the config's level-1 MaxPlaceCount plus count, and
        // later calls add on top: config 3, then add 2, then add 1 gives 5 and then 6.
        if (maxPlaceCountDict.ContainsKey(towerType))
        {
            maxPlaceCountDict[towerType] += count;
        }
        else
        {
            maxPlaceCountDict.Add(towerType, ResManager.Config.GetTowerByTypeAndLevel(towerType, 1).MaxPlaceCount + count);
        }
    }

    /// <summary>
    /// 获取某种类型塔的最大放塔数量
    /// </summary>
    /// <param name="towerType"></param>
    public int GetMaxPlaceCount(int towerType)
    {
        if (maxPlaceCountDict.ContainsKey(towerType))
        {
            return maxPlaceCountDict[towerType];
        }
        return ResManager.Config.GetTowerByTypeAndLevel(towerType, 1).MaxPlaceCount;
    }
}
