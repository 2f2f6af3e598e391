/*
 * Defines a request that sends one rep.PvpOneInput object on bit 0, sent as wire tag 1. encode,
 * decode and ToString act only when that bit is set.
 */
namespace SprotoType
{
    using System.Runtime.CompilerServices;
    using Sproto;

    public class PvpBattleUpdate
    {
        public class request : SprotoTypeBase
        {
            private static int max_field_count = 2;

            public request() : base(max_field_count) { }

            public request(byte[] buffer) : base(max_field_count, buffer) {
                this.decode ();
            }

            #region one_input 输入
            /// <summary>
            /// Kept by reference, and handed whole to write_obj when encoding.
            /// </summary>
            private rep.PvpOneInput _one_input;

            public rep.PvpOneInput one_input {
                get {
                    return _one_input;
                }
                set {
                    base.has_field.set_field(0, true);
                    this._one_input = value;
                }
            }

            public bool HasOne_input {
                get {
                    return base.has_field.has_field(0);
                }
            }
            #endregion

            protected override void decode ()
            {
                int tag = -1;
                // Reading stops when read_tag returns -1, and tags other than 1 go to
                // read_unknow_data.
                while(-1 != (tag = base.deserialize.read_tag()))
                {
                    switch (tag) {
                    case 1:
                        // read_obj decodes the nested input before the setter stores it and raises
                        // bit 0.
                        this.one_input = base.deserialize.read_obj<rep.PvpOneInput>();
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
                    this.serialize.write_obj(this.one_input, 1);
                }
                return this.serialize.close ();
            }

            /// <summary>
            /// Gives {one_input:...;} using the input's own ToString, or {} when unset.
            /// </summary>
            public override string ToString()
            {
                string str = "{";
                if (base.has_field.has_field (0)) {
                    str += "one_input:" + this.one_input.ToString () + ";";
                }
                return str + "}";
            }
        }
    }
}
