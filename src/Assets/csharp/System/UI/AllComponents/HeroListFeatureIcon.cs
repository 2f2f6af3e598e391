/*
 * Shows one hero feature as an icon with a points label and a set of overlay objects, all driven
 * from outside. Init binds the feature definition, UpdatePoint writes the "point/max" text,
 * UpdateStat picks overlays from a FeatureIconState, and SetChoised toggles the selection marker.
 * A click hands the bound definition to InfoHeroController.
 */
using table;
using UnityEngine;
using UnityEngine.UI;

public class HeroListFeatureIcon : MonoBehaviour
{
    public Button m_button_icon;
    public Image m_image_icon;
    public Text m_text_point;
    public GameObject m_obj_mask;
    public GameObject m_obj_max;
    public GameObject m_obj_add;
    public GameObject m_obj_locked;
    public GameObject m_obj_choised;

    public HeroFeatureDefine m_define;

    private void Start()
    {
        m_button_icon.onClick.AddListener(OnclickIcon);
    }

    public void Init(HeroFeatureDefine define)
    {
        m_define = define;
        m_image_icon.sprite = UIManager.GetSprite(define.Icon);
        // Names the GameObject after the feature id, so id 7 gives HeroListFeatureIcon_7.
        name = "HeroListFeatureIcon_" + m_define.id;

        SetChoised(false);
    }

    public void UpdatePoint(int point, int max)
    {
        m_text_point.text = point + "/" + max;
    }

    public void UpdateStat(FeatureIconState sta, bool has_point)
    {
        // Every overlay and the gray effect are reset first, so each call shows only what the new
        // state asks for and nothing is left over from an earlier state.
        UIManager.GrayBack(m_image_icon);
        m_text_point.gameObject.SetActive(true);
        m_obj_mask.SetActive(false);
        m_obj_max.SetActive(false);
        m_obj_add.SetActive(false);
        m_obj_locked.SetActive(false);
        // The add, locked and max markers appear only when has_point is true. NoPoint shows the
        // mask either way.
        if (sta == FeatureIconState.UnlockedPre)
        {
            m_obj_add.SetActive(has_point);
        }
        else if (sta == FeatureIconState.UnlockedUnpre)
        {
            m_obj_locked.SetActive(has_point);
        }
        else if (sta == FeatureIconState.NoPoint)
        {
            m_obj_mask.SetActive(true);
            m_obj_add.SetActive(has_point);
        }
        else if (sta == FeatureIconState.Locked)
        {
            // Locked and SameStage look the same: a gray icon with no points label.
            UIManager.GrayTo(m_image_icon);
            m_text_point.gameObject.SetActive(false);
        }
        else if (sta == FeatureIconState.SameStage)
        {
            UIManager.GrayTo(m_image_icon);
            m_text_point.gameObject.SetActive(false);
        }
        else if (sta == FeatureIconState.PointLocked)
        {
            m_text_point.gameObject.SetActive(false);
        }
        else if (sta == FeatureIconState.Max)
        {
            m_obj_max.SetActive(has_point);
        }
    }

    public void SetChoised(bool choised)
    {
        m_obj_choised.SetActive(choised);
    }

    private void OnclickIcon()
    {
        UIManager.GetUI<InfoHeroController>(UIPanel.InfoHero).OnclickFeatureIcon(m_define);
    }
}
