/*
 * Wraps one nested battle.BattleLog object for the Sproto wire format. Assigning battle_log flags
 * presence index 0. encode writes it as an object under tag 1 only when flagged, and decode
 * rebuilds it with read_obj<battle.BattleLog>, which marks it present again through the setter.
 */
using Sproto;
namespace SprotoType{
public class CheckBattleLogRequest {
	public CheckBattleLogRequest(){

	}
	public class request : SprotoTypeBase {
		static int max_field_count = 2;
		public request() : base(max_field_count)  {
		}
		public request(byte[] buffer) : base(max_field_count,buffer) {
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
			// A flagged battle_log has to be non-null here, because its own ToString supplies the
			// text.
			if (has_field.has_field (0)) { 
				ret += "battle_log:" + battle_log.ToString () + ";";
			}
			ret += "}";
			return ret;
		}
	}	}
}
