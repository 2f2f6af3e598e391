/*
 * Defines a request carrying a string log id and an integer shared flag under wire tags 1 and 2.
 * Setters raise presence bits 0 and 1, encode writes only flagged fields, and the byte-array
 * constructor decodes at once.
 */
using Sproto;

namespace SprotoType
{
	public class ShareReplay
	{
		public class request : SprotoTypeBase {
			static int max_field_count = 3;
			public request () : base(max_field_count) {}
			public request (byte[] buffer) : base(max_field_count, buffer){
				decode();
			}

			private string _log_id;
			public string log_id {
				set {
					_log_id = value;
					has_field.set_field((int)0, true);
				}
				get {
					return _log_id;
				}
			}
			public bool HasLog_id {
				get {
					return has_field.has_field((int)0);
				}
			}
			/// <summary>
			/// Integer at wire tag 2; it reads 0 when unset, and HasShared tells that apart from a
			/// sent 0.
			/// </summary>
			private long _shared;
			public long shared {
				set {
					_shared = value;
					has_field.set_field((int)1, true);
				}
				get {
					return _shared;
				}
			}
			public bool HasShared {
				get {
					return has_field.has_field((int)1);
				}
			}
			protected override void decode() {
				int tag = -1;
				while (-1 != (tag = deserialize.read_tag()))
				{
					switch (tag)
					{
					case 1 :
						log_id = deserialize.read_string();
						break;
					case 2 :
						shared = deserialize.read_integer();
						break;
					// Unknown tags are skipped without touching either field.
					default:
						deserialize.read_unknow_data();
						break;
					}

				}
			}
			public override int encode(SprotoStream stream) {
				serialize.open(stream);
				if (has_field.has_field((int)0)) {
					serialize.write_string(log_id, 1);
				}
				if (has_field.has_field((int)1)) {
					// Written only after shared has been assigned.
					serialize.write_integer(shared, 2);
				}
				return serialize.close();
			}
			public override string ToString()
			{
				string str = "{";
				if (has_field.has_field((int)0)) {
					str += "log_id:" + log_id.ToString() + ";";
				}
				if (has_field.has_field((int)1)) {
					str += "shared:" + shared.ToString() + ";";
				}
				str += "}";
				return str;
			}

		}
	}
}
