/*
 * Selectable tower card in team editing. Init names the object after the tower type and shows the
 * icon and cost from that type's level-1 definition. It resets the card to visible and unlocked
 * before storing the callbacks. CanClick gates the use button's callback, while the info callback
 * is not gated.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class EditTeamTower : MonoBehaviour
{
    public Button m_button_use;
    public Image m_image_icon;
    public Text m_text_cost;
    public GameObject m_obj_level_lock;
    public Button m_button_info;
    [HideInInspector]
    public int m_tower_type;
    [HideInInspector]
    public int m_tower_level;
    [HideInInspector]
    public bool m_locked;
    [HideInInspector]
    public bool m_unit_using;
    [HideInInspector]
    public bool CanClick = true;

    private Action<EditTeamTower> on_click;
    private Action<EditTeamTower> on_click_info;

    void Start () {
        if(m_button_use != null) {
            m_button_use.onClick.AddListener(OnclickUse);
        }
        if (m_button_info != null) {
            m_button_info.onClick.AddListener(OnclickInfo);
        }
    }

    public void Init(int tower_type, Action<EditTeamTower> onclick, Action<EditTeamTower> info) {
        CanClick = true;
        m_tower_type = tower_type;
        gameObject.name = "EditTeamTower" + m_tower_type;
        table.TowerDefine tower_define = ResManager.Config.GetTowerByTypeAndLevel(tower_type, 1);
        m_image_icon.sprite = UIManager.GetSprite(tower_define.Icon);
        m_text_cost.text = tower_define.Cost.ToString() + string.Empty;
        RefreshUsing();
        RefreshLevelLock();
        on_click = onclick;
        on_click_info = info;
    }

    /// <summary>
    /// The card hides while unit_using is true.
    /// </summary>
    public void RefreshUsing(bool unit_using = false) {
        m_unit_using = unit_using;
        gameObject.SetActive(!m_unit_using);
    }

    /// <summary>
    /// The lock overlay is optional, and the flag is stored either way.
    /// </summary>
    public void RefreshLevelLock(bool locked = false) {
        m_locked = locked;
        if(m_obj_level_lock != null) {
            m_obj_level_lock.SetActive(m_locked);
        }
    }

    void OnclickUse() {
        if (on_click != null && CanClick) {
            on_click(this);
        }
    }

    void OnclickInfo() {
        if (on_click_info != null) {
            on_click_info(this);
        }
    }
}
