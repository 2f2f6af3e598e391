/*
 * Pairs a request carrying one product_id string with a response carrying one payload string, both
 * encoded over Sproto under tag 1. Each class has its own presence set, so setting product_id on a
 * request has no effect on a response's payload flag. encode writes the single field only if it
 * was assigned, and decode assigns it through the setter so it comes back flagged.
 */
using Sproto;
namespace SprotoType{
public class CreatePayOrder {
	public CreatePayOrder(){

	}
	public class request : SprotoTypeBase {
		static int max_field_count = 2;
		public request() : base(max_field_count)  {
		}
		public request(byte[] buffer) : base(max_field_count,buffer) {
			decode ();
		}
		private string _product_id;
		public string product_id {
			get { return _product_id;}
	        set { 
	        		has_field.set_field(0,true); 
	        		_product_id = value; 
	        	}
        }

        public bool HasProduct_id { 
			get { return has_field.has_field(0); }
		}
 
		protected override void decode () {
			int tag = -1;
			while(-1!=(tag = deserialize.read_tag())){
				switch(tag){
				case 1 :
					product_id = deserialize.read_string ();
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
				// If product_id was never assigned, nothing is written between open and close,
				// giving an empty message.
				this.serialize.write_string (this.product_id, 1);
			}
			return this.serialize.close ();
		}

		public override string ToString () {
			string ret = "{";
			if (has_field.has_field (0)) { 
				ret += "product_id:" + product_id.ToString () + ";";
			}
			ret += "}";
			return ret;
		}
	}	public class response : SprotoTypeBase {
		static int max_field_count = 2;
		public response() : base(max_field_count)  {
		}
		/// <summary>
		/// Decodes in the constructor, so payload is available straight after construction when tag
		/// 1 was present.
		/// </summary>
		public response(byte[] buffer) : base(max_field_count,buffer) {
			decode ();
		}
		private string _payload;
		public string payload {
			get { return _payload;}
	        set { 
	        		has_field.set_field(0,true); 
	        		_payload = value; 
	        	}
        }

        public bool HasPayload { 
			get { return has_field.has_field(0); }
		}
 
		protected override void decode () {
			int tag = -1;
			while(-1!=(tag = deserialize.read_tag())){
				switch(tag){
				case 1 :
					payload = deserialize.read_string ();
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
				this.serialize.write_string (this.payload, 1);
			}
			return this.serialize.close ();
		}

		public override string ToString () {
			string ret = "{";
			// Output is {payload:...;} when payload is flagged and {} otherwise; a flagged payload
			// must be non-null.
			if (has_field.has_field (0)) { 
				ret += "payload:" + payload.ToString () + ";";
			}
			ret += "}";
			return ret;
		}
	}}
}
