/*
 * Defines a request that sends a log id string and a response that returns one pvp.BattleField
 * object, each under wire tag 1. The outer class exposes a tag constant taken from
 * MessageId.GetPvpBattleLog. The nested types mark presence bits in their setters, encode only
 * marked fields, and decode from a byte buffer in their constructors.
 */
using Sproto;

namespace SprotoType
{
	public class GetPvpBattleLog{	
		/// <summary>
		/// This message-level id is separate from the per-field wire tags used inside encode and
		/// decode.
		/// </summary>
		public const int tag = (int)MessageId.GetPvpBattleLog;
		public GetPvpBattleLog(){
		}

		public class request: Sproto.SprotoTypeBase{
			private static int max_field_count = 2;
			public request():base(max_field_count){
			}
			public request(byte[] buffer) : base(max_field_count, buffer) {
				this.decode ();
			}

			public string log_id{
				get { return this._log_id; }
				set { 
					base.has_field.set_field (0, true);
					this._log_id = value; 
				}
			}
			private string _log_id;
			public bool HasLog_id {
				get { return base.has_field.has_field (0); }
			}

			protected override void decode(){
				// This local tag is the field tag read from the stream, and it hides the outer
				// constant inside decode.
				int tag = -1;
				while(-1 != (tag = base.deserialize.read_tag())){
					switch(tag){
					case 1:
						this.log_id = base.deserialize.read_string();
						break;
					default:
						base.deserialize.read_unknow_data ();
						break;
					}
				}
			}
			public override int encode(Sproto.SprotoStream stream){
				base.serialize.open (stream);
				if (base.has_field.has_field (0)) {
					base.serialize.write_string (this.log_id, 1);
				}
				return base.serialize.close ();
			}
			public override string ToString ()
			{
				string ret = "{";
				if (base.has_field.has_field (0)) {
					ret += "log_id:" + this.log_id.ToString () + ";";
				}
				ret += "}";
				return ret;
			}
		}

		public class response: Sproto.SprotoTypeBase{
			private static int max_field_count = 2;
			public response():base(max_field_count){
			}
			public response(byte[] buffer) : base(max_field_count, buffer) {
				this.decode ();
			}

			public pvp.BattleField battlefield{
				get { return this._battlefield; }
				set { 
					base.has_field.set_field (0, true);
					this._battlefield = value; 
				}
			}
			private pvp.BattleField _battlefield;
			public bool HasBattlefield {
				get { return base.has_field.has_field (0); }
			}

			protected override void decode(){
				int tag = -1;
				while(-1 != (tag = base.deserialize.read_tag())){
					switch(tag){
					case 1:
						// Decodes a single nested BattleField object rather than a list, and the
						// setter marks bit 0.
						this.battlefield = base.deserialize.read_obj<pvp.BattleField>();
						break;
					default:
						base.deserialize.read_unknow_data ();
						break;
					}
				}
			}
			public override int encode(Sproto.SprotoStream stream){
				base.serialize.open (stream);
				if (base.has_field.has_field (0)) {
					base.serialize.write_obj (this.battlefield, 1);
				}
				return base.serialize.close ();
			}
			public override string ToString ()
			{
				string ret = "{";
				if (base.has_field.has_field (0)) {
					ret += "battlefield:" + this.battlefield.ToString () + ";";
				}
				ret += "}";
				return ret;
			}
		}
	}
}
