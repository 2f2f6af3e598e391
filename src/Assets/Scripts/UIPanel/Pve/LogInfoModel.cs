using System.Collections.Generic;

// The team of a battle log shown in the PvE rank lists: the hero (id, level, stars, features) and the towers (the
// log holds their ids), each tower type at the level of the tech that upgrades it in that log (at least 1).
public class LogInfoModel
{
    public HeroModel m_hero;
    public List<TowerModel> m_towers = new List<TowerModel>();

    public LogInfoModel(SprotoType.battle.BattleLog log)
    {
        SprotoType.rep.Hero hero = log.hero;
        if (hero != null)
        {
            m_hero = new HeroModel((int)hero.id, (int)hero.level, 0, (int)hero.star);
            if (hero.HasFeatures)
            {
                m_hero.InitFeatures(hero.features);
            }
        }
        else
        {
            m_hero = new HeroModel(0, 1, 0, 0);
        }

        Dictionary<int, int> tech_levels = new Dictionary<int, int>();
        if (log.HasTechs && log.techs != null)
        {
            foreach (SprotoType.rep.Tech tech in log.techs)
            {
                tech_levels[(int)tech.type] = (int)tech.level;
            }
        }
        if (log.HasTowers && log.towers != null)
        {
            foreach (long tower_id in log.towers)
            {
                int tower_type = ResManager.Config.GetTowerByid((int)tower_id).TowerType;
                m_towers.Add(new TowerModel(tower_type, TowerLevel(tower_type, tech_levels)));
            }
        }
    }

    private static int TowerLevel(int tower_type, Dictionary<int, int> tech_levels)
    {
        table.TowerDefine detail = ResManager.Config.GetTowerByTypeAndLevel(tower_type, 1);
        if (detail == null || !ResManager.Config._tech_towers.ContainsKey(detail.TowerType))
            return 1;
        int level;
        if (!tech_levels.TryGetValue(ResManager.Config._tech_towers[detail.TowerType].TechType, out level) || level < 1)
            return 1;
        return level;
    }
}
