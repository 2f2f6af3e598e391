/*
 * Defines the request and response bodies of the PvpMatch exchange, each a Sproto struct whose
 * setters flag fields in has_field. A request carries uid and version as wire tags 1 and 2; a
 * response carries an integer code and a nested pvp.BattleField object under the same two tags.
 * encode emits only flagged fields in ascending tag order. decode is run from the byte-array
 * constructor and fills the fields back through the same setters, so the flags are restored too.
 */
using Sproto;

namespace SprotoType
{
	public class PvpMatch
	{
		/// <summary>
		/// Exposes the PvpMatch member of MessageId as an int so callers can match this type to its
		/// message number.
		/// </summary>
		public const int tag = (int)MessageId.PvpMatch;
		public class request : SprotoTypeBase
		{
			/// <summary>
			/// Only slots 0 and 1 are used below; this count is handed to the base constructor
			/// whether or not a buffer is given.
			/// </summary>
			static int max_field_count = 3;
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
			private long _version;
			public long version {
				set {
					has_field.set_field(1, true);
					_version = value;
				}
				get {
					return _version;
				}
			}
			public bool HasVersion {
				get { return has_field.has_field (1); }
			}
			protected override void decode()
			{
				// This local hides the outer tag constant, so the switch below compares wire tags,
				// never the message id; -1 from read_tag ends the loop.
				int tag = -1;
				while(-1 != (tag = deserialize.read_tag()))
				{
					switch (tag) {
					case 1 :
						this.uid = deserialize.read_integer ();
						break;
					case 2 :
						this.version = deserialize.read_integer ();
						break;
					// Tags with no case, such as a 3, are consumed by read_unknow_data so the loop
					// can go on to the next tag.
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
				if (this.has_field.has_field (1))
				{
					this.serialize.write_integer (this.version, 2);
				}
				return this.serialize.close ();
			}
			public override string ToString ()
			{
				string str = "{";
				if (this.has_field.has_field (0)) {
					str += "uid" + ":" + uid.ToString () + ";";
				}
				if (this.has_field.has_field (1)) {
					str += "version" + ":" + version.ToString () + ";";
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
			private long _code;
			public long code {
				set {
					has_field.set_field(0, true);
					_code = value;
				}
				get {
					return _code;
				}
			}
			public bool HasCode {
				get { return has_field.has_field (0); }
			}
			private pvp.BattleField _battlefield;
			public pvp.BattleField battlefield {
				set {
					has_field.set_field(1, true);
					_battlefield = value;
				}
				get {
					return _battlefield;
				}
			}
			public bool HasBattlefield {
				get { return has_field.has_field (1); }
			}
			protected override void decode()
			{
				int tag = -1;
				while(-1 != (tag = deserialize.read_tag()))
				{
					switch (tag) {
					case 1 :
						this.code = deserialize.read_integer ();
						break;
					case 2 :
						// read_obj decodes the nested message into a new pvp.BattleField, which is
						// then flagged through the setter.
						this.battlefield = deserialize.read_obj<pvp.BattleField> ();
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
					this.serialize.write_integer (this.code, 1);
				}
				if (this.has_field.has_field (1))
				{
					this.serialize.write_obj (this.battlefield, 2);
				}
				return this.serialize.close ();
			}
			public override string ToString ()
			{
				string str = "{";
				if (this.has_field.has_field (0)) {
					str += "code" + ":" + code.ToString () + ";";
				}
				if (this.has_field.has_field (1)) {
					str += "battlefield" + ":" + battlefield.ToString () + ";";
				}
				str += "}";
				return str;
			}
		}
	}
}
