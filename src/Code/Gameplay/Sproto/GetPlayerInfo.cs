/*
 * Defines a request carrying a list of integer uids under tag 1 and a response carrying
 * player.VisiPlayer records under tag 1, gathered into a dictionary. Both mark presence bits in
 * their setters, encode only marked fields, and decode right away when built from a byte buffer.
 */
using Sproto;
using System.Collections.Generic;

namespace SprotoType
{
	public class GetPlayerInfo{	
		public GetPlayerInfo(){
		}

		public class request: Sproto.SprotoTypeBase{
			private static int max_field_count = 2;
			public request():base(max_field_count){
			}
			public request(byte[] buffer) : base(max_field_count, buffer) {
				this.decode ();
			}

			public List<long> uids{
				get { return this._uids; }
				set { 
					base.has_field.set_field (0, true);
					this._uids = value; 
				}
			}
			private List<long> _uids;
			public bool HasUids {
				get { return base.has_field.has_field (0); }
			}

			protected override void decode(){
				int tag = -1;
				while(-1 != (tag = base.deserialize.read_tag())){
					switch(tag){
					case 1:
						// The uid list arrives under tag 1 as integers. On the encode side the
						// same list goes through write_integer.
						this.uids = base.deserialize.read_integer_list();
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
					base.serialize.write_integer (this.uids, 1);
				}
				return base.serialize.close ();
			}
			public override string ToString ()
			{
				string ret = "{";
				if (base.has_field.has_field (0)) {
					// A request with uids 3 and 9 prints "{3;9;}", with no field label.
					foreach(long v in this.uids){
						ret += v + ";";
					}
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

			public Dictionary<long, player.VisiPlayer> players {
				get { return this._players; }
				set { 
					base.has_field.set_field (0, true);
					this._players = value; 
				}
			}

			private Dictionary<long, player.VisiPlayer> _players;
			public bool HasPlayers {
				get { return base.has_field.has_field (0); }
			}

			protected override void decode(){
				int tag = -1;
				while(-1 != (tag = base.deserialize.read_tag())){
					switch(tag){
					case 1:
						// Each decoded VisiPlayer is stored under its own uid, so after decoding
						// every key equals its value's uid field.
						this.players = base.deserialize.read_map<long, player.VisiPlayer>((player.VisiPlayer v) =>{
							return v.uid;
						});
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
					base.serialize.write_obj (this.players, 1);
				}
				return base.serialize.close ();
			}
			public override string ToString ()
			{
				string ret = "{";
				if (base.has_field.has_field (0)) {
					// Entries print as key,value pairs without a field name. An unmarked field
					// gives "{}".
					foreach(KeyValuePair<long, player.VisiPlayer> kv in this.players){            
						ret += kv.Key.ToString() + "," + kv.Value.ToString() + ";";
					}
				}
				ret += "}";
				return ret;
			}
		}
	}
}
