/*
 * Defines a request that carries one string, bf_id, on bit 0, sent as wire tag 1, and turns it
 * into tagged binary form and back. Only a request type is defined for this message.
 */
namespace SprotoType
{
    using System.Runtime.CompilerServices;
    using Sproto;

    public class PvpBattleStartNotify
    {
        public class request : SprotoTypeBase
        {
            private static int max_field_count = 2;

            public request() : base(max_field_count) { }

            public request(byte[] buffer) : base(max_field_count, buffer) {
                this.decode ();
            }

            #region bf_id 战场Id
            private string _bf_id;

            public string bf_id {
                get {
                    return _bf_id;
                }
                set {
                    // Any assignment, null or empty included, marks bit 0 present.
                    base.has_field.set_field(0, true);
                    this._bf_id = value;
                }
            }

            public bool HasBf_id {
                get {
                    return base.has_field.has_field(0);
                }
            }
            #endregion

            protected override void decode ()
            {
                int tag = -1;
                // Loops until read_tag gives -1. Tag 1 is read as a string into bf_id, and any
                // other tag goes to read_unknow_data.
                while(-1 != (tag = base.deserialize.read_tag()))
                {
                    switch (tag) {
                    case 1:
                        this.bf_id = base.deserialize.read_string ();
                        break;
                    default:
                        base.deserialize.read_unknow_data ();
                        break;
                    }
                }
            }

            /// <summary>
            /// Writes bf_id under tag 1 only when bit 0 is set, and returns the int from close.
            /// </summary>
            public override int encode(SprotoStream stream)
            {
                this.serialize.open (stream);
                if (base.has_field.has_field (0)) {
                    this.serialize.write_string (this.bf_id, 1);
                }
                return this.serialize.close ();
            }

            /// <summary>
            /// Example: bf_id b1 gives {bf_id:b1;}, and an unset field gives {}.
            /// </summary>
            public override string ToString()
            {
                string str = "{";
                if (base.has_field.has_field (0)) {
                    str += "bf_id:" + this.bf_id.ToString () + ";";
                }
                return str + "}";
            }
        }
    }
}
