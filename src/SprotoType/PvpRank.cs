/*
 * Models the PvpRank request, which sends one uid at wire tag 1, and its response, which returns a
 * season time value, one pvp.PvpCountryRank entry and two lists of such entries under tags 1
 * through 4. Each field's has_field slot is its tag minus one. encode writes flagged fields in tag
 * order, using write_integer for the number and write_obj for the object and both lists. decode
 * mirrors it with read_integer, read_obj and read_obj_list.
 */
using System.Collections.Generic;
using Sproto;

namespace SprotoType
{
	public class PvpRank
	{
		/// <summary>
		/// The int form of MessageId.PvpRank, kept on the outer class so request and response share
		/// it.
		/// </summary>
		public const int tag = (int)MessageId.PvpRank;
		public class request : SprotoTypeBase
		{
			static int max_field_count = 2;
			public request() : base(max_field_count) {}
			public request(byte[] buffer) : base(max_field_count, buffer) { decode (); }
			private long _uid;
			public long uid {
				set {
					has_field.set_field(0, true);
					_uid = value;
				}
				get {
					return _uid;
				}
			}
			public bool HasUid {
				get { return has_field.has_field (0); }
			}
			protected override void decode()
			{
				int tag = -1;
				while(-1 != (tag = deserialize.read_tag()))
				{
					switch (tag) {
					case 1 :
						this.uid = deserialize.read_integer ();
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
					this.serialize.write_integer (this.uid, 1);
				}
				return this.serialize.close ();
			}
			public override string ToString ()
			{
				string str = "{";
				if (this.has_field.has_field (0)) {
					str += "uid" + ":" + uid.ToString () + ";";
				}
				str += "}";
				return str;
			}
		}
		public class response : SprotoTypeBase
		{
			/// <summary>
			/// Four fields occupy slots 0 to 3; the base receives 5 as the count.
			/// </summary>
			static int max_field_count = 5;
			public response() : base(max_field_count) {}
			public response(byte[] buffer) : base(max_field_count, buffer) { decode (); }
			private long _current_season_timeleft;
			public long current_season_timeleft {
				set {
					has_field.set_field(0, true);
					_current_season_timeleft = value;
				}
				get {
					return _current_season_timeleft;
				}
			}
			public bool HasCurrent_season_timeleft {
				get { return has_field.has_field (0); }
			}
			private pvp.PvpCountryRank _self_rankinfo;
			public pvp.PvpCountryRank self_rankinfo {
				set {
					has_field.set_field(1, true);
					_self_rankinfo = value;
				}
				get {
					return _self_rankinfo;
				}
			}
			public bool HasSelf_rankinfo {
				get { return has_field.has_field (1); }
			}
			/// <summary>
			/// The setter stores the list reference as given, so changes made to that list after
			/// assignment are seen by a later encode.
			/// </summary>
			private List<pvp.PvpCountryRank> _all_rankinfo;
			public List<pvp.PvpCountryRank> all_rankinfo {
				set {
					has_field.set_field(2, true);
					_all_rankinfo = value;
				}
				get {
					return _all_rankinfo;
				}
			}
			public bool HasAll_rankinfo {
				get { return has_field.has_field (2); }
			}
			private List<pvp.PvpCountryRank> _last_season_rankinfo;
			public List<pvp.PvpCountryRank> last_season_rankinfo {
				set {
					has_field.set_field(3, true);
					_last_season_rankinfo = value;
				}
				get {
					return _last_season_rankinfo;
				}
			}
			public bool HasLast_season_rankinfo {
				get { return has_field.has_field (3); }
			}
			protected override void decode()
			{
				int tag = -1;
				while(-1 != (tag = deserialize.read_tag()))
				{
					switch (tag) {
					case 1 :
						this.current_season_timeleft = deserialize.read_integer ();
						break;
					case 2 :
						this.self_rankinfo = deserialize.read_obj<pvp.PvpCountryRank> ();
						break;
					case 3 :
						// A single read_obj_list call returns the whole list, which replaces any
						// earlier all_rankinfo.
						this.all_rankinfo = deserialize.read_obj_list<pvp.PvpCountryRank> ();
						break;
					case 4 :
						this.last_season_rankinfo = deserialize.read_obj_list<pvp.PvpCountryRank> ();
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
					this.serialize.write_integer (this.current_season_timeleft, 1);
				}
				if (this.has_field.has_field (1))
				{
					this.serialize.write_obj (this.self_rankinfo, 2);
				}
				if (this.has_field.has_field (2))
				{
					// The list goes through write_obj just as the single object at tag 2 does; the
					// argument type decides which write_obj is called.
					this.serialize.write_obj (this.all_rankinfo, 3);
				}
				if (this.has_field.has_field (3))
				{
					this.serialize.write_obj (this.last_season_rankinfo, 4);
				}
				return this.serialize.close ();
			}
			public override string ToString ()
			{
				string str = "{";
				if (this.has_field.has_field (0)) {
					str += "current_season_timeleft" + ":" + current_season_timeleft.ToString () + ";";
				}
				if (this.has_field.has_field (1)) {
					str += "self_rankinfo" + ":" + self_rankinfo.ToString () + ";";
				}
				// List fields print each entry followed by a semicolon, without the field name, so
				// two lists of 2 entries each give four unlabeled entries in a row.
				if (this.has_field.has_field (2)) {
					foreach (pvp.PvpCountryRank val in all_rankinfo)
					{
						str += val.ToString () + ";";
					}
				}
				if (this.has_field.has_field (3)) {
					foreach (pvp.PvpCountryRank val in last_season_rankinfo)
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
