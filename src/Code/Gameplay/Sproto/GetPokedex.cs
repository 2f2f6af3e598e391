/*
 * Defines a request that sends one integer uid and a response that returns a list of
 * player.PokedexInfo, each under wire tag 1. Setters mark presence bits, encode writes only marked
 * fields, and the byte[] constructors decode at construction.
 */
using Sproto;
using System.Collections.Generic;

namespace SprotoType
{
	public class GetPokedex{	
		public GetPokedex(){
		}

		public class request: Sproto.SprotoTypeBase{
			private static int max_field_count = 2;
			public request():base(max_field_count){
			}
			public request(byte[] buffer) : base(max_field_count, buffer) {
				this.decode ();
			}

			public long uid{
				get { return this._uid; }
				set { 
					// Assigning uid marks bit 0, so even a uid of 0 is encoded. If uid is never
					// assigned, the request encodes no fields.
					base.has_field.set_field (0, true);
					this._uid = value; 
				}
			}
			private long _uid;
			public bool HasUid {
				get { return base.has_field.has_field (0); }
			}

			protected override void decode(){
				int tag = -1;
				// Reads until read_tag returns -1, taking tag 1 as the uid and skipping any other
				// tag.
				while(-1 != (tag = base.deserialize.read_tag())){
					switch(tag){
					case 1:
						this.uid = base.deserialize.read_integer();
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
					base.serialize.write_integer (this.uid, 1);
				}
				return base.serialize.close ();
			}
			public override string ToString ()
			{
				string ret = "{";
				if (base.has_field.has_field (0)) {
					ret += "uid:" + this.uid.ToString () + ";";
				}
				ret += "}";
				return ret;
			}
		}

		public class response: Sproto.SprotoTypeBase{
			private static int max_field_count = 2;
			public response():base(max_field_count){
			}
			public response(byte[] buffer) : base(max_field_count, buffer) {
				this.decode ();
			}

			public List<player.PokedexInfo> pokedex_info{
				get { return this._pokedex_info; }
				set { 
					base.has_field.set_field (0, true);
					this._pokedex_info = value; 
				}
			}
			private List<player.PokedexInfo> _pokedex_info;
			public bool HasPokedex_info {
				get { return base.has_field.has_field (0); }
			}

			protected override void decode(){
				int tag = -1;
				while(-1 != (tag = base.deserialize.read_tag())){
					switch(tag){
					case 1:
						// Decoded as a list of player.PokedexInfo objects. The setter marks bit 0,
						// so HasPokedex_info becomes true.
						this.pokedex_info = base.deserialize.read_obj_list<player.PokedexInfo>();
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
					base.serialize.write_obj<player.PokedexInfo> (this.pokedex_info, 1);
				}
				return base.serialize.close ();
			}
			public override string ToString ()
			{
				string ret = "{";
				if (base.has_field.has_field (0)) {
					// Each entry's own ToString text is appended with a ';' and no field label.
					foreach(player.PokedexInfo v in this.pokedex_info){
						ret += v.ToString() + ";";
					}
				}
				ret += "}";
				return ret;
			}
		}
	}
}
