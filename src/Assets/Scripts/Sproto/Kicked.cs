/*
 * Declares a request only, with one optional integer code under tag 1 and presence bit 0. The
 * setter records presence, and encode writes the code only when it is present. decode reads it
 * back from a buffer given to the constructor, and ToString shows it only when present.
 */
namespace SprotoType
{

    public class Kicked
    {
        public class request : Sproto.SprotoTypeBase
        {
            /// <summary>
            /// Passed to the base constructor by both constructors of this type.
            /// </summary>
            private static int max_field_count = 2;

            public request() : base(max_field_count)
            {
            }
            public request(byte[] buffer) : base(max_field_count, buffer)
            {
                decode();
            }

            private long _code;
            public long code
            {
                get { return _code; }
                set { has_field.set_field(0, true); _code = value; }
            }
            public bool HasCode
            {
                get { return has_field.has_field(0); }
            }

            protected override void decode()
            {
                int tag = -1;
                while (-1 != (tag = deserialize.read_tag()))
                {
                    switch (tag)
                    {
                        case 1:

                            // The result of read_integer goes through the setter, so HasCode
                            // becomes true.
                            code = deserialize.read_integer();
                            break;
                        default:
                            deserialize.read_unknow_data();
                            break;
                    }
                }
            }

            public override int encode(Sproto.SprotoStream stream)
            {
                // open starts the message on the given stream before any field is written.
                this.serialize.open(stream);
                if (has_field.has_field(0))
                {
                    serialize.write_integer(this.code, 1);
                }
                return this.serialize.close();
            }

            public override string ToString()
            {
                string outString = "{";
                if (has_field.has_field(0))
                {
                    // Example: code = 2 gives "{code:2;}"; no code gives "{}".
                    outString += "code:" + code.ToString() + ";";
                }
                outString += "}";
                return outString;
            }
        }
    }
}
