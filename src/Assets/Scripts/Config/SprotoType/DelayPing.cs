/*
 * Carries a single integer pid in a request over Sproto. The setter flags presence index 0, encode
 * writes pid under tag 1 only when flagged, and decode restores it through the setter.
 */
using Sproto;
namespace SprotoType{
public class DelayPing {
	public DelayPing(){

	}
	public class request : SprotoTypeBase {
		static int max_field_count = 2;
		public request() : base(max_field_count)  {
		}
		public request(byte[] buffer) : base(max_field_count,buffer) {
			decode ();
		}
		private long _pid;
		public long pid {
			get { return _pid;}
	        set { 
	        		has_field.set_field(0,true); 
	        		_pid = value; 
	        	}
        }

        public bool HasPid { 
			get { return has_field.has_field(0); }
		}
 
		protected override void decode () {
			int tag = -1;
			// read_unknow_data skips any tag other than 1, so extra fields in the input do not
			// stop decoding.
			while(-1!=(tag = deserialize.read_tag())){
				switch(tag){
				case 1 :
					pid = deserialize.read_integer ();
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
				this.serialize.write_integer (this.pid, 1);
			}
			return this.serialize.close ();
		}

		public override string ToString () {
			string ret = "{";
			if (has_field.has_field (0)) { 
				ret += "pid:" + pid.ToString () + ";";
			}
			ret += "}";
			return ret;
		}
	}	}
}
