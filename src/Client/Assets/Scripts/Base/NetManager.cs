/*
 * Wraps one NetClientImpl connection. Awake creates it from Setting.ServerId and ServerPort,
 * registers the error, client-address and ping callbacks, and starts a coroutine that shows or
 * hides the bad-network panel every 3 seconds. Update pumps the client each frame. InitMsgHandler
 * binds server message ids to handlers on the game-system singletons and is called separately.
 * SendToServer logs outgoing Sproto messages and forwards them with their ids.
 */
using Zalsatra;
using UnityEngine;
using System.Collections;
using Sproto;

public class NetManager : MonoBehaviour
{
    /// <summary>
    /// Replaced by a new client on every InitNet call.
    /// </summary>
    public NetClientImpl mNetClient;

    /// <summary>
    /// Assigned after InitNet in Awake, so Instance is not yet this object while InitNet runs.
    /// </summary>
    public static NetManager Instance;

    public void Awake()
    {
        this.InitNet();
        NetManager.Instance = this;
    }

    /// <summary>
    /// Each server message id is mapped to one handler. Every system's Instance is read at call
    /// time, so all these singletons must already exist.
    /// </summary>
    public void InitMsgHandler()
    {
        mNetClient.AddMessageHandler((int)S2C.CreateAccount, AccountSystem.Instance.OnCreateAccount);
        mNetClient.AddMessageHandler((int)S2C.Login, AccountSystem.Instance.OnLogin);
        // The socket CheckVersion reply is routed to AccountSystem.
        mNetClient.AddMessageHandler((int)S2C.CheckVersion, AccountSystem.Instance.OnCheckVersion);
        mNetClient.AddMessageHandler((int)S2C.EndSession, AccountSystem.Instance.OnKicked);
        mNetClient.AddMessageHandler((int)S2C.SyncTime, AccountSystem.Instance.SCSyncTime);
        mNetClient.AddMessageHandler((int)S2C.BindAccount, AccountSystem.Instance.SCBind);

        mNetClient.AddMessageHandler((int)S2C.LoadPlayer, PlayerSystem.Instance.OnLoadPlayer);
        mNetClient.AddMessageHandler((int)S2C.ReName, PlayerSystem.Instance.OnUseItemReName);

        mNetClient.AddMessageHandler((int)S2C.UseItemChestRandom, ItemSystem.Instance.SCUseItemChestRandom);

        mNetClient.AddMessageHandler((int)S2C.BuyGoods, ItemSystem.Instance.OnBuyGoods);

        mNetClient.AddMessageHandler((int)S2C.LoadMail, MailSystem.Instance.SCLoadMail);
        mNetClient.AddMessageHandler((int)S2C.MailNotify, MailSystem.Instance.SCMailNotify);

        mNetClient.AddMessageHandler((int)S2C.GetPokedex, PlayerSystem.Instance.SCGetPokedex);

        mNetClient.AddMessageHandler((int)S2C.GetFriendsInfo, FriendSystem.Instance.SCGetFriendsInfo);
        mNetClient.AddMessageHandler((int)S2C.PlayerInfo, PlayerSystem.Instance.SCGetPlayerInfo);
        mNetClient.AddMessageHandler((int)S2C.BindFriendResult, PlayerSystem.Instance.SC_BindFriendResult);
        mNetClient.AddMessageHandler((int)S2C.BindRewardResult, PlayerSystem.Instance.SC_BindRewardResult);
        mNetClient.AddMessageHandler((int)S2C.FriendInfo, PlayerSystem.Instance.SC_FriendInfo);
        mNetClient.AddMessageHandler((int)S2C.ReceiveMonthlyCard, PlayerSystem.Instance.SC_ReceiveMonthlyCard);
        mNetClient.AddMessageHandler((int)S2C.SC_IntroduceGiftNotify, PlayerSystem.Instance.SC_IntroduceGiftNotify);

        mNetClient.AddMessageHandler((int)S2C.PveRank, PveSystem.Instance.SCGetPveRank);
        mNetClient.AddMessageHandler((int)S2C.PveBranchRank, PveSystem.Instance.SCGetPveBranchRank);
        mNetClient.AddMessageHandler((int)S2C.PveBranchRankFriend, PveSystem.Instance.SCGetPveBranchFriendRank);
        mNetClient.AddMessageHandler((int)S2C.PveBattleStart, PveSystem.Instance.SCPveBattleStart);
        mNetClient.AddMessageHandler((int)S2C.InvadeBattleStart, PveSystem.Instance.SCInvadeBattleStart);
        mNetClient.AddMessageHandler((int)S2C.InvadeBattleNotify, PveSystem.Instance.SCInvadeBattleNotify);
        mNetClient.AddMessageHandler((int)S2C.InvadeBattleEnd, PveSystem.Instance.SCInvadeBattleEnd);

        mNetClient.AddMessageHandler((int)S2C.PvpMatch, PvpSystem.Instance.SCPvpMatch);
        mNetClient.AddMessageHandler((int)S2C.PvpMatchNotify, PvpSystem.Instance.SCPvpMatchNotify);
        mNetClient.AddMessageHandler((int)S2C.CancelPvpMatch, PvpSystem.Instance.SCCancelPvpMatch);
        mNetClient.AddMessageHandler((int)S2C.PvpReadyNotify, PvpSystem.Instance.SCPvpReadyNotify);
        mNetClient.AddMessageHandler((int)S2C.PvpBattleFieldNotify, PvpSystem.Instance.SCPvpBattleFieldNotify);
        mNetClient.AddMessageHandler((int)S2C.PvpBattleUpdateNotify, PvpSystem.Instance.SCPvpBattleUpdateNotify);
        mNetClient.AddMessageHandler((int)S2C.BattleLog, PvpSystem.Instance.SCGetBattleLog);
        mNetClient.AddMessageHandler((int)S2C.PvpBattleStartNotify, PvpSystem.Instance.SCPvpBattleStartNotify);
        mNetClient.AddMessageHandler((int)S2C.PvpBattleLog, PvpSystem.Instance.SCGetPvpBattleLog);
        mNetClient.AddMessageHandler((int)S2C.EmojiNotify, PvpSystem.Instance.SCEmojiNotify);
        mNetClient.AddMessageHandler((int)S2C.PvpRank, PvpSystem.Instance.SCPvpRank);
        mNetClient.AddMessageHandler((int)S2C.PvpRankFriend, PvpSystem.Instance.SCPvpRankFriend);
        mNetClient.AddMessageHandler((int)S2C.PvpResetTreasurebox, PvpSystem.Instance.SCPvpResetTreasurebox);
        mNetClient.AddMessageHandler((int)S2C.PvpReplay, PvpSystem.Instance.SCPvpReplay);
        mNetClient.AddMessageHandler((int)S2C.TreasureboxCdTime, PvpSystem.Instance.SCTreasureboxCdTime);
        mNetClient.AddMessageHandler((int)S2C.PvpBattleResult, PvpSystem.Instance.SCGetPvpBattleResult);
        mNetClient.AddMessageHandler((int)S2C.PvpBuySlot, PvpSystem.Instance.SCGetPvpBuySlot);

        mNetClient.AddMessageHandler((int)S2C.PvpPropUpgrade, PropSystem.Instance.SCPvpPropUpgrade);
        mNetClient.AddMessageHandler((int)S2C.PvpPropFinishNow, PropSystem.Instance.SCPvpPropFinishNow);

        mNetClient.AddMessageHandler((int)S2C.PayProduct, PaymentSystem.Instance.SCPayProduct);
        mNetClient.AddMessageHandler((int)S2C.CreatePayOrder, PaymentSystem.Instance.SCCreatePayOrder);

        mNetClient.AddMessageHandler((int)S2C.OOPSNotify, PlayerSystem.Instance.OnOopsNotify);

        mNetClient.AddMessageHandler((int)S2C.CheckBattleLogNotify, BattleSystem.Instance.CheckBattleLogNotify);

        mNetClient.AddMessageHandler((int)S2C.GetReward, SignSystem.Instance.SC_GetReward);
        mNetClient.AddMessageHandler((int)S2C.NextSignTime, SignSystem.Instance.SC_NextSignTime);
    }

    public void InitNet()
    {
        if (mNetClient != null)
        {
            // A previous client is closed without retry before it is replaced.
            mNetClient.CloseConnectionWithoutRetry();
        }
        
        mNetClient = new NetClientImpl();
        mNetClient.Initialize(Setting.ServerId, Setting.ServerPort);
        mNetClient.AddNetErrorEventHandler(this.OnNetError);
        mNetClient.AddClientAddressHandler(OnGetClientAddress);
        mNetClient.AddNetPingHandler(this.OnNetPing);

        // Each InitNet call starts its own polling coroutine, alongside any that were started
        // earlier.
        StartCoroutine(CheckBatNet());
    }

    public void Connect()
    {
        mNetClient.Connect();
    }

    public void DisConnect()
    {
        // The error handler is removed before closing, so this deliberate close does not reach
        // OnNetError.
        mNetClient.DelNetErrorEventHandler(this.OnNetError);
        mNetClient.CloseConnectionWithoutRetry();
        mNetClient.Finalize();
    }

    public void Update()
    {
        if (this.mNetClient == null)
        {
            return;
        }
        mNetClient.Update();
    }

    IEnumerator CheckBatNet()
    {
        while (true)
        {
            // In offline mode the panel is never opened. When connected, it is closed only if it
            // is currently open.
            if (!Setting.OffLine && !mNetClient.IsConnected())
            {
                UIManager.Open(UIPanel.BadNet);
            }
            else
            {
                if (UIManager.Instance.IsOpened(UIPanel.BadNet))
                {
                    UIManager.Close(UIPanel.BadNet);
                }
            }
            // WaitForSeconds uses scaled time, so the polling pauses while Time.timeScale is 0.
            yield return new WaitForSeconds(3);
        }
    }

    public void OnApplicationQuit()
    {
        mNetClient.Finalize();
    }

	/// <summary>
	/// Messages are dropped with no client. A null message is still sent, carrying only its id.
	/// Logging is skipped for types that NetLog blocks.
	/// </summary>
	public void SendToServer(Sproto.SprotoTypeBase obj, int id)
    {
        if(mNetClient != null)
        {
            if (obj != null)
            {
                // 不过滤的case
                if (!NetLog.IsBlocking(obj.GetType()))
                {
                    // The log line carries the message id and the real time since startup, which
                    // lets sends be matched with replies.
                    Debuger.Log(string.Format("<color=green>Send : {0}</color> {1}", obj.GetType(), "(" + id + "," + Time.realtimeSinceStartup + "):" + obj.ToString()));
                }
            }
            else
            {
                Debug.Log(string.Format("<color=green>Send : </color> {0}", string.Format("({0}, {1}) without request data.", id, Time.realtimeSinceStartup)));
            }

            mNetClient.Send(obj, id);
        }
    }

    private void OnNetError()
    {
        // The reload dialog appears only when the client reports an error and also allows
        // reconnecting.
        if (mNetClient.IsNetError() && mNetClient.CanReconnect)
        {
            UIManager.Open(UIPanel.WinOneButton, Zalsatra.UILocalize.Get("Player_Network_Error"), (System.Action)delegate
            {
                //弹提示框 刷新界面 等待网络在连接
                GameApp.ReloadLevel();
            });
        }
    }

    private void OnGetClientAddress(string address)
    {
        // Stores the address the client reports in Setting.ClientAddress.
        Setting.ClientAddress = address;
    }

    private void OnNetPing()
    {
        Debug.Log(string.Format("<color=green>Ping</color>"));

        // Answers the ping with the current game time, sent straight through the client and so
        // without SendToServer's logging.
        var ping = new SprotoType.Ping.request();
        ping.timestamp = GameTime.GameSystemTime;
        this.mNetClient.Send(ping, (int)C2S.Ping);
    }
}
