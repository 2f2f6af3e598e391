/*
 * Shows the end screen for a pvp replay. Open takes the Battle from the first context, fills one
 * player panel with it and the other with its opponent battle, and shows the log id. Quit closes
 * this panel and exits through the battle panel. Share sends the log id with the pvp flag set.
 */
using UnityEngine;
using UnityEngine.UI;
using SprotoType;
using Zalsatra;
using table;

public class BattleEndPvpReplayController : UIController
{
    public Button ReportButton;
    public Button QuitButton;
    public Button m_button_share;
    public Text m_text_rid;

    public BattleEndPvpPlayer Player1;
    public BattleEndPvpPlayer Player2;

    Battle battle;
    Battle opponentBattle;

    public void Awake()
    {
        QuitButton.onClick.AddListener(OnClickQuit);
        m_button_share.onClick.AddListener(OnclickShare);
    }

    public override void Open()
    {
        base.Open();
        battle = Contexts[0] as Battle;
        opponentBattle = battle.BattleInfo.OpponentBattle;

        Player1.Init(battle);
        Player2.Init(opponentBattle);

        m_text_rid.text = battle.BattleInfo.LogID;
    }

    private void OnClickQuit()
    {
        UIManager.Close(this);
        UIManager.GetUI<BattleController>(UIPanel.Battle).Exit();
    }

    private void OnclickShare()
    {
        ShareManager.Ins.ShareRecord(battle.BattleInfo.LogID, true);
    }
}
