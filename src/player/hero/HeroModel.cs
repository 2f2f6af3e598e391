using System;
using System.Collections.Generic;

// A hero the player owns: level, experience, wake stars and talent (feature) points.
// m_features holds the saved points, m_features_pre the points being assigned in the hero panel.
// A hero has one talent point per level; features of UnlockType 1 unlock an active skill and cost no point.
public class HeroModel
{
    public int m_hero_id;
    public int m_level;
    public int m_exp;
    public int m_star;

    public Dictionary<int, HeroFeatureModel> m_features = new Dictionary<int, HeroFeatureModel>();
    public Dictionary<int, HeroFeatureModel> m_features_pre = new Dictionary<int, HeroFeatureModel>();

    // per active skill of the hero (HeroDefine.ActiveSkill): unlocked or not, and the feature that unlocks it (0: none)
    public List<bool> Skills_Unlock = new List<bool>();
    public List<int> Skills_Feature_ID = new List<int>();

    public event Action on_changed;

    public HeroModel(int hero_id, int level, int exp, int star)
    {
        m_hero_id = hero_id;
        m_level = level;
        m_exp = exp;
        m_star = star;
    }

    public int PointMax
    {
        get { return m_level; }
    }

    // points spent on features (not counting the skill unlocks)
    public int AssignedPoint
    {
        get
        {
            int point = 0;
            foreach (HeroFeatureModel feature in m_features.Values)
            {
                if (ResManager.Config.GetHeroFeatureByid(feature.m_feature_id).UnlockType != 1)
                {
                    point += feature.m_point;
                }
            }
            return point;
        }
    }

    public int AssignedPointPre
    {
        get
        {
            int point = 0;
            foreach (HeroFeatureModel feature in m_features_pre.Values)
            {
                point += feature.m_point;
            }
            return point;
        }
    }

    // points not spent yet
    public int DispensabilityPoint
    {
        get { return PointMax - AssignedPoint; }
    }

    public void InitFeatures(List<SprotoType.player.HeroFeature> features)
    {
        m_features.Clear();
        foreach (SprotoType.player.HeroFeature f in features)
        {
            HeroFeatureModel model = new HeroFeatureModel((int)f.feature_id);
            model.m_point = (int)f.point;
            m_features[model.m_feature_id] = model;
        }
    }

    // feature id, points, feature id, points...
    public void InitFeatures(List<int> features)
    {
        m_features.Clear();
        for (int i = 0; i + 1 < features.Count; i += 2)
        {
            HeroFeatureModel model = new HeroFeatureModel(features[i]);
            model.m_point = features[i + 1];
            m_features[model.m_feature_id] = model;
        }
    }

    public int PrePointTotal(int feature_id)
    {
        int point = 0;
        HeroFeatureModel feature;
        if (m_features.TryGetValue(feature_id, out feature))
        {
            point += feature.m_point;
        }
        if (m_features_pre.TryGetValue(feature_id, out feature))
        {
            point += feature.m_point;
        }
        return point;
    }

    // another feature of the same stage that already has points (features of one stage exclude each other), else 0
    public int HasStage(int feature_id)
    {
        table.HeroFeatureDefine define = ResManager.Config.GetHeroFeatureByid(feature_id);
        Dictionary<int, List<table.HeroFeatureDefine>> stages;
        List<table.HeroFeatureDefine> same_stage;
        if (!ResManager.Config._feature_hero_stage.TryGetValue(m_hero_id, out stages) || !stages.TryGetValue(define.Stage, out same_stage))
        {
            return 0;
        }
        foreach (table.HeroFeatureDefine other in same_stage)
        {
            if (other.id != feature_id && PrePointTotal(other.id) > 0)
            {
                return other.id;
            }
        }
        return 0;
    }

    // which active skills are unlocked: a skill named by an UnlockSkill action of a feature is locked until that feature has a point
    public void UpdateSkillInfo()
    {
        Skills_Unlock.Clear();
        Skills_Feature_ID.Clear();
        table.HeroDefine define = ResManager.Config.GetHeroByid(m_hero_id);
        if (define == null)
        {
            return;
        }
        List<table.HeroFeatureDefine> features;
        ResManager.Config._feature_hero.TryGetValue(m_hero_id, out features);
        foreach (int skill_id in define.ActiveSkill)
        {
            bool unlock = true;
            int unlock_feature = 0;
            if (features != null)
            {
                foreach (table.HeroFeatureDefine feature in features)
                {
                    if (UnlocksSkill(feature, skill_id))
                    {
                        unlock_feature = feature.id;
                        unlock = m_features.ContainsKey(feature.id) && m_features[feature.id].m_point > 0;
                        break;
                    }
                }
            }
            Skills_Unlock.Add(unlock);
            Skills_Feature_ID.Add(unlock_feature);
        }
    }

    private static bool UnlocksSkill(table.HeroFeatureDefine feature, int skill_id)
    {
        foreach (int action_id in feature.ActionList)
        {
            table.HeroFeatureActionDefine action = ResManager.Config.GetHeroFeatureActionByid(action_id);
            if (action == null || action.HeroFeatureType != table.HeroFeatureType.UnlockSkill)
            {
                continue;
            }
            foreach (Fix64 arg in action.ActionArgs1)
            {
                if ((int)arg == skill_id)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public SprotoType.rep.Hero GetRepHero()
    {
        SprotoType.rep.Hero hero = new SprotoType.rep.Hero();
        hero.id = m_hero_id;
        hero.level = m_level;
        hero.star = m_star;
        hero.features = new List<SprotoType.player.HeroFeature>();
        foreach (HeroFeatureModel feature in m_features.Values)
        {
            SprotoType.player.HeroFeature f = new SprotoType.player.HeroFeature();
            f.feature_id = feature.m_feature_id;
            f.point = feature.m_point;
            hero.features.Add(f);
        }
        return hero;
    }

    public void InvokeChanged()
    {
        if (on_changed != null)
        {
            on_changed();
        }
    }
}
