/*
 * Shows a weapon upgrade. Open reads a tech type and the new level from Contexts and fills the
 * icon, name and level label. It builds the description from the weapon's skill, looked up first
 * as an active skill and otherwise as a passive one. It then routes the weapon preview camera and
 * window RawImage to a render texture chosen by quality level.
 */
using table;
using UnityEngine;
using UnityEngine.UI;

public class ShowWeaponUpController : UIController
{
    public Image m_image_icon;
    public Text m_text_name;
    public Text m_text_level;
    public Text m_text_desc;
    public Button m_button_get;

    void Start()
    {
        m_button_get.onClick.AddListener(() =>
        {
            UIManager.Close(this);
        });
    }

    public override void Open()
    {
        base.Open();
        int type = (int)Contexts[0];
        int level = (int)Contexts[1];
        TechDefine tech_define = ResManager.Config.GetTechByTechType(type);
        m_image_icon.sprite = UIManager.GetSprite(tech_define.Icon);
        m_text_name.text = Zalsatra.UILocalize.Get(tech_define.Name);
        m_text_level.text = Zalsatra.UILocalize.Get("Tech_U_level", level);
        // The skill id is taken with argument 1 whatever the level; the level is applied only when
        // fetching the description.
        int weapon_skill = tech_define.GetWeaponSkill(1);
        if (ResManager.Config.ContainActiveSkill(weapon_skill))
        {
            m_text_desc.text = ResManager.Config.GetActiveSkillDesc(weapon_skill, level);
        }
        else if (ResManager.Config.ContainPassiveSkill(weapon_skill))
        {
            m_text_desc.text = ResManager.Config.GetPassiveSkillDesc(weapon_skill, level);
        }
        RenderTexture render_texture;
        // Level 3 uses the full texture, 2 the mid one, and any other value the low one.
        if (SaveManager.Instance.m_setting.QualityLevel == 3)
        {
            render_texture = Resources.Load<RenderTexture>("UI/NewWeapon");
        }
        else if (SaveManager.Instance.m_setting.QualityLevel == 2)
        {
            render_texture = Resources.Load<RenderTexture>("UI/NewWeapon-mid");
        }
        else
        {
            render_texture = Resources.Load<RenderTexture>("UI/NewWeapon-low");
        }
        Camera target_camera = GameObject.Find("UIRoot/UIpanel/ShowWeaponUp/Mod/UpWeapon/Camera").GetComponent<Camera>();
        target_camera.targetTexture.Release();
        target_camera.targetTexture = render_texture;
        GameObject.Find("UIRoot/UIpanel/ShowWeaponUp/Window/RawImage").GetComponent<RawImage>().texture = render_texture;
    }

    public override void Close()
    {
        base.Close();
    }
}
