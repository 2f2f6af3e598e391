/*
 * Frames sproto messages for a TCP link as a 2-byte big-endian content length followed by the
 * content. On send, GenSprotoMessageData encodes the body and puts a SprotoType.package header in
 * front of it carrying the type id, a timestamp and, when a reply is expected, a new session. It
 * then packs header and body with SprotoPack and adds the length prefix. On receive, GenNetMessage
 * checks the prefix, and GenNetMessageWithoutHeader unpacks, reads the package header, resolves
 * the id and decodes the body through the protocol table. A static session map links the two
 * paths: a session added on send is looked up and removed when its reply is parsed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/**
 * 自定义协议包格式
 * Header:
 * 2字节 表示内容的长度
 * Content:
 */
public class NetMessage
{
    /// <summary>
    /// For server-initiated messages this is the package type; for replies it is the id cached
    /// under the session when the request was sent.
    /// </summary>
    public int id;
    /// <summary>
    /// Stays null when the received package has no body bytes.
    /// </summary>
    public Sproto.SprotoTypeBase data;
}

public class SprotoMessageHeader
{
    public const ushort Size = 2;

    /// <summary>
    /// Counts content bytes only, not the two header bytes; as a ushort it limits one frame's
    /// content to 65535 bytes.
    /// </summary>
    public ushort MessageLength;

    /**
     * 发送用包头
     */
    public SprotoMessageHeader(ushort length)
    {
        // Callers cast the content length to ushort, so content must stay within 65535 bytes for
        // the header to match it.
        MessageLength = length; 
    }

    /**
     * 读取用包头
     */
    public SprotoMessageHeader(byte[] datas)
    {
        // Reads the first two bytes as a big-endian length: bytes 0x03 0xF6 are reversed to 0xF6
        // 0x03, which BitConverter on a little-endian host reads as 1014. The array must hold at
        // least two bytes.
        var lenght_bytes = new byte[2];
        Buffer.BlockCopy(datas, 0, lenght_bytes, 0, 2);
        Array.Reverse(lenght_bytes);
        MessageLength = System.BitConverter.ToUInt16(lenght_bytes, 0);
    }


    /**
     * 将自定义包头转换为Tcp发送用包头
     */
    public byte[] GetBytes()
    {
        // Produces the big-endian form of MessageLength: on a little-endian host BitConverter
        // gives F6 03 for 1014 (0x03F6), and the reverse turns it into 03 F6.
        byte[] tcp_package_header = new byte[2];

        tcp_package_header = BitConverter.GetBytes(MessageLength);
        //不转换成大端byte顺序的话，tcp后台接收到的1014数值不正确
        Array.Reverse(tcp_package_header);
        return tcp_package_header;
    }
};

public class SprotoMessagePacker
{
    /// <summary>
    /// Last session handed out; static, so it is shared by every sender.
    /// </summary>
    private static long mSession = 0;

    /// <summary>
    /// Pre-increments, so the first session is 1; the receive path treats only sessions above 0 as
    /// replies.
    /// </summary>
    private static long Session
    {
        get { return ++mSession; }
    }

    /// <summary>
    /// Maps each outstanding session to the id of the request that opened it. GenSprotoMessageData
    /// fills it and GenNetMessageWithoutHeader empties it.
    /// </summary>
    private static Dictionary<long, int> mSessionMap = new Dictionary<long, int>();

    /// <summary>
    /// Logs and returns false, with id 0, when the session was never registered or has already been
    /// removed.
    /// </summary>
    private static bool GetMessageId(long session, out int id)
    {
        id = 0;
        if( !mSessionMap.TryGetValue(session, out id) )
        {
            Debug.Log(string.Format("Can NOT find the message id from session {0}", session));
            return false;
        }

        return true;
    }

    /// <summary>
    /// Removes the entry only when it still maps to the given id; a different id leaves the session
    /// in place.
    /// </summary>
    private static void RemoveMessageId(long session, int id)
    {
        if( mSessionMap.ContainsKey(session) && mSessionMap[session] == id )
        {
            mSessionMap.Remove(session);
        }
    }

    /// <summary>
    /// A null input yields null rather than reaching SprotoPack.
    /// </summary>
    private static byte[] PackSprotoData(byte[] datas)
    {
        if( null != datas )
        {
            Sproto.SprotoPack sprotoPack = new Sproto.SprotoPack();
            return sprotoPack.pack(datas);
        }

        return null;
    }

    private static byte[] UnpackSprotoData(byte[] datas)
    {
        if( null != datas )
        {
            Sproto.SprotoPack sprotoPack = new Sproto.SprotoPack();
            return sprotoPack.unpack(datas);
        }

        return null;
    }

    /// <summary>
    /// Builds the object through its byte-array constructor, which in the generated types decodes
    /// the buffer at once; the type must declare such a public constructor.
    /// </summary>
    private static T GenProtocolObject<T>(byte[] datas) where T : Sproto.SprotoTypeBase
    {
        return (T)GenProtocolObject(typeof(T), datas);
    }

    private static Sproto.SprotoTypeBase GenProtocolObject(System.Type protocolType, byte[] datas)
    {
        return (Sproto.SprotoTypeBase)Activator.CreateInstance(protocolType, datas);
    }

    /// <summary>
    /// Adds only the 2-byte length, with no sproto encoding or packing: 5 input bytes give a 7-byte
    /// frame starting 00 05. data must be non-null.
    /// </summary>
    public static byte[] GenHandShakeCSMessage(byte[] data)
    {
        int dataLength = data.Length;

        //生成自定义包头
        SprotoMessageHeader wh = new SprotoMessageHeader((ushort)dataLength);

        byte[] msg = new byte[dataLength + 2];

        //将自定义包头添加到消息包前2字节
        System.Buffer.BlockCopy(wh.GetBytes(), 0, msg, 0, 2);

        //将报文添加自定义包头之后
        System.Buffer.BlockCopy(data, 0, msg, 2, dataLength);

        return msg;
    }

    /// <summary>
    /// Returns null on null input or when the frame is not exactly 2 plus the header value. A
    /// 7-byte frame with header 5 yields its 5 content bytes; an 8-byte frame yields null.
    /// </summary>
    public static byte[] GenHandShakeSCMessage(byte[] data)
    {
        if( null == data )
            return null;

        SprotoMessageHeader messageHeader = new SprotoMessageHeader(data);
        if( data.Length != (2 + messageHeader.MessageLength) )
            return null;

        byte[] msg = new byte[messageHeader.MessageLength];
        System.Buffer.BlockCopy(data, 2, msg, 0, messageHeader.MessageLength);

        return msg;
    }

    /// <summary>
    /// response tells the caller whether a reply is expected. It keeps its initial true when the
    /// method returns null early because the protocol table is missing or lacks the id.
    /// </summary>
    public static byte[] GenSprotoMessageData(Sproto.SprotoTypeBase data, int id, out bool response)
    {
        response = true;
        bool send_has_data = (null != data);
        byte[] data_from_protocol = null;
        //序列化
        if( send_has_data )
        {
            data_from_protocol = data.encode();
        }

        //发送信息部分
        SprotoType.package proXpackage = new SprotoType.package();
        if( null == Protocol.Instance.Protocol )
            return null;
        if( !Protocol.Instance.Protocol.ContainTag(id) )
            return null;
        Sproto.ProtocolFunctionDictionary.MetaInfo metaInfo = Protocol.Instance.Protocol[id];

        if( null == metaInfo )
        {
            Debug.LogError("Can NOT find metaInfo of message:" + id);
            return null;
        }

        // A reply is expected only when the metadata has a Response entry whose function part is
        // non-null.
        var info = (KeyValuePair<Type, Sproto.ProtocolFunctionDictionary.typeFunc>?)metaInfo.Response;
        response = info.HasValue && null != info.Value.Value;

        // Only messages that expect a reply use up a session, so one-way messages leave the
        // session field unset and the map unchanged.
        if( response )
        {
            ulong new_session = (ulong)Session;
            mSessionMap.Add((long)new_session, id);
            proXpackage.session = (long)new_session;
        }

        proXpackage.type = id;
        proXpackage.timestamp = GameTime.GameSystemTime;
        byte[] encode_head_data = proXpackage.encode();

        // Header and body are joined before packing so both are compressed as one block; a null
        // body adds 0 bytes.
        int totalNeedLength = encode_head_data.Length + (send_has_data ? data_from_protocol.Length : 0);
        byte[] tmp_msg_bytes = new byte[totalNeedLength];
        System.Buffer.BlockCopy(encode_head_data, 0, tmp_msg_bytes, 0 /*源数据偏移量*/, encode_head_data.Length);
        if( send_has_data )
        {
            System.Buffer.BlockCopy(data_from_protocol, 0, tmp_msg_bytes, encode_head_data.Length /*目标数据偏移量*/, data_from_protocol.Length);
        }


        byte[] p_pack_data = PackSprotoData(tmp_msg_bytes);

        // The length prefix counts packed bytes, not the encoded length before packing.
        totalNeedLength = p_pack_data.Length;
        //生成自定义包头
        SprotoMessageHeader wh = new SprotoMessageHeader((ushort)totalNeedLength);

        byte[] package_bytes = new byte[totalNeedLength + 2];

        //将自定义包头添加到消息包前2字节
        System.Buffer.BlockCopy(wh.GetBytes(), 0, package_bytes, 0, 2);

        //将报文添加自定义包头之后
        System.Buffer.BlockCopy(p_pack_data, 0, package_bytes, 2, p_pack_data.Length);

        return package_bytes;
    }

    /// <summary>
    /// The buffer must be exactly one complete frame; any length mismatch returns null.
    /// </summary>
    public static NetMessage GenNetMessage(byte[] msg_data)
    {
        if( null == msg_data )
        {
            Debug.LogError("Can NOT parse s2c message data.");
            return null;
        }

        //读取自定义包头
        SprotoMessageHeader wh = new SprotoMessageHeader(msg_data);


        if( msg_data.Length != (2 + wh.MessageLength) )
            return null;

        //添加数据；
        byte[] content_data = new byte[wh.MessageLength];
        System.Buffer.BlockCopy(msg_data, 2, content_data, 0, (int)wh.MessageLength);

        return GenNetMessageWithoutHeader(content_data);
    }

    /// <summary>
    /// Takes frame content without the prefix, unpacks it, and splits it at the length returned by
    /// package.init into header and body.
    /// </summary>
    public static NetMessage GenNetMessageWithoutHeader(byte[] packed_content_data)
    {
        if( null == packed_content_data )
        {
            Debug.LogError("Can NOT parse message data.");
            return null;
        }

        byte[] decode_data = UnpackSprotoData(packed_content_data);

        SprotoType.package package = new SprotoType.package();
        int decode_head_length = package.init(decode_data);
        bool isResponse = false;

        // A positive session marks a reply to one of our requests; session 0 or an absent session
        // means the server started the message, and its type field is the id.
        if( package.HasSession )
            isResponse = package.session > 0;

        int messageId = 0;

        if( isResponse && !GetMessageId(package.session, out messageId) )
        {
            Debug.LogError("Can not find messageId from session " + package.session);
            return null;
        }

        if( isResponse )
        {
            // A type that disagrees with the cached id is only logged, and the cached id is kept.
            if( package.HasType && package.type != messageId )
            {
                Debug.Log(string.Format("Invalid id, sc session{0}, cache session{1}:", package.session, messageId));
            }
        }
        else
        {
            messageId = (int)package.type;
        }

        int msgContentLength = decode_data.Length - decode_head_length;

        NetMessage netMsg = new NetMessage();

        netMsg.id = messageId;

        // With no body bytes the message is still returned, with data left null.
        if( 0 < msgContentLength )
        {
            byte[] contentBytes = new byte[msgContentLength];
            System.Buffer.BlockCopy(decode_data, decode_head_length, contentBytes, 0, msgContentLength);

            Sproto.SprotoTypeBase protoData = null;
            bool error = false;

            try
            {
                if( isResponse )
                {
                    protoData = Protocol.Instance.Protocol.GenResponse(messageId, contentBytes);
                }
                else
                {
                    protoData = Protocol.Instance.Protocol.GenRequest(messageId, contentBytes);
                }
            }
            catch( KeyNotFoundException )
            {
                Debug.Log(string.Format("<color=yellow>Protocol id:{0} only existed in server but client maybe.</color>", messageId));
                error = true;
            }

            if( error )
            {
                netMsg = null;
            }
            else
            {
                netMsg.data = protoData;

                // Types that NetLog blocks are left out of the debug log.
                if( !NetLog.IsBlocking(protoData.GetType()) )
                {
                    Debuger.Log("<color=green>Receive : " + protoData.GetType() + "</color>" + protoData.ToString());
                }
            }
        }
        else
        {
            Debug.Log(string.Format("Recv protocol id:{0} without data content.", messageId));
        }

        // Runs whether or not the body decoded, so each reply session is used once; the early
        // returns above skip it.
        if( isResponse )
            RemoveMessageId(package.session, messageId);

        return netMsg;
    }
};
