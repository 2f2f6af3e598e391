/*
 * Clones one feature icon per definition from a hidden template and sets each one's label to the
 * hero's points over the feature's maximum. It returns the clones in input order.
 */
using System.Collections.Generic;
using table;
using UnityEngine;

public class HeroListFeatureStage : MonoBehaviour
{
    public HeroListFeatureIcon m_feature_icon;

    public List<HeroListFeatureIcon> Init(HeroModel hero, List<HeroFeatureDefine> features)
    {
        m_feature_icon.gameObject.SetActive(false);
        List<HeroListFeatureIcon> features_icon = new List<HeroListFeatureIcon>();
        foreach (HeroFeatureDefine define in features)
        {
            HeroListFeatureIcon obj = UIManager.CloneChildren(m_feature_icon);
            int point = 0;
            if (hero != null && hero.m_features.ContainsKey(define.id))
            {
                point = hero.m_features[define.id].m_point;
            }
            obj.Init(define);
            // With no hero, or a feature the hero lacks, the label reads 0/PointMax.
            obj.UpdatePoint(hero == null ? 0 : point,define.PointMax);
            features_icon.Add(obj);
        }
        return features_icon;
    }
}
