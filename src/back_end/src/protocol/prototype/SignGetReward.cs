/*
 * Defines a request carrying a uid and a response carrying a code plus an item list. Setters raise
 * presence bits one below their wire tags. encode writes only flagged fields. The byte-array
 * constructors decode at once through the same setters, so decoded fields read as present. The
 * class also exposes its MessageId value as tag.
 */
using System.Collections.Generic;
using Sproto;

namespace SprotoType
{
	public class SignGetReward
	{
		/// <summary>
		/// Message id from MessageId; the local tag in each decode hides this constant.
		/// </summary>
		public const int tag = (int)MessageId.SignGetReward;
		public class request : SprotoTypeBase {
			static int max_field_count = 2;
			public request () : base(max_field_count) {}
			public request (byte[] buffer) : base(max_field_count, buffer){
				decode();
			}

			/// <summary>
			/// uid defaults to 0 when unset; HasUid tells that apart from a sent 0.
			/// </summary>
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
			static int max_field_count = 3;
			public response () : base(max_field_count) {}
			public response (byte[] buffer) : base(max_field_count, buffer){
				decode();
			}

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
			/// <summary>
			/// Item list at presence index 1 and wire tag 2, read with read_obj_list and written
			/// with write_obj.
			/// </summary>
			private List<player.Item> _items;
			public List<player.Item> items {
				set {
					_items = value;
					has_field.set_field((int)1, true);
				}
				get {
					return _items;
				}
			}
			public bool HasItems {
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
						code = deserialize.read_integer();
						break;
					case 2 :
						// A repeated tag-2 field replaces the whole list instead of adding to it.
						items = deserialize.read_obj_list<player.Item>();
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
					serialize.write_integer(code, 1);
				}
				if (has_field.has_field((int)1)) {
					serialize.write_obj(items, 2);
				}
				return serialize.close();
			}
			public override string ToString()
			{
				string str = "{";
				if (has_field.has_field((int)0)) {
					str += "code:" + code.ToString() + ";";
				}
				if (has_field.has_field((int)1)) {
					// Items print with no label; an empty list adds nothing between the braces.
					foreach (player.Item item in items) 
					{
						str += item.ToString()+";";
					}
				}
				str += "}";
				return str;
			}

		}
	}
}
