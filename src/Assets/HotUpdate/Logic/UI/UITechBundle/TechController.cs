/*
 * Tech panel with two tabs, towers and PvP items, plus counters for idle workers and crystals.
 * Awake wires the buttons and subscribes to worker-change and crystal-change events so the
 * counters update live; Open also writes both counters so they are right when the panel is shown.
 * Each frame, Update shows or hides the "New" badge on each tab from TechSystem and PropSystem
 * flags. The rank button flips between level and type order and applies it to whichever page is
 * active; the choice stays in m_sort across openings.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TechController : UIController
{
    public Button m_button_close;
    public Button m_button_rank;
    public Text m_text_rank;

    public Toggle m_toggle_tower;
    public Toggle m_toggle_pvp_item;

    public Text m_text_worker;
    public Text m_text_crystal;

    public Button m_button_crystal_add;
    public Button m_button_worker;

    public TechTowerPage TowerPage;
    public TechPvpItemPage ItemPage;

    /// <summary>
    /// Persists between openings; Open reapplies it to the tower page.
    /// </summary>
    private SortType m_sort;

    private GameObject m_obj_tower_new;
    private GameObject m_obj_prop_new;

    private string rank_text
    {
        get
        {
            return m_sort == SortType.TowerLevel ? Zalsatra.UILocalize.Get("Pve_Tower_OrderLevel") : Zalsatra.UILocalize.Get("Pve_Tower_OrderType");
        }
    }

    // Use this for initialization
    private void Awake()
    {
        m_button_close.onClick.AddListener(OnclickClose);
        m_button_rank.onClick.AddListener(OnclickRank);
        m_button_crystal_add.onClick.AddListener(OnclickCrystalAdd);
        m_button_worker.onClick.AddListener(delegate { UIManager.Open(UIPanel.WorkerList); });

        m_toggle_tower.onValueChanged.AddListener(OnToggleTowerChange);
        m_toggle_pvp_item.onValueChanged.AddListener(OnTogglePvpItemChange);


        m_obj_tower_new = m_toggle_tower.transform.FindChild("New").gameObject;
        m_obj_prop_new = m_toggle_pvp_item.transform.FindChild("New").gameObject;

        WorkerSysten.Instance.on_worker_change.AddListener(delegate
        {
            // Shows idle/total. Example: 5 workers with 2 working gives "3/5".
            m_text_worker.text = (WorkerSysten.Instance.m_total_worker - WorkerSysten.Instance.m_working_worker) + "/" + WorkerSysten.Instance.m_total_worker;
        });
        
        ItemSystem.Instance.GetChangeEvent(ItemId.Crystal).AddListener(delegate
        {
            m_text_crystal.text = "" + ItemSystem.Instance.GetItemCount(ItemId.Crystal);
        });

    }

    public override void Open()
    {
        base.Open();
        m_text_worker.text = (WorkerSysten.Instance.m_total_worker - WorkerSysten.Instance.m_working_worker) + "/" + WorkerSysten.Instance.m_total_worker;
        m_text_crystal.text = "" + ItemSystem.Instance.GetItemCount(ItemId.Crystal);

        // A Unity Toggle fires no change event when set to the value it already has, so an
        // already-on tower toggle needs an explicit Open. Otherwise, setting isOn fires
        // OnToggleTowerChange, which opens the page.
        if (m_toggle_tower.isOn)
        {
            TowerPage.Open();
        }
        else
        {
            m_toggle_tower.isOn = true;
        }

        // Only the tower page is sorted on open.
        TowerPage.Sort(m_sort);
        m_text_rank.text = rank_text;
    }

    private void Update()
    {
        m_obj_tower_new.SetActive(TechSystem.Instance.m_tech_upgrade);
        m_obj_prop_new.SetActive(PropSystem.Instance.IsPropUpgrade);
    }

    public override void Close()
    {
        base.Close();
    }

    public override void OnClickEscape()
    {
        UIManager.Close(this);
    }

	#region on toggle
    /// <summary>
    /// The tower toggle's off branch also shows the item page, so tab switching is driven by this
    /// handler. OnTogglePvpItemChange only sets the item page's active state.
    /// </summary>
    private void OnToggleTowerChange(bool value)
    {
        if (value)
        {
            TowerPage.gameObject.SetActive(true);
            TowerPage.Open();

            ItemPage.gameObject.SetActive(false);
        }
        else
        {
            TowerPage.gameObject.SetActive(false);
            ItemPage.Open();

            ItemPage.gameObject.SetActive(true);
        }
    }

    private void OnTogglePvpItemChange(bool value)
    {
        if (value)
        {
            ItemPage.gameObject.SetActive(true);
        }
        else
        {
            ItemPage.gameObject.SetActive(false);
        }
    }

    #endregion

    #region on click
    private void OnclickClose()
    {
        UIManager.Close(UIPanel.Tech);
    }

    private void OnclickRank()
    {
        // TowerType flips to TowerLevel; any other value becomes TowerType.
        if (m_sort == SortType.TowerType)
        {
            m_sort = SortType.TowerLevel;
        }
        else
        {
            m_sort = SortType.TowerType;
        }

        // Only the visible page is sorted; the other keeps its previous order.
        if (TowerPage.gameObject.activeInHierarchy)
        {
            TowerPage.Sort(m_sort);
        }
        else if (ItemPage.gameObject.activeInHierarchy)
        {
            ItemPage.Sort(m_sort);
        }


        // Refreshes the label from the new m_sort.
        m_text_rank.text = rank_text;
    }

    private void OnclickCrystalAdd()
    {
        UIManager.Open(UIPanel.Shop, 3);
    }
    #endregion
}
