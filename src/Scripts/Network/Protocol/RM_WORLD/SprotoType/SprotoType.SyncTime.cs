/*
 * Defines the SyncTime request and response, each carrying one optional timestamp. The timestamp
 * is set through a property, written by encode only when present, and restored by decode from a
 * buffer. Both types keep the value in presence bit 0, but the request uses wire tag 1 and the
 * response uses wire tag 2, so each type only recognizes buffers in its own layout.
 */
using Sproto;
namespace SprotoType {
#region Protocol SyncTime
	// SyncTime
    public class SyncTime {
        public SyncTime(){}


		// SyncTime.request
		public class request : Sproto.SprotoTypeBase {
			private static int max_field_count = 2;
			public request() : base( max_field_count ) {}
			public request( byte[] buffer ) : base( max_field_count, buffer ) {
				this.decode ();
			}
			
			/// <summary>
			/// Only tag 1 is recognized here. A buffer produced by the response's encode carries
			/// tag 2, which is skipped, so timestamp stays unset.
			/// </summary>
			protected override void decode () {
				int tag = -1;
				while ( -1 != (tag = this.deserialize.read_tag ()) ) {
					switch (tag) {
					case 1:
						this.timestamp = this.deserialize.read_integer ();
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
			str += "timestamp:" + this.timestamp + ";";
			}
			
			str += "}";
			return str;
			}

			/// <summary>
			/// Writes bit 0 under tag 1, matching the request's decode.
			/// </summary>
			public override int encode (Sproto.SprotoStream stream) {
				this.serialize.open (stream);
				if (has_field.has_field(0)) {
					this.serialize.write_integer (this.timestamp, 1);
				}
				
				return this.serialize.close ();
			}

			private long _timestamp;
			public long timestamp {
				get {
					return this._timestamp;
				}
				set {
					has_field.set_field(0, true);
					this._timestamp = value;
					}
			}

			public bool HasTimestamp {
				get {
					return has_field.has_field(0);
				}
			}

		}

		// SyncTime.response
		public class response : Sproto.SprotoTypeBase {
			private static int max_field_count = 2;
			public response() : base( max_field_count ) {}
			public response( byte[] buffer ) : base( max_field_count, buffer ) {
				this.decode ();
			}
			
			/// <summary>
			/// Tag 2, not 1: a buffer encoded by the request and decoded here leaves HasTimestamp
			/// false and timestamp at 0.
			/// </summary>
			protected override void decode () {
				int tag = -1;
				while ( -1 != (tag = this.deserialize.read_tag ()) ) {
					switch (tag) {
					case 2:
						this.timestamp = this.deserialize.read_integer ();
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
			str += "timestamp:" + this.timestamp + ";";
			}
			
			str += "}";
			return str;
			}

			/// <summary>
			/// Writes bit 0 under tag 2 so the response's own decode can read it back.
			/// </summary>
			public override int encode (Sproto.SprotoStream stream) {
				this.serialize.open (stream);
				if (has_field.has_field(0)) {
					this.serialize.write_integer (this.timestamp, 2);
				}
				
				return this.serialize.close ();
			}

			private long _timestamp;
			public long timestamp {
				get {
					return this._timestamp;
				}
				set {
					has_field.set_field(0, true);
					this._timestamp = value;
					}
			}

			public bool HasTimestamp {
				get {
					return has_field.has_field(0);
				}
			}

		}
	}
#endregion


}
