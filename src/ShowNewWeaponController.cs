/*
 * Shows a newly unlocked weapon. Open treats Contexts[0] as a tech type and sets the icon and
 * localized name from its tech definition. It then points the weapon preview camera and the window
 * RawImage at one render texture picked by quality level. The button only closes the panel.
 */
using table;
using UnityEngine;
using UnityEngine.UI;

public class ShowNewWeaponController : UIController
{
    public Image m_image_icon;
    public Text m_text_name;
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
        TechDefine tech_define = ResManager.Config.GetTechByTechType(type);
        m_image_icon.sprite = UIManager.GetSprite(tech_define.Icon);
        m_text_name.text = Zalsatra.UILocalize.Get(tech_define.Name);
        RenderTexture render_texture;
        // Quality 3 gives the full texture, 2 the mid one, and any other value the low one.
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
        Camera target_camera = GameObject.Find("UIRoot/UIpanel/ShowNewWeapon/Mod/NewWeapon/camera").GetComponent<Camera>();
        target_camera.targetTexture.Release();
        target_camera.targetTexture = render_texture;
        GameObject.Find("UIRoot/UIpanel/ShowNewWeapon/Window/RawImage").GetComponent<RawImage>().texture = render_texture;
    }

    public override void Close()
    {
        base.Close();
    }
}
