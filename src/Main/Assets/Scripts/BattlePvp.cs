using UnityEngine;
using UnityEngine.UI;

// The HUD of a PvP battle being played: both players, the skill bar and the props, waves (a live battle runs at one speed).
// BattleController.Open empties BattleCommonUI, then each mode's HUD shows itself when the battle is of its mode
// and hands its widgets to BattleCommonUI, which initialises and updates them.
public class BattlePvp : MonoBehaviour
{
    public BattleMapLimitNode BattleMapLimitNode;
    public BattleWavePlate BattleWavePlate;
    public BattleWaveInfo BattleWaveInfo;
    public Text GoldText;
    public Text MovePointText;
    public Text LifeText;
    public BattleUnitSkill BattleUnitSkill;
    public PropBattle PropBattle;
    public GameObject TipsNoMP;
    public BattlePvpPlayer BattlePvpPlayer;
    public BattlePvpPlayer OpponentBattlePvpPlayer;
    public Text OpponentGoldText;
    public Text OpponentMovePointText;
    public Text OpponentLifeText;

    BattleController battleController;

    public void Init(BattleController battleController)
    {
        this.battleController = battleController;
        Battle battle = battleController.battle;
        BattleInfo info = battle.BattleInfo;
        bool show = info.IsPvp && !info.IsReplay && battleController.opponentBattle != null;
        gameObject.SetActive(show);
        if (!show)
        {
            return;
        }
        BattleCommonUI ui = battleController.BattleCommonUI;
        ui.BattleMapLimitNode = BattleMapLimitNode;
        ui.BattleWavePlate = BattleWavePlate;
        ui.BattleWaveInfo = BattleWaveInfo;
        ui.GoldText = GoldText;
        ui.MovePointText = MovePointText;
        ui.LifeText = LifeText;
        ui.BattleUnitSkill = BattleUnitSkill;
        ui.PropBattle = PropBattle;
        ui.TipsNoMP = TipsNoMP;
        ui.BattlePvpPlayer = BattlePvpPlayer;
        ui.OpponentBattlePvpPlayer = OpponentBattlePvpPlayer;
        ui.OpponentGoldText = OpponentGoldText;
        ui.OpponentMovePointText = OpponentMovePointText;
        ui.OpponentLifeText = OpponentLifeText;
    }
}
