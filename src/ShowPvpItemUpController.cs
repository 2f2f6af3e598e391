/*
 * Shows a PvP prop that went up a level. Open reads the prop id and new level from Contexts. It
 * fills the icon, name, level label and that level's description from config. It then connects the
 * prop preview camera and window RawImage to one render texture picked by quality level. The
 * button closes the panel through its UIPanel entry rather than through the instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowPvpItemUpController : UIController
{
    public Image m_image_icon;
    public Text m_text_name;
    public Text m_text_level;
    public Text m_text_desc;
    public Button m_button_get;

    void Start()
    {
        m_button_get.onClick.AddListener(OnClickGet);
    }

    public override void Open()
    {
        base.Open();
        int prop_id = (int)Contexts[0];
        int prop_level = (int)Contexts[1];
        var prop_define = ResManager.Config.GetPropById(prop_id);
        m_image_icon.sprite = UIManager.GetSprite(prop_define.Icon);
        m_text_name.text = Zalsatra.UILocalize.Get(prop_define.Name);
        m_text_level.text = Zalsatra.UILocalize.Get("Tech_U_level", prop_level);
        m_text_desc.text = ResManager.Config.GetPropDesc(prop_id, prop_level);
        RenderTexture render_texture;
        // Quality 3 loads the full texture, 2 the mid one, and anything else the low one.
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
        Camera target_camera = GameObject.Find("UIRoot/UIpanel/ShowPvpItemUp/Mod/UpProp/Camera").GetComponent<Camera>();
        // The old camera target is released before both the camera and the RawImage switch to the
        // loaded texture.
        target_camera.targetTexture.Release();
        target_camera.targetTexture = render_texture;
        GameObject.Find("UIRoot/UIpanel/ShowPvpItemUp/Window/RawImage").GetComponent<RawImage>().texture = render_texture;
    }

    public override void Close()
    {
        base.Close();
    }

    void OnClickGet()
    {
        UIManager.Close(UIPanel.ShowPvpItemUp);
    }
}
