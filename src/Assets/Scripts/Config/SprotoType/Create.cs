/*
 * Holds only a response type, which carries an integer uid, a string token and an integer result
 * over Sproto. Setters raise presence flags at indices 0 to 2. encode writes the flagged fields
 * under tags 1 to 3, and decode fills them back in through the setters.
 */
using Sproto;
namespace SprotoType{
public class Create {
	public Create(){

	}
	public class response : SprotoTypeBase {
		static int max_field_count = 4;
		public response() : base(max_field_count)  {
		}
		public response(byte[] buffer) : base(max_field_count,buffer) {
			decode ();
		}
		private long _uid;
		public long uid {
			get { return _uid;}
	        set { 
	        		// uid sits at presence index 0 and is sent as an integer under tag 1.
	        		has_field.set_field(0,true); 
	        		_uid = value; 
	        	}
        }

        public bool HasUid { 
			get { return has_field.has_field(0); }
		}
		private string _token;
		public string token {
			get { return _token;}
	        set { 
	        		has_field.set_field(1,true); 
	        		_token = value; 
	        	}
        }

        public bool HasToken { 
			get { return has_field.has_field(1); }
		}
		private long _result;
		public long result {
			get { return _result;}
	        set { 
	        		has_field.set_field(2,true); 
	        		_result = value; 
	        	}
        }

        public bool HasResult { 
			get { return has_field.has_field(2); }
		}
 
		protected override void decode () {
			int tag = -1;
			// Stops when read_tag returns -1; tag 2 reads a string, tags 1 and 3 read integers,
			// and any other tag is skipped.
			while(-1!=(tag = deserialize.read_tag())){
				switch(tag){
				case 1 :
					uid = deserialize.read_integer ();
					break;
				case 2 :
					token = deserialize.read_string ();
					break;
				case 3 :
					result = deserialize.read_integer ();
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
				this.serialize.write_integer (this.uid, 1);
			}
			if (has_field.has_field (1)) {
				this.serialize.write_string (this.token, 2);
			}
			if (has_field.has_field (2)) {
				this.serialize.write_integer (this.result, 3);
			}
			return this.serialize.close ();
		}

		public override string ToString () {
			string ret = "{";
			// With uid 7 and result 0 set but no token, this returns {uid:7;result:0;}.
			if (has_field.has_field (0)) { 
				ret += "uid:" + uid.ToString () + ";";
			}
			if (has_field.has_field (1)) { 
				ret += "token:" + token.ToString () + ";";
			}
			if (has_field.has_field (2)) { 
				ret += "result:" + result.ToString () + ";";
			}
			ret += "}";
			return ret;
		}
	}	}
}
