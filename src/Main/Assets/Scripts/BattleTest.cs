using UnityEngine;
using UnityEngine.UI;

// The HUD of a GM test battle (BattleType.Test): the usual widgets, plus the monsters to drag onto the map
// (BattleTestMonsterIcon) and the unit picked on the map (SelectUnitState) with its id, for GM KillUnit/AddActiveSkill.
public class BattleTest : MonoBehaviour
{
    public BattleWavePlate BattleWavePlate;
    public BattlePauseSpeed BattlePauseSpeed;
    public BattleUnitSkill BattleUnitSkill;
    public Text GoldText;
    public Text MovePointText;
    public Text LifeText;
    public Text SelectUnitText;

    BattleController battleController;
    public Unit SelectedUnit;

    public void Init(BattleController battleController)
    {
        this.battleController = battleController;
        bool show = BattleSystem.Instance.m_battle_type == BattleType.Test;
        gameObject.SetActive(show);
        SelectUnit(null);
        if (!show)
        {
            return;
        }
        BattleCommonUI ui = battleController.BattleCommonUI;
        ui.BattleWavePlate = BattleWavePlate;
        ui.BattlePauseSpeed = BattlePauseSpeed;
        ui.BattleUnitSkill = BattleUnitSkill;
        ui.GoldText = GoldText;
        ui.MovePointText = MovePointText;
        ui.LifeText = LifeText;
    }

    public void SelectUnit(Unit unit)
    {
        SelectedUnit = unit;
        SelectUnitText.text = unit == null ? string.Empty : unit.GetType().Name + " " + unit.Prop.ID;
    }
}
