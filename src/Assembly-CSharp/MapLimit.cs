/*
 * Applies a map's configured restrictions to the battle. Init walks every limit entry and handles
 * only ConfigTableLimit ones, whose parameters are limit IDs looked up in the config. Each ID
 * either sets a BattleProperty value directly or subscribes spawn handlers, and those handlers
 * affect only units spawned after Init runs.
 */
using System.Collections.Generic;
using table;

public class MapLimit
{
    public Battle battle;
    public MapLimitInfos mapLimitInfos;

    public MapLimit(Battle battle)
    {
        this.battle = battle;
    }

    public void Init(MapLimitInfos mapLimitInfos)
    {
        this.mapLimitInfos = mapLimitInfos;
        var infos = mapLimitInfos.LimitDataDic.Values;
        foreach (var limitInfo in infos)
        {
            var type = limitInfo.LimitType;
            if (type == EnumLimitType.ConfigTableLimit)
            {
                // LimitPara values are cast to int, so any fractional part is dropped.
                var limitIDList = limitInfo.LimitPara.ConvertAll(x => (int)x);
                ConfigTableLimit(limitIDList);
            }
        }
    }

    private void ConfigTableLimit(List<int> limitIDList)
    {
        foreach (var limitID in limitIDList)
        {
            var limitDefine = ResManager.Config.GetMapLimitByID(limitID);
            // Unknown types fall to default and are ignored; when two IDs set the same property,
            // the later one in the list wins.
            switch (limitDefine.MapLimitType)
            {
                case MapLimitType.AddBuff:
                    AddBuff(limitDefine);
                    break;
                case MapLimitType.SpawnTime:
                    battle.BattleProperty.SpawnMonsterTimeRate = limitDefine.ActionArgs1;
                    break;
                case MapLimitType.TowerCountLimit:
                    battle.BattleProperty.TowerCountLimit = (int)limitDefine.ActionArgs1;
                    break;
                case MapLimitType.OneBlood:
                    OneBlood(limitDefine);
                    break;
                case MapLimitType.NOMPRecover:
                    //此限定使 每轮玩家的行动力不再自动获得
                    battle.BattleProperty.CanMovePointRecover = false;
                    break;
                case MapLimitType.InitMovePoint:
                    battle.BattleProperty.InitMovePoint = (int)limitDefine.ActionArgs1;
                    break;
                case MapLimitType.GetMovePoint:
                    battle.BattleProperty.GetMovePoint = (int)limitDefine.ActionArgs1;
                    break;
                default:
                    break;
            }
        }
    }

    private void AddBuff(MapLimitDefine limitDefine)
    {
        // Both hero and monster spawns are hooked, and InnerAddBuff then filters units by the
        // define's tags.
        battle.BattleEvent.HeroSpawn += unit =>
        {
            InnerAddBuff(limitDefine, unit);
        };
        battle.BattleEvent.MonsterSpawn += unit =>
        {
            InnerAddBuff(limitDefine, unit);
        };
    }

    private void InnerAddBuff(MapLimitDefine limitDefine, Unit unit)
    {
        if (!unit.IsMatchTags(limitDefine.TargetArgs))
        {
            return;
        }
        // ActionArgs1 holds the buff ID, cast to int.
        int buffID = (int)limitDefine.ActionArgs1;
        unit.BuffManager.AddBuff(null, buffID, Fix64.Zero);
    }

    private void OneBlood(MapLimitDefine limitDefine)
    {
        battle.BattleEvent.HeroSpawn += unit =>
        {
            // Max life and life both become 1, and the change is dispatched so that
            // LifeChangedEvent listeners see it; the line after the lambda turns off life recovery
            // for the whole battle.
            unit.Prop.MaxLife = 1;
            unit.Prop.Life = 1;
            battle.BattleEvent.DispatchLifeChanged(ref unit.Prop.Life, unit.Prop.MaxLife);
        };
        battle.BattleProperty.CanLifeRecover = false;
    }
}
