/*
 * Page of tower tech icons. Open walks every tech-tower config entry of action type
 * UpgradeTowerLevel. It keeps one unlocked icon per tower type whose tech the player has and one
 * locked icon for the rest, swapping locked for unlocked once the tech appears, then refreshes the
 * unlocked icons. Tech changes also refresh them. Sort reorders the unlocked icons and stores that
 * order in m_tower_sorted, which GetBefore and GetNext use to step through towers with
 * wrap-around.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using table;

public class TechTowerPage : MonoBehaviour
{
    public TechUnlockTowerIcon TowerUnlockModel;
    public TechLockTowerIcon TowerLockModel;
    /// <summary>
    /// Null until Sort first runs; after that it holds the tower types that had unlocked icons at
    /// the last Sort.
    /// </summary>
    List<int> m_tower_sorted;


    Dictionary<int, TechUnlockTowerIcon> m_unlock_techs = new Dictionary<int, TechUnlockTowerIcon>();
    Dictionary<int, TechLockTowerIcon> m_lock_techs = new Dictionary<int, TechLockTowerIcon>();

    void Awake()
    {
        // Hiding the templates here keeps only their clones visible.
        TowerUnlockModel.gameObject.SetActive(false);
        TowerLockModel.gameObject.SetActive(false);
        TechSystem.Instance.on_tech_change.AddListener(UpdateTechs);
    }

    public void Open()
    {
        foreach (var set in ResManager.Config._tech_towers.Values)
        {
            if (set.TechActionType == TechActionType.UpgradeTowerLevel)
            {
                var tech = TechSystem.Instance.GetTechByType(set.TechType);
                // A null tech means the player has not unlocked this tower's tech.
                if (tech != null)
                {
                    if (!m_unlock_techs.ContainsKey(set.TowerType))
                    {
                        var icon = UIManager.CloneChildren(TowerUnlockModel);
                        icon.Init(set.TowerType);
                        m_unlock_techs.Add(set.TowerType, icon);
                    }

                    if (m_lock_techs.ContainsKey(set.TowerType))
                    {
                        Destroy(m_lock_techs[set.TowerType].gameObject);
                        m_lock_techs.Remove(set.TowerType);
                    }
                }
                else
                {
                    if (!m_lock_techs.ContainsKey(set.TowerType))
                    {
                        var icon = UIManager.CloneChildren(TowerLockModel);
                        icon.Init(set.TowerType);
                        m_lock_techs.Add(set.TowerType, icon);
                    }
                }
            }
        }
        UpdateTechs();
    }

    public void UpdateTechs()
    {
        foreach (var towertype in m_unlock_techs.Keys)
        {
            var techicon = m_unlock_techs[towertype];
            techicon.UpdateInfo();
        }
    }

    public void Sort(SortType type)
    {
        // Default orders by the config Sort value and any other type orders by current tech level.
        // Both index _tech_towers by tower type, as Init does.
        if (type == SortType.Default)
        {
            Dictionary<int, int> sortDic = new Dictionary<int, int>();
            foreach (var item in m_unlock_techs.Keys)
            {
                TechDefine define = ResManager.Config._tech_towers[item];
                sortDic.Add(item, define.Sort);
            }
            m_tower_sorted = Common.Sort(sortDic, false);

            foreach (var item in m_tower_sorted)
            {
                TechUnlockTowerIcon t = m_unlock_techs[item];
                t.transform.SetAsLastSibling();
            }
        }
        else
        {
            Dictionary<int, int> sortDic = new Dictionary<int, int>();
            foreach (var item in m_unlock_techs.Keys)
            {
                // Keys are towers whose tech was found in Open; the tech is fetched again here to
                // read its current level.
                TechModel tech = TechSystem.Instance.GetTechByType(ResManager.Config._tech_towers[item].TechType);
                sortDic.Add(item, tech.m_tech_level);
            }
            m_tower_sorted = Common.Sort(sortDic, true);

            foreach (var item in m_tower_sorted)
            {
                TechUnlockTowerIcon t = m_unlock_techs[item];
                t.transform.SetAsLastSibling();
            }
        }

        // Turning the grid object off and on makes the layout group lay out again with the new
        // sibling order.
        var grid = TowerUnlockModel.transform.parent.GetComponent<GridLayoutGroup>();
        grid.gameObject.SetActive(false);
        grid.gameObject.SetActive(true);
    }

    /// <summary>
    /// Returns the tower before type in the last sorted order, wrapping from the first to the last.
    /// With no sort yet or an unknown type, type itself comes back. For example, with order [5, 2,
    /// 9], GetBefore(5) is 9 and GetBefore(9) is 2.
    /// </summary>
    public int GetBefore(int type)
    {
        if (m_tower_sorted == null)
        {
            return type;
        }
        else
        {
            for (int i = 0; i < m_tower_sorted.Count; i++)
            {
                if (m_tower_sorted[i] == type)
                {
                    if (i == 0)
                    {
                        return m_tower_sorted[m_tower_sorted.Count - 1];
                    }
                    else
                    {
                        return m_tower_sorted[i - 1];
                    }
                }
            }
            return type;
        }
    }
    /// <summary>
    /// Mirror of GetBefore, wrapping from the last to the first. With order [5, 2, 9], GetNext(9)
    /// is 5 and GetNext(2) is 9; no sort or an unknown type returns type.
    /// </summary>
    public int GetNext(int type)
    {
        if (m_tower_sorted == null)
        {
            return type;
        }
        else
        {
            for (int i = 0; i < m_tower_sorted.Count; i++)
            {
                if (m_tower_sorted[i] == type)
                {
                    if (i == m_tower_sorted.Count - 1)
                    {
                        return m_tower_sorted[0];
                    }
                    else
                    {
                        return m_tower_sorted[i + 1];
                    }
                }
            }
            return type;
        }
    }
}
