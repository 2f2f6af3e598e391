/*
 * Pre-match ready screen. Open fills one icon for each player in the PvP battle field, sending
 * each uid to the self or opponent slot. It also hooks PvpSystem's ready notification, so later
 * ready messages mark the matching icon. Close unhooks the notification.
 */
using UnityEngine;
using UnityEngine.UI;

public class PvpPrepareController : UIController
{
    /// <summary>
    /// 自己
    /// </summary>
    public PvpPreparePlayerIcon m_icon_self;

    /// <summary>
    /// 对手
    /// </summary>
    public PvpPreparePlayerIcon m_icon_opponent;

    /// <summary>
    /// 准备按钮
    /// </summary>
    public Button m_button_ready;

    void Awake()
    {
        m_button_ready.onClick.AddListener(OnclickReady);
    }

    public override void Open()
    {
        base.Open();

        // Assigned rather than added, so it replaces any earlier handler; Close sets it back to
        // null.
        PvpSystem.Instance.on_ready_match = OnReadyMatch;
        foreach (var user_info in PvpSystem.Instance.m_battle_field.user_info.Values)
        {
            PvpPreparePlayerIcon icon = GetIcon(user_info.uid);
            icon.Init(user_info);
            if (user_info.ready != 0)
            {
                icon.SetReady();
            }
        }
        // Hidden when the self icon is already ready after the loop, so a player cannot send ready
        // a second time.
        m_button_ready.gameObject.SetActive(!m_icon_self.m_is_ready);
    }

    public override void Close()
    {
        base.Close();
        PvpSystem.Instance.on_ready_match = null;
    }

    private PvpPreparePlayerIcon GetIcon(long uid)
    {
        // Any uid other than the local player's goes to the opponent slot.
        return uid == PlayerSystem.Instance.m_player.m_player_id ? m_icon_self : m_icon_opponent;
    }

    private void OnclickReady()
    {
        m_button_ready.gameObject.SetActive(false); //只能准备一次
        PvpSystem.Instance.CSReadyForBattle();
    }

    private void OnReadyMatch(SprotoType.PvpReadyNotify.request notify)
    {
        GetIcon(notify.uid).SetReady();
    }
}
