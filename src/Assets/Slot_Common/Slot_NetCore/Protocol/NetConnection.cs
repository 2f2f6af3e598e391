/*
 * Runs a framed message connection that the caller advances by calling Update once per frame. Each
 * Update first lets the socket update. It then handles reconnection, splits received bytes into
 * frames of a 2-byte length header plus body and hands at most one frame to ParseMessage. It sends
 * at most one queued message and finally runs the optional reply checking. Every successfully sent
 * byte is copied into a send cache so a subclass can resend bytes the server missed. Message
 * checking and reconnect statistics are static flags, so they switch all connections at once.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using Sproto;
using UnityEngine;

public class NetConnection : IDisposable
{
	private const int TIME_OUT = 60;
	/// <summary>
	/// Number of recorded attempts in mReconnectTimes at which ProcessImpl stops retrying, disposes
	/// the socket and reports failure through m_on_reconnected(false).
	/// </summary>
	private const int RECONNECT_COUNT = 15;
	/// <summary>
	/// Seconds an attempt is allowed to run before ProcessImpl may start another one.
	/// </summary>
	private const float RECONNECT_TIME = 3f;
	/// <summary>
	/// Seconds with no pending checked message before ProcessChecking sends a keep-alive ping.
	/// </summary>
	private const float IDLE_PING_TS = 300f; //5 mins

	/// <summary>
	/// Seconds the oldest checked message may wait before a ping is sent. SetNetCheckingTime
	/// replaces this per instance.
	/// </summary>
	private float PING_TS = 8f;
	/// <summary>
	/// Seconds, counted from the same start as PING_TS and not from the ping, before the connection
	/// is closed so it will reconnect.
	/// </summary>
	private float PING_TIMEOUT = 20f; 

	/// <summary>
	/// One record per message sent while checking is enabled. ParseMessage removes it once a reply
	/// with the same id arrives.
	/// </summary>
	public class CachedCheckingMessage
	{		
		public CachedCheckingMessage()
		{
			time = -1f;
		} 
		public int id;		
		public bool containResponse = true;
		public bool ping = false;
		public float time;

		/// <summary>
		/// Returns the seconds elapsed since the first call. The clock therefore starts when
		/// ProcessChecking first polls the record at the head of the queue, not when the message
		/// was sent.
		/// </summary>
		public float RemainTime()
		{
			if( time < 0f )	{time = Time.realtimeSinceStartup;}
			float tick = Time.realtimeSinceStartup - time;
			return tick;
		}
	}

	/** 重连计数统计*/
	protected static bool mStartSaveReconnectCount = false;

	/// <summary>
	/// Shared by all connections. It only grows in Reconnect while statistics are enabled.
	/// </summary>
	public static uint ReconnectTotal { get; private set; }
	protected int mReconnectCount = 0;

	/// <summary>
	/// mSendTotal sums bytes sent while connected. SConnection compares it with the byte count the
	/// server reports. mServerRecvTotal counts bytes already dropped from the front of mSendCache.
	/// </summary>
	protected long mSendTotal = 0;
	protected long mRecvTotal = 0;
	protected long mServerRecvTotal = 0;

	protected long mSendCount = 0;
	protected long mRecvCount = 0;

    protected NetSocket mSocket = null;
    protected readonly NetClientImpl mClient = null;
    /// <summary>
    /// A message leaves this queue only after the socket has accepted it, so a refused send is
    /// retried later.
    /// </summary>
    protected Queue<byte[]> mSendMessageQueue = new Queue<byte[]>();
    protected List<CachedCheckingMessage> mCachedCheckingQueue = new List<CachedCheckingMessage>();
    /// <summary>
    /// A value of -1 means the idle timer is not running.
    /// </summary>
    protected float mIdleTime = -1f;
    /// <summary>
    /// Grows with every byte sent. Bytes are only removed from the front in GetDataFromSendCache.
    /// </summary>
    protected List<byte> mSendCache = new List<byte>(); 

    protected bool mIsReconnecting = false;
    protected float mReconnectCountDown = RECONNECT_TIME;    
    /// <summary>
    /// Start times of recent reconnect attempts. It is cleared when the socket reports a successful
    /// reconnect, which resets the give-up count.
    /// </summary>
    private List<int> mReconnectTimes = new List<int>();
    protected static bool mStartMessageChecking = false;

    /// <summary>
    /// mRecvCache holds bytes not yet framed. mMessageDataLength is the body length of the frame at
    /// its head, or -1 until the header has been read.
    /// </summary>
    private List<byte> mRecvCache = new List<byte>();
    protected int mMessageDataLength = -1;
    public System.Action<int> m_on_reconnect = null;//reconnect at countDown t. who use this please care about GC...
    public System.Action<bool> m_on_reconnected = null;

    /// <summary>
    /// Every new connection turns reconnect statistics off and zeroes the shared ReconnectTotal.
    /// </summary>
    public NetConnection(NetClientImpl client)
    {
        EnableReconnectStatistics(false);
        ResetReconnectStatistics();
        mClient = client;
        mClient.AddStateMonitor(OnNetStateChanged);
    }

    //----------------------------------net operation-----------------------------------------//
    public ENetworkState GetState()
    {
        return null != mSocket ? mSocket.State : ENetworkState.UnInitial;
    }
    public SocketError GetError()
    {
        return null != mSocket ? mSocket.Error : SocketError.Success;
    }

    /// <summary>
    /// Must run before Connect. Until then mSocket is null and the other operations return defaults
    /// or do nothing.
    /// </summary>
    public void Initialize(string ip, int port, InternetProtocol internetProtocol)
    {
        mSocket = new NetSocket(ip, port, internetProtocol);        
        mSocket.SetSendTotalMonitor(OnSendTotalDataChanged);
        mSocket.SetRecvTotalMonitor(OnRecvTotalDataChanged);
        mSocket.SetRecvHandler(OnRecvData);
        mSocket.SetReconnectedCallBack(OnReconnectedCallBack);
    }

    public virtual bool IsConnected()
    {
        return null == mSocket ? false : mSocket.Connected;
    }

    public virtual bool IsConnecting()
    {
        return null == mSocket ? false : mSocket.State == ENetworkState.Connecting;
    }

	/// <summary>
	/// True only when no socket exists, for example after Close(false), a failed reconnect
	/// handshake or Dispose.
	/// </summary>
	public virtual bool IsNetError()
    {
        return null == mSocket;
    }

    public void Connect()
    {
        if (null != mSocket)
        {
            mSocket.Connect();
        }
    }

    /// <summary>
    /// With retryEnable the socket is only shut down and kept, so ProcessImpl sees it Closed and
    /// reconnects. Without it the socket is disposed and nulled, which stops reconnection.
    /// </summary>
    public void Close(bool retryEnable = true)
    {
        if (null == mSocket) { return; }

        mSocket.Shutdown();

        if (!retryEnable)
        {
            mSocket.Dispose();
            mSocket = null;
        }
    }

    /// <summary>
    /// An attempt starts only when none is running. Resetting the countdown makes ProcessImpl wait
    /// RECONNECT_TIME before allowing the next attempt.
    /// </summary>
    protected virtual void Reconnect()
    {
        if (null != mSocket && mSocket.Connected)
        {
            mSocket.Shutdown();
        }

        if(!mIsReconnecting)
        {
            if(mStartSaveReconnectCount)
            {
                ++ReconnectTotal;
            }

            mIsReconnecting = true;
            mReconnectCountDown = RECONNECT_TIME;
            Connect();
        }
       
    }

    public virtual void Send(SprotoTypeBase obj, int id)
    {
        bool containResponse = true;

        byte[] bytes = SprotoMessagePacker.GenSprotoMessageData(obj, id, out containResponse);

        if(mStartMessageChecking)
        {
            CachedCheckingMessage cache = new CachedCheckingMessage();
            cache.id = id;
            cache.containResponse = containResponse;
            mCachedCheckingQueue.Add(cache);
        }

        if (null == bytes ) { return; }

        mSendMessageQueue.Enqueue(bytes);
    }

    /// <summary>
    /// Sends queued messages until the queue is empty or the socket refuses one, unlike
    /// ProcessSend, which sends one per Update and requires IsConnected.
    /// </summary>
    public void SendFlush()
    {
        while(mSendMessageQueue.Count > 0)
        {
            byte[] data = mSendMessageQueue.Peek();
            if(null != data && SendRaw(data))
            {
                SetSendCache(data);
                mSendMessageQueue.Dequeue();
            }
            else
            {
                break;
            }
        }
    }

    protected bool SendRaw(byte[] buffer)
    {
        return null != mSocket && null != buffer ? mSocket.Send(buffer) : false;
    }

    /// <summary>
    /// Order matters: the socket updates first so that new state and bytes are seen this frame.
    /// Receiving runs before sending, and checking runs last.
    /// </summary>
    public void Update()
    {
        if (null != mSocket)
        {
            mSocket.Update();
        }

        ProcessImpl();
       
        ProcessRecv();
        ProcessSend();

        ProcessChecking();
    }

    /// <summary>
    /// Trace: the socket closes, so an attempt is recorded and Reconnect starts. After 3 s the flag
    /// clears, and if the socket is still Closed the next attempt follows. When the 15th timestamp
    /// is recorded without a successful reconnect callback in between, the connection gives up.
    /// </summary>
    protected virtual void ProcessImpl()
    {
        if (null == mSocket || !mClient.CanReconnect) { return; }

        if (mSocket.Connected) { return; }

        if (mIsReconnecting)
        {
            mReconnectCountDown -= Time.deltaTime;
            if (mReconnectCountDown <= 0)
            {
                mIsReconnecting = false;
            }
        }
        else if (ENetworkState.Closed == GetState())
        {
            if (mReconnectTimes.Count > RECONNECT_COUNT)
            {
                mReconnectTimes.RemoveAt(0);
            }
            mReconnectTimes.Add((int)Time.realtimeSinceStartup);
            Debug.Log("Reconnect" + mReconnectTimes.Count + "!!!!!!!!!!!");
            if (mReconnectTimes.Count >= RECONNECT_COUNT)
            {
                Debug.LogError("Net error");
                Close(false);
                if(m_on_reconnected != null)
                {
                    m_on_reconnected(false);
                }
                return;
            }
            //开始重连
			if(m_on_reconnect != null)
			{
                m_on_reconnect(mReconnectTimes.Count);
			}
            Reconnect();
        }
    }

    protected virtual void ProcessSend()
    {
        if (null == mSocket || !IsConnected()) { return; }
        if (mSendMessageQueue.Count > 0)
        {
            byte[] data = mSendMessageQueue.Peek();
            if(null != data && SendRaw(data))
            {
                SetSendCache(data);
                mSendMessageQueue.Dequeue();
            }
        }
    }

    /// <summary>
    /// Handles at most one frame per call. Example: a header giving 10 with 12 cached bytes copies
    /// bytes 2 to 11 as the body and removes all 12. With only 11 cached bytes, the length is kept
    /// and the frame waits for more data.
    /// </summary>
    protected virtual void ProcessRecv()
    {
        if(null == mSocket) { return; }
        if(mRecvCache.Count == 0) { return; }

        if(mMessageDataLength == -1)
        {
            if(mRecvCache.Count < 2) { return; }
            byte[] headerBytes = new byte[2];
            mRecvCache.CopyTo(0, headerBytes, 0, 2);
            SprotoMessageHeader header = new SprotoMessageHeader(headerBytes);
            mMessageDataLength = header.MessageLength;
        }

        if(mMessageDataLength != -1 && mMessageDataLength + 2 <= mRecvCache.Count)
        {
            byte[] messageData = new byte[mMessageDataLength];
            mRecvCache.CopyTo(2, messageData, 0, mMessageDataLength);
            mRecvCache.RemoveRange(0, mMessageDataLength+2);
            mRecvCache.TrimExcess();

            mMessageDataLength = -1;

            ParseMessage(messageData);
        }
    }

    /// <summary>
    /// Only the oldest record is watched. With the defaults of 8 and 20, a ping goes out after 8 s
    /// and Close(true) follows at 20 s. Resetting the record restarts its timing after the
    /// reconnect.
    /// </summary>
    protected virtual void ProcessChecking()
    {
        if (!IsConnected() || !mStartMessageChecking) { return; }

        if(mCachedCheckingQueue.Count > 0)
        {
            CachedCheckingMessage cur = mCachedCheckingQueue[0];
            if(!cur.ping)
            {
                if(cur.RemainTime() >= PING_TS)
                {
                    mClient.DispatchNetPing();//ping
                    cur.ping = true;
                }
            }
            else
            {
                if(cur.RemainTime() >= PING_TIMEOUT)
                {
                    Close();//retry
                    cur.time = -1f;
                    cur.ping = false;
                }
            }
            // Any pending record keeps the idle keep-alive timer stopped.
            mIdleTime = -1f;
        }
        else
        {
            if(mIdleTime < 0)
            {
                mIdleTime = Time.realtimeSinceStartup;
            }

            float tick = Time.realtimeSinceStartup - mIdleTime;
            if(tick >= IDLE_PING_TS)
            {
                mClient.DispatchNetPing();//keep alive ping
                mIdleTime = -1f;
            }
        }
    }
    
    protected virtual void OnRecvData(byte[] data)
    {
        if(null != data) { mRecvCache.AddRange(data); }
    }

    void OnNetStateChanged(ENetworkState prev, ENetworkState cur)
    {
    }
    
    protected virtual void SetSendCache(byte[] data)
    {
        if(null == data) { return; }
        mSendCache.AddRange(data);
    }

    /// <summary>
    /// index is an offset into the cache. The method returns count bytes starting at index, then
    /// drops the first index bytes. Example: 100 cached bytes, index 40, count 60 returns bytes 40
    /// to 99, keeps 60 bytes and adds 40 to mServerRecvTotal.
    /// </summary>
    protected virtual byte[] GetDataFromSendCache(int index, int count)
    {
        if (null == mSendCache || mSendCache.Count == 0) { return null; }
        if(mSendCache.Count < count || mSendCache.Count < (count + index))
        {
            Debug.LogError("Not enough patch data.");
            return null;
        }
        if(index < 0 || index > mSendCache.Count) { return null; }
        byte[] result = new byte[count];
        mSendCache.CopyTo(index, result, 0, count);
        mSendCache.RemoveRange(0, index);
        mSendCache.TrimExcess();
        mServerRecvTotal += index;
        return result;
    }

    /// <summary>
    /// After dispatching, every record up to and including the first one with the reply's id is
    /// removed, so earlier records count as answered. When no id matches, nothing is removed.
    /// </summary>
    protected virtual void ParseMessage(byte[] recv_data)
    {
        NetMessage message = SprotoMessagePacker.GenNetMessageWithoutHeader(recv_data);

        if( null != message)
        {
            mClient.DispatchMessage(message.id, message.data);			

            if( mCachedCheckingQueue.Count > 0)
            {
				if( !mStartMessageChecking )
				{
					mCachedCheckingQueue.Clear( );
				}
				else
				{
					int index = 0;
					for(int i=0; i< mCachedCheckingQueue.Count; ++i)
					{
						if( mCachedCheckingQueue[i].id == message.id )
						{
							index = i + 1;//include
							break;
						}
					}

					if(index >= 0 && index <= mCachedCheckingQueue.Count)
					{
						mCachedCheckingQueue.RemoveRange( 0, index );
						mCachedCheckingQueue.TrimExcess();
					}
				}
            }
        }

		if( mCachedCheckingQueue.Count > 0 && !mStartMessageChecking )
		{
			mCachedCheckingQueue.Clear( );
		}
    }

    /// <summary>
    /// Totals only accumulate while IsConnected is true, which in SConnection means after the
    /// handshake. mSendTotal adds the per-call amount.
    /// </summary>
    protected virtual void OnSendTotalDataChanged(long sendTotal, long sendCount)
    {
        if (IsConnected())
        {
            mSendCount = sendTotal;
            mSendTotal += sendCount;
        }
    }
    protected virtual void OnRecvTotalDataChanged(long recvTotal, long recvCount)
    {
        if (IsConnected())
        {
            mRecvCount = recvTotal;
            mRecvTotal += recvCount;
        }
    }
    //--------------------------------public interface---------------------------------//
    public virtual void Dispose( )
	{
        // The queue and caches become null here, so Send or SendFlush must not be called after
        // Dispose.
        if (null != mSocket)
        {
            mSocket.Dispose();
            mSocket = null;
        }

        if (null != mSendMessageQueue)
        {
            mSendMessageQueue.Clear();
            mSendMessageQueue = null;
        }

        if (null != mReconnectTimes)
        {
            mReconnectTimes.Clear();
            mReconnectTimes = null;
        }

        if (null != mSendCache)
        {
            mSendCache.Clear();
            mSendCache = null;
        }

        if (null != mRecvCache)
        {
            mRecvCache.Clear();
            mRecvCache = null;
        }
    }

    /// <summary>
    /// Affects only this instance, unlike the static checking flag.
    /// </summary>
    public void SetNetCheckingTime(float pingTime, float pingTimeout)
    {
        PING_TS = pingTime;
        PING_TIMEOUT = pingTimeout;
    }

    /// <summary>
    /// Also switches statistics off, so EnableReconnectStatistics must be called again afterwards.
    /// </summary>
    public static void ResetReconnectStatistics()
    {
        mStartSaveReconnectCount = false;
        ReconnectTotal = 0;
    }

    public static void EnableReconnectStatistics(bool enable)
    {
        mStartSaveReconnectCount = enable;
    }
	
	public static void EnableMessageChecking(bool enable)
	{
		mStartMessageChecking = enable;
	}

    public void Debug_Reconnect()
    {
        Reconnect();
    }

    /// <summary>
    /// Clearing the attempt history restarts the RECONNECT_COUNT limit after a successful
    /// reconnect.
    /// </summary>
    void OnReconnectedCallBack()
    {
        mReconnectTimes.Clear();
		Debug.Log("Clear OnReconnectedCallBack ");
        if (m_on_reconnected != null)
        {
            m_on_reconnected(true);
        }
    }
}
