/*
 * Defines a request that sends one optional uid integer and a response that returns a dictionary
 * of player.Mail keyed by string. Each side marks presence in its setter and writes only marked
 * fields, using tag 1 and bit 0 in both types. When the response is decoded, the map's keys come
 * from each decoded mail's own mail_id, through a delegate passed to read_map.
 */
namespace SprotoType
{

    public class LoadMail
    {
        public class request : Sproto.SprotoTypeBase
        {
            private static int max_field_count = 2;

            public request() : base(max_field_count)
            {
            }
            public request(byte[] buffer) : base(max_field_count, buffer)
            {
                decode();
            }

            /// <summary>
            /// uid is 0 and HasUid is false until the field is assigned or decoded.
            /// </summary>
            private long _uid;
            public long uid
            {
                get { return _uid; }
                set { has_field.set_field(0, true); _uid = value; }
            }
            public bool HasUid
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

                            uid = deserialize.read_integer();
                            break;
                        default:
                            deserialize.read_unknow_data();
                            break;
                    }
                }
            }

            public override int encode(Sproto.SprotoStream stream)
            {
                this.serialize.open(stream);
                if (has_field.has_field(0))
                {
                    // Written only when bit 0 is set, so a uid of 0 that was assigned is still
                    // sent.
                    serialize.write_integer(this.uid, 1);
                }
                return this.serialize.close();
            }

            public override string ToString()
            {
                string outString = "{";
                if (has_field.has_field(0))
                {
                    outString += "uid:" + uid.ToString() + ";";
                }
                outString += "}";
                return outString;
            }
        }
        public class response : Sproto.SprotoTypeBase
        {
            private static int max_field_count = 2;

            public response() : base(max_field_count)
            {
            }
            public response(byte[] buffer) : base(max_field_count, buffer)
            {
                decode();
            }

            /// <summary>
            /// Keyed by string; after decode, each key equals the mail_id of the mail stored under
            /// it.
            /// </summary>
            System.Collections.Generic.Dictionary<string, player.Mail> _mails;
            public System.Collections.Generic.Dictionary<string, player.Mail> mails
            {
                get { return _mails; }
                // Stores the reference and marks bit 0, so mails added to the same dictionary
                // later are included when encode runs.
                set { has_field.set_field(0, true); _mails = value; }
            }
            public bool HasMails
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

                            // The delegate maps each decoded mail to its key: a mail whose mail_id
                            // is "m1" is stored under "m1".
                            mails = deserialize.read_map<string, player.Mail>(delegate (player.Mail v) {
                                return v.mail_id;
                            });
                            break;
                        default:
                            deserialize.read_unknow_data();
                            break;
                    }
                }
            }

            public override int encode(Sproto.SprotoStream stream)
            {
                this.serialize.open(stream);
                if (has_field.has_field(0))
                {
                    // The whole dictionary is written as one object field under tag 1, the
                    // counterpart of read_map in decode.
                    serialize.write_obj(this.mails, 1);
                }
                return this.serialize.close();
            }

            public override string ToString()
            {
                string outString = "{";
                if (has_field.has_field(0))
                {
                    // Each mail prints as key, comma, the mail's ToString, then a semicolon, with
                    // no field label. A present but empty dictionary prints "{}", the same as an
                    // absent one.
                    foreach (var v in mails)
                    {
                        outString += v.Key + "," + v.Value.ToString() + ";";
                    }
                }
                outString += "}";
                return outString;
            }
        }
    }
}
