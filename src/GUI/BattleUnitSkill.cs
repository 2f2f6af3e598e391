using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using table;

// The skill bar of one side: the towers to drag onto the map (BattleTowerIcon + BattleDrag), their costs shown
// against the side's gold, the hero's active skills but its normal attack to drag onto the map (BattleDrag), and the
// toggles of the unit being dragged, cleared when a drag ends.
public class BattleUnitSkill : MonoBehaviour
{
    public List<BattleTowerIcon> TowerIcons = new List<BattleTowerIcon>();
    public List<BattleDrag> SkillIcons = new List<BattleDrag>();
    public List<Toggle> UnitToggles = new List<Toggle>();

    BattleController battleController;
    Battle battle;

    public void Init(BattleController battleController, Battle battle)
    {
        this.battleController = battleController;
        this.battle = battle;
        ClearUnitToggle();
        // the bar's slots take the side's cards in order, the slots left over are hidden
        for (int i = 0; i < TowerIcons.Count; i++)
        {
            bool used = battle != null && i < battle.BattleInfo.towerList.Count;
            TowerIcons[i].gameObject.SetActive(used);
            if (used)
            {
                TowerIcons[i].TowerDefine = ResManager.Config.GetTowerByid(battle.BattleInfo.towerList[i].ID);
                TowerIcons[i].GetComponent<BattleDrag>().battle = battle;
            }
        }
        // the skill slots take the hero's skills in the same way
        List<ActiveSkill> skills = battle == null ? new List<ActiveSkill>() : battle.Hero.ActiveSkills.FindAll(s => !(s is NormalAttack));
        for (int i = 0; i < SkillIcons.Count; i++)
        {
            bool used = i < skills.Count;
            SkillIcons[i].gameObject.SetActive(used);
            if (used)
            {
                SkillIcons[i].activeSkill = skills[i];
                SkillIcons[i].battle = battle;
            }
        }
        if (battle != null)
        {
            OnGoldChanged(battle.Gold);
        }
    }

    // a tower the side cannot pay for shows its cost in red
    public void OnGoldChanged(Fix64 gold)
    {
        if (battle == null)
        {
            return;
        }
        foreach (BattleTowerIcon icon in TowerIcons)
        {
            if (icon == null || icon.TowerDefine == null)
            {
                continue;
            }
            Fix64 cost = battle.BattleProperty.GetBuildCost(icon.TowerDefine);
            icon.SetCost((long)cost, gold >= cost);
        }
    }

    public void ClearUnitToggle()
    {
        foreach (Toggle toggle in UnitToggles)
        {
            if (toggle != null)
            {
                toggle.isOn = false;
            }
        }
    }
}
