/*
 * Carries two nested objects through the Sproto wire format: a battle.BattleLog under tag 1 and a
 * player.InvadeBattleInfo under tag 2. Setters flag presence indices 0 and 1. encode writes each
 * flagged object with write_obj, and decode rebuilds each with read_obj of the matching type,
 * going through the setters so the flags come back.
 */
using Sproto;
namespace SprotoType{
public class CheckInvadeLogRequest {
	public CheckInvadeLogRequest(){

	}
	public class request : SprotoTypeBase {
		static int max_field_count = 3;
		public request() : base(max_field_count)  {
		}
		public request(byte[] buffer) : base(max_field_count,buffer) {
			// Decodes immediately, so when construction ends each object is in place, or left
			// unflagged if it was absent from the bytes.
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
		private player.InvadeBattleInfo _invade_battle_info;
		public player.InvadeBattleInfo invade_battle_info {
			get { return _invade_battle_info;}
	        set { 
	        		has_field.set_field(1,true); 
	        		_invade_battle_info = value; 
	        	}
        }

        public bool HasInvade_battle_info { 
			get { return has_field.has_field(1); }
		}
 
		protected override void decode () {
			int tag = -1;
			while(-1!=(tag = deserialize.read_tag())){
				switch(tag){
				case 1 :
					battle_log = deserialize.read_obj<battle.BattleLog>();
					break;
				case 2 :
					invade_battle_info = deserialize.read_obj<player.InvadeBattleInfo>();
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
			if (has_field.has_field (1)) {
				this.serialize.write_obj (this.invade_battle_info, 2);
			}
			return this.serialize.close ();
		}

		public override string ToString () {
			string ret = "{";
			if (has_field.has_field (0)) { 
				ret += "battle_log:" + battle_log.ToString () + ";";
			}
			// Either object, if flagged, must be non-null, since its own ToString is called to
			// build the text.
			if (has_field.has_field (1)) { 
				ret += "invade_battle_info:" + invade_battle_info.ToString () + ";";
			}
			ret += "}";
			return ret;
		}
	}	}
}
