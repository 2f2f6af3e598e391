/*
 * Shows a hero after a level-up: its model, name, stats at the new level, stars, and the features
 * unlocked by this level range. Open reads hero id, old level and new level from Contexts, loads
 * the hero definition, then fills base info, attributes and skills in order. It picks a render
 * texture by the saved quality level and points the model camera and the display image at it.
 * Spawned models come from a lazily created pool, which is dropped when ResManager reports that
 * all bundles were cleaned.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zalsatra;
using table;

public class ShowHeroUpController : UIController
{
   
    public Transform m_tf_icon_root;
    public Text m_text_name;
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

    public Image m_image_skill;
    public Image m_image_feature;
    public Button m_button_ok;

    public List<GameObject> m_list_star = new List<GameObject>();

    GameObject m_model;
    UISpawnPool m_pool;
    HeroDefine m_define;
    int m_before_level;
    int m_after_level;
    int m_hero_star;
    List<Image> m_features = new List<Image>();
    void Start()
    {
        // The skill and feature images are templates for cloning, so they start hidden.
        m_image_skill.gameObject.SetActive(false);
        m_image_feature.gameObject.SetActive(false);
        m_button_ok.onClick.AddListener(() =>
        {
            UIManager.Close(this);
        });

        // Subscribes once so the pool is discarded when all bundles are cleaned.
        ResManager.Instance.CleanedAllBundle += OnCleanBundle;
    }

    public override void Open()
    {
        base.Open();
        // Contexts must hold the hero id, the level before and the level after, in that order.
        var heroid = (int)Contexts[0];
        m_before_level = (int)Contexts[1];
        m_after_level = (int)Contexts[2];
        m_hero_star = HeroSystem.Instance.GetHero(heroid).m_star;
        m_define = ResManager.Config.GetHeroByid(heroid);

        ShowBaseInfo();
        ShowAttribute();
        ShowSkill();

        RenderTexture rt;
        // Level 3 uses the full texture, 2 the mid texture, and any other value the low one.
        if (SaveManager.Instance.m_setting.QualityLevel == 3)
        {
            rt = Resources.Load<RenderTexture>("UI/NewHero");
        }
        else if (SaveManager.Instance.m_setting.QualityLevel == 2)
        {
            rt = Resources.Load<RenderTexture>("UI/NewHero-mid");
        }
        else
        {
            rt = Resources.Load<RenderTexture>("UI/NewHero-low");
        }
        Camera camWith2Dmodel = GameObject.Find("UIRoot/UIpanel/ShowHeroUp/Mod/getfx/camera").GetComponent<Camera>();
        // release old rendertexture and set a new one
        camWith2Dmodel.targetTexture.Release();
        camWith2Dmodel.targetTexture = rt;
        // RawImage for displaying new renderTexture
        GameObject.Find("UIRoot/UIpanel/ShowHeroUp/Window/RawImage").GetComponent<RawImage>().texture = rt;

    }

    public override void Close()
    {
        base.Close();
    }



    void ShowBaseInfo()
    {

        // Created on first use, or again after OnCleanBundle has cleared it.
        if (m_pool == null)
        {
            m_pool = UISpawnPool.CreatePool("UI_Tower_Up", this.transform);
        }

        // Any model from an earlier Open goes back to the pool before the new one spawns.
        if (m_model != null)
        {
            m_pool.Despawn(m_model.transform);
        }
        m_model = m_pool.CreateAndSpawn(m_define.Model).gameObject;
        // Moves the model and all of its children onto the UITip layer.
        XUtility.SetLayerRecursively(m_model,"UITip");

        m_model.transform.SetParent(m_tf_icon_root);
        m_model.transform.localPosition = Vector3.zero;
        m_model.transform.localRotation = Quaternion.identity;
        m_model.transform.localScale = Vector3.one;
        m_text_name.text = UILocalize.Get(m_define.Name);
        m_text_name_info.text = UILocalize.Get(m_define.Label);
        m_text_level.text = UILocalize.Get("Tech_U_level", m_after_level);

        // There are three star slots: star 2 turns on slots 0 and 1 and hides slot 2, and stars
        // above 3 turn on all three.
        for (int i = 0; i < 3; i++)
        {
            if (m_hero_star >= i + 1)
            {
                m_list_star[i].SetActive(true);
            }
            else
            {
                m_list_star[i].SetActive(false);
            }
        }
    }

    void ShowAttribute()
    {
        ActiveSkillDefine defaultAttackDefine = ResManager.Config.GetActiveSkillByid(m_define.NormalAttack);
        // Life and attack range are computed at the new level and the hero's current star.
        m_text_hp.text = m_define.GeLifeByLevel(m_after_level, m_hero_star) + "";
        m_image_att.sprite = UIManager.GetSprite(Common.GetAttackSprite(m_define.DamageType));
        m_text_att.text = m_define.GetAttackMinByLevel(m_after_level, m_hero_star) + "~" + m_define.GetAttackMaxByLevel(m_after_level, m_hero_star);
        // Rows that do not apply are hidden by deactivating each text's parent.
        m_text_reload.transform.parent.gameObject.SetActive(false);
        m_text_range.transform.parent.gameObject.SetActive(false);
        m_text_target.transform.parent.gameObject.SetActive(false);
        m_text_power.transform.parent.gameObject.SetActive(false);
        m_text_recovery.transform.parent.gameObject.SetActive(false);
    }

    void ShowSkill()
    {
        // Removes the feature images from the previous Open before adding new ones.
        UIManager.ClearChildren<Image>(m_features);
        List<HeroFeatureDefine> list = ResManager.Config._feature_hero[m_define.id];
        foreach (var item in list)
        {
            // A feature is shown only when its first unlock level lies in the range from the old
            // level (exclusive) to the new level (inclusive). With old level 4 and new level 6,
            // features unlocking at 5 and 6 are shown, and one at 4 is not.
            var heroLevel = item.HeroLevels[0];

            if (heroLevel > m_before_level && heroLevel <= m_after_level)
            {
                var featureImage = UIManager.CloneChildren(m_image_feature);
                featureImage.sprite = UIManager.GetSprite(item.Icon);
                m_features.Add(featureImage);
            }
        }

        // The feature row is hidden when this level-up unlocked nothing.
        m_image_feature.transform.parent.gameObject.SetActive(m_features.Count > 0);
    }

    void OnCleanBundle()
    {
        if (m_pool != null)
        {
            // Nulling the pool makes the next ShowBaseInfo create a fresh one.
            m_pool.Clear();
            m_pool = null;
        }
    }

}
