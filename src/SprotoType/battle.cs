/*
 * Defines battle, a message type with no fields of its own, and the nested BattleLog record that
 * holds one battle's data in the Sproto format. battle's encode writes an empty message and its
 * decode skips every tag, so all the data sits in BattleLog. BattleLog carries strings, integers,
 * nested objects, lists and a map under tags 1 to 17, each mirrored by a presence bit at index tag
 * minus one. Setters mark the bits, decode fills fields through those setters, and encode and
 * ToString visit the bits in order 0 to 16.
 */
namespace SprotoType
{
	//battle
	public class battle: Sproto.SprotoTypeBase
	{
		private static int max_field_count = 0;
		public battle() : base(max_field_count) {}
		public battle(byte[] buffer) : base(max_field_count, buffer) { decode (); }
		/// <summary>
		/// With no known tags, every field in the buffer goes to read_unknow_data, so any input
		/// decodes to an empty battle.
		/// </summary>
		protected override void decode() {
			int tag = -1;
			while (-1 != (tag = deserialize.read_tag())) {
				switch (tag) {
				default:
					deserialize.read_unknow_data ();
					break;
				}
			}
		}

		public override int encode(Sproto.SprotoStream stream) {
			this.serialize.open (stream);
			return serialize.close();
		}
		
		/// <summary>
		/// Always yields "{}" since there are no fields.
		/// </summary>
		public override string ToString() {
			string ret = "{";
			ret = ret + "}";
			return ret;
		}
		//type BattleLog
		public class BattleLog: Sproto.SprotoTypeBase
		{
			/// <summary>
			/// BattleLog's presence bits use indexes 0 to 16, one per property, with each wire tag
			/// one higher.
			/// </summary>
			private static int max_field_count = 18;
			public BattleLog() : base(max_field_count) {}
			/// <summary>
			/// Decodes the whole buffer during construction, including the nested player, hero,
			/// techs, inputs and detail_score objects.
			/// </summary>
			public BattleLog(byte[] buffer) : base(max_field_count, buffer) { decode (); }
			
			/// <summary>
			/// Reference fields stay null until set or decoded; the Has properties report whether a
			/// field was set or decoded.
			/// </summary>
			private string _log_id;
			private string _map_id;
			private player.BasicPlayer _player;
			private long _status;
			private long _score;
			private long _random_seed;
			/// <summary>
			/// towers is a list of integers, read in one piece with read_integer_list and written
			/// through write_integer with the whole list.
			/// </summary>
			private System.Collections.Generic.List<long> _towers;
			private rep.Hero _hero;
			private System.Collections.Generic.List<rep.Tech> _techs;
			private long _frame_id;
			/// <summary>
			/// inputs is a map from a long key to rep.Input; on decode, the key for each entry is
			/// that Input's own frame_id.
			/// </summary>
			private System.Collections.Generic.Dictionary<long, rep.Input> _inputs;
			private string _result;
			private string _version;
			private long _mode;
			private rep.DetailScore _detail_score;
			private long _music;
			private long _shared;
			public string log_id {
				get { return _log_id; }
				set { base.has_field.set_field((int)0, true); _log_id = value; }
			}
			public bool HasLog_id {
				get { return base.has_field.has_field((int)0); }
			}
			public string map_id {
				get { return _map_id; }
				set { base.has_field.set_field((int)1, true); _map_id = value; }
			}
			public bool HasMap_id {
				get { return base.has_field.has_field((int)1); }
			}
			public player.BasicPlayer player {
				get { return _player; }
				set { base.has_field.set_field((int)2, true); _player = value; }
			}
			public bool HasPlayer {
				get { return base.has_field.has_field((int)2); }
			}
			/// <summary>
			/// status reads as 0 until tag 4 arrives or the setter runs; HasStatus separates that
			/// from a real 0. score, mode, music and shared behave the same way.
			/// </summary>
			public long status {
				get { return _status; }
				set { base.has_field.set_field((int)3, true); _status = value; }
			}
			public bool HasStatus {
				get { return base.has_field.has_field((int)3); }
			}
			public long score {
				get { return _score; }
				set { base.has_field.set_field((int)4, true); _score = value; }
			}
			public bool HasScore {
				get { return base.has_field.has_field((int)4); }
			}
			public long random_seed {
				get { return _random_seed; }
				set { base.has_field.set_field((int)5, true); _random_seed = value; }
			}
			public bool HasRandom_seed {
				get { return base.has_field.has_field((int)5); }
			}
			public System.Collections.Generic.List<long> towers {
				get { return _towers; }
				set { base.has_field.set_field((int)6, true); _towers = value; }
			}
			public bool HasTowers {
				get { return base.has_field.has_field((int)6); }
			}
			public rep.Hero hero {
				get { return _hero; }
				set { base.has_field.set_field((int)7, true); _hero = value; }
			}
			public bool HasHero {
				get { return base.has_field.has_field((int)7); }
			}
			public System.Collections.Generic.List<rep.Tech> techs {
				get { return _techs; }
				set { base.has_field.set_field((int)8, true); _techs = value; }
			}
			public bool HasTechs {
				get { return base.has_field.has_field((int)8); }
			}
			public long frame_id {
				get { return _frame_id; }
				set { base.has_field.set_field((int)9, true); _frame_id = value; }
			}
			public bool HasFrame_id {
				get { return base.has_field.has_field((int)9); }
			}
			public System.Collections.Generic.Dictionary<long, rep.Input> inputs {
				get { return _inputs; }
				set { base.has_field.set_field((int)10, true); _inputs = value; }
			}
			public bool HasInputs {
				get { return base.has_field.has_field((int)10); }
			}
			public string result {
				get { return _result; }
				set { base.has_field.set_field((int)11, true); _result = value; }
			}
			public bool HasResult {
				get { return base.has_field.has_field((int)11); }
			}
			public string version {
				get { return _version; }
				set { base.has_field.set_field((int)12, true); _version = value; }
			}
			public bool HasVersion {
				get { return base.has_field.has_field((int)12); }
			}
			public long mode {
				get { return _mode; }
				set { base.has_field.set_field((int)13, true); _mode = value; }
			}
			public bool HasMode {
				get { return base.has_field.has_field((int)13); }
			}
			public rep.DetailScore detail_score {
				get { return _detail_score; }
				set { base.has_field.set_field((int)14, true); _detail_score = value; }
			}
			public bool HasDetail_score {
				get { return base.has_field.has_field((int)14); }
			}
			public long music {
				get { return _music; }
				set { base.has_field.set_field((int)15, true); _music = value; }
			}
			public bool HasMusic {
				get { return base.has_field.has_field((int)15); }
			}
			public long shared {
				get { return _shared; }
				set { base.has_field.set_field((int)16, true); _shared = value; }
			}
			public bool HasShared {
				get { return base.has_field.has_field((int)16); }
			}
			/// <summary>
			/// Each of tags 1 to 17 goes to its own property, so decoding one tag sets the presence
			/// bit one below it; for example, tag 11 sets index 10 for inputs.
			/// </summary>
			protected override void decode() {
				int tag = -1;
				while (-1 != (tag = deserialize.read_tag())) {
					switch (tag) {
					case 1:
						log_id = deserialize.read_string();
						break;
					case 2:
						map_id = deserialize.read_string();
						break;
					case 3:
						// player is read as a nested BasicPlayer object from the data of tag 3.
						this.player = deserialize.read_obj<player.BasicPlayer> ();
						break;
					case 4:
						status = (long)deserialize.read_integer();
						break;
					case 5:
						score = (long)deserialize.read_integer();
						break;
					case 6:
						random_seed = (long)deserialize.read_integer();
						break;
					case 7:
						towers = deserialize.read_integer_list ();
						break;
					case 8:
						hero = deserialize.read_obj<rep.Hero> ();
						break;
					case 9:
						// techs arrives as a list of objects, each decoded into a new rep.Tech.
						techs = deserialize.read_obj_list<rep.Tech> ();
						break;
					case 10:
						frame_id = (long)deserialize.read_integer();
						break;
					case 11:
						// The lambda picks the dictionary key from each decoded Input: an Input
						// whose frame_id is 40 is stored under key 40.
						inputs = deserialize.read_map<long, rep.Input>(key => key.frame_id);
						break;
					case 12:
						result = deserialize.read_string();
						break;
					case 13:
						version = deserialize.read_string();
						break;
					case 14:
						mode = (long)deserialize.read_integer();
						break;
					case 15:
						// detail_score, like hero, is a single nested object decoded from its
						// tag's data.
						detail_score = deserialize.read_obj<rep.DetailScore> ();
						break;
					case 16:
						music = (long)deserialize.read_integer();
						break;
					case 17:
						shared = (long)deserialize.read_integer();
						break;
					default:
						deserialize.read_unknow_data ();
						break;
					}
				}
			}
			
			/// <summary>
			/// Writes tags 1 to 17 in ascending order, skipping any whose bit is clear; a log with
			/// only log_id and score set encodes tags 1 and 5.
			/// </summary>
			public override int encode(Sproto.SprotoStream stream) {
			    this.serialize.open (stream);
			    if (base.has_field.has_field ((int)0)) {
			        serialize.write_string (this.log_id, 1);
			    }
			    if (base.has_field.has_field ((int)1)) {
			        serialize.write_string (this.map_id, 2);
			    }
			    if (base.has_field.has_field ((int)2)) {
			        serialize.write_obj (this.player, 3);
			    }
			    if (base.has_field.has_field ((int)3)) {
			        serialize.write_integer (this.status, 4);
			    }
			    if (base.has_field.has_field ((int)4)) {
			        serialize.write_integer (this.score, 5);
			    }
			    if (base.has_field.has_field ((int)5)) {
			        serialize.write_integer (this.random_seed, 6);
			    }
			    if (base.has_field.has_field ((int)6)) {
			        // Passing the list selects the list overload of write_integer, which writes
			        // every tower id under tag 7.
			        serialize.write_integer (this.towers, 7);
			    }
			    if (base.has_field.has_field ((int)7)) {
			        serialize.write_obj (this.hero, 8);
			    }
			    if (base.has_field.has_field ((int)8)) {
			        serialize.write_obj<rep.Tech>(this.techs, 9);
			    }
			    if (base.has_field.has_field ((int)9)) {
			        serialize.write_integer (this.frame_id, 10);
			    }
			    if (base.has_field.has_field ((int)10)) {
			        // The map is written with the generic write_obj taking key and value types,
			        // the counterpart of read_map in decode.
			        serialize.write_obj<long, rep.Input>(this.inputs, 11);
			    }
			    if (base.has_field.has_field ((int)11)) {
			        serialize.write_string (this.result, 12);
			    }
			    if (base.has_field.has_field ((int)12)) {
			        serialize.write_string (this.version, 13);
			    }
			    if (base.has_field.has_field ((int)13)) {
			        serialize.write_integer (this.mode, 14);
			    }
			    if (base.has_field.has_field ((int)14)) {
			        serialize.write_obj (this.detail_score, 15);
			    }
			    if (base.has_field.has_field ((int)15)) {
			        serialize.write_integer (this.music, 16);
			    }
			    if (base.has_field.has_field ((int)16)) {
			        serialize.write_integer (this.shared, 17);
			    }
			    return serialize.close();
			}
			
			/// <summary>
			/// Scalar and object fields render as "name:value;", while the collections at indexes
			/// 6, 8 and 10 are printed with no label.
			/// </summary>
			public override string ToString() {
			    string ret = "{";
			    if (base.has_field.has_field((int)0)) {
			        ret = ret + "log_id:" + this.log_id.ToString () + ";";
			    }
			    if (base.has_field.has_field((int)1)) {
			        ret = ret + "map_id:" + this.map_id.ToString () + ";";
			    }
			    if (base.has_field.has_field((int)2)) {
			        // The nested player prints through its own ToString inside the "player:"
			        // label.
			        ret = ret + "player:" + this.player.ToString () + ";";
			    }
			    if (base.has_field.has_field((int)3)) {
			        ret = ret + "status:" + this.status.ToString () + ";";
			    }
			    if (base.has_field.has_field((int)4)) {
			        ret = ret + "score:" + this.score.ToString () + ";";
			    }
			    if (base.has_field.has_field((int)5)) {
			        ret = ret + "random_seed:" + this.random_seed.ToString () + ";";
			    }
			    if (base.has_field.has_field((int)6)) {
			        // Each tower id is printed followed by ';', so towers [3,5] add "3;5;".
			        foreach (long data in this.towers) {
			            ret = ret + data.ToString () +";";
			        }
			    }
			    if (base.has_field.has_field((int)7)) {
			        ret = ret + "hero:" + this.hero.ToString () + ";";
			    }
			    if (base.has_field.has_field((int)8)) {
			        foreach (rep.Tech data in this.techs) {
			            ret = ret + data.ToString () +";";
			        }
			    }
			    if (base.has_field.has_field((int)9)) {
			        ret = ret + "frame_id:" + this.frame_id.ToString () + ";";
			    }
			    if (base.has_field.has_field((int)10)) {
			        // Map entries print as "key,value;": key 40 gives "40," followed by that
			        // Input's own text and ';'.
			        foreach (System.Collections.Generic.KeyValuePair<long, rep.Input> data in this.inputs) {
			            ret = ret + data.Key.ToString ()+ "," + data.Value.ToString () +";";
			        }
			    }
			    if (base.has_field.has_field((int)11)) {
			        ret = ret + "result:" + this.result.ToString () + ";";
			    }
			    if (base.has_field.has_field((int)12)) {
			        ret = ret + "version:" + this.version.ToString () + ";";
			    }
			    if (base.has_field.has_field((int)13)) {
			        ret = ret + "mode:" + this.mode.ToString () + ";";
			    }
			    if (base.has_field.has_field((int)14)) {
			        ret = ret + "detail_score:" + this.detail_score.ToString () + ";";
			    }
			    if (base.has_field.has_field((int)15)) {
			        ret = ret + "music:" + this.music.ToString () + ";";
			    }
			    if (base.has_field.has_field((int)16)) {
			        ret = ret + "shared:" + this.shared.ToString () + ";";
			    }
			    // The closing brace is added even when no bit is set, so an empty log prints "{}".
			    ret = ret + "}";
			    return ret;
			}
		}
	}
}
