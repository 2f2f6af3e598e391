/*
 * Defines a request with one string field, args, under wire tag 1: the setter marks it present,
 * encode writes it only when marked, and the byte[] constructor decodes it.
 */
using Sproto;

namespace SprotoType
{
	public class GmDebug{	
		public GmDebug(){
		}

		public class request: Sproto.SprotoTypeBase{
			private static int max_field_count = 2;
			public request():base(max_field_count){
			}
			public request(byte[] buffer) : base(max_field_count, buffer) {
				this.decode ();
			}

			public string args{
				get { return this._args; }
				set { 
					base.has_field.set_field (0, true);
					this._args = value; 
				}
			}
			private string _args;
			public bool HasArgs {
				get { return base.has_field.has_field (0); }
			}

			protected override void decode(){
				int tag = -1;
				while(-1 != (tag = base.deserialize.read_tag())){
					switch(tag){
					case 1:
						// Tag 1 is read as a string. Other tags are skipped until read_tag returns
						// -1.
						this.args = base.deserialize.read_string();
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
					base.serialize.write_string (this.args, 1);
				}
				return base.serialize.close ();
			}
			public override string ToString ()
			{
				string ret = "{";
				// Prints "{args:<text>;}" when args is set and "{}" otherwise.
				if (base.has_field.has_field (0)) {
					ret += "args:" + this.args.ToString () + ";";
				}
				ret += "}";
				return ret;
			}
		}
	}
}
