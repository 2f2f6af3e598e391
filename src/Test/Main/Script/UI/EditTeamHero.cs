/*
 * Selectable hero card in team editing. Init sets the icon from the hero config, builds one star
 * per star level and stores the click callbacks. The use and info buttons call those callbacks
 * with this card.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class EditTeamHero : MonoBehaviour
{
    public Button m_button_use;
    public Image m_image_icon;
    public Button m_button_info;
    public GameObject m_obj_star_model;
    [HideInInspector]
    public int m_hero_id;
    [HideInInspector]
    public int m_hero_star;
    [HideInInspector]
    public bool m_locked;
    /// <summary>
    /// Gates only the use callback, not the info callback. Init sets it back to true.
    /// </summary>
    [HideInInspector]
    public bool CanClick = true;

    private Action<EditTeamHero> on_click;
    private Action<EditTeamHero> on_click_info;
    private List<GameObject> m_stars = new List<GameObject>();

	void Start () {
        if(m_button_use != null) {
            m_button_use.onClick.AddListener(OnclickUse);
        }
        if (m_button_info != null) {
            m_button_info.onClick.AddListener(OnclickInfo);
        }
        // The star template is hidden so that only its clones show.
        m_obj_star_model.SetActive(false);
	}

    public void Init(int hero_id, int hero_star, Action<EditTeamHero> onclick, Action<EditTeamHero> info) {
        CanClick = true;
        m_hero_id = hero_id;
        m_hero_star = hero_star;
        table.HeroDefine hero_define = ResManager.Config.GetHeroByid(hero_id);
        m_image_icon.sprite = UIManager.GetSprite(hero_define.Icon);
        on_click = onclick;
        on_click_info = info;
        // Stars from an earlier Init are cleared before cloning, so a card set to 3 stars and then
        // 2 ends with 2. A star count of 0 or less adds none.
        UIManager.ClearChildren(m_stars);
        for (int i = 1; i <= hero_star; i++) {
            GameObject star_model = UIManager.CloneChildren(m_obj_star_model);
            m_stars.Add(star_model);
        }
    }

    /// <summary>
    /// A hero whose unit_using is true is hidden from the list.
    /// </summary>
    public void RefreshUsing(bool unit_using = false) {
        gameObject.SetActive(!unit_using);
    }

    /// <summary>
    /// Only records the flag; nothing in this class shows or checks it.
    /// </summary>
    public void RefreshLevelLock(bool locked = false) {
        m_locked = locked;
    }

    void OnclickInfo() {
        if (on_click_info != null) {
            on_click_info(this);
        }
    }

    void OnclickUse() {
        if (on_click != null && CanClick) {
            on_click(this);
        }
    }
}
