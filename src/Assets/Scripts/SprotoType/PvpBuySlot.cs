/*
 * Defines the request and response for buying a PvP slot, plus a constant tag from
 * MessageId.PvpBuySlot. The request sends uid and index as integers, and the response returns a
 * list of player.PvpChestGroove records. Each field uses presence bit i and wire tag i+1. encode,
 * decode and ToString handle only fields whose bit is set, and a buffer given to a constructor is
 * decoded at once.
 */
namespace SprotoType
{
    using System.Runtime.CompilerServices;
    using System.Collections.Generic;
    using Sproto;

    public class PvpBuySlot
    {
        /// <summary>
        /// The int form of the MessageId entry, a compile-time constant shared by both nested
        /// types.
        /// </summary>
        public const int tag = (int)MessageId.PvpBuySlot;
        /// <summary>
        /// Request message: two fields on bits 0 and 1 and tags 1 and 2; max_field_count is 3.
        /// </summary>
        public class request : SprotoTypeBase
        {
            private static int max_field_count = 3;

            public request() : base(max_field_count) { }

            public request(byte[] buffer) : base(max_field_count, buffer) {
                this.decode ();
            }

            #region uid 玩家id
            private long _uid;

            public long uid {
                get {
                    return _uid;
                }
                set {
                    base.has_field.set_field(0, true);
                    this._uid = value;
                }
            }

            public bool HasUid {
                get {
                    return base.has_field.has_field(0);
                }
            }
            #endregion

            #region index 格子编号
            private long _index;

            public long index {
                get {
                    return _index;
                }
                // Marks bit 1 for any value, so an index of 0 is still written.
                set {
                    base.has_field.set_field(1, true);
                    this._index = value;
                }
            }

            public bool HasIndex {
                get {
                    return base.has_field.has_field(1);
                }
            }
            #endregion

            /// <summary>
            /// Tags 1 and 2 are read as integers into uid and index. Any other tag goes to
            /// read_unknow_data, and the loop ends when read_tag gives -1.
            /// </summary>
            protected override void decode ()
            {
                int tag = -1;
                while(-1 != (tag = base.deserialize.read_tag()))
                {
                    switch (tag) {
                    case 1:
                        this.uid = base.deserialize.read_integer ();
                        break;
                    case 2:
                        this.index = base.deserialize.read_integer ();
                        break;
                    default:
                        base.deserialize.read_unknow_data ();
                        break;
                    }
                }
            }

            /// <summary>
            /// Writes uid then index, each only if its bit is set.
            /// </summary>
            public override int encode(SprotoStream stream)
            {
                this.serialize.open (stream);
                if (base.has_field.has_field (0)) {
                    this.serialize.write_integer (this.uid, 1);
                }
                if (base.has_field.has_field (1)) {
                    this.serialize.write_integer (this.index, 2);
                }
                return this.serialize.close ();
            }

            /// <summary>
            /// Example: uid 100 and index 2 give {uid:100;index:2;}.
            /// </summary>
            public override string ToString()
            {
                string str = "{";
                if (base.has_field.has_field (0)) {
                    str += "uid:" + this.uid.ToString () + ";";
                }
                if (base.has_field.has_field (1)) {
                    str += "index:" + this.index.ToString () + ";";
                }
                return str + "}";
            }
        }

        /// <summary>
        /// Response message: one list field on bit 0 and tag 1; max_field_count is 2.
        /// </summary>
        public class response : SprotoTypeBase
        {
            private static int max_field_count = 2;

            public response() : base(max_field_count) { }

            public response(byte[] buffer) : base(max_field_count, buffer) {
                this.decode ();
            }

            #region pvp_chest_groove pvp宝箱变动记录, 包括购买格子
            /// <summary>
            /// Kept by reference, so changes to the list after assignment show up in a later
            /// encode.
            /// </summary>
            private List<player.PvpChestGroove> _pvp_chest_groove;

            public List<player.PvpChestGroove> pvp_chest_groove {
                get {
                    return _pvp_chest_groove;
                }
                set {
                    base.has_field.set_field(0, true);
                    this._pvp_chest_groove = value;
                }
            }

            public bool HasPvp_chest_groove {
                get {
                    return base.has_field.has_field(0);
                }
            }
            #endregion

            protected override void decode ()
            {
                int tag = -1;
                while(-1 != (tag = base.deserialize.read_tag()))
                {
                    switch (tag) {
                    case 1:
                        // read_obj_list reads the whole list, and the setter stores it and raises
                        // bit 0.
                        this.pvp_chest_groove = base.deserialize.read_obj_list<player.PvpChestGroove>();
                        break;
                    default:
                        base.deserialize.read_unknow_data ();
                        break;
                    }
                }
            }

            public override int encode(SprotoStream stream)
            {
                this.serialize.open (stream);
                if (base.has_field.has_field(0))
                {
                    // Written with write_obj under tag 1 only when bit 0 is set.
                    this.serialize.write_obj(this.pvp_chest_groove, 1);
                }
                return this.serialize.close ();
            }

            /// <summary>
            /// Records print bare, each through its own ToString followed by ;, with no field
            /// label. A list that is unset or empty gives {}.
            /// </summary>
            public override string ToString()
            {
                string str = "{";
                if (base.has_field.has_field(0))
                {
                    foreach (player.PvpChestGroove item in this.pvp_chest_groove)
                    {
                        str += item.ToString() + ";";
                    }
                }
                return str + "}";
            }
        }
    }
}
