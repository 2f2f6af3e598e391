/*
 * Defines the request and response for a PvE battle update, each able to encode itself to a tagged
 * binary stream and decode itself from a buffer. The request sends pve_id, frame_id and a map of
 * inputs, and the response holds one integer code. Setters raise presence bit i, which is written
 * as wire tag i+1. encode, decode and ToString touch only fields whose bit is set, and a buffer
 * given to a constructor is decoded at once.
 */
namespace SprotoType
{
    using System.Runtime.CompilerServices;
    using System.Collections.Generic;
    using Sproto;

    public class PveBattleUpdate
    {
        /// <summary>
        /// Three fields on bits 0 to 2 and tags 1 to 3; max_field_count is 4.
        /// </summary>
        public class request : SprotoTypeBase
        {
            private static int max_field_count = 4;

            public request() : base(max_field_count) { }

            public request(byte[] buffer) : base(max_field_count, buffer) {
                this.decode ();
            }

            #region pve_id 玩家序列化 Id
            private long _pve_id;

            public long pve_id {
                get {
                    return _pve_id;
                }
                set {
                    // Any assigned value, 0 included, marks the field present.
                    base.has_field.set_field(0, true);
                    this._pve_id = value;
                }
            }

            public bool HasPve_id {
                get {
                    return base.has_field.has_field(0);
                }
            }
            #endregion

            #region frame_id 服务器帧数
            /// <summary>
            /// Set through the setter on bit 1, so HasFrame_id tells an assigned frame 0 apart from
            /// one that was never set.
            /// </summary>
            private long _frame_id;

            public long frame_id {
                get {
                    return _frame_id;
                }
                set {
                    base.has_field.set_field(1, true);
                    this._frame_id = value;
                }
            }

            public bool HasFrame_id {
                get {
                    return base.has_field.has_field(1);
                }
            }
            #endregion

            #region inputs 新增操作输入
            /// <summary>
            /// Keyed by long; when decode fills it, each key is the frame_id of its own rep.Input
            /// value.
            /// </summary>
            private Dictionary<long, rep.Input> _inputs;

            public Dictionary<long, rep.Input> inputs {
                get {
                    return _inputs;
                }
                set {
                    base.has_field.set_field(2, true);
                    this._inputs = value;
                }
            }

            public bool HasInputs {
                get {
                    return base.has_field.has_field(2);
                }
            }
            #endregion

            /// <summary>
            /// Loops until read_tag gives -1; tags 1 and 2 are integers, tag 3 is the map, and any
            /// other tag goes to read_unknow_data.
            /// </summary>
            protected override void decode ()
            {
                int tag = -1;
                while(-1 != (tag = base.deserialize.read_tag()))
                {
	                switch (tag) {
	                case 1:
	                    this.pve_id = base.deserialize.read_integer ();
	                    break;
	                case 2:
	                    this.frame_id = base.deserialize.read_integer ();
	                    break;
					case 3:
                        // read_map is given v => v.frame_id as its key selector, so each decoded
                        // input's key comes from the input itself. Example: inputs whose frame_id
                        // values are 10 and 11 end up under keys 10 and 11.
                        this.inputs = base.deserialize.read_map<long, rep.Input>(v => v.frame_id);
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
                    this.serialize.write_integer (this.pve_id, 1);
                }
                if (base.has_field.has_field (1)) {
                    this.serialize.write_integer (this.frame_id, 2);
                }
                if (base.has_field.has_field(2))
                {
                    // The dictionary is passed to write_obj as it stands under tag 3. This method
                    // does not compare a caller's keys with each value's frame_id, while decode
                    // rebuilds keys from frame_id.
                    this.serialize.write_obj(this.inputs, 3);
                }
                return this.serialize.close ();
            }

            /// <summary>
            /// Example: pve_id 5 and frame_id 12 set gives {pve_id:5;frame_id:12;} before any map
            /// entries.
            /// </summary>
            public override string ToString()
            {
                string str = "{";
                if (base.has_field.has_field (0)) {
                    str += "pve_id:" + this.pve_id.ToString () + ";";
                }
                if (base.has_field.has_field (1)) {
                    str += "frame_id:" + this.frame_id.ToString () + ";";
                }
                if (base.has_field.has_field (2)) {
                    // Each map entry is written as key,value; with the value shown through its own
                    // ToString, so an entry keyed 10 starts with 10, and there is no inputs:
                    // label.
                    foreach (var item in this.inputs) {
                        str += item.Key.ToString () + "," + item.Value.ToString() + ";";
                    }
                }
                return str + "}";
            }
        }

        /// <summary>
        /// Response message with one integer field, code, on bit 0 and tag 1; max_field_count is 2.
        /// </summary>
        public class response : SprotoTypeBase
        {
            private static int max_field_count = 2;

            public response() : base(max_field_count) { }

            public response(byte[] buffer) : base(max_field_count, buffer) {
                this.decode ();
            }

            #region code 返回码, 0表示成功(已弃用)
            private long _code;

            public long code {
                get {
                    return _code;
                }
                set {
                    base.has_field.set_field(0, true);
                    this._code = value;
                }
            }

            public bool HasCode {
                get {
                    return base.has_field.has_field(0);
                }
            }
            #endregion

            /// <summary>
            /// Tag 1 fills code through its setter, and any other tag goes to read_unknow_data.
            /// </summary>
            protected override void decode ()
            {
                int tag = -1;
                while(-1 != (tag = base.deserialize.read_tag()))
                {
                    switch (tag) {
                    case 1:
                        this.code = base.deserialize.read_integer ();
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
                    this.serialize.write_integer (this.code, 1);
                }
                return this.serialize.close ();
            }

            /// <summary>
            /// With code set to 0 this gives {code:0;}, and unset it gives {}, so a zero code can
            /// be told apart from a missing one.
            /// </summary>
            public override string ToString()
            {
                string str = "{";
                if (base.has_field.has_field (0)) {
                    str += "code:" + this.code.ToString () + ";";
                }
                return str + "}";
            }
        }
    }
}
