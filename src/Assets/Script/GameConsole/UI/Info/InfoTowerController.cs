/*
 * Open takes the tower type from Contexts[0] and an optional BattleConfig from Contexts[1], caches
 * the tower tech and the weapon tech, fills the fixed header, then calls UpdateInfo for everything
 * that depends on levels. UpdateInfo is also the handler of TechSystem.on_tech_change that Start
 * registers, so a started or finished upgrade repaints the page. It gets every level from
 * GetLevel, which prefers the battle config over the player's own techs, and it fills the tower
 * block and the weapon block through the shared UpdateUpgrade. Both upgrade buttons read the
 * cached definitions when they are clicked, so they act on the tower type set by the latest Open.
 */
using table;
using UnityEngine;
using UnityEngine.UI;
using Zalsatra;

// The tech tree's tower info page (a tech icon, or an EditTeam tower with the battle config that limits it): the tower
// and its weapon with their levels and the cost of their next level, each with an upgrade button (TechSystem.UpgradeTech).
public class InfoTowerController : UIController
{
    public Button m_button_close;
    public Image m_image_icon;
    public Image m_image_tower_style;
    public Text m_text_name;
    public Text m_text_desc;
    public Text m_text_level;
    public CommonIcon m_icon_attack;
    public Text m_text_tower_count;
    public Slider m_slider_tower_count;
    public Text m_text_tower_worker;
    public Text m_text_tower_exp;
    public Text m_text_tower_time;
    public Button m_button_upgrade_tower;

    public GameObject m_obj_weapon;
    public Image m_image_weapon_icon;
    public Text m_text_weapon_name;
    public SkillInfo m_info_weapon_skill;
    public Text m_text_weapon_level;
    public Text m_text_weapon_count;
    public Slider m_slider_weapon_count;
    public Text m_text_weapon_worker;
    public Text m_text_weapon_exp;
    public Text m_text_weapon_time;
    public Button m_button_upgrade_weapon;

    private int m_tower_type;
    private BattleConfig m_battle_config;
    private TechDefine m_tech_define;
    private TechDefine m_tech_weapon_define;

    void Start()
    {
        m_button_close.onClick.AddListener(() => UIManager.Close(this));
        m_button_upgrade_tower.onClick.AddListener(() => OnclickUpgrade(m_tech_define));
        m_button_upgrade_weapon.onClick.AddListener(() => OnclickUpgrade(m_tech_weapon_define));
        // UpdateInfo runs on every tech change and returns at once while no tower tech is cached,
        // as before the first Open.
        TechSystem.Instance.on_tech_change.AddListener(UpdateInfo);
    }

    public override void Open()
    {
        base.Open();
        // With a second context the page shows the levels the battle allowed, and UpdateUpgrade
        // hides both upgrade buttons.
        m_tower_type = (int)Contexts[0];
        m_battle_config = Contexts.Length > 1 ? (BattleConfig)Contexts[1] : null;
        m_tech_define = ResManager.Config._tech_towers[m_tower_type];
        // A tower type without a weapon tech leaves this null, which makes the weapon level 0 and
        // hides the weapon block.
        m_tech_weapon_define = ResManager.Config._tech_skill.ContainsKey(m_tower_type) ? ResManager.Config._tech_skill[m_tower_type] : null;
        // The level-1 tower is the base record; its per-level getters give the stats at the actual
        // tech level.
        TowerDefine tower = ResManager.Config.GetTowerByTypeAndLevel(m_tower_type, 1);
        m_image_icon.sprite = UIManager.GetSprite(m_tech_define.Icon);
        m_image_tower_style.sprite = UIManager.GetSprite(Common.GetTowerStyleSprite(tower.TowerStyle));
        m_text_name.text = UILocalize.Get(m_tech_define.Name);
        m_text_desc.text = UILocalize.Get(m_tech_define.Desc);
        UpdateInfo();
    }

    public override void OnClickEscape()
    {
        UIManager.Close(this);
    }

    private void UpdateInfo()
    {
        if (m_tech_define == null)
            return;
        TowerDefine tower = ResManager.Config.GetTowerByTypeAndLevel(m_tower_type, 1);
        int level = GetLevel(m_tech_define.TechType);
        m_text_level.text = UILocalize.Get("Tech_U_level", level);
        // For example, at tech level 3 this shows that level's minimum and maximum attack as
        // "min~max", next to the damage type's icon.
        m_icon_attack.Init(Common.GetAttackSprite(tower.DamageType), tower.GetAttackMinByLevel(level) + "~" + tower.GetAttackMaxByLevel(level));
        UpdateUpgrade(m_tech_define, level, m_text_tower_count, m_slider_tower_count, m_text_tower_worker, m_text_tower_exp, m_text_tower_time, m_button_upgrade_tower);

        int weapon_level = m_tech_weapon_define == null ? 0 : GetLevel(m_tech_weapon_define.TechType);
        // The weapon block is shown only from level 1 on: there is no weapon tech, it is not
        // learned yet, or the battle config does not list it.
        m_obj_weapon.SetActive(weapon_level > 0);
        if (weapon_level == 0)
            return;
        m_image_weapon_icon.sprite = UIManager.GetSprite(m_tech_weapon_define.Icon);
        m_text_weapon_name.text = UILocalize.Get(m_tech_weapon_define.Name);
        m_text_weapon_level.text = UILocalize.Get("Tech_U_level", weapon_level);
        // The skill id comes from the level-1 weapon record, and the real level goes to SkillInfo.
        // Active skills are checked before passive ones, and an id that is in neither table leaves
        // the skill info as it was.
        int weapon_skill = m_tech_weapon_define.GetWeaponSkill(1);
        if (ResManager.Config.ContainActiveSkill(weapon_skill))
            m_info_weapon_skill.Init(ResManager.Config.GetActiveSkillByid(weapon_skill), weapon_level);
        else if (ResManager.Config.ContainPassiveSkill(weapon_skill))
            m_info_weapon_skill.Init(ResManager.Config.GetPassiveSkillByid(weapon_skill), weapon_level);
        UpdateUpgrade(m_tech_weapon_define, weapon_level, m_text_weapon_count, m_slider_weapon_count, m_text_weapon_worker, m_text_weapon_exp, m_text_weapon_time, m_button_upgrade_weapon);
    }

    // the level the battle config gives, else the player's; 0 where there is none
    private int GetLevel(int tech_type)
    {
        // Once a battle config is set, the player's techs are ignored, and a tech that is missing
        // from the config counts as level 0.
        if (m_battle_config != null)
            return m_battle_config.m_techs.ContainsKey(tech_type) ? m_battle_config.m_techs[tech_type] : 0;
        TechModel tech = TechSystem.Instance.GetTechByType(tech_type);
        return tech == null ? 0 : tech.m_tech_level;
    }

    // the cards, workers, exp and time of the next level; the button only for the player's own tech, not at max level
    // and not while a worker is on it (then the time left)
    private void UpdateUpgrade(TechDefine define, int level, Text count, Slider slider, Text worker, Text exp, Text time, Button upgrade)
    {
        bool is_max_level = define.IsMaxLevel(level);
        // At max level the cost is 0, so the slider below is fixed at 1 rather than dividing by
        // it.
        int cost = is_max_level ? 0 : define.GetCost(level);
        int pieces = ItemSystem.Instance.GetPiecesByTechType(define.TechType);
        WorkingModel working = WorkerSysten.Instance.GetWorkingTech(define.TechType);
        count.text = is_max_level ? UILocalize.Get("Tech_Level_Max") : pieces + "/" + cost;
        // The ratio is capped at 1: 5 pieces of a 20-piece cost give 0.25, and 30 give 1.
        slider.value = is_max_level ? 1 : Mathf.Min(1f, (float)pieces / cost);
        worker.text = define.GetCostWorker(level) + string.Empty;
        exp.text = define.GetPlayerExp(level) + string.Empty;
        // While a worker is upgrading this tech, the time left is shown instead of the full cost
        // time.
        time.text = Common.TimeShow(working != null ? working.LeftUpgradeTime : define.GetCostTime(level));
        upgrade.gameObject.SetActive(m_battle_config == null && !is_max_level && working == null);
        // Graying is decided separately from visibility: the button is grayed when the pieces are
        // short or the player's level is below the level's requirement. For example, 5 of 20
        // pieces grays it.
        if (pieces >= cost && PlayerSystem.Instance.m_player.m_level >= define.GetPlayerLevel(level))
            UIManager.GrayBack(upgrade.GetComponent<Image>());
        else
            UIManager.GrayTo(upgrade.GetComponent<Image>());
    }

    private void OnclickUpgrade(TechDefine define)
    {
        // The upgrade request goes out only when ReadyUpgradeTech returns true; the page then
        // repaints through on_tech_change, not from here.
        if (TechSystem.Instance.ReadyUpgradeTech(define.TechType, true))
            TechSystem.Instance.UpgradeTech(define.TechType);
    }
}
