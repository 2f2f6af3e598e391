/*
 * Holds the request and response messages for use_item_chest.random, each converting between typed
 * properties and the Sproto wire format. A message is either built empty, filled through setters
 * and written with encode, or built from a received byte buffer, which decode reads at once. Every
 * setter also marks a presence bit in the base class's has_field. encode and ToString emit only
 * fields whose bit is set, so an unset field is left off the wire and out of the text, and each
 * field's wire tag is its presence index plus one.
 */
namespace SprotoType
{
	//use_item_chest.random
	public class UseItemChestRandom
	{
		public UseItemChestRandom (){}
		//method use_item_chest.random request
		public class request: Sproto.SprotoTypeBase
		{
			private static int max_field_count = 3;
			public request() : base(max_field_count) {}
			/// <summary>
			/// Decoding runs inside the constructor, so the object is filled as soon as it exists;
			/// a buffer with no tags leaves every Has property false.
			/// </summary>
			public request(byte[] buffer) : base(max_field_count, buffer) { decode (); }
			
			private long _item_id;
			private long _count;
			public long item_id {
				get { return _item_id; }
				set { base.has_field.set_field((int)0, true); _item_id = value; }
			}
			public bool HasItem_id {
				get { return base.has_field.has_field((int)0); }
			}
			public long count {
				get { return _count; }
				set { base.has_field.set_field((int)1, true); _count = value; }
			}
			public bool HasCount {
				get { return base.has_field.has_field((int)1); }
			}
			protected override void decode() {
				int tag = -1;
				// Fields are assigned through the property setters, so each value read also gets
				// its presence bit. Any tag other than 1 or 2 has its data skipped, and the loop
				// goes on until read_tag gives -1.
				while (-1 != (tag = deserialize.read_tag())) {
					switch (tag) {
					case 1:
						item_id = (long)deserialize.read_integer();
						break;
					case 2:
						count = (long)deserialize.read_integer();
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
			        serialize.write_integer (this.item_id, 1);
			    }
			    if (base.has_field.has_field ((int)1)) {
			        serialize.write_integer (this.count, 2);
			    }
			    return serialize.close();
			}
			
			/// <summary>
			/// Example: item_id 7 and count 3 give "{item_id:7;count:3;}"; with nothing set the
			/// result is "{}".
			/// </summary>
			public override string ToString() {
			    string ret = "{";
			    if (base.has_field.has_field((int)0)) {
			        ret = ret + "item_id:" + this.item_id.ToString () + ";";
			    }
			    if (base.has_field.has_field((int)1)) {
			        ret = ret + "count:" + this.count.ToString () + ";";
			    }
			    ret = ret + "}";
			    return ret;
			}
		}

		//method use_item_chest.random response
		public class response: Sproto.SprotoTypeBase
		{
			private static int max_field_count = 3;
			public response() : base(max_field_count) {}
			public response(byte[] buffer) : base(max_field_count, buffer) { decode (); }
			
			private long _item_id;
			private System.Collections.Generic.List<player.Item> _items;
			public long item_id {
				get { return _item_id; }
				set { base.has_field.set_field((int)0, true); _item_id = value; }
			}
			public bool HasItem_id {
				get { return base.has_field.has_field((int)0); }
			}
			public System.Collections.Generic.List<player.Item> items {
				get { return _items; }
				set { base.has_field.set_field((int)1, true); _items = value; }
			}
			public bool HasItems {
				get { return base.has_field.has_field((int)1); }
			}
			protected override void decode() {
				int tag = -1;
				while (-1 != (tag = deserialize.read_tag())) {
					switch (tag) {
					case 1:
						item_id = (long)deserialize.read_integer();
						break;
					case 2:
						items = deserialize.read_obj_list<player.Item>();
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
			        serialize.write_integer (this.item_id, 1);
			    }
			    if (base.has_field.has_field ((int)1)) {
			        serialize.write_obj<player.Item>(this.items, 2);
			    }
			    return serialize.close();
			}
			
			public override string ToString() {
			    string ret = "{";
			    if (base.has_field.has_field((int)0)) {
			        ret = ret + "item_id:" + this.item_id.ToString () + ";";
			    }
			    if (base.has_field.has_field((int)1)) {
			        // Items are appended without a field label, each followed by ';', so item_id 4
			        // with two items renders as "{item_id:4;A;B;}", where A and B are the items'
			        // own ToString texts.
			        foreach (player.Item data in this.items) {
			            ret = ret + data.ToString () +";";
			        }
			    }
			    ret = ret + "}";
			    return ret;
			}
		}
	}
}
