/*
 * Derives the player's tower list from techs. Each tech whose action type upgrades tower level
 * yields a tower at that tech's level, keyed by its TowerType, and m_towers exposes that same
 * dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

public class TowerSystem : MonoBehaviour
{
    public static TowerSystem Instance;

    public void Awake()
    {
        Instance = this;
    }
    public Dictionary<int, TowerModel> m_towers { get { return PlayerSystem.Instance.m_player.m_tower.m_towers; } }

    public void UpdateTowers()
    {
        PlayerSystem.Instance.m_player.m_tower.m_towers.Clear();
        foreach (TechModel temp_tech in PlayerSystem.Instance.m_player.m_techs.Values)
        {
            table.TechDefine define = ResManager.Config._tech_types[temp_tech.m_tech_type];
            if(define.TechActionType == table.TechActionType.UpgradeTowerLevel)
            {
                PlayerSystem.Instance.m_player.m_tower.m_towers.Add(define.TowerType, new TowerModel(define.TowerType, temp_tech.m_tech_level));
            }
        }
    }
}
