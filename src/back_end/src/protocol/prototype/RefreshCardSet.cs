/*
 * Defines a request carrying a card set struct and a chosen number. Setters raise presence bits 0
 * and 1, encoded under wire tags 1 and 2. The byte-array constructor decodes at once through the
 * same setters.
 */
using Sproto;

namespace SprotoType
{
	public class RefreshCardSet
	{
		public class request : SprotoTypeBase {
			static int max_field_count = 3;
			public request () : base(max_field_count) {}
			public request (byte[] buffer) : base(max_field_count, buffer){
				decode();
			}

			private player.CardSet _card_set;
			public player.CardSet card_set {
				set {
					_card_set = value;
					has_field.set_field((int)0, true);
				}
				get {
					return _card_set;
				}
			}
			public bool HasCard_set {
				get {
					return has_field.has_field((int)0);
				}
			}
			/// <summary>
			/// Integer at wire tag 2; it reads 0 when unset, and HasChoised_number is the only way
			/// to tell.
			/// </summary>
			private long _choised_number;
			public long choised_number {
				set {
					_choised_number = value;
					has_field.set_field((int)1, true);
				}
				get {
					return _choised_number;
				}
			}
			public bool HasChoised_number {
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
						// The nested struct is decoded through read_obj and assigned whole.
						card_set = deserialize.read_obj<player.CardSet>();
						break;
					case 2 :
						choised_number = deserialize.read_integer();
						break;
					default:
						deserialize.read_unknow_data();
						break;
					}

				}
			}
			public override int encode(SprotoStream stream) {
				serialize.open(stream);
				// Each field is written only when its bit is up, so either one can be left out of
				// the stream.
				if (has_field.has_field((int)0)) {
					serialize.write_obj(card_set, 1);
				}
				if (has_field.has_field((int)1)) {
					serialize.write_integer(choised_number, 2);
				}
				return serialize.close();
			}
			public override string ToString()
			{
				string str = "{";
				if (has_field.has_field((int)0)) {
					str += "card_set:" + card_set.ToString() + ";";
				}
				if (has_field.has_field((int)1)) {
					str += "choised_number:" + choised_number.ToString() + ";";
				}
				str += "}";
				return str;
			}

		}
	}
}
