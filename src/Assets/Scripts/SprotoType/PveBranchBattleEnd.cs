/*
 * Defines the request and response used when a PvE branch battle ends. The request reports pve_id,
 * wave, score, a result string and a detail_score object, and the response carries one integer
 * code. Both types turn their fields into tagged binary form and back. Each setter marks bit i,
 * which encode writes as tag i+1 and decode maps back. ToString lists the set fields in bit order.
 */
namespace SprotoType
{
    using System.Runtime.CompilerServices;
    using Sproto;

    public class PveBranchBattleEnd
    {
        /// <summary>
        /// Five fields on bits 0 to 4 and wire tags 1 to 5; max_field_count is 6.
        /// </summary>
        public class request : SprotoTypeBase
        {
            private static int max_field_count = 6;

            public request() : base(max_field_count) { }

            /// <summary>
            /// Decodes at once, so a request built from a buffer has its Has* flags matching the
            /// tags that were found.
            /// </summary>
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

            #region wave 结束波数
            private long _wave;

            public long wave {
                get {
                    return _wave;
                }
                // Marks bit 1 for any value, so a wave of 0 that is assigned is still sent.
                set {
                    base.has_field.set_field(1, true);
                    this._wave = value;
                }
            }

            public bool HasWave {
                get {
                    return base.has_field.has_field(1);
                }
            }
            #endregion

            #region score 战斗得分
            private long _score;

            public long score {
                get {
                    return _score;
                }
                set {
                    // Same presence rule: a score of 0 counts as set once assigned.
                    base.has_field.set_field(2, true);
                    this._score = value;
                }
            }

            public bool HasScore {
                get {
                    return base.has_field.has_field(2);
                }
            }
            #endregion

            #region result 战斗结果
            /// <summary>
            /// String field on bit 3; until it is assigned it reads null and HasResult is false.
            /// </summary>
            private string _result;

            public string result {
                get {
                    return _result;
                }
                set {
                    base.has_field.set_field(3, true);
                    this._result = value;
                }
            }

            public bool HasResult {
                get {
                    return base.has_field.has_field(3);
                }
            }
            #endregion

            #region detail_score 战斗详细结果
            /// <summary>
            /// Nested message object; decode builds it with read_obj&lt;rep.DetailScore&gt;, and
            /// encode hands it to write_obj under tag 5.
            /// </summary>
            private rep.DetailScore _detail_score;

            public rep.DetailScore detail_score {
                get {
                    return _detail_score;
                }
                set {
                    base.has_field.set_field(4, true);
                    this._detail_score = value;
                }
            }

            public bool HasDetail_score {
                get {
                    return base.has_field.has_field(4);
                }
            }
            #endregion

            /// <summary>
            /// Reads tags until read_tag returns -1. Tags 1 to 3 are integers, tag 4 is a string
            /// and tag 5 is a nested object, each stored through its setter. A repeated tag
            /// overwrites the earlier value.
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
                        this.wave = base.deserialize.read_integer ();
                        break;
                    case 3:
                        this.score = base.deserialize.read_integer ();
                        break;
                    case 4:
                        this.result = base.deserialize.read_string ();
                        break;
                    case 5:
                        this.detail_score = base.deserialize.read_obj<rep.DetailScore>();
                        break;
                    // Any other tag goes to read_unknow_data without touching a field, and reading
                    // carries on.
                    default:
                        base.deserialize.read_unknow_data ();
                        break;
                    }
                }
            }

            /// <summary>
            /// Writes the set fields between open and close, with tags rising from 1 to 5 in the
            /// order of the if-chain, and returns the int from close.
            /// </summary>
            public override int encode(SprotoStream stream)
            {
                this.serialize.open (stream);
                if (base.has_field.has_field (0)) {
                    this.serialize.write_integer (this.pve_id, 1);
                }
                if (base.has_field.has_field (1)) {
                    this.serialize.write_integer (this.wave, 2);
                }
                if (base.has_field.has_field (2)) {
                    this.serialize.write_integer (this.score, 3);
                }
                if (base.has_field.has_field (3)) {
                    this.serialize.write_string (this.result, 4);
                }
                if (base.has_field.has_field (4)) {
                    this.serialize.write_obj (this.detail_score, 5);
                }
                return this.serialize.close ();
            }

            /// <summary>
            /// Example: with only wave 3 and result win set, the output is {wave:3;result:win;}.
            /// detail_score is shown through its own ToString.
            /// </summary>
            public override string ToString()
            {
                string str = "{";
                if (base.has_field.has_field (0)) {
                    str += "pve_id:" + this.pve_id.ToString () + ";";
                }
                if (base.has_field.has_field (1)) {
                    str += "wave:" + this.wave.ToString () + ";";
                }
                if (base.has_field.has_field (2)) {
                    str += "score:" + this.score.ToString () + ";";
                }
                if (base.has_field.has_field (3)) {
                    str += "result:" + this.result.ToString () + ";";
                }
                if (base.has_field.has_field (4)) {
                    str += "detail_score:" + this.detail_score.ToString () + ";";
                }
                return str + "}";
            }
        }

        /// <summary>
        /// Response message with one integer code on bit 0 and tag 1; max_field_count is 2.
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
            /// Tag 1 fills code, and anything else goes to read_unknow_data.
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
            /// Gives {code:N;} when code is set and {} otherwise.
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
