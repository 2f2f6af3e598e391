/*
 * Checks the client's Sproto message path without a live socket. An offline NetManager is created
 * and its private send queue is reached by reflection, so a packet that a game system queues can
 * be read back. That packet's header is unpacked to read its type and session, and the whole
 * packet is decoded by SprotoMessagePacker. Server replies and pushes are built in the test by
 * encoding a package header and a body, joining them and 0-packing the result, then decoding it
 * with GenNetMessageWithoutHeader. Other tests check every id enum and a hand-kept list of literal
 * ids against the Protocol table, and build a MailModel from a mail that has an attachment.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Xunit;

namespace Game.Tests
{
    // Message ids, the Protocol table and the save files, through the game's own systems and packer.
    [Collection("Engine")]
    public class MessageTests : EngineTest
    {
        // NetManager as GameApp adds it, offline (no bad-net watcher) and pointed at this machine; it never connects
        private static NetClientImpl UseOfflineNetManager()
        {
            // Setting is static, so these values are in place before AddComponent creates the
            // NetManager that reads them.
            Setting.OffLine = true;
            Setting.ServerId = "127.0.0.1";
            return new UnityEngine.GameObject("GameApp").AddComponent<NetManager>().mNetClient;
        }

        // the packets the client queued for sending (the socket is never connected here)
        private static Queue<byte[]> SendQueue(NetClientImpl client)
        {
            // Two private fields are read by reflection: the client's connection, then that
            // connection's queue of outgoing packets. The live queue object is returned, so
            // callers can Clear it and Dequeue what a system sends. If either field is renamed,
            // GetField returns null and the test throws a NullReferenceException when it runs; the
            // compiler does not catch it.
            object connection = typeof(NetClientImpl).GetField("mConnection", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(client);
            return (Queue<byte[]>)typeof(NetConnection).GetField("mSendMessageQueue", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(connection);
        }

        private static SprotoType.package Header(byte[] packet)
        {
            // The first SprotoMessageHeader.Size bytes are skipped and the rest is copied out as
            // the 0-packed Sproto package. A packet shorter than that prefix gives a negative
            // array length and throws.
            byte[] content = new byte[packet.Length - SprotoMessageHeader.Size];
            Buffer.BlockCopy(packet, SprotoMessageHeader.Size, content, 0, content.Length);
            SprotoType.package header = new SprotoType.package();
            header.init(new Sproto.SprotoPack().unpack(content));
            return header;
        }

        // a server's message as it comes over the wire: header and body, 0-packed together
        private static byte[] Packed(SprotoType.package head, Sproto.SprotoTypeBase body)
        {
            // Header and body are encoded separately and joined before a single pack call, so the
            // 0-packing runs over both as one buffer. The result has no SprotoMessageHeader
            // prefix, which is why the tests decode it with GenNetMessageWithoutHeader rather than
            // GenNetMessage.
            byte[] h = head.encode();
            byte[] b = body.encode();
            byte[] plain = new byte[h.Length + b.Length];
            Buffer.BlockCopy(h, 0, plain, 0, h.Length);
            Buffer.BlockCopy(b, 0, plain, h.Length, b.Length);
            return new Sproto.SprotoPack().pack(plain);
        }

        [Fact]
        public void PlayerSystem_UnlockPokedex_is_packed_under_its_id_and_unpacked_with_its_fields()
        {
            NetClientImpl client = UseOfflineNetManager();
            Queue<byte[]> queue = SendQueue(client);
            // The queue is emptied first, so the Assert.Single below counts only the packet that
            // CSUnlockPokedex queues.
            queue.Clear();

            new UnityEngine.GameObject("PlayerSystem").AddComponent<PlayerSystem>().CSUnlockPokedex(3005);

            Assert.Single(queue);
            byte[] packet = queue.Dequeue();
            SprotoType.package header = Header(packet);
            Assert.Equal((long)MessageId.UnlockPokedex, header.type);
            Assert.False(header.HasSession);   // no response type: no session

            NetMessage msg = SprotoMessagePacker.GenNetMessage(packet);
            // The decoded id is also checked against the literal 123, so a change to the numeric
            // value of MessageId.UnlockPokedex fails here.
            Assert.Equal(123, msg.id);
            SprotoType.UnlockPokedex.request request = Assert.IsType<SprotoType.UnlockPokedex.request>(msg.data);
            Assert.Equal(3005L, request.pokedexId);
        }

        [Fact]
        public void PvpSystem_rank_request_gets_a_session_and_its_reply_comes_back_under_the_request_id()
        {
            NetClientImpl client = UseOfflineNetManager();
            Queue<byte[]> queue = SendQueue(client);
            queue.Clear();
            new UnityEngine.GameObject("PlayerSystem").AddComponent<PlayerSystem>();
            PlayerSystem.Instance.m_player = new PlayerModel();
            PlayerSystem.Instance.m_player.m_player_id = 42;

            new UnityEngine.GameObject("PvpSystem").AddComponent<PvpSystem>().CSGetPvpRank();

            byte[] packet = queue.Dequeue();
            SprotoType.package header = Header(packet);
            Assert.Equal((long)SprotoType.PvpRank.tag, header.type);
            // A request that expects a response carries a positive session. The reply built below
            // reuses that session.
            Assert.True(header.session > 0);

            // the server's reply: same session, the response body
            SprotoType.package reply = new SprotoType.package();
            reply.session = header.session;
            SprotoType.PvpRank.response body = new SprotoType.PvpRank.response();
            body.current_season_timeleft = 3600;

            // The reply header sets only the session and no type, yet the decoded id is
            // S2C.PvpRank and the body is a PvpRank.response. The packer therefore finds the
            // message type through the session of the pending request.
            NetMessage msg = SprotoMessagePacker.GenNetMessageWithoutHeader(Packed(reply, body));
            Assert.Equal((int)S2C.PvpRank, msg.id);
            SprotoType.PvpRank.response got = Assert.IsType<SprotoType.PvpRank.response>(msg.data);
            Assert.Equal(3600L, got.current_season_timeleft);
        }

        [Fact]
        public void Every_id_the_code_sends_or_handles_is_in_the_protocol_table()
        {
            // Each value of each enum is converted to int and looked up as a tag. An enum member
            // added without a matching Protocol registration fails, and the message names its enum
            // type and member.
            Sproto.ProtocolFunctionDictionary table = Protocol.Instance.Protocol;
            foreach (Type ids in new Type[] { typeof(MessageId), typeof(S2C), typeof(C2S), typeof(SProtoEventIndex), typeof(Proto), typeof(SPName), typeof(cmd), typeof(ProtoIndex), typeof(SprotoRpc.RPC_Request) })
            {
                foreach (object id in Enum.GetValues(ids))
                {
                    Assert.True(table.ContainTag(Convert.ToInt32(id)), ids.Name + "." + id + " is not registered");
                }
            }
            // These are ids written as bare integers rather than enum members. The list is kept by
            // hand and has to grow when such a literal is added.
            foreach (int literal in new int[] { 1, 2, 4, 14, 100, 102, 106, 107, 119, 120, 122, 123, 127, 128, 129, 132, 133, 134, 135, 136, 138, 205, 212, 221, 222, 223, 1020 })
            {
                Assert.True(table.ContainTag(literal), literal + " is not registered");
            }
        }

        [Fact]
        public void A_push_is_decoded_with_the_request_type_of_its_id()
        {
            SprotoType.package push = new SprotoType.package();
            // A push has a type but no session. The packer decodes the body with the request type
            // registered for that id, here Kicked.request under S2C.EndSession.
            push.type = (int)S2C.EndSession;
            SprotoType.Kicked.request body = new SprotoType.Kicked.request();
            body.code = 7;

            NetMessage msg = SprotoMessagePacker.GenNetMessageWithoutHeader(Packed(push, body));

            Assert.Equal((int)S2C.EndSession, msg.id);
            SprotoType.Kicked.request got = Assert.IsType<SprotoType.Kicked.request>(msg.data);
            Assert.Equal(7L, got.code);
        }

        [Fact]
        public void A_mail_with_attachments_is_not_saved_until_received()
        {
            SprotoType.player.Mail mail = new SprotoType.player.Mail();
            mail.mail_id = "m2";
            mail.send_ts = 1000;
            mail.expire_ts = 2000000000;
            SprotoType.player.Item item = new SprotoType.player.Item();
            item.id = 1;
            item.count = 50;
            mail.attachment = new List<SprotoType.player.Item> { item };

            // MailModel is built straight from the Sproto mail. With an attachment present, m_save
            // is false and m_tips is true. Attachments are keyed by item id, so item 1 with count
            // 50 reads back as m_attachment[1] == 50.
            MailModel model = new MailModel(mail);

            Assert.False(model.m_save);
            Assert.True(model.m_tips);
            Assert.Equal(50, model.m_attachment[1]);
        }
    }
}
