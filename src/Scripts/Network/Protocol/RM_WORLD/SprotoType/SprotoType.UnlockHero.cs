/*
 * Defines the UnlockHero request, whose single optional hero_id travels on wire tag 1 and is
 * tracked by presence bit 0. encode writes the value only when it is set, and the buffer
 * constructor decodes it back through the setter.
 */
using Sproto;
namespace SprotoType {
#region Protocol UnlockHero
	// UnlockHero
    public class UnlockHero {
        public UnlockHero(){}


		// UnlockHero.request
		public class request : Sproto.SprotoTypeBase {
			private static int max_field_count = 2;
			public request() : base( max_field_count ) {}
			public request( byte[] buffer ) : base( max_field_count, buffer ) {
				this.decode ();
			}
			
			/// <summary>
			/// Any tag other than 1 goes to read_unknow_data, so hero_id stays unset if the buffer
			/// has no tag 1.
			/// </summary>
			protected override void decode () {
				int tag = -1;
				while ( -1 != (tag = this.deserialize.read_tag ()) ) {
					switch (tag) {
					case 1:
						this.hero_id = this.deserialize.read_integer ();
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
			str += "hero_id:" + this.hero_id + ";";
			}
			
			str += "}";
			return str;
			}

			public override int encode (Sproto.SprotoStream stream) {
				this.serialize.open (stream);
				if (has_field.has_field(0)) {
					this.serialize.write_integer (this.hero_id, 1);
				}
				
				return this.serialize.close ();
			}

			private long _hero_id;
			public long hero_id {
				get {
					return this._hero_id;
				}
				set {
					has_field.set_field(0, true);
					this._hero_id = value;
					}
			}

			/// <summary>
			/// False on a new instance until hero_id is assigned or decoded.
			/// </summary>
			public bool HasHero_id {
				get {
					return has_field.has_field(0);
				}
			}

		}
	}
#endregion


}
