/*
 * Defines the request for use_item.exp_book, carrying item_id, count and hero_id under wire tags 1
 * to 3. Setting a property marks its presence bit, and encode writes only marked fields, so an
 * unset hero_id is omitted rather than sent as 0.
 */
namespace SprotoType
{
	//use_item.exp_book
	public class UseItemExpBook
	{
		public UseItemExpBook (){}
		//method use_item.exp_book request
		public class request: Sproto.SprotoTypeBase
		{
			private static int max_field_count = 4;
			public request() : base(max_field_count) {}
			public request(byte[] buffer) : base(max_field_count, buffer) { decode (); }
			
			private long _item_id;
			private long _count;
			private long _hero_id;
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
			public long hero_id {
				get { return _hero_id; }
				set { base.has_field.set_field((int)2, true); _hero_id = value; }
			}
			public bool HasHero_id {
				get { return base.has_field.has_field((int)2); }
			}
			/// <summary>
			/// Tags map to fields by position, with tag 3 going to hero_id; unknown tags are
			/// skipped so the remaining fields still decode.
			/// </summary>
			protected override void decode() {
				int tag = -1;
				while (-1 != (tag = deserialize.read_tag())) {
					switch (tag) {
					case 1:
						item_id = (long)deserialize.read_integer();
						break;
					case 2:
						count = (long)deserialize.read_integer();
						break;
					case 3:
						hero_id = (long)deserialize.read_integer();
						break;
					default:
						deserialize.read_unknow_data ();
						break;
					}
				}
			}
			
			/// <summary>
			/// Writes fields in tag order 1, 2, 3, each only if present; a request with only count
			/// set encodes tag 2 alone.
			/// </summary>
			public override int encode(Sproto.SprotoStream stream) {
			    this.serialize.open (stream);
			    if (base.has_field.has_field ((int)0)) {
			        serialize.write_integer (this.item_id, 1);
			    }
			    if (base.has_field.has_field ((int)1)) {
			        serialize.write_integer (this.count, 2);
			    }
			    if (base.has_field.has_field ((int)2)) {
			        serialize.write_integer (this.hero_id, 3);
			    }
			    return serialize.close();
			}
			
			/// <summary>
			/// Example: item_id 10 and hero_id 2 set, with count unset, gives
			/// "{item_id:10;hero_id:2;}".
			/// </summary>
			public override string ToString() {
			    string ret = "{";
			    if (base.has_field.has_field((int)0)) {
			        ret = ret + "item_id:" + this.item_id.ToString () + ";";
			    }
			    if (base.has_field.has_field((int)1)) {
			        ret = ret + "count:" + this.count.ToString () + ";";
			    }
			    if (base.has_field.has_field((int)2)) {
			        ret = ret + "hero_id:" + this.hero_id.ToString () + ";";
			    }
			    ret = ret + "}";
			    return ret;
			}
		}
	}
}
