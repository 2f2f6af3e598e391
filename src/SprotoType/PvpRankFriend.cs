/*
 * Defines the PvpRankFriend exchange. The request sends an integer account_type and a list of
 * account_ids strings under wire tags 1 and 2, and the response returns a single
 * pvp.PvpCountryRank and a list of them under tags 1 and 2. Setters flag presence in has_field,
 * encode writes flagged fields only, and the byte-array constructor decodes immediately.
 */
using System.Collections.Generic;
using Sproto;

namespace SprotoType
{
	public class PvpRankFriend
	{
		/// <summary>
		/// Integer form of MessageId.PvpRankFriend for pairing this type with its message.
		/// </summary>
		public const int tag = (int)MessageId.PvpRankFriend;
		public class request : SprotoTypeBase
		{
			static int max_field_count = 3;
			public request() : base(max_field_count) {}
			public request(byte[] buffer) : base(max_field_count, buffer) { decode (); }
			private long _account_type;
			public long account_type {
				set {
					has_field.set_field(0, true);
					_account_type = value;
				}
				get {
					return _account_type;
				}
			}
			public bool HasAccount_type {
				get { return has_field.has_field (0); }
			}
			private List<string> _account_ids;
			public List<string> account_ids {
				set {
					has_field.set_field(1, true);
					_account_ids = value;
				}
				get {
					return _account_ids;
				}
			}
			public bool HasAccount_ids {
				get { return has_field.has_field (1); }
			}
			protected override void decode()
			{
				int tag = -1;
				while(-1 != (tag = deserialize.read_tag()))
				{
					switch (tag) {
					case 1 :
						this.account_type = deserialize.read_integer ();
						break;
					case 2 :
						// String lists are read with read_string_list and written back with
						// write_string, which takes the whole List<string>.
						this.account_ids = deserialize.read_string_list ();
						break;
					default :
						deserialize.read_unknow_data ();
						break;
					}
				}
			}
			public override int encode (SprotoStream stream)
			{
				this.serialize.open (stream);
				if (this.has_field.has_field (0))
				{
					this.serialize.write_integer (this.account_type, 1);
				}
				if (this.has_field.has_field (1))
				{
					this.serialize.write_string (this.account_ids, 2);
				}
				return this.serialize.close ();
			}
			public override string ToString ()
			{
				string str = "{";
				if (this.has_field.has_field (0)) {
					str += "account_type" + ":" + account_type.ToString () + ";";
				}
				// Each string is printed with a trailing semicolon, so account_type 1 with ids a
				// and b gives {account_type:1;a;b;}.
				if (this.has_field.has_field (1)) {
					foreach (string val in account_ids)
					{
						str += val.ToString () + ";";
					}
				}
				str += "}";
				return str;
			}
		}
		public class response : SprotoTypeBase
		{
			static int max_field_count = 3;
			public response() : base(max_field_count) {}
			public response(byte[] buffer) : base(max_field_count, buffer) { decode (); }
			/// <summary>
			/// Unlike the PvpRank response, slot 0 here is self_rankinfo, so tag 1 carries the
			/// object and tag 2 the list.
			/// </summary>
			private pvp.PvpCountryRank _self_rankinfo;
			public pvp.PvpCountryRank self_rankinfo {
				set {
					has_field.set_field(0, true);
					_self_rankinfo = value;
				}
				get {
					return _self_rankinfo;
				}
			}
			public bool HasSelf_rankinfo {
				get { return has_field.has_field (0); }
			}
			private List<pvp.PvpCountryRank> _all_rankinfo;
			public List<pvp.PvpCountryRank> all_rankinfo {
				set {
					has_field.set_field(1, true);
					_all_rankinfo = value;
				}
				get {
					return _all_rankinfo;
				}
			}
			public bool HasAll_rankinfo {
				get { return has_field.has_field (1); }
			}
			protected override void decode()
			{
				int tag = -1;
				while(-1 != (tag = deserialize.read_tag()))
				{
					switch (tag) {
					case 1 :
						this.self_rankinfo = deserialize.read_obj<pvp.PvpCountryRank> ();
						break;
					case 2 :
						this.all_rankinfo = deserialize.read_obj_list<pvp.PvpCountryRank> ();
						break;
					default :
						// Tags other than 1 and 2 are skipped so the remaining fields still
						// decode.
						deserialize.read_unknow_data ();
						break;
					}
				}
			}
			public override int encode (SprotoStream stream)
			{
				this.serialize.open (stream);
				if (this.has_field.has_field (0))
				{
					this.serialize.write_obj (this.self_rankinfo, 1);
				}
				if (this.has_field.has_field (1))
				{
					this.serialize.write_obj (this.all_rankinfo, 2);
				}
				return this.serialize.close ();
			}
			public override string ToString ()
			{
				string str = "{";
				if (this.has_field.has_field (0)) {
					str += "self_rankinfo" + ":" + self_rankinfo.ToString () + ";";
				}
				if (this.has_field.has_field (1)) {
					foreach (pvp.PvpCountryRank val in all_rankinfo)
					{
						str += val.ToString () + ";";
					}
				}
				str += "}";
				return str;
			}
		}
	}
}
