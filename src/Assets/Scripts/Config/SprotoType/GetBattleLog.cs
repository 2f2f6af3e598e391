/*
 * Defines a request that names a battle log by a string log_id and an integer battle_type, and a
 * response that returns one nested battle.BattleLog, both over Sproto. The outer class also
 * exposes tag, the integer value of MessageId.GetBattleLog, as a compile-time constant. Each
 * nested class tracks its own field presence: setters raise the flags, encode writes only flagged
 * fields, and decode restores fields through the setters.
 */
using Sproto;
namespace SprotoType{
public class GetBattleLog {
	/// <summary>
	/// Computed at compile time from the enum member, so it can be used where a constant is
	/// required, such as a case label.
	/// </summary>
	public const int tag = (int)MessageId.GetBattleLog;
	public GetBattleLog(){

	}
	public class request : SprotoTypeBase {
		static int max_field_count = 3;
		public request() : base(max_field_count)  {
		}
		public request(byte[] buffer) : base(max_field_count,buffer) {
			decode ();
		}
		private string _log_id;
		public string log_id {
			get { return _log_id;}
	        set { 
	        		has_field.set_field(0,true); 
	        		_log_id = value; 
	        	}
        }

        public bool HasLog_id { 
			get { return has_field.has_field(0); }
		}
		private long _battle_type;
		public long battle_type {
			get { return _battle_type;}
	        set { 
	        		has_field.set_field(1,true); 
	        		_battle_type = value; 
	        	}
        }

        public bool HasBattle_type { 
			get { return has_field.has_field(1); }
		}
 
		protected override void decode () {
			int tag = -1;
			while(-1!=(tag = deserialize.read_tag())){
				switch(tag){
				case 1 :
					log_id = deserialize.read_string ();
					break;
				case 2 :
					// battle_type is read as an integer under tag 2 and, through the setter,
					// flagged at index 1.
					battle_type = deserialize.read_integer ();
					break;
				default:
					deserialize.read_unknow_data ();
					break;
				}
			}
		}
			
	    public override int encode (SprotoStream stream) {
			this.serialize.open (stream);
			if (has_field.has_field (0)) {
				this.serialize.write_string (this.log_id, 1);
			}
			if (has_field.has_field (1)) {
				this.serialize.write_integer (this.battle_type, 2);
			}
			return this.serialize.close ();
		}

		public override string ToString () {
			string ret = "{";
			if (has_field.has_field (0)) { 
				ret += "log_id:" + log_id.ToString () + ";";
			}
			if (has_field.has_field (1)) { 
				// With log_id "x" and battle_type 3 set this returns {log_id:x;battle_type:3;}.
				ret += "battle_type:" + battle_type.ToString () + ";";
			}
			ret += "}";
			return ret;
		}
	}	public class response : SprotoTypeBase {
		static int max_field_count = 2;
		public response() : base(max_field_count)  {
		}
		public response(byte[] buffer) : base(max_field_count,buffer) {
			decode ();
		}
		private battle.BattleLog _battle_log;
		public battle.BattleLog battle_log {
			get { return _battle_log;}
	        set { 
	        		has_field.set_field(0,true); 
	        		_battle_log = value; 
	        	}
        }

        public bool HasBattle_log { 
			get { return has_field.has_field(0); }
		}
 
		protected override void decode () {
			int tag = -1;
			while(-1!=(tag = deserialize.read_tag())){
				switch(tag){
				case 1 :
					// read_obj builds the nested battle.BattleLog from its own encoded bytes; if
					// tag 1 is absent, battle_log stays null and HasBattle_log stays false.
					battle_log = deserialize.read_obj<battle.BattleLog>();
					break;
				default:
					deserialize.read_unknow_data ();
					break;
				}
			}
		}
			
	    public override int encode (SprotoStream stream) {
			this.serialize.open (stream);
			if (has_field.has_field (0)) {
				this.serialize.write_obj (this.battle_log, 1);
			}
			return this.serialize.close ();
		}

		public override string ToString () {
			string ret = "{";
			if (has_field.has_field (0)) { 
				ret += "battle_log:" + battle_log.ToString () + ";";
			}
			ret += "}";
			return ret;
		}
	}}
}
