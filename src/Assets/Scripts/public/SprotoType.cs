/*
 * Defines the request and response messages carried through the Sproto serializer, grouped in
 * pairs under one wrapper class per exchange. Each message derives from Sproto.SprotoTypeBase and
 * keeps a presence bit per field in has_field: a property setter turns the bit on, decode fills
 * fields from the buffer through those same setters, and encode and ToString emit only fields
 * whose bit is on. Presence bits are numbered from 0 while wire tags start at 1, so field index n
 * always travels under tag n + 1. A message built from a byte array decodes at once in its
 * constructor, whereas a message built empty must have its fields set before encode is called.
 */
namespace SprotoType
{
	/// <summary>
	/// Wrapper with no members of its own that groups the nested request and response types of one
	/// exchange.
	/// </summary>
	public class LoadPlayer
	{
		public class request : Sproto.SprotoTypeBase
		{
			/// <summary>
			/// One greater than the single field declared here; both constructors pass it to the
			/// base class, so the presence tracker exists before any setter runs.
			/// </summary>
			private static int max_field_count = 2;
			/**
			 * 玩家的ID
			 */
			private long _uid;
			
			/// <summary>
			/// Empty message: every presence bit starts off, so encoding it now writes no fields
			/// and ToString returns "{}".
			/// </summary>
			public request() : base(max_field_count)
			{
			}
			
			/// <summary>
			/// The base constructor receives the buffer first, and decode then reads it through
			/// deserialize, so this class relies on the base having prepared that reader before
			/// decode runs.
			/// </summary>
			public request(byte[] buffer) : base(max_field_count, buffer)
			{
				decode();
			}
			/**
			 * 玩家的ID
			 */
			public long uid
			{
				get
				{
					return this._uid;
				}
				set
				{
					// The bit is set before the value is stored, and it is set even when the value
					// is 0, so an explicit 0 is still encoded while a never-assigned uid is not.
					this.has_field.set_field((int)0, true);
					this._uid = value;
				}
			}
			public bool HasUid
			{
				get
				{
					// Lets callers tell a uid of 0 that was actually sent or assigned apart from
					// the default of an unset field.
					return this.has_field.has_field((int)0);
				}
			}
			protected override void decode()
			{
				int tag = -1;
				// Reads tags until read_tag reports -1; a buffer with no fields leaves every
				// presence bit off.
				while (-1 != (tag = deserialize.read_tag()))
				{
					switch (tag)
					{
						case 1 /*uid*/:
							// Assigning through the property rather than the backing field is what
							// marks uid as present after decoding.
							this.uid = deserialize.read_integer();
							break;
						default:
							// Any tag other than 1 is consumed and discarded, so a buffer carrying
							// extra fields still decodes without shifting the later reads.
							deserialize.read_unknow_data();
							break;
					}
				}
			}
			public override int encode(Sproto.SprotoStream stream)
			{
				this.serialize.open(stream);
				// With uid never set nothing is written between open and close, so the encoded
				// message carries no fields.
				if (this.has_field.has_field(0))
				{
					this.serialize.write_integer(this.uid, 1);
				}
				// The value returned is whatever serialize.close reports once the fields written
				// since open are finished.
				return this.serialize.close();
			}

            public override string ToString()
            {
                // Example: after uid = 42 the result is "{uid:42;}"; with uid unset it is "{}".
                string ret = "{" ;
				if (this.has_field.has_field(0))
				{
					ret += "uid:" + this.uid + ";" ;
				}
				ret += "}";
				return ret; 
            }
		}
		public class response : Sproto.SprotoTypeBase
		{
			private static int max_field_count = 2;
			/// <summary>
			/// Nested object; it holds a reference and is not copied by the setter.
			/// </summary>
			private player.Player _player;
			
			public response() : base(max_field_count)
			{
			}
			
			/// <summary>
			/// Decoding here also decodes the nested Player, through read_obj in decode.
			/// </summary>
			public response(byte[] buffer) : base(max_field_count, buffer)
			{
				decode();
			}
			public player.Player player
			{
				get
				{
					return this._player;
				}
				set
				{
					this.has_field.set_field((int)0, true);
					this._player = value;
				}
			}
			public bool HasPlayer
			{
				get
				{
					return this.has_field.has_field((int)0);
				}
			}
			protected override void decode()
			{
				int tag = -1;
				while (-1 != (tag = deserialize.read_tag()))
				{
					switch (tag)
					{
						case 1 /*player*/:
							// read_obj builds a player.Player from the embedded bytes, and the
							// property setter then marks field index 0.
							this.player = deserialize.read_obj<player.Player>();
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
				if (this.has_field.has_field(0))
				{
					// The nested object is written as a sub-structure under tag 1.
					this.serialize.write_obj( this.player, 1);
				}
				return this.serialize.close();
			}

            public override string ToString()
            {
                string ret = "{" ;
				if (this.has_field.has_field(0))
				{
					// Concatenation calls the player's own ToString; a null player set explicitly
					// shows as "player:;" because C# concatenation treats null as empty.
					ret += "player:" + this.player + ";" ;
				}
				ret += "}";
				return ret; 
            }
		}
	}
}

namespace SprotoType
{
	/// <summary>
	/// Exchange whose request carries seven fields and whose response carries four.
	/// </summary>
	public class Login
	{
		public class request : Sproto.SprotoTypeBase
		{
			/// <summary>
			/// Seven fields are declared, so the count is 8; indices 0 to 6 map onto tags 1 to 7.
			/// </summary>
			private static int max_field_count = 8;
			/**
			 * 授权类型
			 */
			private long _channel_type;
			/**
			 * 账号类型
			 */
			private long _account_type;
			/**
			 * 语言
			 */
			private long _lang;
			/**
			 * 账号ID
			 */
			private string _account_id;
			/**
			 * 授权TOKEN
			 */
			private string _token;
			/**
			 * 客户端信息（正常情况下是随客户端版本不会动态改变的信息）
			 */
			private common.PlatformCommon _client_info;
			/**
			 * 平台
			 */
			private long _platform;
			
			public request() : base(max_field_count)
			{
			}
			
			public request(byte[] buffer) : base(max_field_count, buffer)
			{
				decode();
			}
			/**
			 * 授权类型
			 */
			public long channel_type
			{
				get
				{
					return this._channel_type;
				}
				set
				{
					// Index 0 here pairs with case 1 in decode and the tag 1 in encode; changing
					// one without the others breaks round trips.
					this.has_field.set_field((int)0, true);
					this._channel_type = value;
				}
			}
			public bool HasChannel_type
			{
				get
				{
					return this.has_field.has_field((int)0);
				}
			}
			/**
			 * 账号类型
			 */
			public long account_type
			{
				get
				{
					return this._account_type;
				}
				set
				{
					this.has_field.set_field((int)1, true);
					this._account_type = value;
				}
			}
			public bool HasAccount_type
			{
				get
				{
					return this.has_field.has_field((int)1);
				}
			}
			/**
			 * 语言
			 */
			public long lang
			{
				get
				{
					return this._lang;
				}
				set
				{
					this.has_field.set_field((int)2, true);
					this._lang = value;
				}
			}
			public bool HasLang
			{
				get
				{
					return this.has_field.has_field((int)2);
				}
			}
			/**
			 * 账号ID
			 */
			public string account_id
			{
				get
				{
					return this._account_id;
				}
				set
				{
					// Index 3 goes with tag 4; a null string assigned here still turns the
					// presence bit on.
					this.has_field.set_field((int)3, true);
					this._account_id = value;
				}
			}
			public bool HasAccount_id
			{
				get
				{
					return this.has_field.has_field((int)3);
				}
			}
			/**
			 * 授权TOKEN
			 */
			public string token
			{
				get
				{
					return this._token;
				}
				set
				{
					this.has_field.set_field((int)4, true);
					this._token = value;
				}
			}
			public bool HasToken
			{
				get
				{
					return this.has_field.has_field((int)4);
				}
			}
			/**
			 * 客户端信息（正常情况下是随客户端版本不会动态改变的信息）
			 */
			public common.PlatformCommon client_info
			{
				get
				{
					return this._client_info;
				}
				set
				{
					// client_info is a nested object at index 5, written as a sub-structure under
					// tag 6.
					this.has_field.set_field((int)5, true);
					this._client_info = value;
				}
			}
			public bool HasClient_info
			{
				get
				{
					return this.has_field.has_field((int)5);
				}
			}
			/**
			 * 平台
			 */
			public long platform
			{
				get
				{
					return this._platform;
				}
				set
				{
					// The last field uses index 6 and tag 7, the highest the count of 8 allows.
					this.has_field.set_field((int)6, true);
					this._platform = value;
				}
			}
			public bool HasPlatform
			{
				get
				{
					return this.has_field.has_field((int)6);
				}
			}
			/// <summary>
			/// The switch is keyed by tag, so the field order in the buffer does not matter; if a
			/// tag appears twice, the later value overwrites the earlier one.
			/// </summary>
			protected override void decode()
			{
				int tag = -1;
				while (-1 != (tag = deserialize.read_tag()))
				{
					switch (tag)
					{
						case 1 /*channel_type*/:
							this.channel_type = deserialize.read_integer();
							break;
						case 2 /*account_type*/:
							this.account_type = deserialize.read_integer();
							break;
						case 3 /*lang*/:
							this.lang = deserialize.read_integer();
							break;
						case 4 /*account_id*/:
							this.account_id = deserialize.read_string();
							break;
						case 5 /*token*/:
							this.token = deserialize.read_string();
							break;
						case 6 /*client_info*/:
							// read_obj decodes the nested PlatformCommon in place, and the setter
							// then marks index 5.
							this.client_info = deserialize.read_obj<common.PlatformCommon>();
							break;
						case 7 /*platform*/:
							this.platform = deserialize.read_integer();
							break;
						default:
							deserialize.read_unknow_data();
							break;
					}
				}
			}
			/// <summary>
			/// Fields are written in ascending tag order, 1 through 7, skipping any whose presence
			/// bit is off.
			/// </summary>
			public override int encode(Sproto.SprotoStream stream)
			{
				this.serialize.open(stream);
				if (this.has_field.has_field(0))
				{
					this.serialize.write_integer(this.channel_type, 1);
				}
				if (this.has_field.has_field(1))
				{
					this.serialize.write_integer(this.account_type, 2);
				}
				if (this.has_field.has_field(2))
				{
					this.serialize.write_integer(this.lang, 3);
				}
				if (this.has_field.has_field(3))
				{
					// Strings travel under tags 4 and 5; integers and the nested object use the
					// other tags.
					this.serialize.write_string(this.account_id, 4);
				}
				if (this.has_field.has_field(4))
				{
					this.serialize.write_string(this.token, 5);
				}
				if (this.has_field.has_field(5))
				{
					this.serialize.write_obj( this.client_info, 6);
				}
				if (this.has_field.has_field(6))
				{
					this.serialize.write_integer(this.platform, 7);
				}
				return this.serialize.close();
			}

            /// <summary>
            /// Example: with channel_type = 3 and token = "abc" only, the result is
            /// "{channel_type:3;token:abc;}"; field values are printed exactly as stored.
            /// </summary>
            public override string ToString()
            {
                string ret = "{" ;
				if (this.has_field.has_field(0))
				{
					ret += "channel_type:" + this.channel_type + ";" ;
				}
				if (this.has_field.has_field(1))
				{
					ret += "account_type:" + this.account_type + ";" ;
				}
				if (this.has_field.has_field(2))
				{
					ret += "lang:" + this.lang + ";" ;
				}
				if (this.has_field.has_field(3))
				{
					ret += "account_id:" + this.account_id + ";" ;
				}
				if (this.has_field.has_field(4))
				{
					ret += "token:" + this.token + ";" ;
				}
				if (this.has_field.has_field(5))
				{
					ret += "client_info:" + this.client_info + ";" ;
				}
				if (this.has_field.has_field(6))
				{
					ret += "platform:" + this.platform + ";" ;
				}
				ret += "}";
				return ret; 
            }
		}
		public class response : Sproto.SprotoTypeBase
		{
			/// <summary>
			/// Four fields are declared, so the count is 5.
			/// </summary>
			private static int max_field_count = 5;
			/**
			 * 平台返回的错误码
			 */
			private long _errcode;
			/**
			 * 服务器的时间戳
			 */
			private long _timestamp;
			/**
			 * 玩家的ID
			 */
			private long _uid;
			/**
			 * 账号类型
			 */
			private long _account_type;
			
			public response() : base(max_field_count)
			{
			}
			
			public response(byte[] buffer) : base(max_field_count, buffer)
			{
				decode();
			}
			/**
			 * 平台返回的错误码
			 */
			public long errcode
			{
				get
				{
					return this._errcode;
				}
				set
				{
					// Assigning errcode = 0 still sets the bit, so HasErrcode distinguishes a
					// reported 0 from an absent code.
					this.has_field.set_field((int)0, true);
					this._errcode = value;
				}
			}
			public bool HasErrcode
			{
				get
				{
					return this.has_field.has_field((int)0);
				}
			}
			/**
			 * 服务器的时间戳
			 */
			public long timestamp
			{
				get
				{
					return this._timestamp;
				}
				set
				{
					this.has_field.set_field((int)1, true);
					this._timestamp = value;
				}
			}
			public bool HasTimestamp
			{
				get
				{
					return this.has_field.has_field((int)1);
				}
			}
			/**
			 * 玩家的ID
			 */
			public long uid
			{
				get
				{
					return this._uid;
				}
				set
				{
					this.has_field.set_field((int)2, true);
					this._uid = value;
				}
			}
			public bool HasUid
			{
				get
				{
					return this.has_field.has_field((int)2);
				}
			}
			/**
			 * 账号类型
			 */
			public long account_type
			{
				get
				{
					return this._account_type;
				}
				set
				{
					this.has_field.set_field((int)3, true);
					this._account_type = value;
				}
			}
			public bool HasAccount_type
			{
				get
				{
					return this.has_field.has_field((int)3);
				}
			}
			/// <summary>
			/// Tags 1 to 4 each decode as integers; every other tag is skipped.
			/// </summary>
			protected override void decode()
			{
				int tag = -1;
				while (-1 != (tag = deserialize.read_tag()))
				{
					switch (tag)
					{
						case 1 /*errcode*/:
							this.errcode = deserialize.read_integer();
							break;
						case 2 /*timestamp*/:
							this.timestamp = deserialize.read_integer();
							break;
						case 3 /*uid*/:
							this.uid = deserialize.read_integer();
							break;
						case 4 /*account_type*/:
							this.account_type = deserialize.read_integer();
							break;
						default:
							deserialize.read_unknow_data();
							break;
					}
				}
			}
			/// <summary>
			/// Each of the four integers is written only when its bit is on; a response with only
			/// uid set emits tag 3 alone.
			/// </summary>
			public override int encode(Sproto.SprotoStream stream)
			{
				this.serialize.open(stream);
				if (this.has_field.has_field(0))
				{
					this.serialize.write_integer(this.errcode, 1);
				}
				if (this.has_field.has_field(1))
				{
					this.serialize.write_integer(this.timestamp, 2);
				}
				if (this.has_field.has_field(2))
				{
					this.serialize.write_integer(this.uid, 3);
				}
				if (this.has_field.has_field(3))
				{
					this.serialize.write_integer(this.account_type, 4);
				}
				return this.serialize.close();
			}

            /// <summary>
            /// Example: errcode 0 and uid 7 give "{errcode:0;uid:7;}", with the unset timestamp
            /// omitted.
            /// </summary>
            public override string ToString()
            {
                string ret = "{" ;
				if (this.has_field.has_field(0))
				{
					ret += "errcode:" + this.errcode + ";" ;
				}
				if (this.has_field.has_field(1))
				{
					ret += "timestamp:" + this.timestamp + ";" ;
				}
				if (this.has_field.has_field(2))
				{
					ret += "uid:" + this.uid + ";" ;
				}
				if (this.has_field.has_field(3))
				{
					ret += "account_type:" + this.account_type + ";" ;
				}
				ret += "}";
				return ret; 
            }
		}
	}
}

namespace SprotoType
{
	/// <summary>
	/// Exchange with only a request type; no response class is declared for it.
	/// </summary>
	public class LuaOut
	{
		public class request : Sproto.SprotoTypeBase
		{
			/// <summary>
			/// Two fields, so the count is 3.
			/// </summary>
			private static int max_field_count = 3;
			/**
			 * 打印类型 0：normal 1：sys
			 */
			private long _otype;
			/**
			 * 打印的内容
			 */
			private string _out_str;
			
			public request() : base(max_field_count)
			{
			}
			
			public request(byte[] buffer) : base(max_field_count, buffer)
			{
				decode();
			}
			/**
			 * 打印类型 0：normal 1：sys
			 */
			public long otype
			{
				get
				{
					return this._otype;
				}
				set
				{
					// The otype value is stored as given; nothing here restricts it to the values
					// named in its comment.
					this.has_field.set_field((int)0, true);
					this._otype = value;
				}
			}
			public bool HasOtype
			{
				get
				{
					return this.has_field.has_field((int)0);
				}
			}
			/**
			 * 打印的内容
			 */
			public string out_str
			{
				get
				{
					return this._out_str;
				}
				set
				{
					this.has_field.set_field((int)1, true);
					this._out_str = value;
				}
			}
			public bool HasOut_str
			{
				get
				{
					return this.has_field.has_field((int)1);
				}
			}
			protected override void decode()
			{
				int tag = -1;
				while (-1 != (tag = deserialize.read_tag()))
				{
					switch (tag)
					{
						case 1 /*otype*/:
							this.otype = deserialize.read_integer();
							break;
						case 2 /*out_str*/:
							// out_str is read as a string under tag 2.
							this.out_str = deserialize.read_string();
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
				if (this.has_field.has_field(0))
				{
					this.serialize.write_integer(this.otype, 1);
				}
				if (this.has_field.has_field(1))
				{
					// When only out_str is set, the message carries tag 2 alone and otype is
					// absent on the receiving side.
					this.serialize.write_string(this.out_str, 2);
				}
				return this.serialize.close();
			}

            /// <summary>
            /// Example: otype 1 and out_str "hi" give "{otype:1;out_str:hi;}".
            /// </summary>
            public override string ToString()
            {
                string ret = "{" ;
				if (this.has_field.has_field(0))
				{
					ret += "otype:" + this.otype + ";" ;
				}
				if (this.has_field.has_field(1))
				{
					ret += "out_str:" + this.out_str + ";" ;
				}
				ret += "}";
				return ret; 
            }
		}
	}
}

namespace SprotoType
{
	/// <summary>
	/// Request-only exchange whose single field is a map of mails keyed by string.
	/// </summary>
	public class MailNotify
	{
		public class request : Sproto.SprotoTypeBase
		{
			/// <summary>
			/// One field, so the count is 2.
			/// </summary>
			private static int max_field_count = 2;
			/**
			 * 改变的邮件
			 */
			private System.Collections.Generic.Dictionary<string,player.Mail> _mails;
			
			public request() : base(max_field_count)
			{
			}
			
			public request(byte[] buffer) : base(max_field_count, buffer)
			{
				decode();
			}
			/**
			 * 改变的邮件
			 */
			public System.Collections.Generic.Dictionary<string,player.Mail> mails
			{
				get
				{
					return this._mails;
				}
				set
				{
					// The dictionary is stored by reference, so later changes made by the caller
					// show up when the message is encoded.
					this.has_field.set_field((int)0, true);
					this._mails = value;
				}
			}
			public bool HasMails
			{
				get
				{
					return this.has_field.has_field((int)0);
				}
			}
			protected override void decode()
			{
				int tag = -1;
				while (-1 != (tag = deserialize.read_tag()))
				{
					switch (tag)
					{
						case 1 /*mails*/:
							// The key selector rebuilds each map key from the decoded Mail's
							// mail_id, so after decode every key equals the mail_id of its value.
							this.mails = deserialize.read_map< string, player.Mail>((player.Mail v) => { return v.mail_id; });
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
				if (this.has_field.has_field(0))
				{
					// The generic write_obj overload for a string-keyed map of Mail writes the
					// dictionary under tag 1.
					this.serialize.write_obj< string, player.Mail>( this.mails, 1);
				}
				return this.serialize.close();
			}

            /// <summary>
            /// Unlike scalar fields, the map is printed without a "mails:" label, as key, comma,
            /// value and semicolon for each entry, in dictionary enumeration order.
            /// </summary>
            public override string ToString()
            {
                string ret = "{" ;
				if (this.has_field.has_field(0))
				{
					// Expects mails to be non-null whenever its bit is on, since foreach over a
					// null dictionary throws NullReferenceException.
					foreach(var kv in this.mails)
					{
						ret += kv.Key +"," + kv.Value + ";" ;
					}
				}
				ret += "}";
				return ret; 
            }
		}
	}
}

namespace SprotoType
{
	/// <summary>
	/// Request-only exchange carrying one mail identifier.
	/// </summary>
	public class MailReceive
	{
		public class request : Sproto.SprotoTypeBase
		{
			/// <summary>
			/// One field, so the count is 2.
			/// </summary>
			private static int max_field_count = 2;
			/**
			 * 要领取奖励的邮件ID
			 */
			private string _mail_id;
			
			public request() : base(max_field_count)
			{
			}
			
			public request(byte[] buffer) : base(max_field_count, buffer)
			{
				decode();
			}
			/**
			 * 要领取奖励的邮件ID
			 */
			public string mail_id
			{
				get
				{
					return this._mail_id;
				}
				set
				{
					this.has_field.set_field((int)0, true);
					this._mail_id = value;
				}
			}
			public bool HasMail_id
			{
				get
				{
					return this.has_field.has_field((int)0);
				}
			}
			protected override void decode()
			{
				int tag = -1;
				while (-1 != (tag = deserialize.read_tag()))
				{
					switch (tag)
					{
						case 1 /*mail_id*/:
							// The identifier is read as a string, matching the string keys used by
							// MailNotify's map.
							this.mail_id = deserialize.read_string();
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
				if (this.has_field.has_field(0))
				{
					this.serialize.write_string(this.mail_id, 1);
				}
				return this.serialize.close();
			}

            public override string ToString()
            {
                // Example: mail_id "m1" gives "{mail_id:m1;}".
                string ret = "{" ;
				if (this.has_field.has_field(0))
				{
					ret += "mail_id:" + this.mail_id + ";" ;
				}
				ret += "}";
				return ret; 
            }
		}
	}
}

namespace SprotoType
{
	/// <summary>
	/// Request-only exchange with a string code and an integer type.
	/// </summary>
	public class OopsNotify
	{
		public class request : Sproto.SprotoTypeBase
		{
			/// <summary>
			/// Two fields, so the count is 3.
			/// </summary>
			private static int max_field_count = 3;
			/**
			 * 错误码
			 */
			private string _code;
			/**
			 * 异常类型 0：普通异常 1：弹出提示后退出
			 */
			private long _otype;
			
			public request() : base(max_field_count)
			{
			}
			
			public request(byte[] buffer) : base(max_field_count, buffer)
			{
				decode();
			}
			/**
			 * 错误码
			 */
			public string code
			{
				get
				{
					return this._code;
				}
				set
				{
					this.has_field.set_field((int)0, true);
					this._code = value;
				}
			}
			public bool HasCode
			{
				get
				{
					return this.has_field.has_field((int)0);
				}
			}
			/**
			 * 异常类型 0：普通异常 1：弹出提示后退出
			 */
			public long otype
			{
				get
				{
					return this._otype;
				}
				set
				{
					this.has_field.set_field((int)1, true);
					this._otype = value;
				}
			}
			public bool HasOtype
			{
				get
				{
					return this.has_field.has_field((int)1);
				}
			}
			protected override void decode()
			{
				int tag = -1;
				while (-1 != (tag = deserialize.read_tag()))
				{
					switch (tag)
					{
						case 1 /*code*/:
							// Here the code field is read as a string, whereas the code fields in
							// PayProduct and PveBattleEnd responses are read as integers.
							this.code = deserialize.read_string();
							break;
						case 2 /*otype*/:
							// otype is taken as the raw integer; decode does not check it against
							// the values listed in its comment.
							this.otype = deserialize.read_integer();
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
				if (this.has_field.has_field(0))
				{
					this.serialize.write_string(this.code, 1);
				}
				if (this.has_field.has_field(1))
				{
					// Fields go out as tag 1 then tag 2, in the same order as the presence bits.
					this.serialize.write_integer(this.otype, 2);
				}
				return this.serialize.close();
			}

            public override string ToString()
            {
                string ret = "{" ;
				if (this.has_field.has_field(0))
				{
					ret += "code:" + this.code + ";" ;
				}
				if (this.has_field.has_field(1))
				{
					ret += "otype:" + this.otype + ";" ;
				}
				ret += "}";
				return ret; 
            }
		}
	}
}

namespace SprotoType
{
	/// <summary>
	/// Exchange whose request carries goods_id, product_id and receipt and whose response carries
	/// the outcome and granted contents.
	/// </summary>
	public class PayProduct
	{
		public class request : Sproto.SprotoTypeBase
		{
			/// <summary>
			/// Three fields, so the count is 4.
			/// </summary>
			private static int max_field_count = 4;
			/**
			 * 商品ID
			 */
			private long _goods_id;
			/**
			 * 谷歌的产品ID
			 */
			private string _product_id;
			/**
			 * 收据
			 */
			private string _receipt;
			
			public request() : base(max_field_count)
			{
			}
			
			public request(byte[] buffer) : base(max_field_count, buffer)
			{
				decode();
			}
			/**
			 * 商品ID
			 */
			public long goods_id
			{
				get
				{
					return this._goods_id;
				}
				set
				{
					this.has_field.set_field((int)0, true);
					this._goods_id = value;
				}
			}
			public bool HasGoods_id
			{
				get
				{
					return this.has_field.has_field((int)0);
				}
			}
			/**
			 * 谷歌的产品ID
			 */
			public string product_id
			{
				get
				{
					return this._product_id;
				}
				set
				{
					this.has_field.set_field((int)1, true);
					this._product_id = value;
				}
			}
			public bool HasProduct_id
			{
				get
				{
					return this.has_field.has_field((int)1);
				}
			}
			/**
			 * 收据
			 */
			public string receipt
			{
				get
				{
					return this._receipt;
				}
				set
				{
					this.has_field.set_field((int)2, true);
					this._receipt = value;
				}
			}
			public bool HasReceipt
			{
				get
				{
					return this.has_field.has_field((int)2);
				}
			}
			protected override void decode()
			{
				int tag = -1;
				while (-1 != (tag = deserialize.read_tag()))
				{
					switch (tag)
					{
						case 1 /*goods_id*/:
							this.goods_id = deserialize.read_integer();
							break;
						case 2 /*product_id*/:
							this.product_id = deserialize.read_string();
							break;
						case 3 /*receipt*/:
							// The receipt is read as a plain string under tag 3 and stored
							// unchanged.
							this.receipt = deserialize.read_string();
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
				if (this.has_field.has_field(0))
				{
					this.serialize.write_integer(this.goods_id, 1);
				}
				if (this.has_field.has_field(1))
				{
					this.serialize.write_string(this.product_id, 2);
				}
				if (this.has_field.has_field(2))
				{
					// receipt is written last, under tag 3, and only when it has been assigned.
					this.serialize.write_string(this.receipt, 3);
				}
				return this.serialize.close();
			}

            public override string ToString()
            {
                string ret = "{" ;
				if (this.has_field.has_field(0))
				{
					ret += "goods_id:" + this.goods_id + ";" ;
				}
				if (this.has_field.has_field(1))
				{
					ret += "product_id:" + this.product_id + ";" ;
				}
				if (this.has_field.has_field(2))
				{
					// Example: goods_id 5 and product_id "p" give "{goods_id:5;product_id:p;}",
					// plus the receipt text when it is set.
					ret += "receipt:" + this.receipt + ";" ;
				}
				ret += "}";
				return ret; 
            }
		}
		public class response : Sproto.SprotoTypeBase
		{
			/// <summary>
			/// Five fields, so the count is 6.
			/// </summary>
			private static int max_field_count = 6;
			/**
			 * 错误码
			 */
			private long _code;
			/**
			 * 谷歌的产品ID
			 */
			private string _product_id;
			/**
			 * 获得的物品列表
			 */
			private System.Collections.Generic.List<player.Item> _items;
			/**
			 * 获得的宝箱列表
			 */
			private System.Collections.Generic.List<player.Chest> _chests;
			/**
			 * 月卡信息
			 */
			private player.MonthlyCard _monthly_card_info;
			
			public response() : base(max_field_count)
			{
			}
			
			public response(byte[] buffer) : base(max_field_count, buffer)
			{
				decode();
			}
			/**
			 * 错误码
			 */
			public long code
			{
				get
				{
					return this._code;
				}
				set
				{
					this.has_field.set_field((int)0, true);
					this._code = value;
				}
			}
			public bool HasCode
			{
				get
				{
					return this.has_field.has_field((int)0);
				}
			}
			/**
			 * 谷歌的产品ID
			 */
			public string product_id
			{
				get
				{
					return this._product_id;
				}
				set
				{
					this.has_field.set_field((int)1, true);
					this._product_id = value;
				}
			}
			public bool HasProduct_id
			{
				get
				{
					return this.has_field.has_field((int)1);
				}
			}
			/**
			 * 获得的物品列表
			 */
			public System.Collections.Generic.List<player.Item> items
			{
				get
				{
					return this._items;
				}
				set
				{
					this.has_field.set_field((int)2, true);
					// The list is stored by reference; assigning an empty list still marks items
					// present and encodes an empty list.
					this._items = value;
				}
			}
			public bool HasItems
			{
				get
				{
					return this.has_field.has_field((int)2);
				}
			}
			/**
			 * 获得的宝箱列表
			 */
			public System.Collections.Generic.List<player.Chest> chests
			{
				get
				{
					return this._chests;
				}
				set
				{
					this.has_field.set_field((int)3, true);
					this._chests = value;
				}
			}
			public bool HasChests
			{
				get
				{
					return this.has_field.has_field((int)3);
				}
			}
			/**
			 * 月卡信息
			 */
			public player.MonthlyCard monthly_card_info
			{
				get
				{
					return this._monthly_card_info;
				}
				set
				{
					this.has_field.set_field((int)4, true);
					this._monthly_card_info = value;
				}
			}
			public bool HasMonthly_card_info
			{
				get
				{
					return this.has_field.has_field((int)4);
				}
			}
			protected override void decode()
			{
				int tag = -1;
				while (-1 != (tag = deserialize.read_tag()))
				{
					switch (tag)
					{
						case 1 /*code*/:
							this.code = deserialize.read_integer();
							break;
						case 2 /*product_id*/:
							this.product_id = deserialize.read_string();
							break;
						case 3 /*items*/:
							// read_obj_list decodes a sequence of Item structures into a new list.
							this.items = deserialize.read_obj_list<player.Item>();
							break;
						case 4 /*chests*/:
							this.chests = deserialize.read_obj_list<player.Chest>();
							break;
						case 5 /*monthly_card_info*/:
							this.monthly_card_info = deserialize.read_obj<player.MonthlyCard>();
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
				if (this.has_field.has_field(0))
				{
					this.serialize.write_integer(this.code, 1);
				}
				if (this.has_field.has_field(1))
				{
					this.serialize.write_string(this.product_id, 2);
				}
				if (this.has_field.has_field(2))
				{
					// The generic write_obj overload for a list writes each Item under the single
					// tag 3.
					this.serialize.write_obj<player.Item>( this.items, 3);
				}
				if (this.has_field.has_field(3))
				{
					this.serialize.write_obj<player.Chest>( this.chests, 4);
				}
				if (this.has_field.has_field(4))
				{
					// monthly_card_info is a single nested object written under tag 5.
					this.serialize.write_obj( this.monthly_card_info, 5);
				}
				return this.serialize.close();
			}

            public override string ToString()
            {
                string ret = "{" ;
				if (this.has_field.has_field(0))
				{
					ret += "code:" + this.code + ";" ;
				}
				if (this.has_field.has_field(1))
				{
					ret += "product_id:" + this.product_id + ";" ;
				}
				// Items and chests are printed without labels, each element followed by ";", so in
				// the output they cannot be told apart. Example: code 0 with two items gives
				// "{code:0;<item1>;<item2>;}".
				if (this.has_field.has_field(2))
				{
					// Expects items to be non-null whenever its bit is on, since foreach over a
					// null list throws NullReferenceException.
					foreach(var v in this.items)
					{
						ret += v+";";
					}
				}
				if (this.has_field.has_field(3))
				{
					// The same rule holds for chests: its presence bit on means the list must not
					// be null.
					foreach(var v in this.chests)
					{
						ret += v+";";
					}
				}
				if (this.has_field.has_field(4))
				{
					ret += "monthly_card_info:" + this.monthly_card_info + ";" ;
				}
				ret += "}";
				return ret; 
            }
		}
	}
}

namespace SprotoType
{
	/// <summary>
	/// Exchange pairing a timestamp request with a lag response.
	/// </summary>
	public class Ping
	{
		public class request : Sproto.SprotoTypeBase
		{
			/// <summary>
			/// One field, so the count is 2.
			/// </summary>
			private static int max_field_count = 2;
			/**
			 * 客户端的当前时间戳（毫秒）
			 */
			private long _timestamp;
			
			public request() : base(max_field_count)
			{
			}
			
			public request(byte[] buffer) : base(max_field_count, buffer)
			{
				decode();
			}
			/**
			 * 客户端的当前时间戳（毫秒）
			 */
			public long timestamp
			{
				get
				{
					return this._timestamp;
				}
				set
				{
					// Any long is accepted; no range check is made on the timestamp.
					this.has_field.set_field((int)0, true);
					this._timestamp = value;
				}
			}
			public bool HasTimestamp
			{
				get
				{
					return this.has_field.has_field((int)0);
				}
			}
			protected override void decode()
			{
				int tag = -1;
				while (-1 != (tag = deserialize.read_tag()))
				{
					switch (tag)
					{
						case 1 /*timestamp*/:
							// The timestamp is read back as a 64-bit integer under tag 1.
							this.timestamp = deserialize.read_integer();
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
				if (this.has_field.has_field(0))
				{
					this.serialize.write_integer(this.timestamp, 1);
				}
				return this.serialize.close();
			}

            public override string ToString()
            {
                string ret = "{" ;
				if (this.has_field.has_field(0))
				{
					ret += "timestamp:" + this.timestamp + ";" ;
				}
				ret += "}";
				return ret; 
            }
		}
		/// <summary>
		/// Response holding one integer, the lag.
		/// </summary>
		public class response : Sproto.SprotoTypeBase
		{
			private static int max_field_count = 2;
			/**
			 * 客户端到服务器的延迟
			 */
			private long _lag;
			
			public response() : base(max_field_count)
			{
			}
			
			public response(byte[] buffer) : base(max_field_count, buffer)
			{
				decode();
			}
			/**
			 * 客户端到服务器的延迟
			 */
			public long lag
			{
				get
				{
					return this._lag;
				}
				set
				{
					this.has_field.set_field((int)0, true);
					// The value is stored as given; a negative lag is not rejected here.
					this._lag = value;
				}
			}
			public bool HasLag
			{
				get
				{
					return this.has_field.has_field((int)0);
				}
			}
			protected override void decode()
			{
				int tag = -1;
				while (-1 != (tag = deserialize.read_tag()))
				{
					switch (tag)
					{
						case 1 /*lag*/:
							// lag is read as an integer under tag 1; an empty buffer leaves HasLag
							// false and lag at 0.
							this.lag = deserialize.read_integer();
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
				if (this.has_field.has_field(0))
				{
					this.serialize.write_integer(this.lag, 1);
				}
				return this.serialize.close();
			}

            public override string ToString()
            {
                string ret = "{" ;
				if (this.has_field.has_field(0))
				{
					// Example: lag 30 gives "{lag:30;}".
					ret += "lag:" + this.lag + ";" ;
				}
				ret += "}";
				return ret; 
            }
		}
	}
}

namespace SprotoType
{
	/// <summary>
	/// Request-only exchange with two string fields.
	/// </summary>
	public class PushRegister
	{
		public class request : Sproto.SprotoTypeBase
		{
			/// <summary>
			/// Two fields, so the count is 3.
			/// </summary>
			private static int max_field_count = 3;
			/**
			 * 设备token
			 */
			private string _device_token;
			/**
			 * 平台类型
			 */
			private string _platform;
			
			public request() : base(max_field_count)
			{
			}
			
			public request(byte[] buffer) : base(max_field_count, buffer)
			{
				decode();
			}
			/**
			 * 设备token
			 */
			public string device_token
			{
				get
				{
					return this._device_token;
				}
				set
				{
					this.has_field.set_field((int)0, true);
					this._device_token = value;
				}
			}
			public bool HasDevice_token
			{
				get
				{
					return this.has_field.has_field((int)0);
				}
			}
			/**
			 * 平台类型
			 */
			public string platform
			{
				get
				{
					return this._platform;
				}
				set
				{
					this.has_field.set_field((int)1, true);
					// platform is a string here, while Login.request declares its platform as a
					// long.
					this._platform = value;
				}
			}
			public bool HasPlatform
			{
				get
				{
					return this.has_field.has_field((int)1);
				}
			}
			protected override void decode()
			{
				int tag = -1;
				while (-1 != (tag = deserialize.read_tag()))
				{
					switch (tag)
					{
						case 1 /*device_token*/:
							this.device_token = deserialize.read_string();
							break;
						case 2 /*platform*/:
							// Both fields are read with read_string, under tags 1 and 2.
							this.platform = deserialize.read_string();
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
				if (this.has_field.has_field(0))
				{
					this.serialize.write_string(this.device_token, 1);
				}
				if (this.has_field.has_field(1))
				{
					this.serialize.write_string(this.platform, 2);
				}
				return this.serialize.close();
			}

            public override string ToString()
            {
                string ret = "{" ;
				if (this.has_field.has_field(0))
				{
					ret += "device_token:" + this.device_token + ";" ;
				}
				if (this.has_field.has_field(1))
				{
					// Example: device_token "t" and platform "p" give
					// "{device_token:t;platform:p;}".
					ret += "platform:" + this.platform + ";" ;
				}
				ret += "}";
				return ret; 
            }
		}
	}
}

namespace SprotoType
{
	/// <summary>
	/// Exchange whose request carries a level result and whose response carries one code.
	/// </summary>
	public class PveBattleEnd
	{
		public class request : Sproto.SprotoTypeBase
		{
			/// <summary>
			/// Five fields, so the count is 6.
			/// </summary>
			private static int max_field_count = 6;
			/**
			 * 关卡ID
			 */
			private long _pve_id;
			/**
			 * 通过获得星的个数
			 */
			private long _star;
			/**
			 * 服务器匹配的分数
			 */
			private long _score;
			/**
			 * 服务器匹配的结果
			 */
			private string _result;
			/**
			 * 服务器匹配的详细战斗数据
			 */
			private rep.DetailScore _detail_score;
			
			public request() : base(max_field_count)
			{
			}
			
			public request(byte[] buffer) : base(max_field_count, buffer)
			{
				decode();
			}
			/**
			 * 关卡ID
			 */
			public long pve_id
			{
				get
				{
					return this._pve_id;
				}
				set
				{
					this.has_field.set_field((int)0, true);
					this._pve_id = value;
				}
			}
			public bool HasPve_id
			{
				get
				{
					return this.has_field.has_field((int)0);
				}
			}
			/**
			 * 通过获得星的个数
			 */
			public long star
			{
				get
				{
					return this._star;
				}
				set
				{
					// star is stored as any long; no bound on the count is enforced here.
					this.has_field.set_field((int)1, true);
					this._star = value;
				}
			}
			public bool HasStar
			{
				get
				{
					return this.has_field.has_field((int)1);
				}
			}
			/**
			 * 服务器匹配的分数
			 */
			public long score
			{
				get
				{
					return this._score;
				}
				set
				{
					this.has_field.set_field((int)2, true);
					this._score = value;
				}
			}
			public bool HasScore
			{
				get
				{
					return this.has_field.has_field((int)2);
				}
			}
			/**
			 * 服务器匹配的结果
			 */
			public string result
			{
				get
				{
					return this._result;
				}
				set
				{
					this.has_field.set_field((int)3, true);
					this._result = value;
				}
			}
			public bool HasResult
			{
				get
				{
					return this.has_field.has_field((int)3);
				}
			}
			/**
			 * 服务器匹配的详细战斗数据
			 */
			public rep.DetailScore detail_score
			{
				get
				{
					return this._detail_score;
				}
				set
				{
					this.has_field.set_field((int)4, true);
					this._detail_score = value;
				}
			}
			public bool HasDetail_score
			{
				get
				{
					return this.has_field.has_field((int)4);
				}
			}
			protected override void decode()
			{
				int tag = -1;
				while (-1 != (tag = deserialize.read_tag()))
				{
					switch (tag)
					{
						case 1 /*pve_id*/:
							this.pve_id = deserialize.read_integer();
							break;
						case 2 /*star*/:
							this.star = deserialize.read_integer();
							break;
						case 3 /*score*/:
							this.score = deserialize.read_integer();
							break;
						case 4 /*result*/:
							this.result = deserialize.read_string();
							break;
						case 5 /*detail_score*/:
							// detail_score is decoded as a nested rep.DetailScore object under tag
							// 5.
							this.detail_score = deserialize.read_obj<rep.DetailScore>();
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
				if (this.has_field.has_field(0))
				{
					this.serialize.write_integer(this.pve_id, 1);
				}
				if (this.has_field.has_field(1))
				{
					this.serialize.write_integer(this.star, 2);
				}
				if (this.has_field.has_field(2))
				{
					this.serialize.write_integer(this.score, 3);
				}
				if (this.has_field.has_field(3))
				{
					// result travels as a string under tag 4, between the integer score and the
					// nested detail_score.
					this.serialize.write_string(this.result, 4);
				}
				if (this.has_field.has_field(4))
				{
					// The nested object is written last, under the highest tag, 5.
					this.serialize.write_obj( this.detail_score, 5);
				}
				return this.serialize.close();
			}

            public override string ToString()
            {
                string ret = "{" ;
				if (this.has_field.has_field(0))
				{
					ret += "pve_id:" + this.pve_id + ";" ;
				}
				if (this.has_field.has_field(1))
				{
					ret += "star:" + this.star + ";" ;
				}
				if (this.has_field.has_field(2))
				{
					ret += "score:" + this.score + ";" ;
				}
				if (this.has_field.has_field(3))
				{
					ret += "result:" + this.result + ";" ;
				}
				if (this.has_field.has_field(4))
				{
					// The nested object prints through its own ToString, after the label
					// "detail_score:".
					ret += "detail_score:" + this.detail_score + ";" ;
				}
				ret += "}";
				return ret; 
            }
		}
		/// <summary>
		/// Response with a single integer code.
		/// </summary>
		public class response : Sproto.SprotoTypeBase
		{
			/// <summary>
			/// One field, so the count is 2.
			/// </summary>
			private static int max_field_count = 2;
			/**
			 * 错误码
			 */
			private long _code;
			
			public response() : base(max_field_count)
			{
			}
			
			public response(byte[] buffer) : base(max_field_count, buffer)
			{
				decode();
			}
			/**
			 * 错误码
			 */
			public long code
			{
				get
				{
					return this._code;
				}
				set
				{
					this.has_field.set_field((int)0, true);
					this._code = value;
				}
			}
			public bool HasCode
			{
				get
				{
					return this.has_field.has_field((int)0);
				}
			}
			protected override void decode()
			{
				int tag = -1;
				while (-1 != (tag = deserialize.read_tag()))
				{
					switch (tag)
					{
						case 1 /*code*/:
							// code is an integer here; an absent code leaves HasCode false and
							// code at 0.
							this.code = deserialize.read_integer();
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
				if (this.has_field.has_field(0))
				{
					this.serialize.write_integer(this.code, 1);
				}
				return this.serialize.close();
			}

            public override string ToString()
            {
                string ret = "{" ;
				if (this.has_field.has_field(0))
				{
					ret += "code:" + this.code + ";" ;
				}
				ret += "}";
				return ret; 
            }
		}
	}
}

namespace SprotoType
{
	/// <summary>
	/// Request-only exchange with a level ID and a seed.
	/// </summary>
	public class PveBattleRestart
	{
		public class request : Sproto.SprotoTypeBase
		{
			/// <summary>
			/// Two fields, so the count is 3.
			/// </summary>
			private static int max_field_count = 3;
			/**
			 * 关卡ID
			 */
			private long _pve_id;
			/**
			 * 随机数种子
			 */
			private long _random_seed;
			
			public request() : base(max_field_count)
			{
			}
			
			public request(byte[] buffer) : base(max_field_count, buffer)
			{
				decode();
			}
			/**
			 * 关卡ID
			 */
			public long pve_id
			{
				get
				{
					return this._pve_id;
				}
				set
				{
					this.has_field.set_field((int)0, true);
					this._pve_id = value;
				}
			}
			public bool HasPve_id
			{
				get
				{
					return this.has_field.has_field((int)0);
				}
			}
			/**
			 * 随机数种子
			 */
			public long random_seed
			{
				get
				{
					return this._random_seed;
				}
				set
				{
					// The seed is stored as a full 64-bit value and marked present, even when it
					// is 0.
					this.has_field.set_field((int)1, true);
					this._random_seed = value;
				}
			}
			public bool HasRandom_seed
			{
				get
				{
					return this.has_field.has_field((int)1);
				}
			}
			protected override void decode()
			{
				int tag = -1;
				while (-1 != (tag = deserialize.read_tag()))
				{
					switch (tag)
					{
						case 1 /*pve_id*/:
							this.pve_id = deserialize.read_integer();
							break;
						case 2 /*random_seed*/:
							// random_seed is read through read_integer under tag 2, the same path
							// as the other integer fields.
							this.random_seed = deserialize.read_integer();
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
				if (this.has_field.has_field(0))
				{
					this.serialize.write_integer(this.pve_id, 1);
				}
				if (this.has_field.has_field(1))
				{
					// When only pve_id is set, random_seed is not written and the receiver sees
					// HasRandom_seed as false.
					this.serialize.write_integer(this.random_seed, 2);
				}
				return this.serialize.close();
			}

            public override string ToString()
            {
                string ret = "{" ;
				if (this.has_field.has_field(0))
				{
					ret += "pve_id:" + this.pve_id + ";" ;
				}
				if (this.has_field.has_field(1))
				{
					// Example: pve_id 3 and random_seed 99 give "{pve_id:3;random_seed:99;}".
					ret += "random_seed:" + this.random_seed + ";" ;
				}
				ret += "}";
				return ret; 
            }
		}
	}
}
