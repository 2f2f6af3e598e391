/*
 * Defines a request carrying a uid and a response carrying one integer ts. The response keeps ts
 * at presence index 0 but sends it under wire tag 2, so it breaks the index-plus-one pairing used
 * by the other fields here. Byte-array constructors decode at once, and unknown tags are skipped.
 */
using Sproto;

namespace SprotoType
{
	public class SignGetTimestamp
	{
		/// <summary>
		/// Message id from MessageId; inside decode the local tag hides it.
		/// </summary>
		public const int tag = (int)MessageId.SignGetTimestamp;
		public class request : SprotoTypeBase {
			static int max_field_count = 2;
			public request () : base(max_field_count) {}
			public request (byte[] buffer) : base(max_field_count, buffer){
				decode();
			}

			private long _uid;
			public long uid {
				set {
					_uid = value;
					has_field.set_field((int)0, true);
				}
				get {
					return _uid;
				}
			}
			public bool HasUid {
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
						uid = deserialize.read_integer();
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
					// uid goes out under wire tag 1 only when set.
					serialize.write_integer(uid, 1);
				}
				return serialize.close();
			}
			public override string ToString()
			{
				string str = "{";
				if (has_field.has_field((int)0)) {
					str += "uid:" + uid.ToString() + ";";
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
			/// Presence index 0, yet wire tag 2 in both decode and encode.
			/// </summary>
			private long _ts;
			public long ts {
				set {
					_ts = value;
					has_field.set_field((int)0, true);
				}
				get {
					return _ts;
				}
			}
			public bool HasTs {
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
					// Only tag 2 fills ts; a tag-1 field arriving here falls to the default branch
					// and is skipped.
					case 2 :
						ts = deserialize.read_integer();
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
					// Written under wire tag 2 to match the decode case above.
					serialize.write_integer(ts, 2);
				}
				return serialize.close();
			}
			public override string ToString()
			{
				string str = "{";
				if (has_field.has_field((int)0)) {
					str += "ts:" + ts.ToString() + ";";
				}
				str += "}";
				return str;
			}

		}
	}
}
