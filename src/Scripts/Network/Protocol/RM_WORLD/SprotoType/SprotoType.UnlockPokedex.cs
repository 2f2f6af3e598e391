/*
 * Defines the UnlockPokedex request with one optional integer, pokedexId, sent on wire tag 1 and
 * tracked by presence bit 0. The setter flags the bit, encode writes the field only when flagged,
 * and the buffer constructor restores it through decode.
 */
using Sproto;
namespace SprotoType {
#region Protocol UnlockPokedex
	// UnlockPokedex
    public class UnlockPokedex {
        public UnlockPokedex(){}


		// UnlockPokedex.request
		public class request : Sproto.SprotoTypeBase {
			private static int max_field_count = 2;
			public request() : base( max_field_count ) {}
			public request( byte[] buffer ) : base( max_field_count, buffer ) {
				this.decode ();
			}
			
			/// <summary>
			/// Only tag 1 fills pokedexId; other tags are read past and dropped.
			/// </summary>
			protected override void decode () {
				int tag = -1;
				while ( -1 != (tag = this.deserialize.read_tag ()) ) {
					switch (tag) {
					case 1:
						this.pokedexId = this.deserialize.read_integer ();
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
			str += "pokedexId:" + this.pokedexId + ";";
			}
			
			str += "}";
			return str;
			}

			/// <summary>
			/// Returns close's result even when nothing was written because pokedexId was never
			/// set.
			/// </summary>
			public override int encode (Sproto.SprotoStream stream) {
				this.serialize.open (stream);
				if (has_field.has_field(0)) {
					this.serialize.write_integer (this.pokedexId, 1);
				}
				
				return this.serialize.close ();
			}

			private long _pokedexId;
			public long pokedexId {
				get {
					return this._pokedexId;
				}
				set {
					has_field.set_field(0, true);
					this._pokedexId = value;
					}
			}

			public bool HasPokedexId {
				get {
					return has_field.has_field(0);
				}
			}

		}
	}
#endregion


}
