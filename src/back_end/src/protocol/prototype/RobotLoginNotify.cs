/*
 * Defines a request pairing a string bf_id with a player-info struct for a robot, under wire tags
 * 1 and 2. Setters raise presence bits 0 and 1, encode writes only flagged fields, and the
 * byte-array constructor decodes at once. No response class is declared.
 */
using Sproto;

namespace SprotoType
{
	public class RobotLoginNotify
	{
		public class request : SprotoTypeBase {
			static int max_field_count = 3;
			public request () : base(max_field_count) {}
			public request (byte[] buffer) : base(max_field_count, buffer){
				decode();
			}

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
			/// <summary>
			/// Nested struct set whole; presence index 1 pairs with wire tag 2.
			/// </summary>
			private pvp.PvpUserInfo _robot_info;
			public pvp.PvpUserInfo robot_info {
				set {
					_robot_info = value;
					has_field.set_field((int)1, true);
				}
				get {
					return _robot_info;
				}
			}
			public bool HasRobot_info {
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
						bf_id = deserialize.read_string();
						break;
					case 2 :
						// read_obj builds the struct from its own encoded bytes.
						robot_info = deserialize.read_obj<pvp.PvpUserInfo>();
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
					serialize.write_string(bf_id, 1);
				}
				// Written through write_obj only when robot_info has been assigned.
				if (has_field.has_field((int)1)) {
					serialize.write_obj(robot_info, 2);
				}
				return serialize.close();
			}
			public override string ToString()
			{
				string str = "{";
				if (has_field.has_field((int)0)) {
					str += "bf_id:" + bf_id.ToString() + ";";
				}
				if (has_field.has_field((int)1)) {
					str += "robot_info:" + robot_info.ToString() + ";";
				}
				str += "}";
				return str;
			}

		}
	}
}
