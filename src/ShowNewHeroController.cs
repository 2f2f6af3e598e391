/*
 * Shows a newly obtained hero. Open takes the hero id from Contexts[0] and fills the icon and
 * localized name from config. It spawns the hero model into m_model_root from a lazily created
 * pool. It then routes the preview camera into a quality-dependent render texture that the
 * window's RawImage displays. The pool is discarded when all bundles are cleaned, so the next Open
 * creates a new one.
 */
using table;
using UnityEngine;
using UnityEngine.UI;

public class ShowNewHeroController : UIController
{
    public Image m_image_icon;
    public Transform m_model_root;
    public Text m_text_name;
    public Button m_button_get;
    private GameObject m_model;
    private UISpawnPool m_pool;

    void Start()
    {
        m_button_get.onClick.AddListener(() =>
        {
            UIManager.Close(this);
        });
        ResManager.Instance.CleanedAllBundle += OnCleanBundle;
    }

    public override void Open()
    {
        base.Open();
        int hero_id = (int)Contexts[0];
        HeroDefine hero_define = ResManager.Config.GetHeroByid(hero_id);
        m_image_icon.sprite = UIManager.GetSprite(hero_define.Icon);
        m_text_name.text = Zalsatra.UILocalize.Get(hero_define.Name);

        // 模型
        if (m_pool == null)
        {
            m_pool = UISpawnPool.CreatePool("UI_Tower_Up", transform);
        }
        if (m_model != null)
        {
            // Returns the previous model to the pool so only one preview model is shown after
            // reopening.
            m_pool.Despawn(m_model.transform);
        }
        m_model = m_pool.CreateAndSpawn(hero_define.Model).gameObject;
        XUtility.SetLayerRecursively(m_model, "UITip");
        m_model.transform.SetParent(m_model_root);
        m_model.transform.localPosition = Vector3.zero;
        m_model.transform.localRotation = Quaternion.identity;
        m_model.transform.localScale = Vector3.one;
        RenderTexture render_texture;
        // Quality 3 uses the full texture, 2 the mid one, and every other value the low one.
        if (SaveManager.Instance.m_setting.QualityLevel == 3)
        {
            render_texture = Resources.Load<RenderTexture>("UI/NewHero");
        }
        else if (SaveManager.Instance.m_setting.QualityLevel == 2)
        {
            render_texture = Resources.Load<RenderTexture>("UI/NewHero-mid");
        }
        else
        {
            render_texture = Resources.Load<RenderTexture>("UI/NewHero-low");
        }
        Camera target_camera = GameObject.Find("UIRoot/UIpanel/ShowNewHero/Mod/getfx/camera").GetComponent<Camera>();
        // Releasing the old target before assigning frees its GPU memory; the camera and RawImage
        // must share the texture for the model to appear.
        target_camera.targetTexture.Release();
        target_camera.targetTexture = render_texture;
        GameObject.Find("UIRoot/UIpanel/ShowNewHero/Window/RawImage").GetComponent<RawImage>().texture = render_texture;
    }

    public override void Close()
    {
        base.Close();
    }
    
    private void OnCleanBundle()
    {
        if (m_pool != null)
        {
            m_pool.Clear();
            m_pool = null;
        }
    }
}
