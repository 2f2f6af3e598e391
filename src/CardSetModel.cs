/*
 * Tower levels are read from the current player's techs each time TowerModels is enumerated, since
 * it calls TowerLevel lazily per tower type; GetSprotoType copies the team into a new
 * SprotoType.player.CardSet, the message form of a team.
 */
using System.Collections.Generic;

// A team: its number, the hero and the tower types (PlayerModel.m_card_set, CardSetSystem).
public class CardSetModel
{
    public int m_number;
    public int m_hero;
    public List<int> m_towers = new List<int>();

    public CardSetModel()
    {
    }

    public CardSetModel(int number, int hero, List<int> towers)
    {
        m_number = number;
        m_hero = hero;
        // The caller's list is stored itself, not copied, so later changes to that list show in
        // this team.
        m_towers = towers;
    }

    // each tower type with its level: the level of the tech that upgrades that tower, at least 1
    public IEnumerable<TowerModel> TowerModels
    {
        get
        {
            foreach (int tower_type in m_towers)
            {
                yield return new TowerModel(tower_type, TowerLevel(tower_type));
            }
        }
    }

    /// <summary>
    /// Returns 1 if the tower type has no level-1 row, if no tech upgrades it, if no player is
    /// loaded, or if the player lacks that tech; a stored level of 0 also gives 1.
    /// </summary>
    public static int TowerLevel(int tower_type)
    {
        table.TowerDefine detail = ResManager.Config.GetTowerByTypeAndLevel(tower_type, 1);
        if (detail == null || !ResManager.Config._tech_towers.ContainsKey(detail.TowerType))
            return 1;
        int tech_type = ResManager.Config._tech_towers[detail.TowerType].TechType;
        if (PlayerSystem.Instance == null || PlayerSystem.Instance.m_player == null || !PlayerSystem.Instance.m_player.m_techs.ContainsKey(tech_type))
            return 1;
        int level = PlayerSystem.Instance.m_player.m_techs[tech_type].m_tech_level;
        return level > 0 ? level : 1;
    }

    public SprotoType.player.CardSet GetSprotoType()
    {
        SprotoType.player.CardSet card_set = new SprotoType.player.CardSet();
        card_set.number = m_number;
        card_set.hero = m_hero;
        card_set.towers = new List<long>();
        foreach (int tower_type in m_towers)
        {
            card_set.towers.Add(tower_type);
        }
        return card_set;
    }
}
