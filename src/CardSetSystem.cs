/*
 * Edits the player's tower card set. The enabled set lives on PlayerSystem's player model, and
 * each change to it is sent to the server as a RefreshCardSet request. m_card_set_branch is a
 * separate copy that can be edited locally without any request. One pending callback can wait for
 * a given tower type to appear in the enabled set; SetTower and WaitSetTower both check for it.
 */
using System;
using System.Collections.Generic;
using SprotoType;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Sproto;
public class CardSetSystem : MonoBehaviour
{
    public static CardSetSystem Instance;

    private int m_wait_set_tower_type;
    private System.Action m_wait_set_tower;

    public CardSetModel m_card_set_branch;
    public UnityEngine.Events.UnityEvent on_card_set_changed = new UnityEngine.Events.UnityEvent();
    public void Awake()
    {
        CardSetSystem.Instance = this;
    }
    /// <summary>
    /// Read from the player-level table row for the player's current level.
    /// </summary>
    public int CardSetCount
    {
        get
        {
            return ResManager.Config.GetPlayerLevelBylevel(PlayerSystem.Instance.m_player.m_level).CardSetCount;
        }
    }
    public CardSetModel GetCardSetEnable()
    {
        return PlayerSystem.Instance.m_player.m_card_set;
    }
    /// <summary>
    /// Replaces any earlier branch with a fresh copy of the enabled set. The tower list is copied
    /// element by element, so branch edits never change the enabled list.
    /// </summary>
    public CardSetModel CopyCardSetBranch()
    {
        m_card_set_branch = new CardSetModel();
        m_card_set_branch.m_hero = GetCardSetEnable().m_hero;
        m_card_set_branch.m_number = GetCardSetEnable().m_number;
        m_card_set_branch.m_towers = new List<int>();
        foreach (int i in GetCardSetEnable().m_towers)
        {
            m_card_set_branch.m_towers.Add(i);
        }
        return m_card_set_branch;
    }
    /// <summary>
    /// Raises on_card_set_changed for both branch and enabled edits; no other method here raises
    /// it.
    /// </summary>
    public void ReplaceHero(int hero_type, bool is_branch = false)
    {
        CardSetModel card_set = is_branch ? m_card_set_branch : GetCardSetEnable();
        card_set.m_hero = hero_type;
        if (!is_branch)
        {
            CSRefreshCardSet(card_set);
        }
        this.on_card_set_changed.Invoke();
    }
    public void SetTower(int tower_type, bool is_branch = false)
    {
        CardSetModel card_set = is_branch ? m_card_set_branch : GetCardSetEnable();
        // Adding a tower already in the set does nothing, and no request is sent.
        if (!card_set.m_towers.Contains(tower_type))
        {
            card_set.m_towers.Add(tower_type);
            if (!is_branch)
            {
                CSRefreshCardSet(card_set);
                // After a successful add to the enabled set, a pending callback runs once if its
                // tower type is now present, and is then cleared.
                if (GetCardSetEnable().m_towers.Contains(m_wait_set_tower_type))
                {
                    if (m_wait_set_tower != null)
                    {
                        m_wait_set_tower();
                        m_wait_set_tower = null;
                    }
                }
            }
        }
    }
    public void RemoveTower(int tower_type, bool is_branch = false)
    {
        CardSetModel card_set = is_branch ? m_card_set_branch : GetCardSetEnable();
        if (card_set.m_towers.Contains(tower_type))
        {
            card_set.m_towers.Remove(tower_type);
            if (!is_branch)
            {
                CSRefreshCardSet(card_set);
            }
        }
    }
    /// <summary>
    /// Replaces any earlier pending callback. For example, WaitSetTower(7, a) with type 7 absent
    /// stores a; a later SetTower(7) sends the refresh, calls a and clears it. If 7 is already
    /// present, a runs at once.
    /// </summary>
    public void WaitSetTower(int tower_type, System.Action action)
    {
            m_wait_set_tower_type = tower_type;
            m_wait_set_tower = action;
            if (GetCardSetEnable().m_towers.Contains(m_wait_set_tower_type))
            {
                if (m_wait_set_tower != null)
                {
                    m_wait_set_tower();
                    m_wait_set_tower = null;
                }
            }
    }
    private void CSRefreshCardSet(CardSetModel model)
    {
        SprotoType.RefreshCardSet.request request = new SprotoType.RefreshCardSet.request();
        request.card_set = model.GetSprotoType();
        NetManager.Instance.SendToServer(request, 102);
    }
    private void CSRefreshCardSet(int choised_number)
    {
        SprotoType.RefreshCardSet.request request = new SprotoType.RefreshCardSet.request();
        request.choised_number = choised_number;
        NetManager.Instance.SendToServer(request, 102);
    }
}
