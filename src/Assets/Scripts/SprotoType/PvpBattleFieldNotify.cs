/*
 * Defines a request that carries one pvp.BattleField object on bit 0, sent as wire tag 1, and
 * turns it into tagged binary form and back. The constructor that takes a buffer decodes it at
 * once.
 */
namespace SprotoType
{
    using System.Runtime.CompilerServices;
    using Sproto;

    public class PvpBattleFieldNotify
    {
        public class request : SprotoTypeBase
        {
            private static int max_field_count = 2;

            public request() : base(max_field_count) { }

            public request(byte[] buffer) : base(max_field_count, buffer) {
                this.decode ();
            }

            #region battlefield 战场
            /// <summary>
            /// Kept by reference, so changes to the object after assignment appear in a later
            /// encode.
            /// </summary>
            private pvp.BattleField _battlefield;

            public pvp.BattleField battlefield {
                get {
                    return _battlefield;
                }
                set {
                    base.has_field.set_field(0, true);
                    this._battlefield = value;
                }
            }

            public bool HasBattlefield {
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
                        // read_obj decodes the whole nested object before the setter stores it and
                        // raises bit 0.
                        this.battlefield = base.deserialize.read_obj<pvp.BattleField>();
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
                if (base.has_field.has_field (0)) {
                    // Written with write_obj under tag 1, and only when bit 0 is set.
                    this.serialize.write_obj(this.battlefield, 1);
                }
                return this.serialize.close ();
            }

            /// <summary>
            /// The output embeds the battlefield's own ToString as {battlefield:...;}, and gives {}
            /// when it is unset.
            /// </summary>
            public override string ToString()
            {
                string str = "{";
                if (base.has_field.has_field (0)) {
                    str += "battlefield:" + this.battlefield.ToString () + ";";
                }
                return str + "}";
            }
        }
    }
}
