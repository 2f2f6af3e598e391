/*
 * Sends a list of debug.DelayInfo entries as one Sproto field. The list is written with write_obj
 * under tag 1 and read back with read_obj_list, and the setter flags presence index 0.
 */
using System.Collections.Generic;
using Sproto;
namespace SprotoType{
public class DelayReport {
	public DelayReport(){

	}
	public class request : SprotoTypeBase {
		static int max_field_count = 2;
		public request() : base(max_field_count)  {
		}
		public request(byte[] buffer) : base(max_field_count,buffer) {
			decode ();
		}
		private List<debug.DelayInfo> _delays;
		public List<debug.DelayInfo> delays {
			get { return _delays;}
	        set { 
	        		has_field.set_field(0,true); 
	        		_delays = value; 
	        	}
        }

        public bool HasDelays { 
			get { return has_field.has_field(0); }
		}
 
		protected override void decode () {
			int tag = -1;
			while(-1!=(tag = deserialize.read_tag())){
				switch(tag){
				case 1 :
					delays = deserialize.read_obj_list<debug.DelayInfo> ();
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
				this.serialize.write_obj (this.delays, 1);
			}
			return this.serialize.close ();
		}

		public override string ToString () {
			string ret = "{";
			// Elements are printed without a field label, each followed by ";", so entries that
			// print as A and B give {A;B;}; an empty list prints {} just as an unset one does.
			if (has_field.has_field (0)) { 
				foreach(debug.DelayInfo i in delays){
					ret += i.ToString () + ";";
				}
			}
			ret += "}";
			return ret;
		}
	}	}
}
