/*
 * Defines a request for a PvP battle-end notice that carries winner and medal as integers on bits
 * 0 and 1, sent as wire tags 1 and 2. It encodes its set fields to a stream, decodes a buffer
 * inside its constructor and prints its set fields through ToString. Only a request type is
 * defined for this message.
 */
namespace SprotoType
{
    using System.Runtime.CompilerServices;
    using Sproto;

    public class PvpBattleEndNotify
    {

        /// <summary>
        /// Two fields; max_field_count is 3.
        /// </summary>
        public class request : SprotoTypeBase
        {
            private static int max_field_count = 3;

            public request() : base(max_field_count) { }

            public request(byte[] buffer) : base(max_field_count, buffer) {
                this.decode ();
            }

            #region winner 胜利者
            private long _winner;

            public long winner {
                get {
                    return _winner;
                }
                set {
                    // Assigning any winner value, 0 included, marks bit 0 present.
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

            #region medal 获得的奖牌
            private long _medal;

            public long medal {
                get {
                    return _medal;
                }
                set {
                    base.has_field.set_field(1, true);
                    this._medal = value;
                }
            }

            public bool HasMedal {
                get {
                    return base.has_field.has_field(1);
                }
            }
            #endregion

            /// <summary>
            /// Tag 1 fills winner and tag 2 fills medal, both through setters that raise their
            /// bits; any other tag goes to read_unknow_data and leaves both unset.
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
                        this.medal = base.deserialize.read_integer ();
                        break;
                    default:
                        base.deserialize.read_unknow_data ();
                        break;
                    }
                }
            }

            /// <summary>
            /// Writes winner under tag 1 and medal under tag 2, each only when its bit is set.
            /// </summary>
            public override int encode(SprotoStream stream)
            {
                this.serialize.open (stream);
                if (base.has_field.has_field (0)) {
                    this.serialize.write_integer (this.winner, 1);
                }
                if (base.has_field.has_field (1)) {
                    this.serialize.write_integer (this.medal, 2);
                }
                return this.serialize.close ();
            }

            /// <summary>
            /// Example: winner 2 and medal 15 give {winner:2;medal:15;}, and only medal 15 gives
            /// {medal:15;}.
            /// </summary>
            public override string ToString()
            {
                string str = "{";
                if (base.has_field.has_field (0)) {
                    str += "winner:" + this.winner.ToString () + ";";
                }
                if (base.has_field.has_field (1)) {
                    str += "medal:" + this.medal.ToString () + ";";
                }
                return str + "}";
            }
        }
    }
}
