using System;
using System.Collections.Generic;
using Sproto;
using SprotoType;
using Xunit;

namespace Game.Tests
{
    public class ProtocolTests
    {
        private static player.Player MakePlayer()
        {
            player.Basic basic = new player.Basic();
            basic.name = "勇者 Alice";
            basic.level = 42;
            basic.exp = 70000;                 // past the inline range: a 4-byte data part
            basic.heart_ts = 1765400000123L;   // needs 8 bytes
            basic.medal = -5;                  // negative: 4-byte data part
            basic.items = new Dictionary<long, player.Item>();
            foreach (long id in new long[] { 1001, 2002, 40000 })
            {
                player.Item item = new player.Item();
                item.id = id;
                item.count = id * 3;
                basic.items[id] = item;
            }
            player.Hero hero = new player.Hero();
            hero.hero_id = 7;
            hero.level = 3;
            hero.features = new List<player.HeroFeature>();
            player.HeroFeature f = new player.HeroFeature();
            f.feature_id = 12;
            f.point = 0;
            hero.features.Add(f);
            basic.heroes = new Dictionary<long, player.Hero>();
            basic.heroes[7] = hero;
            basic.card_sets = new player.CardSet();
            basic.card_sets.number = 2;
            basic.card_sets.towers = new List<long> { 5, -1, 3000000000L };
            basic.worker_list = new List<long>();
            basic.invite_code = "";

            player.Player p = new player.Player();
            p.uid = 123456789012L;
            p.basic = basic;
            p.create_ts = 0;
            p.open_id = "open-id";
            return p;
        }

        [Fact]
        public void PlayerSurvivesEncodePackUnpackDecode()
        {
            byte[] packed = new SprotoPack().pack(MakePlayer().encode());
            byte[] unpacked = new SprotoPack().unpack(packed);

            player.Player p = new player.Player(unpacked);

            Assert.Equal(123456789012L, p.uid);
            Assert.True(p.HasCreate_ts);
            Assert.Equal(0, p.create_ts);
            Assert.False(p.HasVersion);
            Assert.False(p.HasPersonal);
            Assert.Equal("open-id", p.open_id);
            player.Basic b = p.basic;
            Assert.Equal("勇者 Alice", b.name);
            Assert.Equal(42, b.level);
            Assert.Equal(70000, b.exp);
            Assert.Equal(1765400000123L, b.heart_ts);
            Assert.Equal(-5, b.medal);
            Assert.Equal(new long[] { 1001, 2002, 40000 }, new List<long>(b.items.Keys).ToArray());
            Assert.Equal(120000, b.items[40000].count);
            Assert.Equal(3, b.heroes[7].level);
            Assert.Equal(12, b.heroes[7].features[0].feature_id);
            Assert.True(b.heroes[7].features[0].HasPoint);
            Assert.Equal(new List<long> { 5, -1, 3000000000L }, b.card_sets.towers);
            Assert.False(b.card_sets.HasHero);
            Assert.Empty(b.worker_list);
            Assert.Equal("", b.invite_code);
            Assert.False(b.HasCheck_points);
        }

        [Fact]
        public void EncodingFollowsTheSprotoLayout()
        {
            player.FriendBaseInfo info = new player.FriendBaseInfo();
            info.account_id = "Alice";   // tag 1
            info.uid = 13;               // tag 2, inline
            info.medal = 100000;         // tag 5, data part
            byte[] expected = {
                0x05, 0x00,                     // 5 slots
                0x01, 0x00,                     // skip tag 0
                0x00, 0x00,                     // tag 1 in the data part
                0x1c, 0x00,                     // tag 2 = 13
                0x03, 0x00,                     // skip tags 3 and 4
                0x00, 0x00,                     // tag 5 in the data part
                0x05, 0x00, 0x00, 0x00, 0x41, 0x6c, 0x69, 0x63, 0x65,
                0x04, 0x00, 0x00, 0x00, 0xa0, 0x86, 0x01, 0x00 };
            Assert.Equal(expected, info.encode());
        }

        [Fact]
        public void PackUsesZeroBitmapsAndRawRuns()
        {
            byte[] plain = { 0x08, 0, 0, 0, 0x03, 0, 0x02, 0, 0x19, 0, 0, 0, 0xaa, 0x01, 0, 0 };
            Assert.Equal(new byte[] { 0x51, 0x08, 0x03, 0x02, 0x31, 0x19, 0xaa, 0x01 }, new SprotoPack().pack(plain));

            byte[] dense = new byte[24];
            for (int i = 0; i < dense.Length; i++) dense[i] = (byte)(i + 1);
            dense[20] = 0;   // third group still mostly non-zero: stays in the raw run
            byte[] packed = new SprotoPack().pack(dense);
            Assert.Equal(new byte[] { 0xff, 0x02 }, new byte[] { packed[0], packed[1] });
            Assert.Equal(26, packed.Length);
            Assert.Equal(dense, new SprotoPack().unpack(packed));
        }

        [Fact]
        public void MessageIsReadAsTheNetworkCodeReadsIt()
        {
            // package header then body, as SprotoMessagePacker frames a server message
            const int id = 31;
            ProtocolFunctionDictionary protocol = new ProtocolFunctionDictionary();
            protocol.SetProtocol<LoadMail>(id);
            protocol.SetRequest<LoadMail.request>(id);
            protocol.SetResponse<LoadMail.response>(id);

            package head = new package();
            head.type = id;
            head.session = 0;
            LoadMail.response body = new LoadMail.response();
            body.mails = new Dictionary<string, player.Mail>();
            player.Mail mail = new player.Mail();
            mail.mail_id = "m-1";
            mail.title = "Welcome";
            mail.attachment = new List<player.Item> { new player.Item() };
            mail.attachment[0].id = 9;
            body.mails["m-1"] = mail;
            byte[] h = head.encode();
            byte[] b = body.encode();
            byte[] wire = new byte[h.Length + b.Length];
            Buffer.BlockCopy(h, 0, wire, 0, h.Length);
            Buffer.BlockCopy(b, 0, wire, h.Length, b.Length);

            byte[] data = new SprotoPack().unpack(new SprotoPack().pack(wire));
            package got = new package();
            int headLength = got.init(data);
            Assert.Equal(h.Length, headLength);
            Assert.Equal(id, got.type);
            Assert.True(protocol.ContainTag(id));
            Assert.True(protocol[id].Response.HasValue);

            byte[] content = new byte[data.Length - headLength];
            Buffer.BlockCopy(data, headLength, content, 0, content.Length);
            LoadMail.response r = (LoadMail.response)protocol.GenResponse(id, content);
            Assert.Equal("Welcome", r.mails["m-1"].title);
            Assert.Equal(9, r.mails["m-1"].attachment[0].id);
            Assert.Throws<KeyNotFoundException>(() => protocol.GenRequest(id + 1, content));
        }

        [Fact]
        public void CutMessageIsRefused()
        {
            byte[] data = MakePlayer().encode();
            byte[] cut = new byte[data.Length - 3];
            Buffer.BlockCopy(data, 0, cut, 0, cut.Length);
            Assert.ThrowsAny<Exception>(() => new player.Player(cut));
        }
    }
}
