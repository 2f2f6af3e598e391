/*
 * Defines message bodies for the sproto protocol. Each outer class names one message and nests a
 * request type, and for some messages a response type, both deriving from SprotoTypeBase. In every
 * nested type, setting a property sets presence bit i in has_field, where i is the property's
 * position, and the wire tag is i+1. encode writes only present fields in tag order; decode reads
 * tags until read_tag returns -1 and skips unknown tags; ToString lists present fields. The
 * byte-array constructor decodes at once, while the parameterless one starts with every field
 * absent.
 */
using System.Collections.Generic;
using Sproto;

namespace SprotoType
{
	//AchReceive
	public class AchReceive
	{

		/// <summary>
		/// Request with two integer fields: ach_id on tag 1 and get_level on tag 2. No response
		/// type is declared for this message.
		/// </summary>
		public class request : Sproto.SprotoTypeBase
		{
		     /// <summary>
		     /// Builds an outgoing message with every field absent; encode writes nothing until
		     /// properties are assigned.
		     /// </summary>
		     public request() : base(max_field_count) { }
			/// <summary>
			/// Decodes in the constructor, which is the byte-array constructor shape that
			/// GenProtocolObject in the packer invokes through Activator.CreateInstance.
			/// </summary>
			public request(byte[] buffer) : base(max_field_count,buffer) { decode (); }
			/// <summary>
			/// One more than the two declared fields; the same plus-one pattern holds for every
			/// type in this file.
			/// </summary>
			static int max_field_count = 3;
			private long _ach_id;
			private long _get_level;
			public long ach_id
			{
				// Marks bit 0 even for 0, so an explicit 0 is sent, while a never-assigned field
				// is left out of encode and ToString.
				set { has_field.set_field(0, true); _ach_id = value; }
				get { return _ach_id; }
 
			}

			/// <summary>
			/// Lets readers tell an absent field from one that arrived holding the default 0.
			/// </summary>
			public bool HasAch_id { get { return has_field.has_field(0); } }

			public long get_level
			{
				set { has_field.set_field(1, true); _get_level = value; }
				get { return _get_level; }
 
			}

			public bool HasGet_level { get { return has_field.has_field(1); } }
			/// <summary>
			/// read_tag returns -1 at the end of the buffer. Tags other than 1 and 2 are skipped
			/// through read_unknow_data, so extra fields in the data do not stop decoding.
			/// </summary>
			protected override void decode()
			{
				int tag = -1;
				while (-1 != (tag = deserialize.read_tag()))
				{
					switch (tag)
					{
					case 1:
						this.ach_id =  deserialize.read_integer();
						break; 
					case 2:
						this.get_level =  deserialize.read_integer();
						break; 
					default:
						deserialize.read_unknow_data ();
						break;
					}
				}
			}

			/// <summary>
			/// Writes present fields in ascending tag order; with neither field set, only the open
			/// and close of the stream happen.
			/// </summary>
			public override int encode(Sproto.SprotoStream stream)
			{
				this.serialize.open (stream);

				if (this.has_field.has_field (0))
				{
					this.serialize.write_integer (this.ach_id,1);
				}
				if (this.has_field.has_field (1))
				{
					this.serialize.write_integer (this.get_level,2);
				}
				return this.serialize.close ();
			}

			/// <summary>
			/// With ach_id 5 set and get_level absent, the result is "{ach_id:5;}"; with nothing
			/// set it is "{}".
			/// </summary>
			public override string ToString()
			{
				string format = "{";

				if (this.has_field.has_field(0))
				{
					format += "ach_id:" + this.ach_id + ";";
				}

				if (this.has_field.has_field(1))
				{
					format += "get_level:" + this.get_level + ";";
				}

				format += "}";
				return format;
			}
		}
	}

	//AchUpdate
	public class AchUpdate
	{

		/// <summary>
		/// Same layout as AchReceive.request, with point on tag 2 in place of get_level.
		/// </summary>
		public class request : Sproto.SprotoTypeBase
		{
		     public request() : base(max_field_count) { }
			public request(byte[] buffer) : base(max_field_count,buffer) { decode (); }
			static int max_field_count = 3;
			private long _ach_id;
			private long _point;
			public long ach_id
			{
				set { has_field.set_field(0, true); _ach_id = value; }
				get { return _ach_id; }
 
			}

			public bool HasAch_id { get { return has_field.has_field(0); } }

			public long point
			{
				// Sets bit 1, which encode maps to wire tag 2.
				set { has_field.set_field(1, true); _point = value; }
				get { return _point; }
 
			}

			public bool HasPoint { get { return has_field.has_field(1); } }
			/// <summary>
			/// A buffer holding only tag 2 leaves ach_id absent and HasAch_id false.
			/// </summary>
			protected override void decode()
			{
				int tag = -1;
				while (-1 != (tag = deserialize.read_tag()))
				{
					switch (tag)
					{
					case 1:
						this.ach_id =  deserialize.read_integer();
						break; 
					case 2:
						this.point =  deserialize.read_integer();
						break; 
					default:
						deserialize.read_unknow_data ();
						break;
					}
				}
			}

			public override int encode(Sproto.SprotoStream stream)
			{
				this.serialize.open (stream);

				if (this.has_field.has_field (0))
				{
					this.serialize.write_integer (this.ach_id,1);
				}
				if (this.has_field.has_field (1))
				{
					this.serialize.write_integer (this.point,2);
				}
				return this.serialize.close ();
			}

			/// <summary>
			/// With both fields set to 3 and 10, the result is "{ach_id:3;point:10;}".
			/// </summary>
			public override string ToString()
			{
				string format = "{";

				if (this.has_field.has_field(0))
				{
					format += "ach_id:" + this.ach_id + ";";
				}

				if (this.has_field.has_field(1))
				{
					format += "point:" + this.point + ";";
				}

				format += "}";
				return format;
			}
		}
	}

	//AdsReduceTime
	public class AdsReduceTime
	{

		/// <summary>
		/// Request with two integers: typeid on tag 1 and id on tag 2.
		/// </summary>
		public class request : Sproto.SprotoTypeBase
		{
		     public request() : base(max_field_count) { }
			public request(byte[] buffer) : base(max_field_count,buffer) { decode (); }
			static int max_field_count = 3;
			private long _typeid;
			private long _id;
			public long typeid
			{
				// The property is named typeid, not typeId; decode and encode refer to it by this
				// name.
				set { has_field.set_field(0, true); _typeid = value; }
				get { return _typeid; }
 
			}

			public bool HasTypeid { get { return has_field.has_field(0); } }

			public long id
			{
				set { has_field.set_field(1, true); _id = value; }
				get { return _id; }
 
			}

			public bool HasId { get { return has_field.has_field(1); } }
			protected override void decode()
			{
				int tag = -1;
				while (-1 != (tag = deserialize.read_tag()))
				{
					switch (tag)
					{
					case 1:
						this.typeid =  deserialize.read_integer();
						break; 
					case 2:
						this.id =  deserialize.read_integer();
						break; 
					default:
						deserialize.read_unknow_data ();
						break;
					}
				}
			}

			/// <summary>
			/// An id set without typeid encodes as tag 2 alone.
			/// </summary>
			public override int encode(Sproto.SprotoStream stream)
			{
				this.serialize.open (stream);

				if (this.has_field.has_field (0))
				{
					this.serialize.write_integer (this.typeid,1);
				}
				if (this.has_field.has_field (1))
				{
					this.serialize.write_integer (this.id,2);
				}
				return this.serialize.close ();
			}

			public override string ToString()
			{
				string format = "{";

				if (this.has_field.has_field(0))
				{
					format += "typeid:" + this.typeid + ";";
				}

				if (this.has_field.has_field(1))
				{
					format += "id:" + this.id + ";";
				}

				format += "}";
				return format;
			}
		}
	}

	//Bind
	public class Bind
	{

		/// <summary>
		/// Request with integers channel_type and account_type on tags 1 and 2, and strings
		/// account_id and token on tags 3 and 4.
		/// </summary>
		public class request : Sproto.SprotoTypeBase
		{
		     public request() : base(max_field_count) { }
			public request(byte[] buffer) : base(max_field_count,buffer) { decode (); }
			static int max_field_count = 5;
			private long _channel_type;
			private long _account_type;
			private string _account_id;
			private string _token;
			public long channel_type
			{
				set { has_field.set_field(0, true); _channel_type = value; }
				get { return _channel_type; }
 
			}

			public bool HasChannel_type { get { return has_field.has_field(0); } }

			public long account_type
			{
				set { has_field.set_field(1, true); _account_type = value; }
				get { return _account_type; }
 
			}

			public bool HasAccount_type { get { return has_field.has_field(1); } }

			public string account_id
			{
				// Assigning null still sets bit 2, so the field counts as present.
				set { has_field.set_field(2, true); _account_id = value; }
				get { return _account_id; }
 
			}

			public bool HasAccount_id { get { return has_field.has_field(2); } }

			public string token
			{
				set { has_field.set_field(3, true); _token = value; }
				get { return _token; }
 
			}

			public bool HasToken { get { return has_field.has_field(3); } }
			protected override void decode()
			{
				int tag = -1;
				while (-1 != (tag = deserialize.read_tag()))
				{
					switch (tag)
					{
					case 1:
						this.channel_type =  deserialize.read_integer();
						break; 
					case 2:
						this.account_type =  deserialize.read_integer();
						break; 
					case 3:
						// Tags 3 and 4 are read as strings, so sender and receiver must agree on
						// these types per tag.
						this.account_id =  deserialize.read_string();
						break; 
					case 4:
						this.token =  deserialize.read_string();
						break; 
					default:
						deserialize.read_unknow_data ();
						break;
					}
				}
			}

			/// <summary>
			/// Integers go through write_integer and strings through write_string, each with its
			/// tag.
			/// </summary>
			public override int encode(Sproto.SprotoStream stream)
			{
				this.serialize.open (stream);

				if (this.has_field.has_field (0))
				{
					this.serialize.write_integer (this.channel_type,1);
				}
				if (this.has_field.has_field (1))
				{
					this.serialize.write_integer (this.account_type,2);
				}
				if (this.has_field.has_field (2))
				{
					this.serialize.write_string (this.account_id,3);
				}
				if (this.has_field.has_field (3))
				{
					this.serialize.write_string (this.token,4);
				}
				return this.serialize.close ();
			}

			/// <summary>
			/// Fields appear in tag order, for example "{channel_type:1;account_type:2;}" when only
			/// the first two are set.
			/// </summary>
			public override string ToString()
			{
				string format = "{";

				if (this.has_field.has_field(0))
				{
					format += "channel_type:" + this.channel_type + ";";
				}

				if (this.has_field.has_field(1))
				{
					format += "account_type:" + this.account_type + ";";
				}

				if (this.has_field.has_field(2))
				{
					format += "account_id:" + this.account_id + ";";
				}

				if (this.has_field.has_field(3))
				{
					format += "token:" + this.token + ";";
				}

				format += "}";
				return format;
			}
		}
		/// <summary>
		/// Reply carrying three integers: channel_type, account_type and errcode on tags 1 to 3.
		/// </summary>
		public class response : Sproto.SprotoTypeBase
		{
		     public response() : base(max_field_count) { }
			public response(byte[] buffer) : base(max_field_count,buffer) { decode (); }
			static int max_field_count = 4;
			private long _channel_type;
			private long _account_type;
			private long _errcode;
			public long channel_type
			{
				set { has_field.set_field(0, true); _channel_type = value; }
				get { return _channel_type; }
 
			}

			public bool HasChannel_type { get { return has_field.has_field(0); } }

			public long account_type
			{
				set { has_field.set_field(1, true); _account_type = value; }
				get { return _account_type; }
 
			}

			public bool HasAccount_type { get { return has_field.has_field(1); } }

			public long errcode
			{
				set { has_field.set_field(2, true); _errcode = value; }
				get { return _errcode; }
 
			}

			/// <summary>
			/// HasErrcode is false when the reply carried no tag 3, which differs from an errcode
			/// of 0 that was sent.
			/// </summary>
			public bool HasErrcode { get { return has_field.has_field(2); } }
			protected override void decode()
			{
				int tag = -1;
				while (-1 != (tag = deserialize.read_tag()))
				{
					switch (tag)
					{
					case 1:
						this.channel_type =  deserialize.read_integer();
						break; 
					case 2:
						this.account_type =  deserialize.read_integer();
						break; 
					case 3:
						// Tag 3 fills errcode; any tag above 3 is skipped.
						this.errcode =  deserialize.read_integer();
						break; 
					default:
						deserialize.read_unknow_data ();
						break;
					}
				}
			}

			public override int encode(Sproto.SprotoStream stream)
			{
				this.serialize.open (stream);

				if (this.has_field.has_field (0))
				{
					this.serialize.write_integer (this.channel_type,1);
				}
				if (this.has_field.has_field (1))
				{
					this.serialize.write_integer (this.account_type,2);
				}
				if (this.has_field.has_field (2))
				{
					this.serialize.write_integer (this.errcode,3);
				}
				return this.serialize.close ();
			}

			public override string ToString()
			{
				string format = "{";

				if (this.has_field.has_field(0))
				{
					format += "channel_type:" + this.channel_type + ";";
				}

				if (this.has_field.has_field(1))
				{
					format += "account_type:" + this.account_type + ";";
				}

				if (this.has_field.has_field(2))
				{
					format += "errcode:" + this.errcode + ";";
				}

				format += "}";
				return format;
			}
		}
	}

	//BindFriend
	public class BindFriend
	{

		/// <summary>
		/// Request with the integer playerId on tag 1 and the string bindCode on tag 2.
		/// </summary>
		public class request : Sproto.SprotoTypeBase
		{
		     public request() : base(max_field_count) { }
			public request(byte[] buffer) : base(max_field_count,buffer) { decode (); }
			static int max_field_count = 3;
			private long _playerId;
			private string _bindCode;
			public long playerId
			{
				set { has_field.set_field(0, true); _playerId = value; }
				get { return _playerId; }
 
			}

			public bool HasPlayerId { get { return has_field.has_field(0); } }

			public string bindCode
			{
				set { has_field.set_field(1, true); _bindCode = value; }
				get { return _bindCode; }
 
			}

			public bool HasBindCode { get { return has_field.has_field(1); } }
			protected override void decode()
			{
				int tag = -1;
				while (-1 != (tag = deserialize.read_tag()))
				{
					switch (tag)
					{
					case 1:
						this.playerId =  deserialize.read_integer();
						break; 
					case 2:
						this.bindCode =  deserialize.read_string();
						break; 
					default:
						deserialize.read_unknow_data ();
						break;
					}
				}
			}

			public override int encode(Sproto.SprotoStream stream)
			{
				this.serialize.open (stream);

				if (this.has_field.has_field (0))
				{
					this.serialize.write_integer (this.playerId,1);
				}
				if (this.has_field.has_field (1))
				{
					this.serialize.write_string (this.bindCode,2);
				}
				return this.serialize.close ();
			}

			public override string ToString()
			{
				string format = "{";

				if (this.has_field.has_field(0))
				{
					format += "playerId:" + this.playerId + ";";
				}

				if (this.has_field.has_field(1))
				{
					format += "bindCode:" + this.bindCode + ";";
				}

				format += "}";
				return format;
			}
		}
		/// <summary>
		/// Reply with an integer code on tag 1 and a list of player.Item on tag 2.
		/// </summary>
		public class response : Sproto.SprotoTypeBase
		{
		     public response() : base(max_field_count) { }
			public response(byte[] buffer) : base(max_field_count,buffer) { decode (); }
			static int max_field_count = 3;
			private long _code;
			private List<player.Item> _items;
			public long code
			{
				set { has_field.set_field(0, true); _code = value; }
				get { return _code; }
 
			}

			public bool HasCode { get { return has_field.has_field(0); } }

			/// <summary>
			/// Setting the list sets bit 1 whatever its contents, including an empty list.
			/// </summary>
			public List<player.Item> items
			{
				set { has_field.set_field(1, true); _items = value; }
				get { return _items; }
 
			}

			public bool HasItems { get { return has_field.has_field(1); } }
			protected override void decode()
			{
				int tag = -1;
				while (-1 != (tag = deserialize.read_tag()))
				{
					switch (tag)
					{
					case 1:
						this.code =  deserialize.read_integer();
						break; 
					case 2:
                        // Tag 2 holds a list of nested player.Item structures rather than a
                        // scalar.
                        this.items = deserialize.read_obj_list<player.Item>();
						break; 
					default:
						deserialize.read_unknow_data ();
						break;
					}
				}
			}

			public override int encode(Sproto.SprotoStream stream)
			{
				this.serialize.open (stream);

				if (this.has_field.has_field (0))
				{
					this.serialize.write_integer (this.code,1);
				}
				if (this.has_field.has_field (1))
				{
                    // Writes the whole list under tag 2 through write_obj.
                    this.serialize.write_obj(this.items, 2);
				}
				return this.serialize.close ();
			}

			public override string ToString()
			{
				string format = "{";

				if (this.has_field.has_field(0))
				{
					format += "code:" + this.code + ";";
				}

				if (this.has_field.has_field(1))
				{
					// Each item is printed through its own ToString with no field label, so code 0
					// with two items gives "{code:0;item;item;}", and an empty list adds nothing.
					foreach (player.Item v_items in this.items)
					{
						format += v_items + ";";
					}
				}

				format += "}";
				return format;
			}
		}
	}

	//BuyGoods
	public class BuyGoods
	{

		/// <summary>
		/// Request with a single integer goods_id on tag 1, so max_field_count is 2.
		/// </summary>
		public class request : Sproto.SprotoTypeBase
		{
		     public request() : base(max_field_count) { }
			public request(byte[] buffer) : base(max_field_count,buffer) { decode (); }
			static int max_field_count = 2;
			private long _goods_id;
			public long goods_id
			{
				set { has_field.set_field(0, true); _goods_id = value; }
				get { return _goods_id; }
 
			}

			public bool HasGoods_id { get { return has_field.has_field(0); } }
			protected override void decode()
			{
				int tag = -1;
				while (-1 != (tag = deserialize.read_tag()))
				{
					switch (tag)
					{
					case 1:
						this.goods_id =  deserialize.read_integer();
						break; 
					default:
						deserialize.read_unknow_data ();
						break;
					}
				}
			}

			public override int encode(Sproto.SprotoStream stream)
			{
				this.serialize.open (stream);

				if (this.has_field.has_field (0))
				{
					this.serialize.write_integer (this.goods_id,1);
				}
				return this.serialize.close ();
			}

			public override string ToString()
			{
				string format = "{";

				if (this.has_field.has_field(0))
				{
					format += "goods_id:" + this.goods_id + ";";
				}

				format += "}";
				return format;
			}
		}
		/// <summary>
		/// Reply with goods_id, code and items on tags 1, 2 and 3.
		/// </summary>
		public class response : Sproto.SprotoTypeBase
		{
		     public response() : base(max_field_count) { }
			public response(byte[] buffer) : base(max_field_count,buffer) { decode (); }
			static int max_field_count = 4;
			private long _goods_id;
			private long _code;
			private List<player.Item> _items;
			public long goods_id
			{
				set { has_field.set_field(0, true); _goods_id = value; }
				get { return _goods_id; }
 
			}

			public bool HasGoods_id { get { return has_field.has_field(0); } }

			public long code
			{
				set { has_field.set_field(1, true); _code = value; }
				get { return _code; }
 
			}

			public bool HasCode { get { return has_field.has_field(1); } }

			public List<player.Item> items
			{
				set { has_field.set_field(2, true); _items = value; }
				get { return _items; }
 
			}

			public bool HasItems { get { return has_field.has_field(2); } }
			protected override void decode()
			{
				int tag = -1;
				while (-1 != (tag = deserialize.read_tag()))
				{
					switch (tag)
					{
					case 1:
						this.goods_id =  deserialize.read_integer();
						break; 
					case 2:
						this.code =  deserialize.read_integer();
						break; 
					case 3:
                        // The item list sits on tag 3 here, not tag 2 as in BindFriend.response.
                        this.items = deserialize.read_obj_list<player.Item>();
						break; 
					default:
						deserialize.read_unknow_data ();
						break;
					}
				}
			}

			public override int encode(Sproto.SprotoStream stream)
			{
				this.serialize.open (stream);

				if (this.has_field.has_field (0))
				{
					this.serialize.write_integer (this.goods_id,1);
				}
				if (this.has_field.has_field (1))
				{
					this.serialize.write_integer (this.code,2);
				}
				if (this.has_field.has_field (2))
				{
                    this.serialize.write_obj(this.items, 3);
				}
				return this.serialize.close ();
			}

			public override string ToString()
			{
				string format = "{";

				if (this.has_field.has_field(0))
				{
					format += "goods_id:" + this.goods_id + ";";
				}

				if (this.has_field.has_field(1))
				{
					format += "code:" + this.code + ";";
				}

				if (this.has_field.has_field(2))
				{
					// Items follow the code entry without a label, in list order.
					foreach (player.Item v_items in this.items)
					{
						format += v_items + ";";
					}
				}

				format += "}";
				return format;
			}
		}
	}

	//CancelPvpMatch
	public class CancelPvpMatch
	{
		/// <summary>
		/// The only message class here that exposes its id as a constant, taken from
		/// MessageId.CancelPvpMatch.
		/// </summary>
		public const int tag = (int)MessageId.CancelPvpMatch;

		/// <summary>
		/// Request with one integer uid on tag 1.
		/// </summary>
		public class request : Sproto.SprotoTypeBase
		{
		     public request() : base(max_field_count) { }
			public request(byte[] buffer) : base(max_field_count,buffer) { decode (); }
			static int max_field_count = 2;
			private long _uid;
			public long uid
			{
				set { has_field.set_field(0, true); _uid = value; }
				get { return _uid; }
 
			}

			public bool HasUid { get { return has_field.has_field(0); } }
			protected override void decode()
			{
				int tag = -1;
				while (-1 != (tag = deserialize.read_tag()))
				{
					switch (tag)
					{
					case 1:
						this.uid =  deserialize.read_integer();
						break; 
					default:
						deserialize.read_unknow_data ();
						break;
					}
				}
			}

			public override int encode(Sproto.SprotoStream stream)
			{
				this.serialize.open (stream);

				if (this.has_field.has_field (0))
				{
					this.serialize.write_integer (this.uid,1);
				}
				return this.serialize.close ();
			}

			public override string ToString()
			{
				string format = "{";

				if (this.has_field.has_field(0))
				{
					format += "uid:" + this.uid + ";";
				}

				format += "}";
				return format;
			}
		}
		/// <summary>
		/// Reply with one integer code on tag 1.
		/// </summary>
		public class response : Sproto.SprotoTypeBase
		{
		     public response() : base(max_field_count) { }
			public response(byte[] buffer) : base(max_field_count,buffer) { decode (); }
			static int max_field_count = 2;
			private long _code;
			public long code
			{
				set { has_field.set_field(0, true); _code = value; }
				get { return _code; }
 
			}

			public bool HasCode { get { return has_field.has_field(0); } }
			protected override void decode()
			{
				int tag = -1;
				while (-1 != (tag = deserialize.read_tag()))
				{
					switch (tag)
					{
					case 1:
						this.code =  deserialize.read_integer();
						break; 
					default:
						deserialize.read_unknow_data ();
						break;
					}
				}
			}

			public override int encode(Sproto.SprotoStream stream)
			{
				this.serialize.open (stream);

				if (this.has_field.has_field (0))
				{
					this.serialize.write_integer (this.code,1);
				}
				// With code unset the encoded body holds no fields.
				return this.serialize.close ();
			}

			public override string ToString()
			{
				string format = "{";

				if (this.has_field.has_field(0))
				{
					format += "code:" + this.code + ";";
				}

				format += "}";
				return format;
			}
		}
	}

	//CheckBattleFieldLogNotify
	public class CheckBattleFieldLogNotify
	{

		/// <summary>
		/// Request with the string log_id on tag 1 and the integer code on tag 2; no response type
		/// is declared.
		/// </summary>
		public class request : Sproto.SprotoTypeBase
		{
		     public request() : base(max_field_count) { }
			public request(byte[] buffer) : base(max_field_count,buffer) { decode (); }
			static int max_field_count = 3;
			private string _log_id;
			private long _code;
			public string log_id
			{
				set { has_field.set_field(0, true); _log_id = value; }
				get { return _log_id; }
 
			}

			public bool HasLog_id { get { return has_field.has_field(0); } }

			public long code
			{
				set { has_field.set_field(1, true); _code = value; }
				get { return _code; }
 
			}

			public bool HasCode { get { return has_field.has_field(1); } }
			protected override void decode()
			{
				int tag = -1;
				while (-1 != (tag = deserialize.read_tag()))
				{
					switch (tag)
					{
					case 1:
						// Tag 1 is a string here, unlike the integer tag 1 of most other types in
						// this file.
						this.log_id =  deserialize.read_string();
						break; 
					case 2:
						this.code =  deserialize.read_integer();
						break; 
					default:
						deserialize.read_unknow_data ();
						break;
					}
				}
			}

			public override int encode(Sproto.SprotoStream stream)
			{
				this.serialize.open (stream);

				if (this.has_field.has_field (0))
				{
					this.serialize.write_string (this.log_id,1);
				}
				if (this.has_field.has_field (1))
				{
					this.serialize.write_integer (this.code,2);
				}
				return this.serialize.close ();
			}

			public override string ToString()
			{
				string format = "{";

				if (this.has_field.has_field(0))
				{
					format += "log_id:" + this.log_id + ";";
				}

				if (this.has_field.has_field(1))
				{
					format += "code:" + this.code + ";";
				}

				format += "}";
				return format;
			}
		}
	}

	//CheckBattleFieldLogRequest
	public class CheckBattleFieldLogRequest
	{

		/// <summary>
		/// Request whose single field is a nested pvp.BattleField structure on tag 1.
		/// </summary>
		public class request : Sproto.SprotoTypeBase
		{
		     public request() : base(max_field_count) { }
			public request(byte[] buffer) : base(max_field_count,buffer) { decode (); }
			static int max_field_count = 2;
			private pvp.BattleField _battlefield;
			public pvp.BattleField battlefield
			{
				set { has_field.set_field(0, true); _battlefield = value; }
                get { return _battlefield; }
 
			}

			public bool HasBattlefield { get { return has_field.has_field(0); } }
			protected override void decode()
			{
				int tag = -1;
				while (-1 != (tag = deserialize.read_tag()))
				{
					switch (tag)
					{
					case 1:
                        // Decodes tag 1 as a whole BattleField object through read_obj.
                        this.battlefield = deserialize.read_obj<pvp.BattleField>();
						break; 
					default:
						deserialize.read_unknow_data ();
						break;
					}
				}
			}

			public override int encode(Sproto.SprotoStream stream)
			{
				this.serialize.open (stream);

				if (this.has_field.has_field (0))
				{
					// Serializes the nested object under tag 1 with write_obj.
					this.serialize.write_obj (this.battlefield,1);
				}
				return this.serialize.close ();
			}

			public override string ToString()
			{
				string format = "{";

				if (this.has_field.has_field(0))
				{
					// Embeds the BattleField's own ToString output after the battlefield label.
					format += "battlefield:" + this.battlefield + ";";
				}

				format += "}";
				return format;
			}
		}
	}
}
