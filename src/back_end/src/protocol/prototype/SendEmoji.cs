/*
 * Defines a request carrying one integer emoji under wire tag 1, flagged by presence bit 0 and
 * written only when set.
 */
using Sproto;

namespace SprotoType
{
	public class SendEmoji
	{
		public class request : SprotoTypeBase {
			static int max_field_count = 2;
			public request () : base(max_field_count) {}
			public request (byte[] buffer) : base(max_field_count, buffer){
				decode();
			}

			/// <summary>
			/// Defaults to 0; HasEmoji separates unset from an explicit 0.
			/// </summary>
			private long _emoji;
			public long emoji {
				set {
					_emoji = value;
					has_field.set_field((int)0, true);
				}
				get {
					return _emoji;
				}
			}
			public bool HasEmoji {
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
						emoji = deserialize.read_integer();
						break;
					default:
						deserialize.read_unknow_data();
						break;
					}

				}
			}
			public override int encode(SprotoStream stream) {
				serialize.open(stream);
				// An unset emoji produces an empty struct on the wire.
				if (has_field.has_field((int)0)) {
					serialize.write_integer(emoji, 1);
				}
				return serialize.close();
			}
			public override string ToString()
			{
				string str = "{";
				if (has_field.has_field((int)0)) {
					str += "emoji:" + emoji.ToString() + ";";
				}
				str += "}";
				return str;
			}

		}
	}
}
