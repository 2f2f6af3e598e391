/*
 * Shows a newly obtained PvP prop. Open takes the prop id from Contexts[0], sets the icon and
 * localized name from config, and connects the prop preview camera and the window RawImage to one
 * render texture picked by quality level. No model is spawned here, and the button only closes the
 * panel.
 */
using table;
using UnityEngine;
using UnityEngine.UI;

public class ShowNewPvpItemController : UIController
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
        int prop_id = (int)Contexts[0];
        PropDefine prop_define = ResManager.Config.GetPropById(prop_id);
        m_image_icon.sprite = UIManager.GetSprite(prop_define.Icon);
        m_text_name.text = Zalsatra.UILocalize.Get(prop_define.Name);
        RenderTexture render_texture;
        // Level 3 selects the full texture, 2 the mid one, and any other value the low one.
        if (SaveManager.Instance.m_setting.QualityLevel == 3)
        {
            render_texture = Resources.Load<RenderTexture>("UI/NewProp");
        }
        else if (SaveManager.Instance.m_setting.QualityLevel == 2)
        {
            render_texture = Resources.Load<RenderTexture>("UI/NewProp-mid");
        }
        else
        {
            render_texture = Resources.Load<RenderTexture>("UI/NewProp-low");
        }
        Camera target_camera = GameObject.Find("UIRoot/UIpanel/ShowNewPvpItem/Mod/NewPvpProp/camera").GetComponent<Camera>();
        target_camera.targetTexture.Release();
        target_camera.targetTexture = render_texture;
        GameObject.Find("UIRoot/UIpanel/ShowNewPvpItem/Window/RawImage").GetComponent<RawImage>().texture = render_texture;
    }

    public override void Close()
    {
        base.Close();
    }
}
