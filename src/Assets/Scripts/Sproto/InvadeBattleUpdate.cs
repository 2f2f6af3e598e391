/*
 * Defines a request carrying a level integer, a frame id and a dictionary of rep.Input objects,
 * plus a response returning a single code. Field presence follows the same pattern: setter-marked
 * bits 0 to 2 map to tags 1 to 3. decode rebuilds the dictionary by taking each decoded
 * rep.Input's own frame_id as its key.
 */
namespace SprotoType {

    public class InvadeBattleUpdate {
        public class request : Sproto.SprotoTypeBase {
            static int max_field_count = 4;
            public request() : base(max_field_count) {
            }
            public request(byte[] buffer) : base(max_field_count, buffer) {
                decode();
            }

            /// <summary>
            /// Bit 0, tag 1. This is distinct from frame_id, which uses bit 1 and tag 2.
            /// </summary>
            long _pve_level;
            public long pve_level {
                get { return _pve_level; }
                set { has_field.set_field(0, true); _pve_level = value; }
            }
            public bool HasPve_level {
                get { return has_field.has_field(0); }
            }
            long _frame_id;
            public long frame_id {
                get { return _frame_id; }
                set { has_field.set_field(1, true); _frame_id = value; }
            }
            public bool HasFrame_id {
                get { return has_field.has_field(1); }
            }
            /// <summary>
            /// Keyed by long. decode derives each key from the value's frame_id, so for entries
            /// built by decode the key and the value's frame_id agree.
            /// </summary>
            System.Collections.Generic.Dictionary<long, rep.Input> _inputs;
            public System.Collections.Generic.Dictionary<long, rep.Input> inputs {
                get { return _inputs; }
                // Assigning the dictionary marks bit 2; entries added later to the same instance
                // are seen by encode.
                set { has_field.set_field(2, true); _inputs = value; }
            }
            public bool HasInputs {
                get { return has_field.has_field(2); }
            }
            protected override void decode() {
                int tag = -1;
                while (-1 != (tag = deserialize.read_tag())) {
                    switch (tag) {
                        case 1:

                            pve_level = deserialize.read_integer();
                            break;
                        case 2:

                            frame_id = deserialize.read_integer();
                            break;
                        case 3:

                            // The delegate picks the key for each element: an input whose frame_id
                            // is 17 lands under key 17. The request's own top-level frame_id is a
                            // separate field and plays no part in the keys.
                            inputs = deserialize.read_map<long, rep.Input>(delegate (rep.Input v) {
                                return v.frame_id;
                            });
                            break;
                        default:
                            deserialize.read_unknow_data();
                            break;
                    }
                }
            }

            public override int encode(Sproto.SprotoStream stream) {
                this.serialize.open(stream);
                if (has_field.has_field(0)) {
                    serialize.write_integer(this.pve_level, 1);
                }
                if (has_field.has_field(1)) {
                    serialize.write_integer(this.frame_id, 2);
                }
                if (has_field.has_field(2)) {
                    // The dictionary is handed whole to write_obj under tag 3, the counterpart of
                    // read_map in decode.
                    serialize.write_obj(this.inputs, 3);
                }
                return this.serialize.close();
            }

            public override string ToString() {
                string outString = "{";
                if (has_field.has_field(0)) {
                    outString += "pve_level:" + pve_level.ToString() + ";";
                }
                if (has_field.has_field(1)) {
                    outString += "frame_id:" + frame_id.ToString() + ";";
                }
                if (has_field.has_field(2)) {
                    // Each entry prints as key, comma, the input's ToString, then a semicolon; an
                    // entry under key 17 begins "17,".
                    foreach (var v in inputs) {
                        outString += v.Key + "," + v.Value.ToString() + ";";
                    }
                }
                outString += "}";
                return outString;
            }
        }
        /// <summary>
        /// One optional integer code under tag 1, bit 0.
        /// </summary>
        public class response : Sproto.SprotoTypeBase {
            static int max_field_count = 2;
            public response() : base(max_field_count) {
            }
            public response(byte[] buffer) : base(max_field_count, buffer) {
                decode();
            }

            long _code;
            public long code {
                get { return _code; }
                set { has_field.set_field(0, true); _code = value; }
            }
            public bool HasCode {
                get { return has_field.has_field(0); }
            }
            /// <summary>
            /// Only tag 1 is known; other tags go to read_unknow_data. An absent tag 1 leaves code
            /// at 0 with HasCode false.
            /// </summary>
            protected override void decode() {
                int tag = -1;
                while (-1 != (tag = deserialize.read_tag())) {
                    switch (tag) {
                        case 1:

                            code = deserialize.read_integer();
                            break;
                        default:
                            deserialize.read_unknow_data();
                            break;
                    }
                }
            }

            public override int encode(Sproto.SprotoStream stream) {
                this.serialize.open(stream);
                if (has_field.has_field(0)) {
                    serialize.write_integer(this.code, 1);
                }
                return this.serialize.close();
            }

            public override string ToString() {
                string outString = "{";
                if (has_field.has_field(0)) {
                    // Example: code = 0 set explicitly still prints "{code:0;}", while an unset
                    // code prints "{}".
                    outString += "code:" + code.ToString() + ";";
                }
                outString += "}";
                return outString;
            }
        }
    }
}
