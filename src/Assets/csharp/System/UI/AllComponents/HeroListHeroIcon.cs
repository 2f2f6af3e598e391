/*
 * Shows one hero in the hero list: portrait and name come from the hero table, and level, stars, a
 * tips marker and a lock button come from the player's HeroModel, if any. Refresh subscribes to
 * that model's on_changed the first time the hero exists, so later changes redraw the icon.
 * OnDestroy unsubscribes it. Clicks go to HeroListController or show an unlock tip.
 */
using System.Collections.Generic;
using table;
using UnityEngine;
using UnityEngine.UI;
using Zalsatra;

public class HeroListHeroIcon : MonoBehaviour
{
    public Button m_button_icon;
    public Image m_image_icon;
    public Text m_text_name;
    public Text m_text_level;
    public List<GameObject> m_obj_star;
    public Button m_button_locked;
    public GameObject m_obj_tips;

    private int m_hero_id;
    /// <summary>
    /// Set once Refresh has hooked on_changed, so repeated refreshes do not add the handler again.
    /// </summary>
    private bool add_action = false;
    private HeroModel m_bound_hero;

    private void Start()
    {
        m_button_icon.onClick.AddListener(OnclickIcon);
        m_button_locked.onClick.AddListener(OnclickLock);
    }

    public void Init(int hero_id)
    {
        m_hero_id = hero_id;
        HeroDefine define = ResManager.Config.GetHeroByid(m_hero_id);
        m_image_icon.sprite = UIManager.GetSprite(define.Icon);
        m_text_name.text = UILocalize.Get(define.Name);
        HeroModel hero = HeroSystem.Instance.GetHero(m_hero_id);

        Refresh();
    }

    public void Refresh()
    {
        var hero = HeroSystem.Instance.GetHero(m_hero_id);
        if (hero != null && !add_action)
        {
            hero.on_changed += Refresh;
            m_bound_hero = hero;
            add_action = true;
        }
        // A hero the player does not own yet shows level 1, no stars and the lock button.
        m_text_level.text = UILocalize.Get("Tech_U_level", hero == null ? 1 : hero.m_level);

        int num_book = hero == null ? 0 : hero.m_star;
        // Star objects light up by index: with m_star 3 and five objects, the first three are
        // active.
        for (int i = 1; i <= m_obj_star.Count; i++)
        {
            m_obj_star[i - 1].SetActive(num_book >= i);
        }

        m_obj_tips.SetActive(hero != null && hero.DispensabilityPoint > 0);
        m_button_locked.gameObject.SetActive(hero == null);
    }

    private void OnDestroy()
    {
        if (m_bound_hero != null)
        {
            m_bound_hero.on_changed -= Refresh;
            m_bound_hero = null;
        }
        add_action = false;
    }

    private void OnclickIcon()
    {
        UIManager.GetUI<HeroListController>(UIPanel.HeroList).OnClickHero(m_hero_id);
    }

    private void OnclickLock()
    {
        UIManager.Instance.Tips.TipsRed(UILocalize.Get("UH_Tips_Unlock"));
    }
}
