/*
 * Defines a request that sends a single pve level and a response that returns the pve level, a
 * list of pvp.PveBranchRank entries and an integer rank. Setters mark presence bits, and encode
 * writes only the marked fields under tags 1 to 3. The byte[] constructors run decode straight
 * away, so the decoded object is usable on return.
 */
using Sproto;
using System.Collections.Generic;

namespace SprotoType
{
	public class GetPveBranchRank{	
		public GetPveBranchRank(){
		}

		public class request: Sproto.SprotoTypeBase{
			private static int max_field_count = 2;
			public request():base(max_field_count){
			}
			/// <summary>
			/// Decodes within the constructor. The request reads only tag 1 and skips the rest.
			/// </summary>
			public request(byte[] buffer) : base(max_field_count, buffer) {
				this.decode ();
			}

			public long pve_level{
				get { return this._pve_level; }
				set { 
					base.has_field.set_field (0, true);
					this._pve_level = value; 
				}
			}
			private long _pve_level;
			public bool HasPve_level {
				get { return base.has_field.has_field (0); }
			}

			protected override void decode(){
				int tag = -1;
				while(-1 != (tag = base.deserialize.read_tag())){
					switch(tag){
					case 1:
						this.pve_level = base.deserialize.read_integer();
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
					base.serialize.write_integer (this.pve_level, 1);
				}
				return base.serialize.close ();
			}
			public override string ToString ()
			{
				string ret = "{";
				if (base.has_field.has_field (0)) {
					ret += "pve_level:" + this.pve_level.ToString () + ";";
				}
				ret += "}";
				return ret;
			}
		}

		public class response: Sproto.SprotoTypeBase{
			private static int max_field_count = 4;
			public response():base(max_field_count){
			}
			public response(byte[] buffer) : base(max_field_count, buffer) {
				this.decode ();
			}

			public long pve_level{
				get { return this._pve_level; }
				set { 
					base.has_field.set_field (0, true);
					this._pve_level = value; 
				}
			}
			private long _pve_level;
			public bool HasPve_level {
				get { return base.has_field.has_field (0); }
			}
			public List<pvp.PveBranchRank> rank_player{
				get { return this._rank_player; }
				set { 
					base.has_field.set_field (1, true);
					this._rank_player = value; 
				}
			}
			private List<pvp.PveBranchRank> _rank_player;
			public bool HasRank_player {
				get { return base.has_field.has_field (1); }
			}
			public long rank{
				get { return this._rank; }
				set { 
					base.has_field.set_field (2, true);
					this._rank = value; 
				}
			}
			private long _rank;
			public bool HasRank {
				get { return base.has_field.has_field (2); }
			}

			/// <summary>
			/// Each tag sets its property through the setter, marking the matching bit. Tags other
			/// than 1 to 3 are skipped until read_tag gives -1.
			/// </summary>
			protected override void decode(){
				int tag = -1;
				while(-1 != (tag = base.deserialize.read_tag())){
					switch(tag){
					case 1:
						this.pve_level = base.deserialize.read_integer();
						break;
					case 2:
						this.rank_player = base.deserialize.read_obj_list<pvp.PveBranchRank>();
						break;
					case 3:
						this.rank = base.deserialize.read_integer();
						break;
					default:
						base.deserialize.read_unknow_data ();
						break;
					}
				}
			}
			/// <summary>
			/// A response with pve_level 2 and rank 15 but no list yields tags 1 and 3 only.
			/// </summary>
			public override int encode(Sproto.SprotoStream stream){
				base.serialize.open (stream);
				if (base.has_field.has_field (0)) {
					base.serialize.write_integer (this.pve_level, 1);
				}
				if (base.has_field.has_field (1)) {
					base.serialize.write_obj<pvp.PveBranchRank> (this.rank_player, 2);
				}
				if (base.has_field.has_field (2)) {
					base.serialize.write_integer (this.rank, 3);
				}
				return base.serialize.close ();
			}
			public override string ToString ()
			{
				// That response prints "{pve_level:2;rank:15;}". List entries, when marked, appear
				// unlabelled between the two.
				string ret = "{";
				if (base.has_field.has_field (0)) {
					ret += "pve_level:" + this.pve_level.ToString () + ";";
				}
				if (base.has_field.has_field (1)) {
					foreach(pvp.PveBranchRank v in this.rank_player){
						ret += v.ToString() + ";";
					}
				}
				if (base.has_field.has_field (2)) {
					ret += "rank:" + this.rank.ToString () + ";";
				}
				ret += "}";
				return ret;
			}
		}
	}
}
