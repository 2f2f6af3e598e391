/*
 * Serializes a log_id string and an integer code with Sproto. Setters raise per-field presence
 * flags, encode writes only the flagged fields, and decode reads tags and assigns through the
 * setters so the flags match what arrived.
 */
using Sproto;
namespace SprotoType{
public class CheckInvadeLogResponse {
	public CheckInvadeLogResponse(){

	}
	public class request : SprotoTypeBase {
		static int max_field_count = 3;
		public request() : base(max_field_count)  {
		}
		/// <summary>
		/// Building from a byte array decodes at once, leaving fields that were not in the input
		/// unflagged.
		/// </summary>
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
		private long _code;
		public long code {
			get { return _code;}
	        set { 
	        		has_field.set_field(1,true); 
	        		_code = value; 
	        	}
        }

        public bool HasCode { 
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
					code = deserialize.read_integer ();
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
			// code is written with write_integer under tag 2 only when its flag is up; decode
			// reads it back with read_integer.
			if (has_field.has_field (1)) {
				this.serialize.write_integer (this.code, 2);
			}
			return this.serialize.close ();
		}

		public override string ToString () {
			string ret = "{";
			if (has_field.has_field (0)) { 
				ret += "log_id:" + log_id.ToString () + ";";
			}
			if (has_field.has_field (1)) { 
				ret += "code:" + code.ToString () + ";";
			}
			ret += "}";
			return ret;
		}
	}	}
}
