/*
 * Defines a request that carries one rep.PvpInput object. Unlike the other messages here, its bit
 * 0 is written and read as wire tag 2, not tag 1. encode, decode and ToString act only when that
 * bit is set.
 */
namespace SprotoType
{
    using System.Runtime.CompilerServices;
    using Sproto;

    public class PvpBattleUpdateNotify
    {
        public class request : SprotoTypeBase
        {
            private static int max_field_count = 2;

            public request() : base(max_field_count) { }

            public request(byte[] buffer) : base(max_field_count, buffer) {
                this.decode ();
            }

            #region inputs 输入
            /// <summary>
            /// Kept by reference; the setter raises bit 0 even though the wire tag is 2.
            /// </summary>
            private rep.PvpInput _inputs;

            public rep.PvpInput inputs {
                get {
                    return _inputs;
                }
                set {
                    base.has_field.set_field(0, true);
                    this._inputs = value;
                }
            }

            public bool HasInputs {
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
                    // Only tag 2 fills inputs. A tag 1 in the buffer goes to read_unknow_data and
                    // leaves inputs unset.
                    case 2:
                        this.inputs = base.deserialize.read_obj<rep.PvpInput>();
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
                    // Written as tag 2 to match decode; writing it under tag 1 would send it to
                    // read_unknow_data on the reading side.
                    this.serialize.write_obj(this.inputs, 2);
                }
                return this.serialize.close ();
            }

            /// <summary>
            /// Gives {inputs:...;} through the object's own ToString, or {} when unset.
            /// </summary>
            public override string ToString()
            {
                string str = "{";
                if (base.has_field.has_field (0)) {
                    str += "inputs:" + this.inputs.ToString () + ";";
                }
                return str + "}";
            }
        }
    }
}
