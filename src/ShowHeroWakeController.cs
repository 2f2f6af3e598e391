/*
 * Shows a hero's awakened state. Open reads the hero id from Contexts[0] and looks up the player's
 * hero record and its config definition. It then fills base info, attributes and skill feature in
 * that order, since all three read m_hero and m_define set just before. Finally it points the
 * preview camera and the window's RawImage at one render texture chosen by quality level. A lazily
 * built spawn pool holds the single preview model and is dropped when all bundles are cleaned.
 */
using Zalsatra;
using System.Collections.Generic;
using table;
using UnityEngine;
using UnityEngine.UI;

public class ShowHeroWakeController : UIController
{
    public Transform m_tf_icon_root;
    
    public Text m_text_name;
    /// <summary>
    /// Needs at least three entries, because ShowBaseInfo toggles indices 0 to 2 by star count.
    /// </summary>
    public List<GameObject> m_list_star = new List<GameObject>();
    public Text m_text_name_info;
    public Text m_text_level;
    public Text m_text_hp;
    public Image m_image_att;
    public Text m_text_att;
    public Text m_text_reload;
    public Text m_text_range;
    public Text m_text_target;
    public Text m_text_power;
    public Text m_text_recovery;
    public Image m_image_feature;
    public Button m_button_ok;
    private GameObject m_model;
    private UISpawnPool m_pool;
    private HeroDefine m_define;
    private HeroModel m_hero;

    void Start()
    {
        m_button_ok.onClick.AddListener(() =>
        {
            UIManager.Close(this);
        });
        // Lets OnCleanBundle discard the pool whenever all bundles are cleaned, so the next Open
        // builds a new one.
        ResManager.Instance.CleanedAllBundle += OnCleanBundle;
    }

    public override void Open()
    {
        base.Open();
        int hero_id = (int)Contexts[0];
        this.m_hero = HeroSystem.Instance.GetHero(hero_id);
        this.m_define = ResManager.Config.GetHeroByid(hero_id);
        this.ShowBaseInfo();
        this.ShowAttribute();
        this.ShowSkill();
        RenderTexture render_texture;
        // Level 3 picks the full texture, 2 the mid one, and any other value, including 0 or 1,
        // falls to the low one.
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
        Camera target_camera = GameObject.Find("UIRoot/UIpanel/ShowHeroWake/Mod/getfx/camera").GetComponent<Camera>();
        // The camera's current target is released before the swap so its GPU memory is freed; the
        // RawImage then gets the same texture so the window shows what the camera renders.
        target_camera.targetTexture.Release();
        target_camera.targetTexture = render_texture;
        GameObject.Find("UIRoot/UIpanel/ShowHeroWake/Window/RawImage").GetComponent<RawImage>().texture = render_texture;
    }

    public override void Close()
    {
        base.Close();
    }

    private void ShowBaseInfo()
    {
        if (m_pool == null)
        {
            m_pool = UISpawnPool.CreatePool("UI_Tower_Up", transform);
        }
        // Despawning the previous model keeps only one hero model under the icon root when the
        // panel is reopened.
        if (m_model != null)
        {
            m_pool.Despawn(m_model.transform);
        }
        m_model = m_pool.CreateAndSpawn(m_define.Model).gameObject;
        // Sets the layer on every child, not only on the root object.
        XUtility.SetLayerRecursively(m_model, "UITip");
        m_model.transform.SetParent(m_tf_icon_root);
        // Local transform is reset after reparenting so a pooled instance carries no offset,
        // rotation or scale from an earlier use.
        m_model.transform.localPosition = Vector3.zero;
        m_model.transform.localRotation = Quaternion.identity;
        m_model.transform.localScale = Vector3.one;
        m_text_name.text = Zalsatra.UILocalize.Get(m_define.Name);
        m_text_name_info.text = Zalsatra.UILocalize.Get(m_define.Label);
        m_text_level.text = UILocalize.Get("Tech_U_level", m_hero.m_level);

        for (int i = 0; i < 3; i++)
        {
            // Star k is shown when m_star is at least k: with m_star 2, indices 0 and 1 turn on
            // and index 2 turns off, and 0 stars hides all three.
            if (m_hero.m_star >= i + 1)
            {
                m_list_star[i].SetActive(true);
            }
            else
            {
                m_list_star[i].SetActive(false);
            }
        }
    }

    private void ShowAttribute()
    {
        ActiveSkillDefine active_skill = ResManager.Config.GetActiveSkillByid(m_define.NormalAttack);
        int level = m_hero.m_level;
        int star = m_hero.m_star;
        m_text_hp.text = m_define.GeLifeByLevel(level, star) + "";
        m_image_att.sprite = UIManager.GetSprite(Common.GetAttackSprite(m_define.DamageType));
        // Attack is shown as a min~max range computed at the hero's level and star, for example
        // 40~55.
        m_text_att.text = m_define.GetAttackMinByLevel(level, star) + "~" + m_define.GetAttackMaxByLevel(level, star);
        // Reload, range, target, power and recovery rows are hidden by turning off each text's
        // parent; only HP and attack are filled.
        m_text_reload.transform.parent.gameObject.SetActive(false);
        m_text_range.transform.parent.gameObject.SetActive(false);
        m_text_target.transform.parent.gameObject.SetActive(false);
        m_text_power.transform.parent.gameObject.SetActive(false);
        m_text_recovery.transform.parent.gameObject.SetActive(false);
    }

    private void ShowSkill()
    {
        // Indexed first by hero id and then by star count, so the table needs an entry for the
        // hero's current star.
        HeroWakeDefine wake_define = ResManager.Config._herowake_star[m_hero.m_hero_id][m_hero.m_star];
        m_image_feature.sprite = UIManager.GetSprite(wake_define.FeatureIcon);
        // The feature row is hidden when the icon name is empty, even though a sprite lookup was
        // still made for it.
        m_image_feature.transform.parent.gameObject.SetActive(wake_define.FeatureIcon.Length > 0);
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
