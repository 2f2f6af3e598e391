/*
 * Defines a request with a string bf_id and a response with an integer code, each alone under wire
 * tag 1. Setters raise presence bit 0, encode writes the field only when that bit is up, and the
 * byte-array constructors decode straight away, skipping unknown tags.
 */
using Sproto;

namespace SprotoType
{
	public class RobotLoad
	{
		public class request : SprotoTypeBase {
			static int max_field_count = 2;
			public request () : base(max_field_count) {}
			public request (byte[] buffer) : base(max_field_count, buffer){
				decode();
			}

			/// <summary>
			/// bf_id is a string; until it is set it is null and HasBf_id is false.
			/// </summary>
			private string _bf_id;
			public string bf_id {
				set {
					_bf_id = value;
					has_field.set_field((int)0, true);
				}
				get {
					return _bf_id;
				}
			}
			public bool HasBf_id {
				get {
					return has_field.has_field((int)0);
				}
			}
			protected override void decode() {
				int tag = -1;
				while (-1 != (tag = deserialize.read_tag()))
				{
					switch (tag)
					{
					case 1 :
						bf_id = deserialize.read_string();
						break;
					default:
						deserialize.read_unknow_data();
						break;
					}

				}
			}
			public override int encode(SprotoStream stream) {
				serialize.open(stream);
				if (has_field.has_field((int)0)) {
					// An unset bf_id is left out of the stream rather than written as empty.
					serialize.write_string(bf_id, 1);
				}
				return serialize.close();
			}
			public override string ToString()
			{
				string str = "{";
				if (has_field.has_field((int)0)) {
					str += "bf_id:" + bf_id.ToString() + ";";
				}
				str += "}";
				return str;
			}

		}
		public class response : SprotoTypeBase {
			static int max_field_count = 2;
			public response () : base(max_field_count) {}
			public response (byte[] buffer) : base(max_field_count, buffer){
				decode();
			}

			/// <summary>
			/// The response code defaults to 0; HasCode tells an absent code from a sent 0.
			/// </summary>
			private long _code;
			public long code {
				set {
					_code = value;
					has_field.set_field((int)0, true);
				}
				get {
					return _code;
				}
			}
			public bool HasCode {
				get {
					return has_field.has_field((int)0);
				}
			}
			protected override void decode() {
				int tag = -1;
				while (-1 != (tag = deserialize.read_tag()))
				{
					switch (tag)
					{
					case 1 :
						code = deserialize.read_integer();
						break;
					default:
						deserialize.read_unknow_data();
						break;
					}

				}
			}
			public override int encode(SprotoStream stream) {
				serialize.open(stream);
				if (has_field.has_field((int)0)) {
					// Written only after code has been assigned.
					serialize.write_integer(code, 1);
				}
				return serialize.close();
			}
			public override string ToString()
			{
				string str = "{";
				if (has_field.has_field((int)0)) {
					str += "code:" + code.ToString() + ";";
				}
				str += "}";
				return str;
			}

		}
	}
}
