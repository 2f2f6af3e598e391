/*
 * Wraps one NetConnection and exposes connect, send and state queries, plus registries of
 * callbacks for messages, errors, connect results, client address and ping. Initialize creates the
 * connection, reusing any existing one, with the address family chosen by the last
 * GetIPAddressFromUrl call, which is static shared state. So the order is: resolve, then
 * Initialize, then Connect. Update must be called repeatedly: it pumps the connection, fires the
 * net-error handlers once, and compares the connection's state with a cached copy to notify state
 * monitors of each change. The public Dispatch methods invoke whichever handlers are registered at
 * that moment.
 */
using System;
using System.Net;
using UnityEngine;
using System.Collections.Generic;
using Sproto;

public class NetClientImpl
{
    private NetConnection mConnection;
	/// <summary>
	/// Static, so the family picked by GetIPAddressFromUrl applies to the next Initialize of every
	/// instance. It stays IPV4 until a lookup finds an IPv6 address.
	/// </summary>
	static InternetProtocol m_internetProtocol = InternetProtocol.IPV4; 
    /// <summary>
    /// Last connection state seen by Update; any difference from the connection's GetState() is
    /// reported to the monitors as a change.
    /// </summary>
    private ENetworkState mNetState;
    /// <summary>
    /// Maps a message id to a combined (multicast) handler. Finalize sets it to null, so after
    /// that, handlers can no longer be registered or dispatched on this instance.
    /// </summary>
    private Dictionary<int, Action<SprotoTypeBase>> mMsgHandlers = new Dictionary<int, Action<SprotoTypeBase>>();
    /// <summary>
    /// ProcessImpl clears this after invoking it once, so handlers must be added again to hear
    /// about a later error.
    /// </summary>
    private Action mNetErrorHandler;
    private Action<int> mNetConnectResultHandler;
    private Action<string> mClientAddressHandler;
    private Action mNetPingHandler;
    private List<Action<ENetworkState, ENetworkState>> mStateMonitor = new List<Action<ENetworkState, ENetworkState>>();
	private bool mIsCanReconnect = true;

    public NetClientImpl()
    {
       
    }

	public bool CanReconnect
	{
		get { return mIsCanReconnect; }
		set { mIsCanReconnect = value; }
	}

    /// <summary>
    /// Setting the cached state to UnInitial makes the next Update report the connection's real
    /// state as a change. The static protocol is read at this point, so a host name must be
    /// resolved before this call.
    /// </summary>
    public void Initialize(string ip, int port)
    {
        UnityEngine.Debug.Log("Connecting---" + ip + ":" + port);
        mNetState = ENetworkState.UnInitial;
        mConnection = GetConnection();
		mConnection.Initialize(ip, port, m_internetProtocol);
    }

    /// <summary>
    /// Resolves a host through DNS and returns the first IPv6 address if there is one, otherwise
    /// the first IPv4 address, and stores the matching family in the static field as a side effect.
    /// Returns false with an empty address on empty input, an unreachable network, no usable
    /// address or a SocketException. Other exception types propagate. Example: a host with both A
    /// and AAAA records yields the AAAA address and IPV6.
    /// </summary>
    public static bool GetIPAddressFromUrl(string url, out string address)
    {
		address = string.Empty;
        if (string.IsNullOrEmpty(url))
			return false;
		
		bool result = false;
		try
		{
			// Checked before the lookup so an offline device fails without waiting on DNS.
			if(Application.internetReachability == NetworkReachability.NotReachable)
			{
				UnityEngine.Debug.LogError("Network NotReachable.");
				return false;
			}

			// 获取Host的所有IP地址
			IPAddress[] addresses = Dns.GetHostAddresses(url);
            if (addresses != null)
			{
				List<string> ipv4 = new List<string>();
				List<string> ipv6 = new List<string>();
				for(int i = 0; i < addresses.Length; ++i)
				{
                    // Addresses of any other family are ignored.
                    if(addresses[i].AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
					{
						Debug.Log("ipv4["+i+"] " + addresses[i].ToString());
						ipv4.Add(addresses[i].ToString());
					}
					else if(addresses[i].AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6)
					{
						Debug.Log("ipv6["+i+"] " + addresses[i].ToString());
						ipv6.Add(addresses[i].ToString());
					}
				}

				// 优先使用ipv6， 其他情况只能使用 ipv4
				if(ipv6.Count > 0)
				{
					address = ipv6[0];
					m_internetProtocol = InternetProtocol.IPV6;
					Debug.Log("ipv6");
				}
				else if(ipv4.Count > 0)
				{
					address = ipv4[0];
					m_internetProtocol = InternetProtocol.IPV4;
					Debug.Log("ipv4");
				}
				// When both lists are empty the address stays empty, the result is false, and the
				// static protocol keeps its previous value.
				result = !String.IsNullOrEmpty(address);
				if(!result)
					UnityEngine.Debug.Log("Invalid ipv6 address.");
			}
			else 
				UnityEngine.Debug.Log("Can NOT get host address: " + url);
		}
        catch (System.Net.Sockets.SocketException e)
		{
            UnityEngine.Debug.LogError(e.Message);
			result = false;
		}

		return result;
    }


    /// <summary>
    /// Creates the SConnection lazily, bound to this client; later calls return the same instance
    /// until Finalize sets it to null.
    /// </summary>
    private NetConnection GetConnection()
    {
        if (mConnection != null)
            return mConnection;
        return mConnection = new SConnection(this);
    }

    /// <summary>
    /// Disposes the connection and drops all message handlers. The other handler fields and the
    /// state monitors are kept.
    /// </summary>
    public void Finalize()
    {
        if (mConnection != null)
        {
            mConnection.Dispose();
            mConnection = null;
        }

        if (mMsgHandlers != null)
        {
            mMsgHandlers.Clear();
            mMsgHandlers = null;
        }

        mNetState = ENetworkState.UnInitial;
    }

    /// <summary>
    /// ProcessImpl runs first so the connection's own Update has advanced before its state is
    /// compared. Only one comparison happens per call, so several transitions between two calls are
    /// reported as a single change.
    /// </summary>
    public void Update()
    {
        ProcessImpl();

        if (mConnection == null)
            return;

        if (mConnection.GetState() != mNetState)
        {
            DispatchStateChanged(mNetState, mConnection.GetState());
            mNetState = mConnection.GetState();
        }

    }

    /// <summary>
    /// With no connection, the message is dropped without notice.
    /// </summary>
    public void Send(SprotoTypeBase msg, int id)
    {
        if (mConnection != null)
        {
            mConnection.Send(msg, id);
        }
    }

    public void SendFlush()
    {

        if (mConnection != null)
        {
            mConnection.SendFlush();
        }
    }

    public void Connect()
    {
        if (mConnection != null)
        {
            mConnection.Connect();
        }
    }

    public bool IsConnected()
    {
        return mConnection != null ? mConnection.IsConnected() : false;
    }

    public bool IsConnecting()
    {
        return mConnection != null ? mConnection.IsConnecting() : false;
    }

    /// <summary>
    /// With no connection this reports an error, whereas IsConnected and IsConnecting report false.
    /// ProcessImpl therefore treats a client that is not yet initialised, or already finalized, as
    /// errored.
    /// </summary>
    public bool IsNetError()
    {
        return mConnection != null ? mConnection.IsNetError() : true;
    }

    /// <summary>
    /// 手动关闭不会重连
    /// </summary>
    public void CloseConnectionWithoutRetry()
    {
        if (mConnection == null)
        {
            return;
        }
        // Passes false; Debug_Disconnect passes true to the same call.
        mConnection.Close(false);
    }

    public void SetNetCheckingTime(float pingTime, float pingTimeout)
    {
        if (mConnection != null)
        {
            mConnection.SetNetCheckingTime(pingTime, pingTimeout);
        }
    }

    private void ProcessImpl()
    {
        if (mConnection != null)
        {
            mConnection.Update();
        }

        // Because IsNetError is true when there is no connection, registered error handlers also
        // fire on the first Update before Initialize or after Finalize. The whole chain is invoked
        // once and then cleared, so a lasting error does not call it on every frame.
        if (IsNetError() && mNetErrorHandler != null)
        {
            mNetErrorHandler();
            mNetErrorHandler = null;
        }
    }

    private void DispatchStateChanged(ENetworkState prevState, ENetworkState curState)
    {
        // The list is indexed live and null entries are skipped; monitors receive (previous,
        // current).
        for (int i = 0; i < mStateMonitor.Count; i++)
        {
            if (mStateMonitor[i] != null)
            {
                mStateMonitor[i](prevState, curState);
            }
        }
    }

    public void AddStateMonitor(Action<ENetworkState, ENetworkState> handler)
    {
        // Adding the same delegate again is ignored, so each monitor runs at most once per change.
        if (!mStateMonitor.Contains(handler))
            mStateMonitor.Add(handler);
    }

    public void RemoveStateMonitor(Action<ENetworkState, ENetworkState> handler)
    {
        if (mStateMonitor.Contains(handler))
            mStateMonitor.Remove(handler);
    }

    public void DispatchMessage(int id, SprotoTypeBase data)
    {
        Action<SprotoTypeBase> handler = null;
        // Ids with no registered handler are dropped without notice.
        if (mMsgHandlers.TryGetValue(id, out handler))
        {
            handler(data);
        }
    }

    public void DispatchClientAddress(string address, bool once = false)
    {
        if (mClientAddressHandler != null)
        {
            mClientAddressHandler(address);
            // With once set, the whole handler chain is cleared after one call, not just one
            // subscriber.
            if (once)
                mClientAddressHandler = null;
        }
    }

    /// <summary>
    /// 连接请求后的连接结果，用于判断是否超时
    /// </summary>
    /// <param name="state"></param>
    /// <param name="once"></param>
    public void DispatchNetConnectDone(int state, bool once = false)
    {
        // Uses the same once rule as DispatchClientAddress: true clears every subscriber after
        // this call.
        if (mNetConnectResultHandler != null)
        {
            mNetConnectResultHandler(state);
            if (once)
                mNetConnectResultHandler = null;
        }
    }

    public void DispatchNetPing()
    {
        if (mNetPingHandler != null)
        {
            mNetPingHandler();
        }
    }

    public void AddNetErrorEventHandler(Action handler)
    {
        // Handlers combine into a multicast delegate: adding the same one twice makes it run
        // twice, and DelNetErrorEventHandler removes one occurrence.
        mNetErrorHandler += handler;
    }

    public void DelNetErrorEventHandler(Action handler)
    {
        mNetErrorHandler -= handler;
    }

    public void AddNetConnectResultHandler(Action<int> handler)
    {
        mNetConnectResultHandler += handler;
    }

    public void AddClientAddressHandler(Action<string> handler)
    {
        mClientAddressHandler += handler;
    }

    public void AddNetPingHandler(Action handler)
    {
        mNetPingHandler += handler;
    }

    public void AddMessageHandler(int id, Action<SprotoTypeBase> handler)
    {
        // Handlers for the same id are chained and all run, in the order they were added.
        if (mMsgHandlers.ContainsKey(id))
            mMsgHandlers[id] += handler;
        else
            mMsgHandlers.Add(id, handler);
    }

    public void RemoveMessageHandler(int id, Action<SprotoTypeBase> handler = null)
    {
        if (mMsgHandlers.ContainsKey(id))
        {
            // With no handler given, every handler for the id is removed at once.
            if (handler == null)
                mMsgHandlers.Remove(id);
            else
                mMsgHandlers[id] -= handler;
        }
    }
		
	public void SetActionReconnect(Action<int> action)
	{
		// Writes straight into the connection, so Initialize must have run first.
		mConnection.m_on_reconnect = action;
	}

	public void SetActionReconnected( Action<bool> action)
	{
		mConnection.m_on_reconnected = action;
	}

	public void Debug_Disconnect()
	{
		if(mConnection!=null)
		{
			// Closes with true, the opposite flag to the one CloseConnectionWithoutRetry uses.
			mConnection.Close(true);
		}
	}

	public void Debug_Reconnect()
	{
		if(mConnection!=null)
		{
			mConnection.Debug_Reconnect();
		}
	}
}
