/*
 * Item panel showing one cloned icon per item the player holds. The first open builds the icons
 * and subscribes OnItemChange to the item change event; later opens only refresh counts. From then
 * on, the handler adds icons for new item ids and updates known ones even while the panel is
 * closed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ZalsatraController : UIController
{
    public Button m_button_close;
    public ItemIcon m_icon_model;
    /// <summary>
    /// Null until the first Open, which is how Open tells whether the icons have been built.
    /// </summary>
    Dictionary<int, ItemIcon> m_items;

    void Awake()
    {
        m_button_close.onClick.AddListener(() =>
        {
            UIManager.Close(this);
        });

        m_icon_model.gameObject.SetActive(false);
    }

    public override void Open()
    {
        base.Open();
        if (m_items == null)
        {
            m_items = new Dictionary<int, ItemIcon>();
            ItemSystem.Instance.m_item_change_event += OnItemChange;

            foreach (var v in PlayerSystem.Instance.m_player.m_items.Values)
            {
                var icon = UIManager.CloneChildren<ItemIcon>(m_icon_model);
                icon.UpdateIcon(v);
                m_items.Add(v.m_id, icon);
            }
        }
        else
        {
            foreach (var v in m_items.Values)
            {
                v.UpdateCount(ItemSystem.Instance.GetItemCount(v.m_item_id));
            }
        }
    }

    public override void Close()
    {
        base.Close();
    }

    /// <summary>
    /// An existing icon is only given its new count here and is never removed.
    /// </summary>
    void OnItemChange(int item_id)
    {
        int count = ItemSystem.Instance.GetItemCount(item_id);
        if (!m_items.ContainsKey(item_id))
        {
            var icon = UIManager.CloneChildren<ItemIcon>(m_icon_model);
            icon.UpdateIcon(item_id, count);
            m_items.Add(item_id, icon);
        }
        else
        {
            m_items[item_id].UpdateCount(count);
        }
    }
}
