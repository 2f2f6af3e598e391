/*
 * Adds a text handshake on top of NetConnection, which must finish before messages flow. Until the
 * handshake state is Done, IsConnected is false, ProcessSend drives the handshake instead of the
 * queue and ParseMessage reads incoming frames as UTF-8 handshake replies. A new connection
 * exchanges Diffie-Hellman values, gets a client id and derives a shared secret and an RC4 key. A
 * later reconnect proves the secret with an HMAC, learns how many bytes the server received and
 * resends the missing bytes from the send cache.
 */
using System;
using System.Net.Sockets;
using System.Text;
using Sproto;
using UnityEngine;

public class SConnection : NetConnection
{
    /// <summary>
    /// Newconnect and Reconnect mean a request is still to be sent. Newconnecting and Reconnecting
    /// mean it was sent and a reply is awaited. The field starts as Newconnect, the enum's default.
    /// </summary>
    enum EHandshake
    {
        Newconnect,
        Newconnecting,
        Reconnect,
        Reconnecting,
        Done,
    }

    private EHandshake mHandshake;

    /// <summary>
    /// mClientKey is the private DH value, mSecret the shared secret and mClientId the id assigned
    /// by the server.
    /// </summary>
    private byte[] mClientKey;
    private byte[] mSecret;
    protected byte[] mRC4_key;
    private uint mClientId;
    /// <summary>
    /// Status code taken from the reconnect reply and used by GetConnectionCodeError.
    /// </summary>
    private int mConnectionCode = -1;

    private RC4 mRC4 = null;

    public SConnection(NetClientImpl client)
        : base(client)
    {
    }
    /// <summary>
    /// Example: mSendTotal 500, server received 460 and mServerRecvTotal 400 give 40 bytes to
    /// resend. They start at offset 60 in the send cache.
    /// </summary>
    private void SendCacheData(int recv_number)
    {
        int count2Send = (int)mSendTotal - recv_number;
        if (count2Send == 0) { return; }
        if (count2Send < 0) { Debug.LogError("cs count > srv_recv_count"); return; }
        int indx = (int)(recv_number - mServerRecvTotal);
        byte[] data = GetDataFromSendCache(indx, count2Send);
        if(null != data)
        {
            SendRaw(data);
        }
    }

    /// <summary>
    /// Switches to a reconnect handshake only once the first handshake has derived the key.
    /// Otherwise the handshake state is left unchanged. The incremented count is sent in the
    /// reconnect request.
    /// </summary>
    protected override void Reconnect()
    {
        //重连时握手
        if (null != mRC4_key && null != mSecret)
        {
            mHandshake = EHandshake.Reconnect;
            mReconnectCount++;
        }
        base.Reconnect();
    }

    /// <summary>
    /// 连接状态是否有效
    /// </summary>
    /// <returns></returns>
    public override bool IsConnected()
    {
        // Because the handshake must be Done, reply checking, byte counting and queue sending stay
        // off while the handshake runs.
        return null == mSocket ? false : mSocket.Connected == true && mHandshake == EHandshake.Done;
    }

    public override bool IsConnecting()
    {
        // A socket that is open but still mid-handshake also counts as connecting.
        return null == mSocket ? false : mSocket.State == ENetworkState.Connecting || (mSocket.Connected == true && mHandshake != EHandshake.Done);
    }

    /// <summary>
    /// Runs directly or as the socket's send handler after patch data is sent. It only acts in
    /// Reconnecting, so later calls do nothing.
    /// </summary>
    private void OnReconnectionHandshakeDone()
    {
        if(mHandshake == EHandshake.Reconnecting)
        {
            mHandshake = EHandshake.Done;
            mIsReconnecting = false;
            if (mSocket != null) { mSocket.StartBytesCounting(); }
            Debug.Log("<color=cyan>Reconnection completed</color>");
        }
    }
    

    /// <summary>
    /// Called every Update from ProcessSend until Done. Moving straight to the -ing state means
    /// each request is sent once per attempt.
    /// </summary>
    private void HandShake()
    {
        //握手已经完成了
        if (mHandshake == EHandshake.Done)
        {
            return;
        }

        if (mHandshake == EHandshake.Newconnect)
        {
            mHandshake = EHandshake.Newconnecting;
            Debug.Log("<color=cyan>new hs...</color>");
            //第一次握手
            mClientKey = NetCrypt.RandomKey();
            //8个字节的DH交换
            UInt64 clientDHKY = NetCrypt.DH_exchange(mClientKey);
            byte[] clientDHKYBytes = BitConverter.GetBytes(clientDHKY);
            string clientDHKYStr = Convert.ToBase64String(clientDHKYBytes);
            string handshakeInfo = string.Format("0\n{0}\n", clientDHKYStr);
            byte[] handshakeContent = UTF8Encoding.UTF8.GetBytes(handshakeInfo);
            byte[] bytes = SprotoMessagePacker.GenHandShakeCSMessage(handshakeContent);
            SendRaw(bytes);
        }
        else if (mHandshake == EHandshake.Reconnect)
        {
            mHandshake = EHandshake.Reconnecting;
            Debug.Log("<color=cyan>rc hs...</color>");
            // The request lines are the client id, the reconnect count and the bytes received. A
            // base64 HMAC keyed by the shared secret over a hash of those lines follows them.
            string handshakeInfo = string.Format("{0}\n{1}\n{2}\n", mClientId, mReconnectCount, mRecvTotal);
            Debug.Log("reconn content:" + handshakeInfo);
            byte[] hashSecret = NetCrypt.HashKey(handshakeInfo);
            byte[] hmac = NetCrypt.HMAC64(hashSecret, mSecret);
            string base64hmac = Convert.ToBase64String(hmac);
            string handshakeContentStr = string.Format("{0}{1}\n", handshakeInfo, base64hmac);
            byte[] handshakeContent = UTF8Encoding.UTF8.GetBytes(handshakeContentStr);
            byte[] bytes = SprotoMessagePacker.GenHandShakeCSMessage(handshakeContent);
            SendRaw(bytes);
        }
    }

    /// <summary>
    /// Unlike the base method, a message that fails to pack gets no checking record.
    /// </summary>
    public override void Send(SprotoTypeBase obj, int id)
    {
        bool containResponse = true;

        byte[] bytes = SprotoMessagePacker.GenSprotoMessageData(obj, id, out containResponse);
        if (null == bytes) { return; }

        if (NetConnection.mStartMessageChecking)
        {
            CachedCheckingMessage cache = new CachedCheckingMessage();
            cache.id = id;
            cache.containResponse = containResponse;
            mCachedCheckingQueue.Add(cache);
        }

        if (null != bytes)
        {
            mSendMessageQueue.Enqueue(bytes);
        }
    }

    /// <summary>
    /// Queued messages wait until the handshake is Done.
    /// </summary>
    protected override void ProcessSend()
    {
        if (null == mSocket) { return; }
        if (!mSocket.Connected) { return; }

        if (mHandshake == EHandshake.Done)
        {
            base.ProcessSend();
        }
        else
        {
            HandShake();
        }
    }
    
    protected override void ParseMessage(byte[] recv_data)
    {
        if (mHandshake == EHandshake.Done)
        {
            base.ParseMessage(recv_data);
        }
        else
        {
            string content = UTF8Encoding.UTF8.GetString(recv_data, 0, recv_data.Length);
            if (string.IsNullOrEmpty(content))
            {
                Debug.LogError("Invalid new hs data content. Its empty.");
                return;
            }
			
            //服务端握手的响应
            if (mHandshake == EHandshake.Newconnecting)
            {
                //里面是DH结果，下发的client_id，content第一个\n之前是client_id，之后是DH结果
                string[] responseValues = content.Split(new char[] { '\n' });
                // Reply lines are the client id, the server's base64 DH value and an optional
                // address passed on to the client. uint.Parse throws on a non-numeric id.
                if (null != responseValues && responseValues.Length >= 2)
                {
                    mClientId = uint.Parse(responseValues[0]);
                    Debug.Log("<color=cyan> clientId:" + mClientId + "</color>");
                    string secretInfo = responseValues[1];
                    Debug.Log("<color=cyan> base64(DH_Key): " + secretInfo + "</color>");

                    if(responseValues.Length >= 3)
                    {
                        string extraInfo = responseValues[2];
                        if (!string.IsNullOrEmpty(extraInfo))
                        {
                            mClient.DispatchClientAddress(extraInfo, false);
                        }
                    }


                    // With an empty DH value the state stays Newconnecting and no key is derived.
                    if (!string.IsNullOrEmpty(secretInfo))
                    {
                        byte[] secretBase64Bytes = Convert.FromBase64String(secretInfo);
                        //从DH交换中获取密钥，双方拿到的密钥是相同的
                        mSecret = NetCrypt.DH_Select(secretBase64Bytes, mClientKey);
                        
                        // The key joins four HMAC64 outputs taken over eight-byte blocks whose
                        // first byte is 0, 1, 2 and 3, in that order.
                        byte[] new_array_8bytes = NetCrypt.HMAC64(mSecret, new byte[8]);
                        byte[] hmac_64bytes_1 = NetCrypt.HMAC64(mSecret, new byte[] { 1, 0, 0, 0, 0, 0, 0, 0 });
                        byte[] hmac_64bytes_2 = NetCrypt.HMAC64(mSecret, new byte[] { 2, 0, 0, 0, 0, 0, 0, 0 });
                        byte[] hmac_64bytes_3 = NetCrypt.HMAC64(mSecret, new byte[] { 3, 0, 0, 0, 0, 0, 0, 0 });
                        int length_new_array = new_array_8bytes.Length;
                        int length_hmac_64bytes_1 = hmac_64bytes_1.Length;
                        int length_hmac_64bytes_2 = hmac_64bytes_2.Length;
                        int length_hmac_64bytes_3 = hmac_64bytes_3.Length;
                        mRC4_key = new byte[length_new_array + length_hmac_64bytes_1 + length_hmac_64bytes_2 + length_hmac_64bytes_3];
                        Buffer.BlockCopy(new_array_8bytes, 0, mRC4_key, 0, length_new_array);
                        Buffer.BlockCopy(hmac_64bytes_1, 0, mRC4_key, length_new_array, length_hmac_64bytes_1);
                        Buffer.BlockCopy(hmac_64bytes_2, 0, mRC4_key, length_new_array + length_hmac_64bytes_1, length_hmac_64bytes_2);
                        Buffer.BlockCopy(hmac_64bytes_3, 0, mRC4_key, length_new_array + length_hmac_64bytes_1 + length_hmac_64bytes_2, length_hmac_64bytes_3);

                        if (null == mRC4)
                        {
                            mRC4 = new RC4();
                        }
                        mRC4.Init(mRC4_key);
                        //mRC4_key就是RC4的密钥了，如果再次连接，可以直接使用这个密钥进行握手
                        //mRC4_key is the RC4 key to use. if connection is reconnected, use the key for handshake

                        mSocket.StartBytesCounting();
                        // Byte counting starts just before Done, so the totals used for
                        // reconnection begin at the end of the handshake.
                        mHandshake = EHandshake.Done;
                    }
                }
            }
            else if (mHandshake == EHandshake.Reconnecting)
            {
                string[] responseValues = content.Split(new char[] { '\n' });
                if (null != responseValues && responseValues.Length >= 2)
                {
                    // Reply lines are the number of bytes the server received and a status code.
                    int recvNumber = int.Parse(responseValues[0]);
                    Debug.Log("<color=cyan>recvnumber:" + recvNumber + "</color>");
                    mConnectionCode = int.Parse(responseValues[1]);
                    // Only 200 is treated as success.
                    if (mConnectionCode == 200)
                    {
                        // When the server is behind, the missing bytes are resent, and the
                        // handshake completes once the socket reports they were sent.
                        if (recvNumber < mSendTotal)
                        {
                            mSocket.SetSendHandler(OnReconnectionHandshakeDone);
                            SendCacheData(recvNumber);
                            Debug.Log("<color=cyan>Reconnection patching.</color>");
                        }
                        else
                        {
                            OnReconnectionHandshakeDone();
                        }
                    }
                    else
                    {
                        // Any other code disposes the socket, so ProcessImpl stops reconnecting
                        // and IsNetError becomes true. The handshake state still moves to Done.
                        Debug.Log(string.Format("<color=red>Reconnection failed, {0}</color>", GetConnectionCodeError()));

                        if (null != mSocket)
                        {
                            mSocket.Dispose();
                            mSocket = null;
                        }

                        OnReconnectionHandshakeDone();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Turns the last reconnect status into a log text. Codes without a case get a generic message.
    /// </summary>
    private string GetConnectionCodeError()
    {
        string error = string.Empty;
        switch (mConnectionCode)
        {
            case 401:
                error = "code: 401 Unauthorized.";
                break;
            case 403:
                error = "code: 403 Index Expired.";
                break;
            case 404:
                error = "code: 404 User Not Found.";
                break;
            case 406:
                error = "code: 406 Not Acceptable.";
                break;
            default:
                error = "code: Unknown error.";
                break;
        }
        return error;
    }
}
