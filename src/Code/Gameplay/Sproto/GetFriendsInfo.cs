/*
 * Defines a request that sends an integer account type plus a list of account id strings, and a
 * response that returns a list of player.FriendBaseInfo. Setters mark presence bits and encode
 * writes marked fields only. The byte[] constructors decode immediately through the same setters,
 * so a decoded object reports the fields the encoding carried as present.
 */
using Sproto;
using System.Collections.Generic;

namespace SprotoType
{
	public class GetFriendsInfo{	
		public GetFriendsInfo(){
		}

		public class request: Sproto.SprotoTypeBase{
			private static int max_field_count = 3;
			public request():base(max_field_count){
			}
			public request(byte[] buffer) : base(max_field_count, buffer) {
				this.decode ();
			}

			public long account_type{
				get { return this._account_type; }
				set { 
					base.has_field.set_field (0, true);
					this._account_type = value; 
				}
			}
			private long _account_type;
			public bool HasAccount_type {
				get { return base.has_field.has_field (0); }
			}
			/// <summary>
			/// Bit 1 is wire tag 2. The list is written whole with write_string and read back with
			/// read_string_list, and an assigned empty list is still marked present.
			/// </summary>
			public List<string> account_ids{
				get { return this._account_ids; }
				set { 
					base.has_field.set_field (1, true);
					this._account_ids = value; 
				}
			}
			private List<string> _account_ids;
			public bool HasAccount_ids {
				get { return base.has_field.has_field (1); }
			}

			/// <summary>
			/// Tags 1 and 2 fill the two properties. Anything else is skipped until read_tag
			/// returns -1.
			/// </summary>
			protected override void decode(){
				int tag = -1;
				while(-1 != (tag = base.deserialize.read_tag())){
					switch(tag){
					case 1:
						this.account_type = base.deserialize.read_integer();
						break;
					case 2:
						this.account_ids = base.deserialize.read_string_list();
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
					base.serialize.write_integer (this.account_type, 1);
				}
				if (base.has_field.has_field (1)) {
					base.serialize.write_string (this.account_ids, 2);
				}
				return base.serialize.close ();
			}
			public override string ToString ()
			{
				string ret = "{";
				if (base.has_field.has_field (0)) {
					ret += "account_type:" + this.account_type.ToString () + ";";
				}
				if (base.has_field.has_field (1)) {
					// Ids are appended raw with a ';' after each and no label: account_type 1 with
					// ids a and b prints "{account_type:1;a;b;}".
					foreach(string v in this.account_ids){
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

			public List<player.FriendBaseInfo> friends{
				get { return this._friends; }
				set { 
					base.has_field.set_field (0, true);
					this._friends = value; 
				}
			}
			private List<player.FriendBaseInfo> _friends;
			public bool HasFriends {
				get { return base.has_field.has_field (0); }
			}

			protected override void decode(){
				int tag = -1;
				while(-1 != (tag = base.deserialize.read_tag())){
					switch(tag){
					case 1:
						// Reads the whole list under tag 1 as player.FriendBaseInfo objects, and
						// the setter then marks bit 0.
						this.friends = base.deserialize.read_obj_list<player.FriendBaseInfo>();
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
					base.serialize.write_obj<player.FriendBaseInfo> (this.friends, 1);
				}
				return base.serialize.close ();
			}
			public override string ToString ()
			{
				string ret = "{";
				if (base.has_field.has_field (0)) {
					foreach(player.FriendBaseInfo v in this.friends){
						ret += v.ToString() + ";";
					}
				}
				ret += "}";
				return ret;
			}
		}
	}
}
