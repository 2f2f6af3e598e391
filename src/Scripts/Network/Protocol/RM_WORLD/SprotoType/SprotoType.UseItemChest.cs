/*
 * Defines the UseItemChest request, carrying item_id on wire tag 1 and count on wire tag 2, with
 * presence bits 0 and 1. The setters flag each field as it is assigned. encode writes only flagged
 * fields, and the buffer constructor fills them through decode and the same setters.
 */
using Sproto;
namespace SprotoType {
#region Protocol UseItemChest
	// UseItemChest
    public class UseItemChest {
        public UseItemChest(){}


		// UseItemChest.request
		public class request : Sproto.SprotoTypeBase {
			private static int max_field_count = 3;
			public request() : base( max_field_count ) {}
			public request( byte[] buffer ) : base( max_field_count, buffer ) {
				this.decode ();
			}
			
			/// <summary>
			/// Reads tag/value pairs until read_tag returns -1; unknown tags are skipped and not
			/// retained.
			/// </summary>
			protected override void decode () {
				int tag = -1;
				while ( -1 != (tag = this.deserialize.read_tag ()) ) {
					switch (tag) {
					case 1:
						this.item_id = this.deserialize.read_integer ();
						break;
					case 2:
						this.count = this.deserialize.read_integer ();
						break;
					default:
						this.deserialize.read_unknow_data ();
						break;
					}
				}
			}

			/// <summary>
			/// With item_id=9 and count=2 set, the result is {item_id:9;count:2;}.
			/// </summary>
			public override string ToString () {
			string str = "{";
			
			if (has_field.has_field(0)) {
			str += "item_id:" + this.item_id + ";";
			}
			
			if (has_field.has_field(1)) {
			str += "count:" + this.count + ";";
			}
			
			str += "}";
			return str;
			}

			/// <summary>
			/// If count was never assigned, tag 2 is left out of the output rather than written as
			/// 0.
			/// </summary>
			public override int encode (Sproto.SprotoStream stream) {
				this.serialize.open (stream);
				if (has_field.has_field(0)) {
					this.serialize.write_integer (this.item_id, 1);
				}
				
				if (has_field.has_field(1)) {
					this.serialize.write_integer (this.count, 2);
				}
				
				return this.serialize.close ();
			}

			private long _item_id;
			public long item_id {
				get {
					return this._item_id;
				}
				set {
					has_field.set_field(0, true);
					this._item_id = value;
					}
			}

			public bool HasItem_id {
				get {
					return has_field.has_field(0);
				}
			}

			private long _count;
			public long count {
				get {
					return this._count;
				}
				set {
					has_field.set_field(1, true);
					this._count = value;
					}
			}

			public bool HasCount {
				get {
					return has_field.has_field(1);
				}
			}

		}
	}
#endregion


}
