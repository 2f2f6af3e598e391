/*
 * Shows one tower's entry in the tech unlock list: its icon, its tech level, and two progress
 * rows, one for the tower tech and one for an optional weapon tech. For each row, UpdateInfo
 * either starts a countdown that Update drives every frame from the worker's remaining time, or
 * shows collected pieces against the next level's cost with an up marker when the upgrade is
 * allowed. Init must run before UpdateInfo or Update because both read the definitions it sets.
 */
using UnityEngine;
using UnityEngine.UI;

public class TechUnlockTowerIcon : MonoBehaviour
{
    public Button m_button_icon;
    public Image m_image_icon;
    public Image m_image_tower_style;
    public Text m_text_level;

    public Slider m_slider_tower_time;
    public Text m_text_tower_time;
    public Slider m_slider_tower_count;
    public Text m_text_tower_count;
    public GameObject m_obj_tower_up;

    public Slider m_slider_weapon_time;
    public Text m_text_weapon_time;
    public Slider m_slider_weapon_count;
    public Text m_text_weapon_count;
    public GameObject m_obj_weapon_up;

    public GameObject m_obj_effect_upgrade;
    public GameObject m_obj_effect_upgrade_2;

    /// <summary>
    /// The tower tech definition comes from _tech_towers. The weapon definition comes from
    /// _tech_skill and is null when the tower type has no entry there.
    /// </summary>
    private table.TechDefine m_tech_define;
    private table.TechDefine m_tech_weapon_define;

    private int m_tower_type;

    /// <summary>
    /// Set by UpdateInfo while an upgrade is running, so that Update reads the matching worker only
    /// then.
    /// </summary>
    private bool m_is_upgrade_tower;
    private bool m_is_upgrade_weapon;

    private WorkingModel m_worker_tower;
    private WorkingModel m_worker_weapon;

    void Start()
    {
        m_button_icon.onClick.AddListener(OnclickIcon);
    }

    void Update()
    {
        if (m_is_upgrade_tower)
        {
            m_slider_tower_time.value = m_worker_tower.LeftUpgradeTimePercent;
            m_text_tower_time.text = Common.TimeShow(m_worker_tower.LeftUpgradeTime);
        }
        if (m_is_upgrade_weapon)
        {
            m_slider_weapon_time.value = m_worker_weapon.LeftUpgradeTimePercent;
            m_text_weapon_time.text = Common.TimeShow(m_worker_weapon.LeftUpgradeTime);
        }
    }

    public void Init(int tower_type)
    {
        m_tower_type = tower_type;
        this.gameObject.name = "TowerIcon" + m_tower_type;
        m_tech_define = ResManager.Config._tech_towers[m_tower_type];
        TechModel tech_model = TechSystem.Instance.GetTechByType(m_tech_define.TechType);
        // The level 1 tower definition is used only for its style sprite.
        table.TowerDefine tower = ResManager.Config.GetTowerByTypeAndLevel(m_tower_type, 1);
        if (ResManager.Config._tech_skill.ContainsKey(m_tower_type))
        {
            m_tech_weapon_define = ResManager.Config._tech_skill[m_tower_type];
        }
        else
        {
            m_tech_weapon_define = null;
        }
        m_image_icon.sprite = UIManager.GetSprite(m_tech_define.Icon);
        m_image_tower_style.sprite = UIManager.GetSprite(Common.GetTowerStyleSprite(tower.TowerStyle));
        UpdateInfo();
    }

    public void UpdateInfo()
    {
        // Every slider, marker and effect is hidden first, so each call shows only the current
        // state.
        m_is_upgrade_tower = false;
        m_is_upgrade_weapon = false;
        m_slider_tower_time.gameObject.SetActive(false);
        m_slider_weapon_time.gameObject.SetActive(false);
        m_slider_tower_count.gameObject.SetActive(false);
        m_slider_weapon_count.gameObject.SetActive(false);
        m_obj_tower_up.SetActive(false);
        m_obj_weapon_up.SetActive(false);

        m_obj_effect_upgrade.SetActive(false);
        m_obj_effect_upgrade_2.SetActive(false);

        TechModel tech_model = TechSystem.Instance.GetTechByType(m_tech_define.TechType);
        int tech_count = ItemSystem.Instance.GetPiecesByTechType(m_tech_define.TechType);

        TechModel tech_model_weapon = null;
        int tech_count_weapon = 0;
        if (m_tech_weapon_define != null)
        {
            tech_model_weapon = TechSystem.Instance.GetTechByType(m_tech_weapon_define.TechType);
            tech_count_weapon = ItemSystem.Instance.GetPiecesByTechType(m_tech_weapon_define.TechType);
        }
        m_text_level.text = tech_model.m_tech_level + "";

        // A non-null worker means the tower tech is being upgraded right now.
        var worker = WorkerSysten.Instance.GetWorkingTech(tech_model.m_tech_type);
        WorkingModel worker2 = null;
        if (m_tech_weapon_define != null)
        {
            worker2 = WorkerSysten.Instance.GetWorkingTech(m_tech_weapon_define.TechType);
        }

        if (worker != null)
        {
            m_slider_tower_time.gameObject.SetActive(true);
            m_is_upgrade_tower = true;
            m_worker_tower = worker;
            m_text_tower_count.text = string.Empty;
            m_obj_effect_upgrade.SetActive(true);
            m_obj_effect_upgrade_2.SetActive(true);
        }
        else
        {
            // Example: 30 pieces against a cost of 50 gives slider 0.6 and text "30/50". At max
            // level the cost is skipped, the slider is 0 and the text is localized. The up marker
            // needs enough pieces and a player level at least the one required for the current
            // tech level.
            m_slider_tower_count.gameObject.SetActive(true);
            bool is_max_level = m_tech_define.IsMaxLevel(tech_model.m_tech_level);
            int cost = is_max_level ? 0 : m_tech_define.GetCost(tech_model.m_tech_level);
            m_slider_tower_count.value = is_max_level ? 0 : (float)tech_count / cost;
            m_text_tower_count.text = is_max_level ? Zalsatra.UILocalize.Get("Tech_Level_Max") : tech_count + "/" + cost;
            if (!is_max_level && tech_count >= cost && PlayerSystem.Instance.m_player.m_level >= m_tech_define.GetPlayerLevel(tech_model.m_tech_level))
            {
                m_obj_tower_up.SetActive(true);
            }
        }

        // Without a weapon tech model, the weapon row stays hidden.
        if (tech_model_weapon == null)
        {
            return;
        }
        if (worker2 != null)
        {
            m_slider_weapon_time.gameObject.SetActive(true);
            m_is_upgrade_weapon = true;
            m_worker_weapon = worker2;
            // A running upgrade in either row turns on the shared upgrade effects.
            m_obj_effect_upgrade.SetActive(true);
            m_obj_effect_upgrade_2.SetActive(true);
        }
        else
        {
            // Same pieces, cost and marker rules as the tower row, applied to the weapon tech.
            m_slider_weapon_count.gameObject.SetActive(true);
            bool is_max_level = m_tech_weapon_define.IsMaxLevel(tech_model_weapon.m_tech_level);
            int cost = is_max_level ? 0 : m_tech_weapon_define.GetCost(tech_model_weapon.m_tech_level);
            m_slider_weapon_count.value = is_max_level ? 0 : (float)tech_count_weapon / cost;
            m_text_weapon_count.text = is_max_level ? Zalsatra.UILocalize.Get("Tech_Level_Max") : tech_count_weapon + "/" + cost;
            if (!is_max_level && tech_count_weapon >= cost && PlayerSystem.Instance.m_player.m_level >= m_tech_weapon_define.GetPlayerLevel(tech_model_weapon.m_tech_level))
            {
                m_obj_weapon_up.SetActive(true);
            }
        }
    }

    void OnclickIcon()
    {
        // Opens the tower info panel for this tower type.
        UIManager.Open(UIPanel.InfoTower, m_tower_type);
    }
}
