using UnityEngine;
using UnityEngine.UI;

// The HUD of a PvE battle being played: waves, speed, gold, move points, life and the skill bar (PvP items are PvP's).
// BattleController.Open empties BattleCommonUI, then each mode's HUD shows itself when the battle is of its mode
// and hands its widgets to BattleCommonUI, which initialises and updates them.
public class BattlePve : MonoBehaviour
{
    public BattleMapLimitNode BattleMapLimitNode;
    public BattleWavePlate BattleWavePlate;
    public BattlePauseSpeed BattlePauseSpeed;
    public BattleWaveInfo BattleWaveInfo;
    public Text GoldText;
    public Text MovePointText;
    public Text LifeText;
    public BattleUnitSkill BattleUnitSkill;
    public GameObject TipsNoMP;

    BattleController battleController;

    public void Init(BattleController battleController)
    {
        this.battleController = battleController;
        Battle battle = battleController.battle;
        BattleInfo info = battle.BattleInfo;
        bool show = !info.IsPvp && !info.IsReplay && BattleSystem.Instance.m_battle_type != BattleType.Test;
        gameObject.SetActive(show);
        if (!show)
        {
            return;
        }
        BattleCommonUI ui = battleController.BattleCommonUI;
        ui.BattleMapLimitNode = BattleMapLimitNode;
        ui.BattleWavePlate = BattleWavePlate;
        ui.BattlePauseSpeed = BattlePauseSpeed;
        ui.BattleWaveInfo = BattleWaveInfo;
        ui.GoldText = GoldText;
        ui.MovePointText = MovePointText;
        ui.LifeText = LifeText;
        ui.BattleUnitSkill = BattleUnitSkill;
        ui.TipsNoMP = TipsNoMP;
    }
}
