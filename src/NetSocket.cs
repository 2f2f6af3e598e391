/*
 * Wraps a TCP socket driven by SocketAsyncEventArgs. Connect starts an asynchronous connect
 * guarded by a one-shot timer. On success, OnConnected creates the send and receive args and
 * starts a receive loop that passes each chunk to the receive handler as a new array. Send queues
 * whole byte arrays, and Update writes them one at a time; OnSendCompleted resends any partial
 * remainder before freeing the slot for the next packet. A failed send or receive, a zero-byte
 * read or a timeout all go through ReleaseSocket, which resets buffers and queue, closes the
 * socket and leaves the state Closed. Completion and timer callbacks may run on other threads, so
 * the static lock guards the queue and the socket swap.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using System.Net.Sockets;
using System.Net;

/// <summary>
/// 网络层
/// </summary>
public class NetSocket : IDisposable
{
    /// <summary>
    /// Every read gets a fresh buffer of this size, 10240 bytes, so one chunk passed to the receive
    /// handler is at most 10240 bytes.
    /// </summary>
    private const int RECV_BUFFER_SIZE = 1024 * 10;
    /// <summary>
    /// Milliseconds before ConnectTimeout runs; the timer period is 0, so it fires once.
    /// </summary>
    private const int CONNECT_DUE_TIME = 10000;

    public bool Connected { get { return mSocket != null && mSocket.Connected; } }

    public ENetworkState State { get { return mState; } }
    public SocketError Error { get { return mError; } }
    public bool IsSending { get { return mIsSending; } }
    public bool IsRecving { get { return mIsRecving; } }

    /// <summary>
    /// Static, so every NetSocket instance shares this one lock.
    /// </summary>
    private static readonly object LOCK_OBJECT = new object();
    private SocketAsyncEventArgs mConnectSAEA;
    private SocketAsyncEventArgs mSendSAEA;
    private SocketAsyncEventArgs mReceiveSAEA;
    private EndPoint mEndPoint;
    private Socket mSocket;
    /// <summary>
    /// Whole packets waiting to be written; only one is in flight at a time, tracked by mSendPack.
    /// </summary>
    protected Queue<byte[]> mSendQueue = new Queue<byte[]>();
    private bool mIsSending;
    /// <summary>
    /// Packet currently being written; while it is non-null, no other packet is started.
    /// </summary>
    private byte[] mSendPack;
    private long mSendCount;
    private bool mIsRecving;
    private long mRecvCount;
    private ENetworkState mState;
    private SocketError mError;
    /// <summary>
    /// Byte counting starts only after StartBytesCounting, and Reset turns it off again.
    /// </summary>
    private bool mBytesCounting;
    private Timer mConnectTimeoutTimer;
    private Action<long, long> mSendMonitor;
    private Action<long, long> mRecvMonitor;
    private Action mSendHandler;
    private Action<byte[]> mRecvHandler;

	private Action mReconnectedCallBack;
	InternetProtocol m_internetProtocol;

    public NetSocket(string ip, int port, InternetProtocol internetProtocol)
    {
        // IPAddress.Parse accepts only a numeric address. The address family must match
        // internetProtocol, because Connect creates the socket from the protocol, not from the
        // address.
        mEndPoint = new IPEndPoint(IPAddress.Parse(ip), port);
		m_internetProtocol = internetProtocol;
        Reset();
    }

    public void SetSendTotalMonitor(Action<long, long> handler)
    {
        mSendMonitor = handler;
    }

    public void SetRecvTotalMonitor(Action<long, long> handler)
    {
        mRecvMonitor = handler;
    }

    public void SetSendHandler(Action handler)
    {
        mSendHandler = handler;
    }

    public void SetRecvHandler(Action<byte[]> handler)
    {
        mRecvHandler = handler;
    }

	public void SetReconnectedCallBack(Action handler)
	{
		mReconnectedCallBack = handler;
	}

    /// <summary>
    /// Returns the object to its pre-connect condition: clears the queue, counters and error, and
    /// disposes all three SocketAsyncEventArgs. Handlers and the socket are left alone.
    /// ReleaseSocket also runs this on every close.
    /// </summary>
    public void Reset()
    {
        mConnectTimeoutTimer = null;
        mBytesCounting = false;
        if (mSendQueue != null)
        {
            mSendQueue.Clear();
        }
        mIsSending = false;
        mSendPack = null;
        mSendCount = 0;
        mIsRecving = false;
        mRecvCount = 0;
        ResetError();
        if (mSendSAEA != null)
        {
            mSendSAEA.Dispose();
            mSendSAEA = null;
        }
        if (mConnectSAEA != null)
        {
            mConnectSAEA.Dispose();
            mConnectSAEA = null;
        }
        if (mReceiveSAEA != null)
        {
            mReceiveSAEA.Dispose();
            mReceiveSAEA = null;
        }
    }

    private void ResetError()
    {
        mError = SocketError.Success;
    }

    public void StartBytesCounting()
    {
        mBytesCounting = true;
    }

    /// <summary>
    /// Returns true only if the socket was already connected or the connect completed synchronously
    /// and succeeded. Otherwise the outcome arrives later in OnConnected, and callers must poll
    /// State or Connected, which stays Connecting until then.
    /// </summary>
    public bool Connect()
    {
        if (Connected)
            return true;

        try
        {
            Debug.Log("<color=cyan>Connecting...</color>");
            mConnectSAEA = new SocketAsyncEventArgs();
            mConnectSAEA.RemoteEndPoint = mEndPoint;
            mConnectSAEA.Completed += OnConnected;
            mState = ENetworkState.Connecting;
			AddressFamily addressFamily = (m_internetProtocol == InternetProtocol.IPV4) ? AddressFamily.InterNetwork : AddressFamily.InterNetworkV6;
			mSocket = new Socket(addressFamily, SocketType.Stream, ProtocolType.Tcp);
            // ConnectAsync returns false when it finished synchronously, and Completed is then not
            // raised, so the handler is called directly. Send and receive follow the same pattern.
            if (!mSocket.ConnectAsync(mConnectSAEA))
                OnConnected(this, mConnectSAEA);
            // ConnectTimeout closes the socket if it is still not connected after 10 seconds;
            // OnConnected disposes this timer when the outcome arrives first.
            mConnectTimeoutTimer = new Timer(ConnectTimeout, null, CONNECT_DUE_TIME, 0);
            return Connected;
        }
        catch (Exception e)
        {
            OnError(e);
        }
        return false;
    }

    /// <summary>
    /// 关闭连接
    /// </summary>
    public void Shutdown()
    {
        try
        {
            ReleaseSocket();
        }
        catch (SocketException e)
        {
            mError = e.SocketErrorCode;
            OnError(e);
        }
    }

    /// <summary>
    /// on update.
    /// </summary>
    public void Update()
    {
        // Only sending is driven from here; receiving re-arms itself from its completion callback.
        if (mSocket != null && Connected)
        {
            ProcessSend(); 
        }
    }

    private void ProcessSend()
    {
        try
        {
            lock (LOCK_OBJECT)
            {
                // Requiring mSendPack to be null keeps a single SendAsync in flight, so bytes from
                // different packets never interleave.
                if (mSocket != null && Connected && mSendPack == null && mSendQueue.Count > 0)
                {
                    mIsSending = true;
                    mSendPack = mSendQueue.Dequeue();
                    mSendSAEA.SetBuffer(mSendPack, 0, mSendPack.Length);
                    if (!mSocket.SendAsync(mSendSAEA))
                        OnSendCompleted(this, mSendSAEA);
                }
            }
        }
        catch (SocketException e)
        {
            // A SocketException here only records its code; the state is not changed.
            mError = e.SocketErrorCode;
        }
        catch (Exception e)
        {
            OnError(e);
        }
    }

    /// <summary>
    /// 发送数据.
    /// </summary>
    /// <param name="data"></param>
    public bool Send(byte[] data)
    {
        lock (LOCK_OBJECT)
        {
            // Data is refused while not connected. True means the data was queued, not that it was
            // sent.
            if (mSocket == null || !Connected)
            {
                return false;
            }
            if (data == null)
            {
                return false;
            }
            mSendQueue.Enqueue(data);
            return true;
        }
    }

    public void SendFlush()
    {
        // Loops, starting the next packet whenever the previous one has completed, so the caller
        // is held until the last packet has been handed to SendAsync; that packet may still be in
        // flight on return.
        while (mSendQueue.Count > 0)
        {
            if (mSendPack == null)
            {
                mIsSending = true;
                mSendPack = mSendQueue.Dequeue();
                mSendSAEA.SetBuffer(mSendPack, 0, mSendPack.Length);
                if (!mSocket.SendAsync(mSendSAEA))
                    OnSendCompleted(this, mSendSAEA);
            }
        }
    }


    /// <summary>
    /// Drops all handlers, releases the socket and sets the queue to null. Send and ProcessSend
    /// dereference the queue, so the instance cannot be used again.
    /// </summary>
    public void Dispose()
    {
        mSendMonitor = null;
        mRecvMonitor = null;
        mSendHandler = null;
        mRecvHandler = null;
        ReleaseSocket();
        if (mSendQueue != null)
        {
            mSendQueue.Clear();
            mSendQueue = null;
        }
    }

    private void ConnectTimeout(object state)
    {
        // Runs on a timer thread and does nothing if the connect has already succeeded.
        if (!Connected)
        {
            Debug.Log("<color=cyan>ConnectTimeout</color>");
            ReleaseSocket();
            if (mConnectTimeoutTimer != null)
            {
                mConnectTimeoutTimer.Dispose();
                mConnectTimeoutTimer = null;
            }
        }
    }

    private void OnConnected(object sender, SocketAsyncEventArgs e)
    {
        // The timeout is disposed first so it cannot close the socket once the outcome is known.
        if (mConnectTimeoutTimer != null)
        {
            mConnectTimeoutTimer.Dispose();
            mConnectTimeoutTimer = null;
        }
        mError = e.SocketError;
        if (mError == SocketError.Success)
        {
            // Receive and send args are created only on success, so ProcessSend and SendFlush
            // depend on a completed connect.
            mReceiveSAEA = new SocketAsyncEventArgs();
            mReceiveSAEA.Completed += OnReceiveCompleted;
            mReceiveSAEA.SetBuffer(new byte[RECV_BUFFER_SIZE], 0, RECV_BUFFER_SIZE);

            mSendSAEA = new SocketAsyncEventArgs();
            mSendSAEA.Completed += OnSendCompleted;

            // Receiving starts before the state becomes Connected and before the reconnected
            // callback runs.
            BeginReceive();
            mState = ENetworkState.Connected;
			if(mReconnectedCallBack!=null)
			{
				mReconnectedCallBack();
			}
            Debug.Log("<color=cyan>Connect success.</color>");
        }
        else
        {
            ReleaseSocket();
            Debug.Log("<color=cyan>Connect failed.</color>");
        }
    }

    private void OnError(Exception e)
    {
        if (e == null)
            return;            
        Debug.LogError(e.Message);
    }

    private void BeginReceive()
    {
        try
        {
            // mIsRecving prevents a second receive while one is pending; SetRecvBuffer clears it
            // after each chunk.
            if (mSocket != null && !mIsRecving)
            {
                mIsRecving = true;
                if (!mSocket.ReceiveAsync(mReceiveSAEA))
                    OnReceiveCompleted(this, mReceiveSAEA);
            }
        }
        catch (SocketException e)
        {
            mError = e.SocketErrorCode;
            ReleaseSocket();
            OnError(e);
        }
        catch (ObjectDisposedException e)
        {
            ReleaseSocket();
            OnError(e);
        }
        catch (Exception e)
        {
            OnError(e);
        }
    }

    /// <summary>
    /// Copies exactly length bytes into a new array, so the handler's data does not depend on the
    /// socket buffer; a 300-byte read, for example, yields a 300-byte array. The monitor gets
    /// (running total, this chunk). A new 10240-byte buffer is then installed for the next read.
    /// </summary>
    private void SetRecvBuffer(byte[] data, int offset, int length)
    {
        if (data == null)
            return;
        byte[] recvData = new byte[length];
        Buffer.BlockCopy(data, offset, recvData, 0, length);
        if (mBytesCounting)
        {
            mRecvCount += length;
            if (mRecvMonitor != null)
            {
                mRecvMonitor(mRecvCount, length);
            }
        }
        if (mRecvHandler != null)
        {
            mRecvHandler(recvData);
        }
        mIsRecving = false;
        mReceiveSAEA.SetBuffer(new byte[RECV_BUFFER_SIZE], 0, RECV_BUFFER_SIZE);
    }

    private void OnReceiveCompleted(object sender, SocketAsyncEventArgs e)
    {
        // A successful read of zero bytes means the peer closed the connection, so it goes to the
        // else branch and releases the socket as for an error.
        if (e.SocketError == SocketError.Success && e.BytesTransferred > 0)
        {
            try
            {
                SetRecvBuffer(e.Buffer, e.Offset, e.BytesTransferred);
                BeginReceive();
            }
            catch (SocketException ex)
            {
                mError = ex.SocketErrorCode;
                ReleaseSocket();
            }
            catch (ObjectDisposedException)
            {
                ReleaseSocket();
            }
            catch (Exception ex)
            {
                ReleaseSocket();
                OnError(ex);
            }
        }
        else
        {
            mError = e.SocketError;
            ReleaseSocket();
        }
    }

    private void OnSendCompleted(object sender, SocketAsyncEventArgs e)
    {
        if (e.SocketError == SocketError.Success && e.BytesTransferred > 0)
        {
            if (mBytesCounting)
            {
                mSendCount += e.BytesTransferred;
                if (mSendMonitor != null)
                {
                    mSendMonitor(mSendCount, e.BytesTransferred);
                }
            }
            // On a partial write, the offset moves past the sent bytes and the rest goes out on
            // the same args. For example, with a 1000-byte packet of which 600 bytes were sent,
            // SetBuffer(600, 400) follows. Only when every byte has gone is the slot freed.
            if (e.BytesTransferred < e.Count)
            {
                e.SetBuffer(e.Offset + e.BytesTransferred, e.Count - e.BytesTransferred);
                if (!mSocket.SendAsync(e))
                    OnSendCompleted(this, e);
            }
            else
            {
                mIsSending = false;
                mSendPack = null;
                if (mSendHandler != null)
                {
                    mSendHandler();
                    // The send handler fires once and is then cleared, so SetSendHandler must be
                    // called again for each notification.
                    mSendHandler = null;
                }
            }
        }
        else
        {
            mError = e.SocketError;
            ReleaseSocket();
        }
    }

    private void ReleaseSocket()
    {
        // Runs under the lock: the state goes to Closing, Reset disposes the args and clears the
        // queue, and the socket is closed. The finally block always sets the socket to null and
        // the state to Closed, even if Close threw. Calling it again on a released socket only
        // repeats Reset.
        lock (LOCK_OBJECT)
        {
            mState = ENetworkState.Closing;
            try
            {
                Reset();
                if (mSocket != null)
                {
                    mSocket.Close();
                    Debug.Log("<color=cyan>Socket Close</color>");
                }
            }
            catch (SocketException e)
            {
                mError = e.SocketErrorCode;
                OnError(e);
            }
            finally
            {
                mSocket = null;
                mState = ENetworkState.Closed;
            }
        }
    }
}
