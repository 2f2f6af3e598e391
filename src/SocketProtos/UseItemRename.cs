/*
 * Defines the request and response messages for use_item.rename. The request carries a new name as
 * a string under tag 1 and an item_id under tag 2; the response carries a numeric code and an
 * illegal_char string. Both follow the same pattern: setters mark presence bits, decode reads tags
 * until -1 and fills fields through those setters, and encode and ToString walk the presence bits
 * in index order.
 */
namespace SprotoType
{
	//use_item.rename
	public class UseItemRename
	{
		public UseItemRename (){}
		//method use_item.rename request
		public class request: Sproto.SprotoTypeBase
		{
			private static int max_field_count = 3;
			public request() : base(max_field_count) {}
			public request(byte[] buffer) : base(max_field_count, buffer) { decode (); }
			
			/// <summary>
			/// The string field comes first here, so its presence index is 0 and its wire tag is 1,
			/// unlike the other messages, where item_id leads.
			/// </summary>
			private string _name;
			private long _item_id;
			public string name {
				get { return _name; }
				set { base.has_field.set_field((int)0, true); _name = value; }
			}
			public bool HasName {
				get { return base.has_field.has_field((int)0); }
			}
			public long item_id {
				get { return _item_id; }
				set { base.has_field.set_field((int)1, true); _item_id = value; }
			}
			public bool HasItem_id {
				get { return base.has_field.has_field((int)1); }
			}
			protected override void decode() {
				int tag = -1;
				while (-1 != (tag = deserialize.read_tag())) {
					switch (tag) {
					case 1:
						// read_string gives the string payload of tag 1; the setter then flags
						// index 0 so that a later encode writes it back.
						name = deserialize.read_string();
						break;
					case 2:
						item_id = (long)deserialize.read_integer();
						break;
					default:
						deserialize.read_unknow_data ();
						break;
					}
				}
			}
			
			public override int encode(Sproto.SprotoStream stream) {
			    this.serialize.open (stream);
			    if (base.has_field.has_field ((int)0)) {
			        serialize.write_string (this.name, 1);
			    }
			    if (base.has_field.has_field ((int)1)) {
			        serialize.write_integer (this.item_id, 2);
			    }
			    return serialize.close();
			}
			
			public override string ToString() {
			    string ret = "{";
			    if (base.has_field.has_field((int)0)) {
			        ret = ret + "name:" + this.name.ToString () + ";";
			    }
			    if (base.has_field.has_field((int)1)) {
			        ret = ret + "item_id:" + this.item_id.ToString () + ";";
			    }
			    ret = ret + "}";
			    return ret;
			}
		}

		//method use_item.rename response
		public class response: Sproto.SprotoTypeBase
		{
			private static int max_field_count = 3;
			public response() : base(max_field_count) {}
			public response(byte[] buffer) : base(max_field_count, buffer) { decode (); }
			
			/// <summary>
			/// code and illegal_char start as 0 and null; HasCode and HasIllegal_char tell an
			/// absent field from one that arrived with those values.
			/// </summary>
			private long _code;
			private string _illegal_char;
			public long code {
				get { return _code; }
				set { base.has_field.set_field((int)0, true); _code = value; }
			}
			public bool HasCode {
				get { return base.has_field.has_field((int)0); }
			}
			public string illegal_char {
				get { return _illegal_char; }
				set { base.has_field.set_field((int)1, true); _illegal_char = value; }
			}
			public bool HasIllegal_char {
				get { return base.has_field.has_field((int)1); }
			}
			protected override void decode() {
				int tag = -1;
				while (-1 != (tag = deserialize.read_tag())) {
					switch (tag) {
					case 1:
						code = (long)deserialize.read_integer();
						break;
					case 2:
						illegal_char = deserialize.read_string();
						break;
					default:
						deserialize.read_unknow_data ();
						break;
					}
				}
			}
			
			/// <summary>
			/// A response with only code set encodes tag 1 alone; illegal_char goes on the wire
			/// only after its setter has run.
			/// </summary>
			public override int encode(Sproto.SprotoStream stream) {
			    this.serialize.open (stream);
			    if (base.has_field.has_field ((int)0)) {
			        serialize.write_integer (this.code, 1);
			    }
			    if (base.has_field.has_field ((int)1)) {
			        serialize.write_string (this.illegal_char, 2);
			    }
			    return serialize.close();
			}
			
			/// <summary>
			/// Example: code 3 and illegal_char "x" give "{code:3;illegal_char:x;}".
			/// </summary>
			public override string ToString() {
			    string ret = "{";
			    if (base.has_field.has_field((int)0)) {
			        ret = ret + "code:" + this.code.ToString () + ";";
			    }
			    if (base.has_field.has_field((int)1)) {
			        ret = ret + "illegal_char:" + this.illegal_char.ToString () + ";";
			    }
			    ret = ret + "}";
			    return ret;
			}
		}
	}
}
