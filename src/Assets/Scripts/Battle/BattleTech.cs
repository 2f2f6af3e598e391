/*
 * Applies the player's technologies to a battle by building per-skill tower levels and per-type
 * maximum tower levels, and by raising levels in the shared towerList. Init must run before the
 * getters. It handles techs first and tower replacements second, because replacements copy max
 * levels that techs set. Skills without an entry fall back to 1 for ordinary skills and to 0,
 * meaning locked, for tech skills.
 */
using System.Collections.Generic;
using table;

public class BattleTech
{
    Battle battle;

    Dictionary<int, int> towerSkillLevelMap = new Dictionary<int, int>();

    Dictionary<int, int> towerMaxLevel = new Dictionary<int, int>();

    public BattleTech(Battle battle)
    {
        this.battle = battle;
    }

    public void Init()
    {
        List<BattleInfo.Tech> technologies = battle.BattleInfo.techs;


        foreach (BattleInfo.Tech tech in technologies)
        {
            var level = tech.Level;
            TechDefine define = ResManager.Config.GetTechByTechType(tech.ID);
            switch (define.TechActionType)
            {
                case TechActionType.UpgradeTowerSkillLevel:
                    //升级塔技能等级
                    foreach (var sid in define.TechArgs1)
                    {
                        // Add throws if two techs name the same skill.
                        towerSkillLevelMap.Add(sid, level);
                    }
                    break;
                // The max level for define.TowerType comes from define.UnitLevel through
                // BattleFunc.GetArg at the tech level; Add throws on a second tech for that type.
                // Listed towers of that type then take the tech level.
                case TechActionType.UpgradeTowerLevel:
                    //升级某类塔可以升到的最大级数
                    towerMaxLevel.Add(define.TowerType, BattleFunc.GetArg<int>(define.UnitLevel, level));
                    //升级已有塔到最大级数
                    foreach (var tw in battle.BattleInfo.towerList)
                    {
                        var td = ResManager.Config.GetTowerByid(tw.ID);
                        //判断这个塔是不是该科技影响的塔
                        if (define.TowerType == td.TowerType)
                        {
                            tw.Level = level;
                        }
                    }

                    //替换的塔也应该升级到科技的level
                    foreach (var replaceTower in battle.BattleInfo.ReplaceTowerDict)
                    {
                        // Key is the replaced tower and value its replacement. For the first entry
                        // whose key type matches, towers with the value's ID get the tech level.
                        var towerindex = replaceTower.Key;
                        var towerindex1 = replaceTower.Value;

                        //物理塔
                        var towerType1 = ResManager.Config.GetTowerByid(towerindex).TowerType;

                        if (towerType1 == define.TowerType)
                        {
                            foreach (var t in battle.BattleInfo.towerList)
                            {
                                if (t.ID == towerindex1)
                                {
                                    t.Level = level;
                                }
                            }
                            break;
                        }
                    }
                    break;
            }

        }

        //建造后直接获得塔的科技信息

        foreach (var replaceTower in battle.BattleInfo.ReplaceTowerDict)
        {
            var towerindex = replaceTower.Key;
            var towerindex1 = replaceTower.Value;

            //物理塔
            var towerType1 = ResManager.Config.GetTowerByid(towerindex).TowerType;
            //攻击塔类型
            var towerType2 = ResManager.Config.GetTowerByid(towerindex1).TowerType;
            int upagrelevel;
            // A replacing tower's type inherits the max level of the type it replaces, overwriting
            // any value it had.
            if (towerMaxLevel.TryGetValue(towerType1, out upagrelevel))
            {
                //增加对替换塔的累计升级设定
                towerMaxLevel[towerType2] = upagrelevel;
            }
            //替换物理塔可以有攻击专属技能，需要默认添加
            var towerDefine = ResManager.Config.GetTowerByid(towerindex1);
            // Active skills of the replacing tower that are not tech skills are set to level 1.
            foreach (var skillId in towerDefine.ActiveSkill)
            {
                if (!ResManager.Config._all_tech_skills.ContainsKey(skillId))
                {
                    towerSkillLevelMap[skillId] = 1;
                }
            }
        }
    }

    /// <summary>
    /// 获取技能等级
    /// </summary>
    /// <param name="skillID"></param>
    /// <returns>技能等级</returns>
    public int GetTowerSkillLevel(int skillID)
    {
        if (towerSkillLevelMap.ContainsKey(skillID))
        {
            return towerSkillLevelMap[skillID];
        }
        else
        {
            //非科技技能默认是1,科技技能默认0，需要解锁
            if (!ResManager.Config._all_tech_skills.ContainsKey(skillID))
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
    }

    public int GetTowerMaxLevel(int towerType)
    {
        int level = 0;
        if (towerMaxLevel.TryGetValue(towerType, out level))
        {
            return level;
        }
        // Types without a tech entry are capped at 10.
        return 10;
    }

    public bool IsLockedSkill(int skillID)
    {
        // Only tech skills can be locked, and only while their level is 0.
        if (!ResManager.Config._all_tech_skills.ContainsKey(skillID))
        {
            return false;
        }
        return (GetTowerSkillLevel(skillID) == 0);
    }
}
