/*
 * Defines the UpgradeAgeNow request: one optional age_level on wire tag 1, tracked by presence bit
 * 0. Assigning the property flags the bit, encode writes the field only when the bit is flagged,
 * and the buffer constructor decodes it back through the setter.
 */
using Sproto;
namespace SprotoType {
#region Protocol UpgradeAgeNow
	// UpgradeAgeNow
    public class UpgradeAgeNow {
        public UpgradeAgeNow(){}


		// UpgradeAgeNow.request
		public class request : Sproto.SprotoTypeBase {
			private static int max_field_count = 2;
			public request() : base( max_field_count ) {}
			public request( byte[] buffer ) : base( max_field_count, buffer ) {
				this.decode ();
			}
			
			/// <summary>
			/// Only tag 1 sets age_level; anything else goes through read_unknow_data and is
			/// discarded.
			/// </summary>
			protected override void decode () {
				int tag = -1;
				while ( -1 != (tag = this.deserialize.read_tag ()) ) {
					switch (tag) {
					case 1:
						this.age_level = this.deserialize.read_integer ();
						break;
					default:
						this.deserialize.read_unknow_data ();
						break;
					}
				}
			}

			public override string ToString () {
			string str = "{";
			
			if (has_field.has_field(0)) {
			str += "age_level:" + this.age_level + ";";
			}
			
			str += "}";
			return str;
			}

			/// <summary>
			/// An instance with age_level never set encodes no fields.
			/// </summary>
			public override int encode (Sproto.SprotoStream stream) {
				this.serialize.open (stream);
				if (has_field.has_field(0)) {
					this.serialize.write_integer (this.age_level, 1);
				}
				
				return this.serialize.close ();
			}

			private long _age_level;
			public long age_level {
				get {
					return this._age_level;
				}
				set {
					has_field.set_field(0, true);
					this._age_level = value;
					}
			}

			public bool HasAge_level {
				get {
					return has_field.has_field(0);
				}
			}

		}
	}
#endregion


}
