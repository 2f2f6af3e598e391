/*
 * Holds a record of three integer fields (type, session and timestamp) and tracks which were
 * assigned through presence slots 0 to 2 of the base class. A constructor given a buffer decodes
 * it at once. Each decoded value goes through its property setter, so presence is marked the same
 * way as with a manual assignment. encode writes only present fields in tag order, and ToString
 * lists the same fields.
 */
namespace SprotoType
{
	public class package : Sproto.SprotoTypeBase {
		private static int max_field_count = 3;
		public package() : base(max_field_count) {}
		public package(byte[] buffer) : base(max_field_count, buffer) {
			this.decode ();
		}


		/// <summary>
		/// Assigning any value, including 0, through the setter sets slot 0, and HasType then
		/// reports true.
		/// </summary>
		private long _type;
		public long type {
			get { return _type; }
			set {
				has_field.set_field(0, true);
				_type = value;
			}
 		}
		public bool HasType {
			get { return has_field.has_field(0); }
		}
		private long _session;
		public long session {
			get { return _session; }
			set {
				has_field.set_field(1, true);
				_session = value;
			}
 		}
		public bool HasSession {
			get { return has_field.has_field(1); }
		}
		private long _timestamp;
		public long timestamp {
			get { return _timestamp; }
			set {
				has_field.set_field(2, true);
				_timestamp = value;
			}
 		}
		public bool HasTimestamp {
			get { return has_field.has_field(2); }
		}
		protected override void decode () {
			int tag = -1;
			while (-1 != (tag = deserialize.read_tag())) {
				switch (tag) {
				// Here wire tags match presence slots one to one: tag 0 is slot 0, and so on.
				// Other tags are skipped, so a buffer that carries them still decodes.
				case 0 /*type*/:
					this.type = deserialize.read_integer ();
					break;
				case 1 /*session*/:
					this.session = deserialize.read_integer ();
					break;
				case 2 /*timestamp*/:
					this.timestamp = deserialize.read_integer ();
					break;
				default:
					deserialize.read_unknow_data ();
					break;
				}
			}
		}
		public override int encode(Sproto.SprotoStream stream) {
			this.serialize.open (stream);

			// Example: if only session = 5 was set, just tag 1 is written and type and timestamp
			// are left out.
			if (this.has_field.has_field(0)) {
				this.serialize.write_integer (this.type, 0 /*type */);
			}
			if (this.has_field.has_field(1)) {
				this.serialize.write_integer (this.session, 1 /*session */);
			}
			if (this.has_field.has_field(2)) {
				this.serialize.write_integer (this.timestamp, 2 /*timestamp */);
			}

			return this.serialize.close ();
		}
		/// <summary>
		/// Example: with type 1 and timestamp 9 set, this returns "{type:1;timestamp:9;}".
		/// </summary>
		public override string ToString () {
			string str = "{";
			if (this.has_field.has_field(0)) {
				str += "type:" + this.type + ";";
			}
			if (this.has_field.has_field(1)) {
				str += "session:" + this.session + ";";
			}
			if (this.has_field.has_field(2)) {
				str += "timestamp:" + this.timestamp + ";";
			}
			str += "}";
			return str;
		}
	}
}
