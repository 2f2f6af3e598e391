/*
 * Holds the request and response messages of one Sproto exchange. Each type sets a presence bit
 * when a property is assigned, encode writes only the marked fields, and the byte[] constructor
 * rebuilds the object by running decode at once. The request sends an integer player id under wire
 * tag 1. The response returns a dictionary of rep.BindFriendInfo under tag 1, keyed while decoding
 * by each value's playerId.
 */
using Sproto;
using System.Collections.Generic;

namespace SprotoType
{
	public class GetBindFriendInfo{	
		public GetBindFriendInfo(){
		}

		public class request: Sproto.SprotoTypeBase{
			private static int max_field_count = 2;
			public request():base(max_field_count){
			}
			/// <summary>
			/// Decoding happens inside the constructor, so the buffer must hold a complete encoded
			/// request when this runs.
			/// </summary>
			public request(byte[] buffer) : base(max_field_count, buffer) {
				this.decode ();
			}

			public long playerId{
				get { return this._playerId; }
				set { 
					// Bit 0 pairs with wire tag 1. Assigning any value, 0 included, marks the
					// field so that encode emits it.
					base.has_field.set_field (0, true);
					this._playerId = value; 
				}
			}
			private long _playerId;
			public bool HasPlayerId {
				get { return base.has_field.has_field (0); }
			}

			/// <summary>
			/// Reads tags until read_tag yields -1. Any tag other than 1 is skipped through
			/// read_unknow_data, so extra fields from the peer do not stop decoding.
			/// </summary>
			protected override void decode(){
				int tag = -1;
				while(-1 != (tag = base.deserialize.read_tag())){
					switch(tag){
					case 1:
						this.playerId = base.deserialize.read_integer();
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
					base.serialize.write_integer (this.playerId, 1);
				}
				return base.serialize.close ();
			}
			public override string ToString ()
			{
				string ret = "{";
				if (base.has_field.has_field (0)) {
					ret += "playerId:" + this.playerId.ToString () + ";";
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

			public Dictionary<long, rep.BindFriendInfo> bindFriend_info {
				get { return this._bindFriend_info; }
				set { 
					base.has_field.set_field (0, true);
					this._bindFriend_info = value; 
				}
			}

			private Dictionary<long, rep.BindFriendInfo> _bindFriend_info;
			public bool HasBindFriend_info {
				get { return base.has_field.has_field (0); }
			}

			protected override void decode(){
				int tag = -1;
				while(-1 != (tag = base.deserialize.read_tag())){
					switch(tag){
					case 1:
						// Keys are not read separately: the lambda takes each decoded value's
						// playerId as its key, so an entry whose playerId is 7 lands under key 7.
						this.bindFriend_info = base.deserialize.read_map<long, rep.BindFriendInfo>((rep.BindFriendInfo v) =>{
							return v.playerId;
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
					base.serialize.write_obj (this.bindFriend_info, 1);
				}
				return base.serialize.close ();
			}
			public override string ToString ()
			{
				string ret = "{";
				if (base.has_field.has_field (0)) {
					// Prints key,value pairs with no field name. An unmarked field yields just
					// "{}".
					foreach(KeyValuePair<long, rep.BindFriendInfo> kv in this.bindFriend_info){            
						ret += kv.Key.ToString() + "," + kv.Value.ToString() + ";";
					}
				}
				ret += "}";
				return ret;
			}
		}
	}
}
