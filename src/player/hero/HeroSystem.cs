/*
 * Manages the heroes stored in PlayerSystem's player model: adding new heroes, star upgrades paid
 * with items, experience and level-ups gated by the player's level, and assigning or resetting
 * feature points. Awake subscribes to player loading so the unassigned-point flag is computed once
 * data exists. Methods that change heroes update local state first and then send a matching
 * request through NetManager. The on_hero_change and on_hero_level_change events notify listeners
 * of new heroes and level-ups.
 */
using System;
using Zalsatra;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using SprotoType;
using table;

public class HeroSystem : MonoBehaviour
{
    public static HeroSystem Instance;
    /// <summary>
    /// True when any hero has DispensabilityPoint above zero; UpdateUnassign recomputes it after
    /// loading, level-ups, assignment and reset.
    /// </summary>
    public bool m_unassign;
    /// <summary>
    /// Fired only when UpdateHeroCount adds a hero the player did not own.
    /// </summary>
    [NonSerialized] public UnityEvent on_hero_change = new UnityEvent();
    /// <summary>
    /// Fired when a hero is added and after AddExp completes a level-up.
    /// </summary>
    [NonSerialized] public UnityEvent on_hero_level_change = new UnityEvent();

    public void Awake()
    {
        HeroSystem.Instance = this;
        // PlayerSystem.Instance must already exist when this Awake runs.
        PlayerSystem.Instance.m_on_player_loaded.AddListener(OnPlayerLoad);
    }

    public int HeroCount { get { return PlayerSystem.Instance.m_player.m_heroes.Count; } }

    public void OnPlayerLoad()
    {
        UpdateUnassign();
    }
    /// <summary>
    /// Adds the hero at level 1 with zero stars and experience if the player lacks it, and shows
    /// the new-hero tip. It then checks star upgrades against the player's current count of
    /// item_id, so an owned hero only goes through the star check.
    /// </summary>
    public void UpdateHeroCount(int hero_id, int item_id)
    {
        if (!PlayerSystem.Instance.m_player.m_heroes.ContainsKey(hero_id))
        {
            PlayerSystem.Instance.m_player.m_heroes.Add(hero_id, new HeroModel(hero_id, 1, 0, 0));
            GetHero(hero_id).UpdateSkillInfo();
            on_hero_change.Invoke();
            on_hero_level_change.Invoke();
            UIManager.Instance.AddTipsPanel(UIPanel.ShowNewHero, new System.Object[] { hero_id });
        }
        CheckStar(hero_id, ItemSystem.Instance.GetItemCount(item_id));
    }
    /// <summary>
    /// Each pass compares the next star's cost with count, spends the items and recurses with what
    /// is left. With count 25, a next-star cost of 10 and a following cost of 20, one star is
    /// gained and the recursion stops at 15. The check against the star table length ends the
    /// recursion at the maximum.
    /// </summary>
    private void CheckStar(int hero_id, int count)
    {
        HeroModel hero = GetHero(hero_id);
        if (hero.m_star >= ResManager.Config._herowake_star[hero_id].Count)
        {
            // 最大星级
            return;
        }
        table.HeroWakeDefine req = ResManager.Config._herowake_star[hero_id][hero.m_star + 1];
        if (count >= req.CostItemCount)
        {
            hero.m_star++;
            hero.InvokeChanged();
            ItemSystem.Instance.UseItem(req.CostItemId, req.CostItemCount);

            CheckStar(hero_id, count - req.CostItemCount);
            // Added after the recursive call, so tips for higher stars are queued before the tip
            // for this one.
            UIManager.Instance.AddTipsPanel(UIPanel.ShowHeroWake, new System.Object[] { hero_id });

        }
    }

    /// <summary>
    /// Returns null for a hero the player does not own. AddExp and HeroCanAddExp use the result
    /// directly, so they need an owned id.
    /// </summary>
    public HeroModel GetHero(int hero_id)
    {
        if (PlayerSystem.Instance.m_player.m_heroes.ContainsKey(hero_id))
        {
            return PlayerSystem.Instance.m_player.m_heroes[hero_id];
        }
        return null;
    }
    /// <summary>
    /// Adds experience and gains at most one level per call, recursing with zero experience while
    /// the leftover still covers the next level. For example, at level 3 needing 100 with 30
    /// stored, adding 250 gives 280, which becomes level 4 with 180. If level 4 needs 150, the
    /// recursion reaches level 5 with 30.
    /// </summary>
    public void AddExp(int hero_id, int exp, bool tips = true)
    {
        HeroModel hero = GetHero(hero_id);

        HeroDefine hero_def = ResManager.Config.GetHeroByid(hero_id);
        if (hero.m_level >= hero_def.LevelMax)
        {
            hero.m_exp = 0;
            Debuger.Log("等级达到上限");
            return;
        }
        // Experience is added before the player-level gate, and the gate then discards it by
        // zeroing, so blocked experience is lost, not kept.
        hero.m_exp += exp;
        int need_exp = hero_def.GetUpgradeExpByLevel(hero.m_level);
        // 指挥官等级
        if (!HeroCanAddExp(hero_id))
        {
            hero.m_exp = 0;
            if (tips)
            {
                UIManager.Instance.Tips.TipsRed(UILocalize.Get("UH_Exp_Exp_Max"));
            }
            return;
        }
        if (hero.m_exp >= need_exp)
        {
            hero.m_exp -= need_exp;
            hero.m_level++;
            hero.InvokeChanged();
            Debuger.Log("英雄升级了");
        }
        else
        {
            // Below the threshold the experience stays stored, and no event fires.
            return;
        }

        // 如果经验书加大于升级的经验会溢出
        if (hero.m_exp >= hero_def.GetUpgradeExpByLevel(hero.m_level))
        {
            // The recursion always passes tips as true, whatever the caller passed.
            AddExp(hero.m_hero_id, 0, true);
        }
        // 等级上限清空经验
        else if (!HeroCanAddExp(hero_id))
        {
            hero.m_exp = 0;
        }
        // Reached only after a level-up, so the flag and the event are refreshed once per level,
        // innermost first.
        UpdateUnassign();

        on_hero_level_change.Invoke();
    }
    /// <summary>
    /// Targets the hero of the enabled card set and skips ids of zero or below and non-positive
    /// experience. Levels read before and after AddExp decide whether to open the level-up panel
    /// with the old and new levels.
    /// </summary>
    public void AddHeroExpByItem(int exp, bool tips = true)
    {
        int hero_id = CardSetSystem.Instance.GetCardSetEnable().m_hero;
        if (hero_id > 0 && exp > 0)
        {
            int hero_level = GetHero(hero_id).m_level;
            AddExp(hero_id, exp);
            int now_hero_level = GetHero(hero_id).m_level;
            if (now_hero_level > hero_level && tips)
            {
                UIManager.Open(UIPanel.ShowHeroUp, new System.Object[] { hero_id, hero_level, now_hero_level });
            }
        }
    }
    /// <summary>
    /// 英雄能加多少点经验，指挥官等级 当前英雄等级
    /// </summary>
    /// <param name="hero_id"></param>
    /// <returns></returns>
    public bool HeroCanAddExp(int hero_id)
    {
        int player_level = PlayerSystem.Instance.m_player.m_level;
        HeroModel hero = GetHero(hero_id);
        HeroDefine hero_def = ResManager.Config.GetHeroByid(hero_id);
        if (player_level >= hero_def.GetPlayerLevel(hero.m_level))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Calling AddExp with zero experience and tips off applies any level-ups that stored
    /// experience already covers.
    /// </summary>
    public void CheckAllHeroLevelUp()
    {
        foreach (HeroModel hero in PlayerSystem.Instance.m_player.m_heroes.Values)
        {
            AddExp(hero.m_hero_id, 0, false);
        }
    }
    /// <summary>
    /// 分配点数
    /// </summary>
    /// <param name="hero"></param>
    public void AssignPoint(HeroModel hero)
    {
        int point = 0;
        string str = string.Empty;
        int pre_point = 0;
        foreach (HeroFeatureModel feature in hero.m_features_pre.Values)
        {
            if ((int)ResManager.Config.GetHeroFeatureByid(feature.m_feature_id).UnlockType != 1)
            {
                pre_point += feature.m_point + (hero.m_features.ContainsKey(feature.m_feature_id) ? hero.m_features[feature.m_feature_id].m_point : 0);
            }
        }
        if (hero.PointMax < pre_point)
        {
            Debuger.LogError("点数不足");
            return;
        }
        foreach (HeroFeatureModel feature in hero.m_features_pre.Values)
        {
            if (!hero.m_features.ContainsKey(feature.m_feature_id))
            {
                // A feature assigned for the first time gets a fresh model before its pending
                // points are added.
                hero.m_features.Add(feature.m_feature_id, new HeroFeatureModel(feature.m_feature_id));
            }
            hero.m_features[feature.m_feature_id].m_point += feature.m_point;
            str += feature.m_feature_id + "," + hero.m_features[feature.m_feature_id].m_point + ",";
            if ((int)ResManager.Config.GetHeroFeatureByid(feature.m_feature_id).UnlockType != 1)
            {
                point += hero.m_features[feature.m_feature_id].m_point;// 非技能分配的点数
            } 
        }

        UnityEngine.Debug.Log("AssignPoint : " + str);
        hero.UpdateSkillInfo();
        hero.m_features_pre.Clear();
        UpdateUnassign();
        hero.InvokeChanged();
        // The local merge has already happened, so this check only controls whether the server
        // request is sent.
        if (hero.PointMax >= point)
        {
            CSHeroSaveFeature(hero);
        }
        else
        {
            Debuger.LogError("点数不足");
            return;
        }
    }

    /// <summary>
    /// 重置点数
    /// </summary>
    /// <param name="hero"></param>
    /// <returns></returns>
    public bool ResetPoint(HeroModel hero)
    {
        object[] val = LuaManager.Instance.ConfigCall("ResetFeature"); //获得lua里方法返回值 
        long cost_item_id = (long)val[0];
        long cost_item_count = (long)val[1];
        if (!ItemSystem.Instance.EnoughItem((int)cost_item_id, (int)cost_item_count))
        {
            UIManager.Instance.Tips.TipsRed(UILocalize.Get("Common_Need_Crystal"));
            return false;
        }
        ItemSystem.Instance.UseItem((int)cost_item_id, (int)cost_item_count);
        // Ids are gathered first because removing entries from a dictionary while enumerating its
        // keys throws.
        List<int> ids = new List<int>();
        foreach (var iter in hero.m_features.Keys)
        {
            if ((int)ResManager.Config.GetHeroFeatureByid(iter).UnlockType != 1)
            {
                ids.Add(iter);
            }
        }
        foreach (int iter in ids)
        {
            hero.m_features.Remove(iter);
        }
        hero.m_features_pre.Clear();
        hero.UpdateSkillInfo();
        hero.InvokeChanged();

        CSHeroResetFeature(hero.m_hero_id);
        UpdateUnassign();
        return true;
    }

    /// <summary>
    /// 使用经验书
    /// </summary>
    /// <param name="hero"></param>
    /// <param name="item_id"></param>
    /// <param name="count"></param>
    /// <returns></returns>
    public bool UseExpBook(HeroModel hero, int item_id, int count)
    {
        if (ItemSystem.Instance.EnoughItem(item_id, count))
        {
            ItemDefine item = ResManager.Config.GetItemByid(item_id);
            if (item.item_type == (int)ItemType.ExpIteam)
            {
                HeroDefine hero_def = ResManager.Config.GetHeroByid(hero.m_hero_id);
                if (hero.m_level >= hero_def.LevelMax)
                {
                    UIManager.Instance.Tips.TipsRed(UILocalize.Get("UH_Exp_Level_Max"));
                    return false;
                }
                else if (!HeroCanAddExp(hero.m_hero_id))
                {
                    // The tip shows the player level needed for the hero's next level.
                    UIManager.Instance.Tips.TipsRed(UILocalize.Get("UH_Need_Age", ResManager.Config.GetHeroByid(hero.m_hero_id).GetPlayerLevel(hero.m_level + 1)));
                    return false;
                }
                if (ItemSystem.Instance.UseItem(item_id, count))
                {
                    CSUseItemExpBook(hero.m_hero_id, item_id, count);
                    AddExp(hero.m_hero_id, item.param_int * count);
                    return true;
                }
            }
            else
            {
                Debug.Log("道具错误");
            }
        }
        else
        {
            Debug.Log("道具不足");
        }
        return false;
    }

    /// <summary>
    /// Stops at the first hero with unassigned points, and falls back to false if none has any.
    /// </summary>
    private void UpdateUnassign()
    {
        foreach (var iter in PlayerSystem.Instance.m_player.m_heroes.Values)
        {
            if (iter.DispensabilityPoint > 0)
            {
                m_unassign = true;
                return;
            }
        }
        m_unassign = false;
    }

    //**********************协议***********************
    private void CSHeroSaveFeature(HeroModel hero)
    {
        SprotoType.HeroSaveFeature.request req = new SprotoType.HeroSaveFeature.request();
        req.hero_id = hero.m_hero_id;
        req.features = new List<SprotoType.player.HeroFeature>();
        foreach (var feature in hero.m_features.Values)
        {
            SprotoType.player.HeroFeature f = new SprotoType.player.HeroFeature();
            f.feature_id = feature.m_feature_id;
            f.point = feature.m_point;
            req.features.Add(f);
        }
        NetManager.Instance.SendToServer(req, (int)cmd.HeroSaveFeature);
    }

    private void CSHeroResetFeature(int hero_id)
    {
        SprotoType.HeroResetFeature.request req = new SprotoType.HeroResetFeature.request();
        req.hero_id = hero_id;
        NetManager.Instance.SendToServer(req, (int)cmd.HeroResetFeature);
    }

    private void CSUseItemExpBook(int hero_id, int item_id, int count)
    {
        SprotoType.UseItemExpBook.request req = new SprotoType.UseItemExpBook.request();
        req.item_id = item_id;
        req.count = count;
        req.hero_id = hero_id;
        NetManager.Instance.SendToServer(req, (int)cmd.UseItemExpBook);
    }
}
