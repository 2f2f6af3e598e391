using UnityEngine;
using UnityEngine.UI;

// The HUD of a PvP replay: both players, waves and speed; nothing to build or cast.
// BattleController.Open empties BattleCommonUI, then each mode's HUD shows itself when the battle is of its mode
// and hands its widgets to BattleCommonUI, which initialises and updates them.
public class BattleReplayPvp : MonoBehaviour
{
    public BattleMapLimitNode BattleMapLimitNode;
    public BattleWavePlate BattleWavePlate;
    public BattlePauseSpeed BattlePauseSpeed;
    public BattleWaveInfo BattleWaveInfo;
    public Text GoldText;
    public Text MovePointText;
    public Text LifeText;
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
        bool show = info.IsPvp && info.IsReplay && battleController.opponentBattle != null;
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
        ui.BattlePvpPlayer = BattlePvpPlayer;
        ui.OpponentBattlePvpPlayer = OpponentBattlePvpPlayer;
        ui.OpponentGoldText = OpponentGoldText;
        ui.OpponentMovePointText = OpponentMovePointText;
        ui.OpponentLifeText = OpponentLifeText;
    }
}
