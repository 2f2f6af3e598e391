/*
 * Defines a request naming a product_id and a response returning a code, monthly card info, and
 * item and chest lists. Every setter raises a presence bit one below the field's wire tag. encode
 * writes only flagged fields. decode, run by the byte-array constructors, routes tags through the
 * setters and skips unknown ones. The response's four fields take presence indexes 0–3 and wire
 * tags 1–4 in declaration order.
 */
using System.Collections.Generic;
using Sproto;

namespace SprotoType
{
	public class ReceiveMonthlyCard
	{
		public class request : SprotoTypeBase {
			static int max_field_count = 2;
			public request () : base(max_field_count) {}
			public request (byte[] buffer) : base(max_field_count, buffer){
				decode();
			}

			/// <summary>
			/// String field at wire tag 1; an unset value stays null and HasProduct_id is false.
			/// </summary>
			private string _product_id;
			public string product_id {
				set {
					_product_id = value;
					has_field.set_field((int)0, true);
				}
				get {
					return _product_id;
				}
			}
			public bool HasProduct_id {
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
						product_id = deserialize.read_string();
						break;
					default:
						deserialize.read_unknow_data();
						break;
					}

				}
			}
			public override int encode(SprotoStream stream) {
				serialize.open(stream);
				// Only written once product_id has been assigned, even to an empty string.
				if (has_field.has_field((int)0)) {
					serialize.write_string(product_id, 1);
				}
				return serialize.close();
			}
			public override string ToString()
			{
				string str = "{";
				if (has_field.has_field((int)0)) {
					str += "product_id:" + product_id.ToString() + ";";
				}
				str += "}";
				return str;
			}

		}
		public class response : SprotoTypeBase {
			static int max_field_count = 5;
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
			/// Nested struct at wire tag 2, read and written whole through read_obj and write_obj.
			/// </summary>
			private player.MonthlyCard _monthly_card_info;
			public player.MonthlyCard monthly_card_info {
				set {
					_monthly_card_info = value;
					has_field.set_field((int)1, true);
				}
				get {
					return _monthly_card_info;
				}
			}
			public bool HasMonthly_card_info {
				get {
					return has_field.has_field((int)1);
				}
			}
			/// <summary>
			/// Items use presence index 2 and wire tag 3; chests follow at index 3 and wire tag 4.
			/// </summary>
			private List<player.Item> _items;
			public List<player.Item> items {
				set {
					_items = value;
					has_field.set_field((int)2, true);
				}
				get {
					return _items;
				}
			}
			public bool HasItems {
				get {
					return has_field.has_field((int)2);
				}
			}
			private List<player.Chest> _chests;
			public List<player.Chest> chests {
				set {
					_chests = value;
					has_field.set_field((int)3, true);
				}
				get {
					return _chests;
				}
			}
			public bool HasChests {
				get {
					return has_field.has_field((int)3);
				}
			}
			protected override void decode() {
				int tag = -1;
				// Fields may arrive in any order; each case assigns through its setter, so
				// decoding sets the matching presence bit.
				while (-1 != (tag = deserialize.read_tag()))
				{
					switch (tag)
					{
					case 1 :
						code = deserialize.read_integer();
						break;
					case 2 :
						monthly_card_info = deserialize.read_obj<player.MonthlyCard>();
						break;
					case 3 :
						items = deserialize.read_obj_list<player.Item>();
						break;
					case 4 :
						chests = deserialize.read_obj_list<player.Chest>();
						break;
					default:
						// Unknown tags are skipped, leaving the other fields intact.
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
					serialize.write_obj(monthly_card_info, 2);
				}
				if (has_field.has_field((int)2)) {
					// Lists of structs go through write_obj, the same call used for the single
					// card struct.
					serialize.write_obj(items, 3);
				}
				if (has_field.has_field((int)3)) {
					serialize.write_obj(chests, 4);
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
					str += "monthly_card_info:" + monthly_card_info.ToString() + ";";
				}
				// Items and chests print one after another with no label, so the two lists are not
				// told apart in the output.
				if (has_field.has_field((int)2)) {
					foreach (player.Item item in items) 
					{
						str += item.ToString()+";";
					}
				}
				if (has_field.has_field((int)3)) {
					foreach (player.Chest item in chests) 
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
