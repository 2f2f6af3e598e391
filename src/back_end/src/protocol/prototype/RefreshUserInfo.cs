/*
 * Defines a request carrying an account type (integer, wire tag 1) and an account id (string, wire
 * tag 2). Setters raise presence bits 0 and 1, encode writes only flagged fields, and the
 * byte-array constructor decodes at once.
 */
using Sproto;

namespace SprotoType
{
	public class RefreshUserInfo
	{
		public class request : SprotoTypeBase {
			static int max_field_count = 3;
			public request () : base(max_field_count) {}
			public request (byte[] buffer) : base(max_field_count, buffer){
				decode();
			}

			private long _account_type;
			public long account_type {
				set {
					_account_type = value;
					has_field.set_field((int)0, true);
				}
				get {
					return _account_type;
				}
			}
			public bool HasAccount_type {
				get {
					return has_field.has_field((int)0);
				}
			}
			/// <summary>
			/// Here account_id is a string read with read_string, while RobotLogin's request
			/// carries account_id as an integer.
			/// </summary>
			private string _account_id;
			public string account_id {
				set {
					_account_id = value;
					has_field.set_field((int)1, true);
				}
				get {
					return _account_id;
				}
			}
			public bool HasAccount_id {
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
						account_type = deserialize.read_integer();
						break;
					case 2 :
						account_id = deserialize.read_string();
						break;
					default:
						// Unrecognised tags are skipped, so only the two known fields are kept.
						deserialize.read_unknow_data();
						break;
					}

				}
			}
			public override int encode(SprotoStream stream) {
				serialize.open(stream);
				if (has_field.has_field((int)0)) {
					serialize.write_integer(account_type, 1);
				}
				// Written under wire tag 2 only if the setter ran.
				if (has_field.has_field((int)1)) {
					serialize.write_string(account_id, 2);
				}
				return serialize.close();
			}
			public override string ToString()
			{
				string str = "{";
				if (has_field.has_field((int)0)) {
					str += "account_type:" + account_type.ToString() + ";";
				}
				if (has_field.has_field((int)1)) {
					str += "account_id:" + account_id.ToString() + ";";
				}
				str += "}";
				return str;
			}

		}
	}
}
