/*
 * Defines a request that sends up to three integers (player id, reward type, reward grade) and a
 * response that returns a code, a list of player.Item and an is_chest integer. Each property
 * setter sets a presence bit whose index is one less than its wire tag, and encode writes only the
 * marked fields, in tag order. Decode runs from the byte[] constructor and assigns through those
 * same setters, so decoded fields read as present. Fields left unassigned are absent from the
 * encoding and from ToString rather than sent as zero.
 */
using Sproto;
using System.Collections.Generic;

namespace SprotoType
{
	public class GetBindReward{	
		public GetBindReward(){
		}

		public class request: Sproto.SprotoTypeBase{
			private static int max_field_count = 4;
			public request():base(max_field_count){
			}
			public request(byte[] buffer) : base(max_field_count, buffer) {
				this.decode ();
			}

			public long playerId{
				get { return this._playerId; }
				set { 
					// Bits 0, 1 and 2 correspond to wire tags 1, 2 and 3. Setters, Has properties,
					// decode and encode all rely on this pairing, so the two numberings must stay
					// in step.
					base.has_field.set_field (0, true);
					this._playerId = value; 
				}
			}
			private long _playerId;
			public bool HasPlayerId {
				get { return base.has_field.has_field (0); }
			}
			public long rewardType{
				get { return this._rewardType; }
				set { 
					base.has_field.set_field (1, true);
					this._rewardType = value; 
				}
			}
			private long _rewardType;
			public bool HasRewardType {
				get { return base.has_field.has_field (1); }
			}
			public long rewardGrade{
				get { return this._rewardGrade; }
				set { 
					base.has_field.set_field (2, true);
					this._rewardGrade = value; 
				}
			}
			private long _rewardGrade;
			public bool HasRewardGrade {
				get { return base.has_field.has_field (2); }
			}

			/// <summary>
			/// Each recognised tag assigns through the property setter, which also sets the
			/// presence bit. Unknown tags are skipped, so the loop runs on until read_tag returns
			/// -1.
			/// </summary>
			protected override void decode(){
				int tag = -1;
				while(-1 != (tag = base.deserialize.read_tag())){
					switch(tag){
					case 1:
						this.playerId = base.deserialize.read_integer();
						break;
					case 2:
						this.rewardType = base.deserialize.read_integer();
						break;
					case 3:
						this.rewardGrade = base.deserialize.read_integer();
						break;
					default:
						base.deserialize.read_unknow_data ();
						break;
					}
				}
			}
			/// <summary>
			/// Only marked fields are written: a request with just playerId and rewardGrade set
			/// carries tags 1 and 3 and nothing under tag 2.
			/// </summary>
			public override int encode(Sproto.SprotoStream stream){
				base.serialize.open (stream);
				if (base.has_field.has_field (0)) {
					base.serialize.write_integer (this.playerId, 1);
				}
				if (base.has_field.has_field (1)) {
					base.serialize.write_integer (this.rewardType, 2);
				}
				if (base.has_field.has_field (2)) {
					base.serialize.write_integer (this.rewardGrade, 3);
				}
				return base.serialize.close ();
			}
			public override string ToString ()
			{
				// Builds "{playerId:5;rewardGrade:2;}" for a request with playerId 5 and
				// rewardGrade 2. Unmarked fields leave no entry.
				string ret = "{";
				if (base.has_field.has_field (0)) {
					ret += "playerId:" + this.playerId.ToString () + ";";
				}
				if (base.has_field.has_field (1)) {
					ret += "rewardType:" + this.rewardType.ToString () + ";";
				}
				if (base.has_field.has_field (2)) {
					ret += "rewardGrade:" + this.rewardGrade.ToString () + ";";
				}
				ret += "}";
				return ret;
			}
		}

		public class response: Sproto.SprotoTypeBase{
			private static int max_field_count = 4;
			public response():base(max_field_count){
			}
			public response(byte[] buffer) : base(max_field_count, buffer) {
				this.decode ();
			}

			public long code{
				get { return this._code; }
				set { 
					base.has_field.set_field (0, true);
					this._code = value; 
				}
			}
			private long _code;
			public bool HasCode {
				get { return base.has_field.has_field (0); }
			}
			/// <summary>
			/// Wire tag 2 carries this list of player.Item objects, encoded with write_obj and
			/// decoded with read_obj_list.
			/// </summary>
			public List<player.Item> items{
				get { return this._items; }
				set { 
					base.has_field.set_field (1, true);
					this._items = value; 
				}
			}
			private List<player.Item> _items;
			public bool HasItems {
				get { return base.has_field.has_field (1); }
			}
			public long is_chest{
				get { return this._is_chest; }
				set { 
					base.has_field.set_field (2, true);
					this._is_chest = value; 
				}
			}
			private long _is_chest;
			public bool HasIs_chest {
				get { return base.has_field.has_field (2); }
			}

			protected override void decode(){
				int tag = -1;
				while(-1 != (tag = base.deserialize.read_tag())){
					switch(tag){
					case 1:
						this.code = base.deserialize.read_integer();
						break;
					case 2:
						this.items = base.deserialize.read_obj_list<player.Item>();
						break;
					case 3:
						this.is_chest = base.deserialize.read_integer();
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
					base.serialize.write_integer (this.code, 1);
				}
				if (base.has_field.has_field (1)) {
					base.serialize.write_obj<player.Item> (this.items, 2);
				}
				if (base.has_field.has_field (2)) {
					base.serialize.write_integer (this.is_chest, 3);
				}
				return base.serialize.close ();
			}
			public override string ToString ()
			{
				string ret = "{";
				if (base.has_field.has_field (0)) {
					ret += "code:" + this.code.ToString () + ";";
				}
				if (base.has_field.has_field (1)) {
					// Items are printed one per ';' with no field label, so their text runs
					// between code and is_chest.
					foreach(player.Item v in this.items){
						ret += v.ToString() + ";";
					}
				}
				if (base.has_field.has_field (2)) {
					ret += "is_chest:" + this.is_chest.ToString () + ";";
				}
				ret += "}";
				return ret;
			}
		}
	}
}
