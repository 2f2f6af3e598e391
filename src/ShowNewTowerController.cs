/*
 * Shows a newly unlocked tower. Open treats Contexts[0] as a tech type and resolves its tech
 * definition and the level-1 tower of that tech's tower type. Icon, tower style sprite and name
 * come from these two definitions. It then spawns the tower model from a lazily built pool under
 * m_model_root and turns its Rotate child to a fixed angle. Last, it points the preview camera and
 * window RawImage at one quality-dependent render texture.
 */
using table;
using UnityEngine;
using UnityEngine.UI;

public class ShowNewTowerController : UIController
{    
    public Image m_image_icon;
    public Transform m_model_root;
    public Image m_image_tower_style;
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
        int type = (int)Contexts[0];
        TechDefine tech_define = ResManager.Config.GetTechByTechType(type);
        // Only the level-1 tower is looked up, so the model and style shown are those of the first
        // level.
        TowerDefine tower_define = ResManager.Config.GetTowerByTypeAndLevel(tech_define.TowerType, 1);
        m_image_icon.sprite = UIManager.GetSprite(tech_define.Icon);
        m_image_tower_style.sprite = UIManager.GetSprite(Common.GetTowerStyleSprite(tower_define.TowerStyle));
        m_text_name.text = Zalsatra.UILocalize.Get(tech_define.Name);

        // 模型
        if (m_pool == null)
        {
            m_pool = UISpawnPool.CreatePool("UI_Tower_Up", transform);
        }
        else if (m_model != null)
        {
            m_pool.Despawn(m_model.transform);
        }
        m_model = m_pool.CreateAndSpawn(tower_define.Model).gameObject;
        XUtility.SetLayerRecursively(m_model, "UITip");
        // Searches all descendants for a child named Rotate; models without one keep their spawned
        // orientation.
        GameObject rotate = XUtility.FindGameObjectInChildrenRecursively(m_model, "Rotate");
        if (rotate != null)
        {
            // eulerAngles sets the world-space rotation, not the local one.
            rotate.transform.eulerAngles = new Vector3(-90f, 0f, 100f);
        }
        m_model.transform.SetParent(m_model_root);
        m_model.transform.localPosition = Vector3.zero;
        // Unlike position and scale, local rotation is not reset here.
        m_model.transform.localScale = Vector3.one;
        RenderTexture render_texture;
        if (SaveManager.Instance.m_setting.QualityLevel == 3)
        {
            render_texture = Resources.Load<RenderTexture>("UI/NewTower");
        }
        else if (SaveManager.Instance.m_setting.QualityLevel == 2)
        {
            render_texture = Resources.Load<RenderTexture>("UI/NewTower-mid");
        }
        else
        {
            render_texture = Resources.Load<RenderTexture>("UI/NewTower-low");
        }
        Camera target_camera = GameObject.Find("UIRoot/UIpanel/ShowNewTower/Mod/NewTower/camera").GetComponent<Camera>();
        // Frees the previous target's GPU memory before the camera and RawImage switch to the
        // newly loaded texture.
        target_camera.targetTexture.Release();
        target_camera.targetTexture = render_texture;
        GameObject.Find("UIRoot/UIpanel/ShowNewTower/Window/RawImage").GetComponent<RawImage>().texture = render_texture;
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
