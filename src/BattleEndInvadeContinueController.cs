/*
 * Freezes an invade battle and offers a paid revive during a ten-second countdown. Open pauses the
 * Battle from the context, saves and zeroes timeScale, prices the revive and starts the countdown.
 * Either button or the countdown's end closes the panel. Close restores time and records Reborn or
 * Quit, depending on whether a revive was paid.
 */
using System.Collections;
using SprotoType;
using UnityEngine;
using UnityEngine.UI;

public class BattleEndInvadeContinueController : UIController
{
    public Text CountdownText;
    public Button RebornButton;
    public Button DieButton;

    public Text CostItemCount;
    public ItemIcon costItem;

    private int countdown = 10;
    /// <summary>
    /// Set by Close so the countdown does not close a panel that is already closed.
    /// </summary>
    private bool closed;
    /// <summary>
    /// Speed saved in Open; Close restores it, or uses 1 if the saved value was 0.
    /// </summary>
    private float timeScale;
    private Battle battle;
    private bool reborn;

    private ItemModel costItemModel;

    private void Awake()
    {
        RebornButton.onClick.AddListener(OnClickReborn);
        DieButton.onClick.AddListener(OnClickDie);
    }

    public override void Open()
    {
        base.Open();

        battle = Contexts[0] as Battle;
        battle.Pause = true;
        timeScale = Time.timeScale;
        Time.timeScale = 0;
        closed = false;
        countdown = 10;
        reborn = false;

        // The config cost pair is item id, then count.
        costItemModel = new ItemModel(ResManager.Config.GetCommon().InvadeRebornCost[0], ResManager.Config.GetCommon().InvadeRebornCost[1]);
        costItem.UpdateIcon(costItemModel);
        costItem.m_text_count.color = ItemSystem.Instance.EnoughItem(costItemModel) ? Color.white : Color.red;

        StartCoroutine(Countdown());
    }
    public override void Close()
    {
        base.Close();
        Time.timeScale = timeScale == 0 ? 1 : timeScale;
        battle.Pause = false;
        closed = true;

        if (reborn)
        {
            battle.BattleInfo.BattleRecord.Record(InputType.Reborn);
        }
        else
        {
            battle.BattleInfo.BattleRecord.Record(InputType.Quit);
        }
    }

    private IEnumerator Countdown()
    {
        while (countdown > 0)
        {
            CountdownText.text = countdown.ToString();
            // A realtime wait is required because timeScale is 0 while this panel is open, and a
            // scaled wait would never finish.
            yield return new WaitForSecondsRealtime(1f);
            countdown--;
        }
        CountdownText.text = countdown.ToString();
        if (!closed)
            UIManager.Close(this);
    }

    private void OnClickReborn()
    {
        // Without enough items a red tip shows and the panel still closes, so reborn stays false
        // and Close records a quit.
        if (!ItemSystem.Instance.EnoughItem(costItemModel))
        {
            UIManager.Instance.Tips.TipsRed(Zalsatra.UILocalize.Get("Common_Need_Crystal"));
        }
        else
        {
            ItemSystem.Instance.UseItem(costItemModel, false);
            reborn = true;
            NetManager.Instance.SendToServer(null, (int)SPName.CRebornCurrentWave);
        }
        UIManager.Close(this);
    }
    private void OnClickDie()
    {
        UIManager.Close(this);
    }
}
