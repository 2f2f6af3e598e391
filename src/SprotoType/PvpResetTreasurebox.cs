/*
 * Defines the PvpResetTreasurebox request, which sends a uid at wire tag 1, and its response,
 * which returns pvp_chest_groove, a list of player.PvpChestGroove objects at tag 1. Presence is
 * kept in has_field, encode writes only flagged fields, and the byte-array constructors decode at
 * once.
 */
using System.Collections.Generic;
using Sproto;

namespace SprotoType
{
	public class PvpResetTreasurebox
	{
		/// <summary>
		/// Exposes MessageId.PvpResetTreasurebox as an int for matching this type to its message.
		/// </summary>
		public const int tag = (int)MessageId.PvpResetTreasurebox;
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
			static int max_field_count = 2;
			public response() : base(max_field_count) {}
			public response(byte[] buffer) : base(max_field_count, buffer) { decode (); }
			/// <summary>
			/// The response's only field; its element type comes from the player namespace rather
			/// than pvp.
			/// </summary>
			private List<player.PvpChestGroove> _pvp_chest_groove;
			public List<player.PvpChestGroove> pvp_chest_groove {
				set {
					has_field.set_field(0, true);
					_pvp_chest_groove = value;
				}
				get {
					return _pvp_chest_groove;
				}
			}
			public bool HasPvp_chest_groove {
				get { return has_field.has_field (0); }
			}
			protected override void decode()
			{
				int tag = -1;
				while(-1 != (tag = deserialize.read_tag()))
				{
					switch (tag) {
					case 1 :
						// read_obj_list decodes the entries as player.PvpChestGroove, and the
						// setter flags slot 0.
						this.pvp_chest_groove = deserialize.read_obj_list<player.PvpChestGroove> ();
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
					// Field index 0 is written under wire tag 1, the same tag decode reads it
					// from.
					this.serialize.write_obj (this.pvp_chest_groove, 1);
				}
				return this.serialize.close ();
			}
			public override string ToString ()
			{
				string str = "{";
				if (this.has_field.has_field (0)) {
					// Entries are printed one after another, each ending in a semicolon.
					foreach (player.PvpChestGroove val in pvp_chest_groove)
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
