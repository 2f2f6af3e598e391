/*
 * Defines the UpgradeTech request, with tech_type on wire tag 1 and start_ts on wire tag 2,
 * tracked by presence bits 0 and 1. Each setter flags its bit. encode writes only flagged fields,
 * in tag order, and the buffer constructor runs decode, which assigns through the same setters.
 */
using Sproto;
namespace SprotoType {
#region Protocol UpgradeTech
	// UpgradeTech
    public class UpgradeTech {
        public UpgradeTech(){}


		// UpgradeTech.request
		public class request : Sproto.SprotoTypeBase {
			private static int max_field_count = 3;
			public request() : base( max_field_count ) {}
			public request( byte[] buffer ) : base( max_field_count, buffer ) {
				this.decode ();
			}
			
			/// <summary>
			/// Unknown tags are skipped and not kept; the loop ends when read_tag returns -1.
			/// </summary>
			protected override void decode () {
				int tag = -1;
				while ( -1 != (tag = this.deserialize.read_tag ()) ) {
					switch (tag) {
					case 1:
						this.tech_type = this.deserialize.read_integer ();
						break;
					case 2:
						this.start_ts = this.deserialize.read_integer ();
						break;
					default:
						this.deserialize.read_unknow_data ();
						break;
					}
				}
			}

			/// <summary>
			/// With only tech_type=4 set, the result is {tech_type:4;}.
			/// </summary>
			public override string ToString () {
			string str = "{";
			
			if (has_field.has_field(0)) {
			str += "tech_type:" + this.tech_type + ";";
			}
			
			if (has_field.has_field(1)) {
			str += "start_ts:" + this.start_ts + ";";
			}
			
			str += "}";
			return str;
			}

			/// <summary>
			/// Fields whose presence bit is clear are omitted, so a request with only tech_type set
			/// carries just tag 1.
			/// </summary>
			public override int encode (Sproto.SprotoStream stream) {
				this.serialize.open (stream);
				if (has_field.has_field(0)) {
					this.serialize.write_integer (this.tech_type, 1);
				}
				
				if (has_field.has_field(1)) {
					this.serialize.write_integer (this.start_ts, 2);
				}
				
				return this.serialize.close ();
			}

			private long _tech_type;
			public long tech_type {
				get {
					return this._tech_type;
				}
				set {
					has_field.set_field(0, true);
					this._tech_type = value;
					}
			}

			public bool HasTech_type {
				get {
					return has_field.has_field(0);
				}
			}

			private long _start_ts;
			public long start_ts {
				get {
					return this._start_ts;
				}
				set {
					has_field.set_field(1, true);
					this._start_ts = value;
					}
			}

			public bool HasStart_ts {
				get {
					return has_field.has_field(1);
				}
			}

		}
	}
#endregion


}
