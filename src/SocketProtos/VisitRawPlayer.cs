/*
 * Defines the visit.raw_player messages: the request holds one uid under tag 1, and the response
 * holds one nested player.SvrPlayer object under tag 1. Both use presence bits, so encode writes
 * the field only after its setter has run, and both buffer constructors decode straight away.
 */
namespace SprotoType
{
	//visit.raw_player
	public class VisitRawPlayer
	{
		public VisitRawPlayer (){}
		//method visit.raw_player request
		public class request: Sproto.SprotoTypeBase
		{
			private static int max_field_count = 2;
			public request() : base(max_field_count) {}
			public request(byte[] buffer) : base(max_field_count, buffer) { decode (); }
			
			private long _uid;
			public long uid {
				get { return _uid; }
				set { base.has_field.set_field((int)0, true); _uid = value; }
			}
			public bool HasUid {
				get { return base.has_field.has_field((int)0); }
			}
			/// <summary>
			/// The lone field has tag 1 and presence index 0; every other tag is skipped, so a
			/// buffer without tag 1 leaves HasUid false and uid 0.
			/// </summary>
			protected override void decode() {
				int tag = -1;
				while (-1 != (tag = deserialize.read_tag())) {
					switch (tag) {
						case 1:
							uid = (long)deserialize.read_integer();
							break;
						default:
							deserialize.read_unknow_data ();
							break;
					}
				}
			}
			
			public override int encode(Sproto.SprotoStream stream) {
				this.serialize.open (stream);
				if (base.has_field.has_field ((int)0)) {
					serialize.write_integer (this.uid, 1);
				}
				return serialize.close();
			}
			
			public override string ToString() {
				string ret = "{";
				if (base.has_field.has_field((int)0)) {
					ret = ret + "uid:" + this.uid.ToString () + ";";
				}
				ret = ret + "}";
				return ret;
			}
		}

		//method visit.raw_player response
		public class response: Sproto.SprotoTypeBase
		{
			private static int max_field_count = 2;
			public response() : base(max_field_count) {}
			public response(byte[] buffer) : base(max_field_count, buffer) { decode (); }
			
			/// <summary>
			/// Holds a nested message: read_obj decodes tag 1's data into a new SvrPlayer, and
			/// write_obj encodes it back under the same tag.
			/// </summary>
			private player.SvrPlayer _player;
			public player.SvrPlayer player {
				get { return _player; }
				set { base.has_field.set_field((int)0, true); _player = value; }
			}
			public bool HasPlayer {
				get { return base.has_field.has_field((int)0); }
			}
			protected override void decode() {
				int tag = -1;
				while (-1 != (tag = deserialize.read_tag())) {
					switch (tag) {
						case 1:
							this.player = deserialize.read_obj<player.SvrPlayer> ();
							break;
						default:
							deserialize.read_unknow_data ();
							break;
					}
				}
			}
			
			/// <summary>
			/// Writes tag 1 only when HasPlayer is true; otherwise the encoded response carries no
			/// fields.
			/// </summary>
			public override int encode(Sproto.SprotoStream stream) {
				this.serialize.open (stream);
				if (base.has_field.has_field ((int)0)) {
					serialize.write_obj (this.player, 1);
				}
				return serialize.close();
			}
			
			/// <summary>
			/// The nested player is rendered through its own ToString, giving "{player:...;}" when
			/// set and "{}" when not.
			/// </summary>
			public override string ToString() {
				string ret = "{";
				if (base.has_field.has_field((int)0)) {
					ret = ret + "player:" + this.player.ToString () + ";";
				}
				ret = ret + "}";
				return ret;
			}
		}
	}
}
