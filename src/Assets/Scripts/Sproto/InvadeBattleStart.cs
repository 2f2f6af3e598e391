/*
 * Defines a request and response pair. The request bundles seven optional fields under tags 1 to
 * 7: a level integer, a list of tower integers, a nested rep.Hero, a list of rep.Tech, a version
 * string, a music integer and a random seed. The response returns a single log_id string. Presence
 * bit n maps to wire tag n + 1, and setters set the bit. encode writes only set fields in
 * ascending tag order, and the buffer constructors decode at once.
 */
namespace SprotoType
{

    public class InvadeBattleStart
    {
        /// <summary>
        /// Fields are independent: a request may carry any subset of the seven, and an unset field
        /// is simply absent from the encoded message.
        /// </summary>
        public class request : Sproto.SprotoTypeBase
        {
            private static int max_field_count = 8;

            public request() : base(max_field_count)
            {
            }
            public request(byte[] buffer) : base(max_field_count, buffer)
            {
                decode();
            }

            private long _pve_level;
            public long pve_level
            {
                get { return _pve_level; }
                set { has_field.set_field(0, true); _pve_level = value; }
            }
            public bool HasPve_level
            {
                get { return has_field.has_field(0); }
            }

            /// <summary>
            /// A list of integers, not objects. It is read with read_integer_list and written with
            /// write_integer rather than the object calls.
            /// </summary>
            System.Collections.Generic.List<long> _towers;
            public System.Collections.Generic.List<long> towers
            {
                get { return _towers; }
                // Only the reference is stored, so elements added to the same list after
                // assignment are still encoded, because encode reads the field when it is called.
                set { has_field.set_field(1, true); _towers = value; }
            }
            public bool HasTowers
            {
                get { return has_field.has_field(1); }
            }

            /// <summary>
            /// Nested rep.Hero, read with read_obj and written with write_obj under tag 3.
            /// </summary>
            private rep.Hero _hero;
            public rep.Hero hero
            {
                get { return _hero; }
                set { has_field.set_field(2, true); _hero = value; }
            }
            public bool HasHero
            {
                get { return has_field.has_field(2); }
            }

            /// <summary>
            /// Unlike towers, this list holds nested objects and uses read_obj_list and write_obj.
            /// </summary>
            System.Collections.Generic.List<rep.Tech> _techs;
            public System.Collections.Generic.List<rep.Tech> techs
            {
                get { return _techs; }
                set { has_field.set_field(3, true); _techs = value; }
            }
            public bool HasTechs
            {
                get { return has_field.has_field(3); }
            }

            /// <summary>
            /// Written with write_string; setting it marks bit 4 regardless of its content.
            /// </summary>
            private string _version;
            public string version
            {
                get { return _version; }
                set { has_field.set_field(4, true); _version = value; }
            }
            public bool HasVersion
            {
                get { return has_field.has_field(4); }
            }

            private long _music;
            public long music
            {
                get { return _music; }
                set { has_field.set_field(5, true); _music = value; }
            }
            public bool HasMusic
            {
                get { return has_field.has_field(5); }
            }

            /// <summary>
            /// Bit 6, tag 7: the last of the request's fields.
            /// </summary>
            private long _random_seed;
            public long random_seed
            {
                get { return _random_seed; }
                set { has_field.set_field(6, true); _random_seed = value; }
            }
            public bool HasRandom_seed
            {
                get { return has_field.has_field(6); }
            }

            /// <summary>
            /// Each case mirrors one write in encode, with the same tag and the same codec family.
            /// Adding a field needs a new bit, a new case here and a matching write in encode with
            /// the same tag; otherwise the two sides stop agreeing.
            /// </summary>
            protected override void decode()
            {
                int tag = -1;
                while (-1 != (tag = deserialize.read_tag()))
                {
                    switch (tag)
                    {
                        case 1:

                            pve_level = deserialize.read_integer();
                            break;
                        case 2:

                            towers = deserialize.read_integer_list();
                            break;
                        case 3:

                            hero = deserialize.read_obj<rep.Hero>();
                            break;
                        case 4:

                            techs = deserialize.read_obj_list<rep.Tech>();
                            break;
                        case 5:

                            version = deserialize.read_string();
                            break;
                        case 6:

                            music = deserialize.read_integer();
                            break;
                        case 7:

                            random_seed = deserialize.read_integer();
                            break;
                        default:
                            deserialize.read_unknow_data();
                            break;
                    }
                }
            }

            /// <summary>
            /// Tags are written 1 to 7 in sequence; the decode loop does not depend on that order.
            /// </summary>
            public override int encode(Sproto.SprotoStream stream)
            {
                this.serialize.open(stream);
                if (has_field.has_field(0))
                {
                    serialize.write_integer(this.pve_level, 1);
                }
                if (has_field.has_field(1))
                {
                    // write_integer is given the whole list here, the list counterpart of
                    // read_integer_list.
                    serialize.write_integer(this.towers, 2);
                }
                if (has_field.has_field(2))
                {
                    serialize.write_obj(this.hero, 3);
                }
                if (has_field.has_field(3))
                {
                    // The rep.Tech list is written as one object field under tag 4.
                    serialize.write_obj(this.techs, 4);
                }
                if (has_field.has_field(4))
                {
                    serialize.write_string(this.version, 5);
                }
                if (has_field.has_field(5))
                {
                    serialize.write_integer(this.music, 6);
                }
                if (has_field.has_field(6))
                {
                    serialize.write_integer(this.random_seed, 7);
                }
                return this.serialize.close();
            }

            public override string ToString()
            {
                string outString = "{";
                if (has_field.has_field(0))
                {
                    outString += "pve_level:" + pve_level.ToString() + ";";
                }
                // List fields print their elements without a label. Towers [4, 9] add "4;9;", and
                // the techs follow with each element's own ToString, so the two lists can only be
                // told apart by position.
                if (has_field.has_field(1))
                {
                    foreach (var v in towers)
                    {
                        outString += v.ToString() + ";";
                    }
                }
                if (has_field.has_field(2))
                {
                    outString += "hero:" + hero.ToString() + ";";
                }
                if (has_field.has_field(3))
                {
                    foreach (var v in techs)
                    {
                        outString += v.ToString() + ";";
                    }
                }
                if (has_field.has_field(4))
                {
                    outString += "version:" + version.ToString() + ";";
                }
                if (has_field.has_field(5))
                {
                    outString += "music:" + music.ToString() + ";";
                }
                if (has_field.has_field(6))
                {
                    outString += "random_seed:" + random_seed.ToString() + ";";
                }
                // Example: pve_level = 2 and music = 1, with nothing else set, gives
                // "{pve_level:2;music:1;}".
                outString += "}";
                return outString;
            }
        }
        /// <summary>
        /// A single optional string, log_id, under tag 1 and presence bit 0.
        /// </summary>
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

            private string _log_id;
            public string log_id
            {
                get { return _log_id; }
                set { has_field.set_field(0, true); _log_id = value; }
            }
            public bool HasLog_id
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

                            // The read_string result goes through the setter, so HasLog_id turns
                            // true only when tag 1 was present.
                            log_id = deserialize.read_string();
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
                    serialize.write_string(this.log_id, 1);
                }
                return this.serialize.close();
            }

            public override string ToString()
            {
                string outString = "{";
                if (has_field.has_field(0))
                {
                    // Printed only when present; with nothing set the result is "{}".
                    outString += "log_id:" + log_id.ToString() + ";";
                }
                outString += "}";
                return outString;
            }
        }
    }
}
