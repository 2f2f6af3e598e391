/*
 * Defines a request and response pair. The request carries a level id, an integer win flag, a
 * result string and a nested rep.DetailScore under tags 1 to 4. The response returns a code and a
 * list of player.Chest. Both follow the same pattern: setters mark presence bits, encode writes
 * only marked fields in tag order between serialize.open and serialize.close, and the buffer
 * constructor decodes immediately. Presence bit n always pairs with wire tag n + 1.
 */
namespace SprotoType
{

    public class InvadeBattleEnd
    {
        /// <summary>
        /// Four optional fields; any subset may be set, and only the set ones are written.
        /// </summary>
        public class request : Sproto.SprotoTypeBase
        {
            private static int max_field_count = 5;

            public request() : base(max_field_count)
            {
            }
            /// <summary>
            /// Decodes the buffer right after the base constructor has taken it, so the object is
            /// complete when the constructor returns.
            /// </summary>
            public request(byte[] buffer) : base(max_field_count, buffer)
            {
                decode();
            }

            private long _map_level_id;
            public long map_level_id
            {
                get { return _map_level_id; }
                set { has_field.set_field(0, true); _map_level_id = value; }
            }
            public bool HasMap_level_id
            {
                get { return has_field.has_field(0); }
            }

            /// <summary>
            /// A long rather than a bool: decode reads it with read_integer and encode writes it
            /// with write_integer. Which values count as a win is up to the callers.
            /// </summary>
            private long _is_win;
            public long is_win
            {
                get { return _is_win; }
                set { has_field.set_field(1, true); _is_win = value; }
            }
            public bool HasIs_win
            {
                get { return has_field.has_field(1); }
            }

            /// <summary>
            /// Assigning result sets presence bit 2 whatever string is given.
            /// </summary>
            private string _result;
            public string result
            {
                get { return _result; }
                set { has_field.set_field(2, true); _result = value; }
            }
            public bool HasResult
            {
                get { return has_field.has_field(2); }
            }

            private rep.DetailScore _detail_score;
            public rep.DetailScore detail_score
            {
                get { return _detail_score; }
                set { has_field.set_field(3, true); _detail_score = value; }
            }
            public bool HasDetail_score
            {
                get { return has_field.has_field(3); }
            }

            /// <summary>
            /// Tags may arrive in any order. Each case assigns through the property, so the
            /// matching Has flag becomes true. A tag missing from the buffer leaves its field at
            /// its default, with the flag false.
            /// </summary>
            protected override void decode()
            {
                int tag = -1;
                while (-1 != (tag = deserialize.read_tag()))
                {
                    switch (tag)
                    {
                        case 1:

                            map_level_id = deserialize.read_integer();
                            break;
                        case 2:

                            is_win = deserialize.read_integer();
                            break;
                        case 3:

                            result = deserialize.read_string();
                            break;
                        case 4:

                            detail_score = deserialize.read_obj<rep.DetailScore>();
                            break;
                        default:
                            deserialize.read_unknow_data();
                            break;
                    }
                }
            }

            /// <summary>
            /// Writes fields in ascending tag order, 1 through 4, skipping any whose presence bit
            /// is clear. The int returned by serialize.close is what this method returns.
            /// </summary>
            public override int encode(Sproto.SprotoStream stream)
            {
                this.serialize.open(stream);
                if (has_field.has_field(0))
                {
                    serialize.write_integer(this.map_level_id, 1);
                }
                if (has_field.has_field(1))
                {
                    serialize.write_integer(this.is_win, 2);
                }
                if (has_field.has_field(2))
                {
                    serialize.write_string(this.result, 3);
                }
                if (has_field.has_field(3))
                {
                    serialize.write_obj(this.detail_score, 4);
                }
                return this.serialize.close();
            }

            public override string ToString()
            {
                // Example: map_level_id = 12 and is_win = 1, with nothing else set, gives
                // "{map_level_id:12;is_win:1;}".
                string outString = "{";
                if (has_field.has_field(0))
                {
                    outString += "map_level_id:" + map_level_id.ToString() + ";";
                }
                if (has_field.has_field(1))
                {
                    outString += "is_win:" + is_win.ToString() + ";";
                }
                if (has_field.has_field(2))
                {
                    outString += "result:" + result.ToString() + ";";
                }
                if (has_field.has_field(3))
                {
                    outString += "detail_score:" + detail_score.ToString() + ";";
                }
                outString += "}";
                return outString;
            }
        }
        /// <summary>
        /// Two optional fields: an integer code (tag 1, bit 0) and a player.Chest list (tag 2, bit
        /// 1).
        /// </summary>
        public class response : Sproto.SprotoTypeBase
        {
            private static int max_field_count = 3;

            public response() : base(max_field_count)
            {
            }
            public response(byte[] buffer) : base(max_field_count, buffer)
            {
                decode();
            }

            /// <summary>
            /// code is 0 and HasCode is false until the field is assigned or decoded.
            /// </summary>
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

            System.Collections.Generic.List<player.Chest> _boss_chest_item;
            public System.Collections.Generic.List<player.Chest> boss_chest_item
            {
                get { return _boss_chest_item; }
                set { has_field.set_field(1, true); _boss_chest_item = value; }
            }
            public bool HasBoss_chest_item
            {
                get { return has_field.has_field(1); }
            }

            protected override void decode()
            {
                int tag = -1;
                while (-1 != (tag = deserialize.read_tag()))
                {
                    switch (tag)
                    {
                        case 1:

                            code = deserialize.read_integer();
                            break;
                        case 2:

                            // read_obj_list builds the list; the setter then marks bit 1.
                            boss_chest_item = deserialize.read_obj_list<player.Chest>();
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
                    serialize.write_integer(this.code, 1);
                }
                if (has_field.has_field(1))
                {
                    // The list is passed whole to write_obj with tag 2, mirroring read_obj_list in
                    // decode.
                    serialize.write_obj(this.boss_chest_item, 2);
                }
                return this.serialize.close();
            }

            public override string ToString()
            {
                string outString = "{";
                if (has_field.has_field(0))
                {
                    outString += "code:" + code.ToString() + ";";
                }
                if (has_field.has_field(1))
                {
                    // Chests are appended without a field label, each followed by a semicolon. An
                    // empty list adds nothing, so it prints the same as an absent one.
                    foreach (var v in boss_chest_item)
                    {
                        outString += v.ToString() + ";";
                    }
                }
                outString += "}";
                return outString;
            }
        }
    }
}
