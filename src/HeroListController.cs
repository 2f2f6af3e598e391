/*
 * Panel that lists one icon per hero config entry and shows a crystal count that follows the item
 * change event. Icons are built on the first Open and refreshed on later opens. Closing also
 * returns the map hero and then restores the main panel.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class HeroListController : UIController
{
    public Button m_button_close;
    public Text m_text_crystal;
    public Button m_button_crystal_add;

    public HeroListHeroIcon m_icon_hero;

    private Dictionary<int, HeroListHeroIcon> m_heroes;

    void Start()
    {
        m_button_close.onClick.AddListener(OnclickClose);
        // Rewrites the crystal text whenever the crystal count changes while the panel exists.
        ItemSystem.Instance.GetChangeEvent(ItemId.Crystal).AddListener(()=>
            {
                m_text_crystal.text = ItemSystem.Instance.GetItemCount(ItemId.Crystal) + string.Empty;
            });
        m_icon_hero.gameObject.SetActive(false);
    }

    public override void Open()
    {
        base.Open();
        // Open sets the text directly so it is correct even if no change event has fired since
        // Start.
        m_text_crystal.text = ItemSystem.Instance.GetItemCount(ItemId.Crystal) + string.Empty;
        InitHero();
    }

    public override void Close()
    {
        base.Close();
        // When the map hero is back, the main panel calls ShowButtons(1) and its own BackHero.
        PveSystem.Instance.m_map_touch.BackHero(() => 
        { 
            UIManager.GetUI<MainController>(UIPanel.Main).ShowButtons(1);
            UIManager.GetUI<MainController>(UIPanel.Main).BackHero();
        });
    }

    public override void OnClickEscape()
    {
        // Escape closes through UIManager rather than calling Close directly.
        OnclickClose();
    }

    public void InitHero()
    {
        // The first call creates icons keyed by hero id, each named "Hero" plus its id, such as
        // "Hero3"; a duplicate id would make Add throw. Later calls only refresh the existing
        // icons.
        if (m_heroes == null)
        {
            m_heroes = new Dictionary<int, HeroListHeroIcon>();
            UIManager.ClearChildren(m_heroes);
            foreach (var item in ResManager.Config.Hero)
            {
                HeroListHeroIcon icon = UIManager.CloneChildren<HeroListHeroIcon>(m_icon_hero);
                icon.Init(item.id);
                icon.gameObject.name = "Hero" + item.id;
                m_heroes.Add(item.id, icon);
            }
        }
        else
        {
            OnRefresh();
        }
    }

    public void OnRefresh()
    {
        foreach (var item in m_heroes.Values)
        {
            item.Refresh();
        }
    }

    void OnclickClose()
    {
        UIManager.Close(UIPanel.HeroList);
    }

    public void OnClickHero(int hero_id)
    {
        // Opens the hero info panel for the clicked hero's id.
        UIManager.Open(UIPanel.InfoHero, hero_id);
    }
}
