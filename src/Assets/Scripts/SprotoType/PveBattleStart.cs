/*
 * Holds the request and response for starting a PvE battle, and turns each one into tagged binary
 * form and back. Every field pairs a private backing value with a presence bit in the base class's
 * has_field set. Setters raise that bit and the Has* getters read it. encode, decode and ToString
 * act only on fields whose bit is set. A buffer passed to a constructor is decoded before the
 * constructor returns, while the parameterless constructor gives an empty object to fill before
 * encode. Presence bit i travels on the wire as tag i+1 in both nested types.
 */
namespace SprotoType
{
    using System.Runtime.CompilerServices;
    using System.Collections.Generic;
    using Sproto;

    /// <summary>
    /// The outer type keeps no state of its own; it only groups the nested request and response
    /// under one message name.
    /// </summary>
    public class PveBattleStart
    {
        /// <summary>
        /// Request message: seven fields use presence bits 0 to 6 and wire tags 1 to 7.
        /// </summary>
        public class request : SprotoTypeBase
        {
            /// <summary>
            /// Passed to the base constructor as the size of the presence set; it is 8 here, one
            /// above the seven bits this class uses.
            /// </summary>
            private static int max_field_count = 8;

            public request() : base(max_field_count) { }

            /// <summary>
            /// The base constructor takes the buffer first, then decode walks it and fills fields
            /// through their setters, so every tag found in the buffer also sets its presence bit.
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
                // Assigning any value, 0 included, marks bit 0 as present, so encode will write
                // it; the field stays absent only if it is never assigned.
                set {
                    base.has_field.set_field(0, true);
                    this._pve_id = value;
                }
            }

            /// <summary>
            /// Reads false until the setter runs, either through a caller's assignment or through
            /// decode meeting tag 1; until then pve_id reads as 0.
            /// </summary>
            public bool HasPve_id {
                get {
                    return base.has_field.has_field(0);
                }
            }
            #endregion

            #region random_seed 随机种子
            private long _random_seed;

            public long random_seed {
                get {
                    return _random_seed;
                }
                set {
                    // Same rule as pve_id: a seed of 0 that is assigned is still marked present
                    // and still sent.
                    base.has_field.set_field(1, true);
                    this._random_seed = value;
                }
            }

            public bool HasRandom_seed {
                get {
                    return base.has_field.has_field(1);
                }
            }
            #endregion

            #region towers 一场PVE一行七个塔
            /// <summary>
            /// The list is kept by reference, so changes made to it after assignment show up in
            /// later encode and ToString calls without setting the property again.
            /// </summary>
            private List<long> _towers;

            public List<long> towers {
                get {
                    return _towers;
                }
                set {
                    base.has_field.set_field(2, true);
                    this._towers = value;
                }
            }

            public bool HasTowers {
                get {
                    return base.has_field.has_field(2);
                }
            }
            #endregion

            #region hero 英雄
            /// <summary>
            /// Nested message object; decode fills it with read_obj&lt;rep.Hero&gt; and encode
            /// hands it whole to write_obj under tag 4.
            /// </summary>
            private rep.Hero _hero;

            public rep.Hero hero {
                get {
                    return _hero;
                }
                set {
                    base.has_field.set_field(3, true);
                    this._hero = value;
                }
            }

            public bool HasHero {
                get {
                    return base.has_field.has_field(3);
                }
            }
            #endregion

            #region techs 科技
            /// <summary>
            /// Kept by reference like towers; decode builds it with read_obj_list&lt;rep.Tech&gt;,
            /// and encode writes it with write_obj under tag 5.
            /// </summary>
            private List<rep.Tech> _techs;

            public List<rep.Tech> techs {
                get {
                    return _techs;
                }
                set {
                    base.has_field.set_field(4, true);
                    this._techs = value;
                }
            }

            public bool HasTechs {
                get {
                    return base.has_field.has_field(4);
                }
            }
            #endregion

            #region version 功能解锁的版本号
			private string _version;

			public string version {
				get {
					return _version;
				}
				set {
					base.has_field.set_field(5, true);
					this._version = value;
				}
			}

			public bool HasVersion {
				get {
					return base.has_field.has_field(5);
				}
			}
			#endregion

			#region music BGM 索引
			private long _music;

			public long music {
				get {
					return _music;
				}
				set {
					base.has_field.set_field(6, true);
					this._music = value;
				}
			}

			public bool HasMusic {
				get {
					return base.has_field.has_field(6);
				}
			}
			#endregion

            /// <summary>
            /// Reads tags until read_tag returns -1. Each known tag is read with the reader for its
            /// field's type and stored through the setter. Tags are handled in whatever order the
            /// buffer holds them, and a repeated tag overwrites the earlier value.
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
						this.random_seed = base.deserialize.read_integer ();
						break;
					case 3:
						this.towers = base.deserialize.read_integer_list ();
						break;
					case 4:
						this.hero = base.deserialize.read_obj<rep.Hero>();
						break;
					case 5:
						this.techs = base.deserialize.read_obj_list<rep.Tech>();
						break;
					case 6:
						this.version = base.deserialize.read_string ();
						break;
					case 7:
						this.music = base.deserialize.read_integer ();
						break;
					// Any tag outside 1 to 7 goes to read_unknow_data and sets no field, and the
					// loop goes on to the next tag.
					default:
						base.deserialize.read_unknow_data ();
						break;
					}
                }
            }

            /// <summary>
            /// Between open and close on the given stream, writes only the fields whose bit is set.
            /// The if-chain runs in bit order, so tags come out ascending whatever order the
            /// setters were called in. The int from close is returned.
            /// </summary>
            public override int encode(SprotoStream stream)
            {
                this.serialize.open (stream);
                if (base.has_field.has_field (0)) {
                    this.serialize.write_integer (this.pve_id, 1);
                }
                if (base.has_field.has_field (1)) {
                    this.serialize.write_integer (this.random_seed, 2);
                }
                if (base.has_field.has_field(2))
                {
                    // towers uses the write_integer overload that takes a list, under tag 3.
                    this.serialize.write_integer(this.towers, 3);
                }
                if (base.has_field.has_field (3)) {
                    this.serialize.write_obj (this.hero, 4);
                }
                if (base.has_field.has_field(4))
                {
                    this.serialize.write_obj(this.techs, 5);
                }
                if (base.has_field.has_field(5))
                {
                    this.serialize.write_string(this.version, 6);
                }
                if (base.has_field.has_field(6))
                {
                    this.serialize.write_integer(this.music, 7);
                }
                return this.serialize.close ();
            }

            /// <summary>
            /// Example: with only pve_id 7 and random_seed 42 set, the result is
            /// {pve_id:7;random_seed:42;}.
            /// </summary>
            public override string ToString()
            {
                string str = "{";
                if (base.has_field.has_field (0)) {
                    str += "pve_id:" + this.pve_id.ToString () + ";";
                }
                if (base.has_field.has_field (1)) {
                    str += "random_seed:" + this.random_seed.ToString () + ";";
                }
                if (base.has_field.has_field(2))
                {
                    // Tower values are appended bare, with no towers: label, so towers [3, 5] adds
                    // 3;5; and a list that is present but empty adds nothing.
                    foreach (long item in this.towers)
                    {
                        str += item.ToString() + ";";
                    }
                }
                if (base.has_field.has_field (3)) {
                    str += "hero:" + this.hero.ToString () + ";";
                }
                if (base.has_field.has_field(4))
                {
                    // Each tech is appended through its own ToString followed by ; and, like
                    // towers, carries no field label.
                    foreach (rep.Tech item in this.techs)
                    {
                        str += item.ToString() + ";";
                    }
                }
                if (base.has_field.has_field(5))
                {
                    str += "version:" + this.version.ToString() + ";";
                }
                if (base.has_field.has_field(6))
                {
                    str += "music:" + this.music.ToString() + ";";
                }
                return str + "}";
            }
        }

        /// <summary>
        /// Response message: its one string field sits on bit 0 and travels as wire tag 1;
        /// max_field_count is 2.
        /// </summary>
        public class response : SprotoTypeBase
        {
            private static int max_field_count = 2;

            public response() : base(max_field_count) { }

            public response(byte[] buffer) : base(max_field_count, buffer) {
                this.decode ();
            }

            #region log_id 记录回放的文件ID
            private string _log_id;

            public string log_id {
                get {
                    return _log_id;
                }
                set {
                    base.has_field.set_field(0, true);
                    this._log_id = value;
                }
            }

            public bool HasLog_id {
                get {
                    return base.has_field.has_field(0);
                }
            }
            #endregion

            /// <summary>
            /// Tag 1 is read as a string into log_id, and every other tag goes to read_unknow_data.
            /// </summary>
            protected override void decode ()
            {
                int tag = -1;
                while(-1 != (tag = base.deserialize.read_tag()))
                {
                    switch (tag) {
                    case 1:
                        this.log_id = base.deserialize.read_string ();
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
                    this.serialize.write_string (this.log_id, 1);
                }
                return this.serialize.close ();
            }

            /// <summary>
            /// Gives {log_id:...;} when the field is set and {} when it is not.
            /// </summary>
            public override string ToString()
            {
                string str = "{";
                if (base.has_field.has_field (0)) {
                    str += "log_id:" + this.log_id.ToString () + ";";
                }
                return str + "}";
            }
        }
    }
}
