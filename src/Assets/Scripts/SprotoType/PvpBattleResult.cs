/*
 * Defines the request and response for a PvP battle result, plus a constant tag taken from
 * MessageId.PvpBattleResult. The request reports a winner and a result string. The response
 * returns a code, two item lists, medal, hero experience, chest id, daily victory count and grade
 * data. Every field uses presence bit i and wire tag i+1. Setters raise the bit, and encode,
 * decode and ToString act only on set fields. List fields are kept by reference and read or
 * written as whole object lists.
 */
namespace SprotoType
{
    using System.Runtime.CompilerServices;
    using System.Collections.Generic;
    using Sproto;

    public class PvpBattleResult
    {
        /// <summary>
        /// The message identifier as an int, cast from the MessageId entry of the same name. As a
        /// compile-time constant it belongs to the outer type and is shared by both nested types.
        /// </summary>
        public const int tag = (int)MessageId.PvpBattleResult;
        /// <summary>
        /// Request message: two fields on bits 0 and 1, tags 1 and 2; max_field_count is 3.
        /// </summary>
        public class request : SprotoTypeBase
        {
            private static int max_field_count = 3;

            public request() : base(max_field_count) { }

            public request(byte[] buffer) : base(max_field_count, buffer) {
                this.decode ();
            }

            #region winner 胜利方
            private long _winner;

            public long winner {
                get {
                    return _winner;
                }
                set {
                    // Marks bit 0 for any value, so a winner of 0 that is assigned is still sent.
                    base.has_field.set_field(0, true);
                    this._winner = value;
                }
            }

            public bool HasWinner {
                get {
                    return base.has_field.has_field(0);
                }
            }
            #endregion

            #region result 结果
            private string _result;

            public string result {
                get {
                    return _result;
                }
                set {
                    base.has_field.set_field(1, true);
                    this._result = value;
                }
            }

            public bool HasResult {
                get {
                    return base.has_field.has_field(1);
                }
            }
            #endregion

            /// <summary>
            /// Tag 1 is read as an integer into winner and tag 2 as a string into result. Other
            /// tags go to read_unknow_data, and the loop ends when read_tag gives -1.
            /// </summary>
            protected override void decode ()
            {
                int tag = -1;
                while(-1 != (tag = base.deserialize.read_tag()))
                {
                    switch (tag) {
                    case 1:
                        this.winner = base.deserialize.read_integer ();
                        break;
                    case 2:
                        this.result = base.deserialize.read_string ();
                        break;
                    default:
                        base.deserialize.read_unknow_data ();
                        break;
                    }
                }
            }

            /// <summary>
            /// Writes winner then result, each only if its bit is set, and returns the int from
            /// close.
            /// </summary>
            public override int encode(SprotoStream stream)
            {
                this.serialize.open (stream);
                if (base.has_field.has_field (0)) {
                    this.serialize.write_integer (this.winner, 1);
                }
                if (base.has_field.has_field (1)) {
                    this.serialize.write_string (this.result, 2);
                }
                return this.serialize.close ();
            }

            /// <summary>
            /// Example: winner 1 and result draw give {winner:1;result:draw;}.
            /// </summary>
            public override string ToString()
            {
                string str = "{";
                if (base.has_field.has_field (0)) {
                    str += "winner:" + this.winner.ToString () + ";";
                }
                if (base.has_field.has_field (1)) {
                    str += "result:" + this.result.ToString () + ";";
                }
                return str + "}";
            }
        }

        /// <summary>
        /// Response message: eight fields on bits 0 to 7 and tags 1 to 8; max_field_count is 9.
        /// </summary>
        public class response : SprotoTypeBase
        {
            private static int max_field_count = 9;

            public response() : base(max_field_count) { }

            public response(byte[] buffer) : base(max_field_count, buffer) {
                this.decode ();
            }
    
            #region code 返回码, 0表示成功(已弃用)
            private long _code;

            public long code {
                get {
                    return _code;
                }
                set {
                    base.has_field.set_field(0, true);
                    this._code = value;
                }
            }

            public bool HasCode {
                get {
                    return base.has_field.has_field(0);
                }
            }
            #endregion

            #region items 奖励的道具
            /// <summary>
            /// Kept by reference. grade_level_up_items has the same list type but its own bit 7 and
            /// tag 8, so the two lists never share a slot.
            /// </summary>
            private List<player.Item> _items;

            public List<player.Item> items {
                get {
                    return _items;
                }
                set {
                    base.has_field.set_field(1, true);
                    this._items = value;
                }
            }

            public bool HasItems {
                get {
                    return base.has_field.has_field(1);
                }
            }
            #endregion

            #region medal 奖牌数
            private long _medal;

            public long medal {
                get {
                    return _medal;
                }
                set {
                    // Marks bit 2 for any value, so a medal count of 0 is still reported as
                    // present.
                    base.has_field.set_field(2, true);
                    this._medal = value;
                }
            }

            public bool HasMedal {
                get {
                    return base.has_field.has_field(2);
                }
            }
            #endregion

            #region hero_exp 英雄经验值
            private long _hero_exp;

            public long hero_exp {
                get {
                    return _hero_exp;
                }
                set {
                    base.has_field.set_field(3, true);
                    this._hero_exp = value;
                }
            }

            public bool HasHero_exp {
                get {
                    return base.has_field.has_field(3);
                }
            }
            #endregion

            #region chest_id 宝箱
            /// <summary>
            /// Integer field on bit 4; HasChest_id separates an assigned 0 from an unset value.
            /// </summary>
            private long _chest_id;

            public long chest_id {
                get {
                    return _chest_id;
                }
                set {
                    base.has_field.set_field(4, true);
                    this._chest_id = value;
                }
            }

            public bool HasChest_id {
                get {
                    return base.has_field.has_field(4);
                }
            }
            #endregion

            #region daily_victory_count 今天获得胜利次数(包含这一次))
            private long _daily_victory_count;

            public long daily_victory_count {
                get {
                    return _daily_victory_count;
                }
                set {
                    base.has_field.set_field(5, true);
                    this._daily_victory_count = value;
                }
            }

            public bool HasDaily_victory_count {
                get {
                    return base.has_field.has_field(5);
                }
            }
            #endregion

            #region grade_level_up 晋级后累积分
            /// <summary>
            /// Integer field on bit 6, read and written as tag 7 by the integer reader and writer.
            /// </summary>
            private long _grade_level_up;

            public long grade_level_up {
                get {
                    return _grade_level_up;
                }
                set {
                    base.has_field.set_field(6, true);
                    this._grade_level_up = value;
                }
            }

            public bool HasGrade_level_up {
                get {
                    return base.has_field.has_field(6);
                }
            }
            #endregion

            #region grade_level_up_items 晋级赠予的道具
            private List<player.Item> _grade_level_up_items;

            public List<player.Item> grade_level_up_items {
                get {
                    return _grade_level_up_items;
                }
                set {
                    base.has_field.set_field(7, true);
                    this._grade_level_up_items = value;
                }
            }

            public bool HasGrade_level_up_items {
                get {
                    return base.has_field.has_field(7);
                }
            }
            #endregion

            /// <summary>
            /// Reads tags until read_tag returns -1. Tags 2 and 8 both use
            /// read_obj_list&lt;player.Item&gt; but land in separate lists, so the tag alone
            /// decides whether an item counts as a normal reward or a grade reward. The other known
            /// tags are integers.
            /// </summary>
            protected override void decode ()
            {
                int tag = -1;
                while(-1 != (tag = base.deserialize.read_tag()))
                {
                    switch (tag) {
                    case 1:
                        this.code = base.deserialize.read_integer ();
                        break;
                    case 2:
                        this.items = base.deserialize.read_obj_list<player.Item>();
                        break;
                    case 3:
                        this.medal = base.deserialize.read_integer ();
                        break;
                    case 4:
                        this.hero_exp = base.deserialize.read_integer ();
                        break;
                    case 5:
                        this.chest_id = base.deserialize.read_integer ();
                        break;
                    case 6:
                        this.daily_victory_count = base.deserialize.read_integer ();
                        break;
                    case 7:
                        this.grade_level_up = base.deserialize.read_integer ();
                        break;
                    case 8:
                        this.grade_level_up_items = base.deserialize.read_obj_list<player.Item>();
                        break;
                    // Any tag outside 1 to 8 goes to read_unknow_data and sets no field.
                    default:
                        base.deserialize.read_unknow_data ();
                        break;
                    }
                }
            }

            /// <summary>
            /// Writes the set fields in tag order 1 to 8. The two item lists go through write_obj
            /// under tags 2 and 8, and the integers go through write_integer.
            /// </summary>
            public override int encode(SprotoStream stream)
            {
                this.serialize.open (stream);
                if (base.has_field.has_field (0)) {
                    this.serialize.write_integer (this.code, 1);
                }
                if (base.has_field.has_field(1))
                {
                    this.serialize.write_obj(this.items, 2);
                }
                if (base.has_field.has_field (2)) {
                    this.serialize.write_integer (this.medal, 3);
                }
                if (base.has_field.has_field (3)) {
                    this.serialize.write_integer (this.hero_exp, 4);
                }
                if (base.has_field.has_field (4)) {
                    this.serialize.write_integer (this.chest_id, 5);
                }
                if (base.has_field.has_field (5)) {
                    this.serialize.write_integer (this.daily_victory_count, 6);
                }
                if (base.has_field.has_field(6))
                {
                    this.serialize.write_integer(this.grade_level_up, 7);
                }
                if (base.has_field.has_field(7))
                {
                    this.serialize.write_obj(this.grade_level_up_items, 8);
                }
                return this.serialize.close ();
            }

            /// <summary>
            /// Scalar fields print as name:value; while both item lists print bare items. Example:
            /// with only items holding one item A and medal 30 set, the output is {A;medal:30;},
            /// where A is that item's own ToString.
            /// </summary>
            public override string ToString()
            {
                string str = "{";
                if (base.has_field.has_field (0)) {
                    str += "code:" + this.code.ToString () + ";";
                }
                if (base.has_field.has_field(1))
                {
                    // Items are appended in list order, each followed by ;, with no items: label.
                    foreach (player.Item item in this.items)
                    {
                        str += item.ToString() + ";";
                    }
                }
                if (base.has_field.has_field (2)) {
                    str += "medal:" + this.medal.ToString () + ";";
                }
                if (base.has_field.has_field (3)) {
                    str += "hero_exp:" + this.hero_exp.ToString () + ";";
                }
                if (base.has_field.has_field (4)) {
                    str += "chest_id:" + this.chest_id.ToString () + ";";
                }
                if (base.has_field.has_field (5)) {
                    str += "daily_victory_count:" + this.daily_victory_count.ToString () + ";";
                }
                if (base.has_field.has_field(6))
                {
                    str += "grade_level_up:" + this.grade_level_up.ToString() + ";";
                }
                if (base.has_field.has_field(7))
                {
                    // Grade items are printed the same bare way as items, so in the string they
                    // can be told apart only by where they sit, after the grade_level_up entry.
                    foreach (player.Item item in this.grade_level_up_items)
                    {
                        str += item.ToString() + ";";
                    }
                }
                return str + "}";
            }
        }
    }
}
