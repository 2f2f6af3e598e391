/*
 * Defines Sproto-serialized message types for player-versus-player battles and leaderboard rows,
 * all nested inside the field-less pvp class. Each type pairs a private backing field with a
 * property whose setter also sets a presence bit in the base class's has_field set, and a matching
 * Has... property reads that bit. encode writes only the fields whose bit is set, each under its
 * wire tag, and a tag need not equal its bit index. decode reads tags until read_tag returns -1
 * and routes each known tag through the same setters, so decoded fields come back marked as
 * present. ToString lists the marked fields in bit order, and nested objects, lists and maps use
 * their own types' encode, decode and ToString.
 */
namespace SprotoType
{
	using System.Collections.Generic;

	/// <summary>
	/// Holds no fields of its own and serves as the enclosing class for the message types below,
	/// which other code refers to as pvp.BattleBasic, pvp.PvpUserInfo and so on.
	/// </summary>
	public class pvp : Sproto.SprotoTypeBase {
		/// <summary>
		/// Passed to the base constructor as the size of the presence set; with zero fields there
		/// are no bits to track.
		/// </summary>
		private static int max_field_count = 0;
		public pvp() : base(max_field_count) {}
		/// <summary>
		/// Decoding runs during construction, so the new object is already populated from the
		/// buffer when the constructor returns.
		/// </summary>
		public pvp(byte[] buffer) : base(max_field_count, buffer) {
			decode ();
		}

		/// <summary>
		/// With no known tags, every tag in the input is skipped through read_unknow_data until
		/// read_tag reports the end with -1.
		/// </summary>
		protected override void decode() {
			int tag = -1;
			while(-1 != (tag = deserialize.read_tag())) {
				switch (tag) {
				default:
					deserialize.read_unknow_data ();
					break;
				}
			}
		}
		/// <summary>
		/// Opens and closes the serializer without writing any field, so the result is whatever
		/// close reports for an empty message.
		/// </summary>
		public override int encode (Sproto.SprotoStream stream){
			this.serialize.open (stream);

			return serialize.close();
		}

		/// <summary>
		/// With no fields to print, this always returns "{}".
		/// </summary>
		public override string ToString()
		{
			string ret = "{";
      
			ret += "}";
			return ret;
		}
	/// <summary>
	/// Holds the basic state of one battle: its start and end timestamps, status, version string
	/// and winner. Five fields use presence bits 0 to 4.
	/// </summary>
	public class BattleBasic : Sproto.SprotoTypeBase {
		/// <summary>
		/// This value is passed to the base class and is larger than the five bits the properties
		/// use. Any setter index must stay below it.
		/// </summary>
		private static int max_field_count = 7;
		public BattleBasic() : base(max_field_count) {}
		public BattleBasic(byte[] buffer) : base(max_field_count, buffer) {
			decode ();
		}

		/// <summary>
		/// Each property below follows the same pattern: the setter sets its presence bit and then
		/// stores the value. A value equal to the default, such as 0 or null, still counts as
		/// present and is encoded.
		/// </summary>
		private long _start_ts;
		public long start_ts {
			get { return _start_ts; }
			set {
				has_field.set_field(0, true);
				_start_ts = value;
			}
		}
		/// <summary>
		/// This stays false until the setter has run, either from user code or from decode, because
		/// the bit is set nowhere else in this class.
		/// </summary>
		public bool HasStart_ts { get { return has_field.has_field(0); } }
		private long _end_ts;
		public long end_ts {
			get { return _end_ts; }
			set {
				has_field.set_field(1, true);
				_end_ts = value;
			}
		}
		public bool HasEnd_ts { get { return has_field.has_field(1); } }
		private long _status;
		public long status {
			get { return _status; }
			set {
				has_field.set_field(2, true);
				_status = value;
			}
		}
		public bool HasStatus { get { return has_field.has_field(2); } }
		private string _version;
		public string version {
			get { return _version; }
			set {
				has_field.set_field(3, true);
				_version = value;
			}
		}
		public bool HasVersion { get { return has_field.has_field(3); } }
		private long _winner;
		public long winner {
			get { return _winner; }
			set {
				has_field.set_field(4, true);
				_winner = value;
			}
		}
		public bool HasWinner { get { return has_field.has_field(4); } }

		/// <summary>
		/// Maps wire tags to setters. Tags 1 to 4 fill bits 0 to 3, and tag 9 fills winner at bit
		/// 4. Tags 5 to 8 and any other tag fall to default and are skipped.
		/// </summary>
		protected override void decode() {
			int tag = -1;
			while(-1 != (tag = deserialize.read_tag())) {
				switch (tag) {
				case 1:
					// Assigning through the property rather than the backing field is what marks
					// the field present, so a later encode writes it again.
					this.start_ts = this.deserialize.read_integer ();
					break;
				case 2:
					this.end_ts = this.deserialize.read_integer ();
					break;
				case 3:
					this.status = this.deserialize.read_integer ();
					break;
				case 4:
					this.version = this.deserialize.read_string ();
					break;
				// The winner field travels under tag 9 even though it uses presence bit 4. This
				// number must match the tag written in encode and expected by the peer.
				case 9:
					this.winner = this.deserialize.read_integer ();
					break;
				// Skipping unknown tags lets this reader accept messages that carry tags it has no
				// field for, instead of stopping partway through the buffer.
				default:
					deserialize.read_unknow_data ();
					break;
				}
			}
		}

		/// <summary>
		/// Writes the present fields in ascending tag order between open and close. For example,
		/// with only start_ts = 100 and winner = 2 set, only tag 1 and tag 9 are written.
		/// </summary>
		public override int encode (Sproto.SprotoStream stream){

			this.serialize.open (stream);
			// Each check uses the presence bit index, while the write call uses the wire tag. The
			// two numbering schemes must be kept in step when fields are added.
			if (has_field.has_field (0)) {
				this.serialize.write_integer (this.start_ts, 1);
			}

			if (has_field.has_field (1)) {
				this.serialize.write_integer (this.end_ts, 2);
			}

			if (has_field.has_field (2)) {
				this.serialize.write_integer (this.status, 3);
			}

			if (has_field.has_field (3)) {
				this.serialize.write_string (this.version, 4);
			}

			// Presence bit 4 is written under wire tag 9, mirroring case 9 in decode.
			if (has_field.has_field (4)) {
				this.serialize.write_integer (this.winner, 9);
			}


			// The method returns whatever serialize.close returns for the stream opened above.
			return serialize.close();
		}

		/// <summary>
		/// Builds "name:value;" pairs inside braces. For example, with start_ts = 100 and winner =
		/// 2 set, the result is "{start_ts:100;winner:2;}". Fields that are not present are left
		/// out entirely.
		/// </summary>
		public override string ToString()
		{
			string ret = "{";
	      	if (has_field.has_field (0)) {
				ret += "start_ts:" + this.start_ts.ToString() + ";";
			}

			if (has_field.has_field (1)) {
				ret += "end_ts:" + this.end_ts.ToString() + ";";
			}

			if (has_field.has_field (2)) {
				ret += "status:" + this.status.ToString() + ";";
			}

			if (has_field.has_field (3)) {
				ret += "version:" + this.version.ToString() + ";";
			}

			if (has_field.has_field (4)) {
				ret += "winner:" + this.winner.ToString() + ";";
			}

			ret += "}";
			return ret;
		}
	}
	/// <summary>
	/// Describes one battlefield: its id, map id, the players keyed by uid, the battle's basic
	/// state, a frame id and inputs keyed by frame id. Six fields use presence bits 0 to 5.
	/// </summary>
	public class BattleField : Sproto.SprotoTypeBase {
		private static int max_field_count = 8;
		public BattleField() : base(max_field_count) {}
		public BattleField(byte[] buffer) : base(max_field_count, buffer) {
			decode ();
		}

		private string _bf_id;
		public string bf_id {
			get { return _bf_id; }
			set {
				has_field.set_field(0, true);
				_bf_id = value;
			}
		}
		public bool HasBf_id { get { return has_field.has_field(0); } }
		private string _map_id;
		public string map_id {
			get { return _map_id; }
			set {
				has_field.set_field(1, true);
				_map_id = value;
			}
		}
		public bool HasMap_id { get { return has_field.has_field(1); } }
		/// <summary>
		/// Read back as a map whose keys come from each entry's own uid, as shown in decode.
		/// </summary>
		private Dictionary<long,pvp.PvpUserInfo> _user_info;
		public Dictionary<long, pvp.PvpUserInfo> user_info {
			get { return _user_info; }
			set {
				has_field.set_field(2, true);
				_user_info = value;
			}
		}
		public bool HasUser_info { get { return has_field.has_field(2); } }
		private pvp.BattleBasic _battle_basic;
		public pvp.BattleBasic battle_basic {
			get { return _battle_basic; }
			set {
				has_field.set_field(3, true);
				_battle_basic = value;
			}
		}
		public bool HasBattle_basic { get { return has_field.has_field(3); } }
		private long _frame_id;
		public long frame_id {
			get { return _frame_id; }
			set {
				has_field.set_field(4, true);
				_frame_id = value;
			}
		}
		public bool HasFrame_id { get { return has_field.has_field(4); } }
		/// <summary>
		/// Read back as a map whose keys come from each input's own frame_id.
		/// </summary>
		private Dictionary<long,rep.PvpInput> _inputs;
		public Dictionary<long, rep.PvpInput> inputs {
			get { return _inputs; }
			set {
				has_field.set_field(5, true);
				_inputs = value;
			}
		}
		public bool HasInputs { get { return has_field.has_field(5); } }

		protected override void decode() {
			int tag = -1;
			while(-1 != (tag = deserialize.read_tag())) {
				switch (tag) {
				case 1:
					this.bf_id = this.deserialize.read_string ();
					break;
				case 2:
					this.map_id = this.deserialize.read_string ();
					break;
				case 3:
					// read_map builds the dictionary from a sequence of PvpUserInfo objects. The
					// lambda picks each object's uid as its key, so a decoded key always matches
					// the uid of its value.
					this.user_info = this.deserialize.read_map<long,pvp.PvpUserInfo>((v) => {
						return v.uid;
				} );
					break;
				case 4:
					// The nested BattleBasic is decoded by its own decode through read_obj, so its
					// fields get their own presence bits.
					this.battle_basic = this.deserialize.read_obj<pvp.BattleBasic>();
					break;
				// Tags 5 to 7 are not listed, so frame_id at bit 4 arrives under tag 8 and inputs
				// at bit 5 under tag 9.
				case 8:
					this.frame_id = this.deserialize.read_integer ();
					break;
				case 9:
					// The same keyed-map pattern as user_info, but each PvpInput is keyed by its
					// frame_id.
					this.inputs = this.deserialize.read_map<long,rep.PvpInput>((v) => {
						return v.frame_id;
				} );
					break;
				default:
					deserialize.read_unknow_data ();
					break;
				}
			}
		}

		public override int encode (Sproto.SprotoStream stream){

			this.serialize.open (stream);
			if (has_field.has_field (0)) {
				this.serialize.write_string (this.bf_id, 1);
			}

			if (has_field.has_field (1)) {
				this.serialize.write_string (this.map_id, 2);
			}

			if (has_field.has_field (2)) {
				// Dictionaries are written with the generic write_obj overload that takes the key
				// and value types, the counterpart of read_map in decode.
				this.serialize.write_obj<long,pvp.PvpUserInfo> (this.user_info, 3);
			}

			if (has_field.has_field (3)) {
				this.serialize.write_obj (this.battle_basic, 4);
			}

			if (has_field.has_field (4)) {
				this.serialize.write_integer (this.frame_id, 8);
			}

			if (has_field.has_field (5)) {
				// inputs at bit 5 is written under tag 9 to match case 9 in decode.
				this.serialize.write_obj<long,rep.PvpInput> (this.inputs, 9);
			}


			return serialize.close();
		}

		public override string ToString()
		{
			string ret = "{";
	      	if (has_field.has_field (0)) {
				ret += "bf_id:" + this.bf_id.ToString() + ";";
			}

			if (has_field.has_field (1)) {
				ret += "map_id:" + this.map_id.ToString() + ";";
			}

			if (has_field.has_field (2)) {
				// Map entries are printed as "key,value;" with no "user_info:" label, so in the
				// output they cannot be told apart from the inputs entries by name.
				foreach (KeyValuePair<long, pvp.PvpUserInfo> kvp in this.user_info) {
					ret += kvp.Key.ToString () + "," + kvp.Value.ToString () + ";";
				}
			}


			if (has_field.has_field (3)) {
				ret += "battle_basic:" + this.battle_basic.ToString() + ";";
			}

			if (has_field.has_field (4)) {
				ret += "frame_id:" + this.frame_id.ToString() + ";";
			}

			if (has_field.has_field (5)) {
				// inputs are printed the same unlabelled way as user_info, with each PvpInput
				// formatted by its own ToString.
				foreach (KeyValuePair<long, rep.PvpInput> kvp in this.inputs) {
					ret += kvp.Key.ToString () + "," + kvp.Value.ToString () + ";";
				}
			}


			ret += "}";
			return ret;
		}
	}
	/// <summary>
	/// Holds one leaderboard row for a branch of player-versus-environment play: rank, player,
	/// wave, score and a battle log. Five fields use bits 0 to 4, with wire tags 1 to 5 in the same
	/// order.
	/// </summary>
	public class PveBranchRank : Sproto.SprotoTypeBase {
		private static int max_field_count = 6;
		public PveBranchRank() : base(max_field_count) {}
		public PveBranchRank(byte[] buffer) : base(max_field_count, buffer) {
			decode ();
		}

		private long _rank;
		public long rank {
			get { return _rank; }
			set {
				has_field.set_field(0, true);
				_rank = value;
			}
		}
		public bool HasRank { get { return has_field.has_field(0); } }
		/// <summary>
		/// The property name matches the namespace-like qualifier of its type, player.BasicPlayer.
		/// The fully qualified type name on this line is what the compiler resolves to.
		/// </summary>
		private player.BasicPlayer _player;
		public player.BasicPlayer player {
			get { return _player; }
			set {
				has_field.set_field(1, true);
				_player = value;
			}
		}
		public bool HasPlayer { get { return has_field.has_field(1); } }
		private long _wave;
		public long wave {
			get { return _wave; }
			set {
				has_field.set_field(2, true);
				_wave = value;
			}
		}
		public bool HasWave { get { return has_field.has_field(2); } }
		private long _score;
		public long score {
			get { return _score; }
			set {
				has_field.set_field(3, true);
				_score = value;
			}
		}
		public bool HasScore { get { return has_field.has_field(3); } }
		private battle.BattleLog _battle_log;
		public battle.BattleLog battle_log {
			get { return _battle_log; }
			set {
				has_field.set_field(4, true);
				_battle_log = value;
			}
		}
		public bool HasBattle_log { get { return has_field.has_field(4); } }

		protected override void decode() {
			int tag = -1;
			while(-1 != (tag = deserialize.read_tag())) {
				switch (tag) {
				case 1:
					this.rank = this.deserialize.read_integer ();
					break;
				case 2:
					// Nested objects are decoded by their own types through read_obj, so the
					// player's fields carry their own presence bits.
					this.player = this.deserialize.read_obj<player.BasicPlayer>();
					break;
				case 3:
					this.wave = this.deserialize.read_integer ();
					break;
				case 4:
					this.score = this.deserialize.read_integer ();
					break;
				case 5:
					// The battle log is a nested object decoded by its own battle.BattleLog type.
					this.battle_log = this.deserialize.read_obj<battle.BattleLog>();
					break;
				default:
					deserialize.read_unknow_data ();
					break;
				}
			}
		}

		public override int encode (Sproto.SprotoStream stream){

			this.serialize.open (stream);
			if (has_field.has_field (0)) {
				this.serialize.write_integer (this.rank, 1);
			}

			if (has_field.has_field (1)) {
				// write_obj hands the nested player to the serializer under tag 2, the counterpart
				// of read_obj in decode.
				this.serialize.write_obj (this.player, 2);
			}

			if (has_field.has_field (2)) {
				this.serialize.write_integer (this.wave, 3);
			}

			if (has_field.has_field (3)) {
				this.serialize.write_integer (this.score, 4);
			}

			if (has_field.has_field (4)) {
				this.serialize.write_obj (this.battle_log, 5);
			}


			return serialize.close();
		}

		public override string ToString()
		{
			string ret = "{";
	      	if (has_field.has_field (0)) {
				ret += "rank:" + this.rank.ToString() + ";";
			}

			if (has_field.has_field (1)) {
				// The nested player's own ToString supplies the braces inside this entry, for
				// example "player:{...};".
				ret += "player:" + this.player.ToString() + ";";
			}

			if (has_field.has_field (2)) {
				ret += "wave:" + this.wave.ToString() + ";";
			}

			if (has_field.has_field (3)) {
				ret += "score:" + this.score.ToString() + ";";
			}

			if (has_field.has_field (4)) {
				ret += "battle_log:" + this.battle_log.ToString() + ";";
			}

			ret += "}";
			return ret;
		}
	}
	/// <summary>
	/// Holds a leaderboard row with a timestamp, the player and a battle log. Three fields use bits
	/// 0 to 2, with tags 1 to 3.
	/// </summary>
	public class PveRank : Sproto.SprotoTypeBase {
		private static int max_field_count = 4;
		public PveRank() : base(max_field_count) {}
		public PveRank(byte[] buffer) : base(max_field_count, buffer) {
			decode ();
		}

		private long _ts;
		public long ts {
			get { return _ts; }
			set {
				has_field.set_field(0, true);
				_ts = value;
			}
		}
		public bool HasTs { get { return has_field.has_field(0); } }
		private player.BasicPlayer _player;
		public player.BasicPlayer player {
			get { return _player; }
			set {
				has_field.set_field(1, true);
				_player = value;
			}
		}
		public bool HasPlayer { get { return has_field.has_field(1); } }
		private battle.BattleLog _battle_log;
		public battle.BattleLog battle_log {
			get { return _battle_log; }
			set {
				has_field.set_field(2, true);
				_battle_log = value;
			}
		}
		public bool HasBattle_log { get { return has_field.has_field(2); } }

		/// <summary>
		/// Same tag loop as the other types: tags 1 to 3 fill bits 0 to 2, and every other tag is
		/// skipped.
		/// </summary>
		protected override void decode() {
			int tag = -1;
			while(-1 != (tag = deserialize.read_tag())) {
				switch (tag) {
				case 1:
					this.ts = this.deserialize.read_integer ();
					break;
				case 2:
					this.player = this.deserialize.read_obj<player.BasicPlayer>();
					break;
				case 3:
					this.battle_log = this.deserialize.read_obj<battle.BattleLog>();
					break;
				default:
					deserialize.read_unknow_data ();
					break;
				}
			}
		}

		/// <summary>
		/// Fields are written in tag order 1 to 3, and each is written only if its presence bit was
		/// set.
		/// </summary>
		public override int encode (Sproto.SprotoStream stream){

			this.serialize.open (stream);
			if (has_field.has_field (0)) {
				this.serialize.write_integer (this.ts, 1);
			}

			if (has_field.has_field (1)) {
				this.serialize.write_obj (this.player, 2);
			}

			if (has_field.has_field (2)) {
				this.serialize.write_obj (this.battle_log, 3);
			}


			return serialize.close();
		}

		public override string ToString()
		{
			string ret = "{";
	      	if (has_field.has_field (0)) {
				ret += "ts:" + this.ts.ToString() + ";";
			}

			if (has_field.has_field (1)) {
				ret += "player:" + this.player.ToString() + ";";
			}

			if (has_field.has_field (2)) {
				ret += "battle_log:" + this.battle_log.ToString() + ";";
			}

			ret += "}";
			return ret;
		}
	}
	/// <summary>
	/// Holds a leaderboard row that pairs a rank with a player. Two fields use bits 0 and 1, with
	/// tags 1 and 2.
	/// </summary>
	public class PvpCountryRank : Sproto.SprotoTypeBase {
		private static int max_field_count = 3;
		public PvpCountryRank() : base(max_field_count) {}
		public PvpCountryRank(byte[] buffer) : base(max_field_count, buffer) {
			decode ();
		}

		private long _rank;
		public long rank {
			get { return _rank; }
			set {
				has_field.set_field(0, true);
				_rank = value;
			}
		}
		public bool HasRank { get { return has_field.has_field(0); } }
		private player.BasicPlayer _player;
		public player.BasicPlayer player {
			get { return _player; }
			set {
				has_field.set_field(1, true);
				_player = value;
			}
		}
		public bool HasPlayer { get { return has_field.has_field(1); } }

		/// <summary>
		/// Tag 1 sets rank and tag 2 decodes a nested BasicPlayer. Every other tag is skipped.
		/// </summary>
		protected override void decode() {
			int tag = -1;
			while(-1 != (tag = deserialize.read_tag())) {
				switch (tag) {
				case 1:
					this.rank = this.deserialize.read_integer ();
					break;
				case 2:
					this.player = this.deserialize.read_obj<player.BasicPlayer>();
					break;
				default:
					deserialize.read_unknow_data ();
					break;
				}
			}
		}

		public override int encode (Sproto.SprotoStream stream){

			this.serialize.open (stream);
			if (has_field.has_field (0)) {
				this.serialize.write_integer (this.rank, 1);
			}

			if (has_field.has_field (1)) {
				this.serialize.write_obj (this.player, 2);
			}


			return serialize.close();
		}

		public override string ToString()
		{
			string ret = "{";
	      	if (has_field.has_field (0)) {
				ret += "rank:" + this.rank.ToString() + ";";
			}

			if (has_field.has_field (1)) {
				ret += "player:" + this.player.ToString() + ";";
			}

			ret += "}";
			return ret;
		}
	}
	/// <summary>
	/// Holds a leaderboard row with rank, player, score and a log id string. Four fields use bits 0
	/// to 3, with tags 1 to 4.
	/// </summary>
	public class PvpMapRank : Sproto.SprotoTypeBase {
		private static int max_field_count = 5;
		public PvpMapRank() : base(max_field_count) {}
		public PvpMapRank(byte[] buffer) : base(max_field_count, buffer) {
			decode ();
		}

		private long _rank;
		public long rank {
			get { return _rank; }
			set {
				has_field.set_field(0, true);
				_rank = value;
			}
		}
		public bool HasRank { get { return has_field.has_field(0); } }
		private player.BasicPlayer _player;
		public player.BasicPlayer player {
			get { return _player; }
			set {
				has_field.set_field(1, true);
				_player = value;
			}
		}
		public bool HasPlayer { get { return has_field.has_field(1); } }
		private long _score;
		public long score {
			get { return _score; }
			set {
				has_field.set_field(2, true);
				_score = value;
			}
		}
		public bool HasScore { get { return has_field.has_field(2); } }
		private string _log_id;
		public string log_id {
			get { return _log_id; }
			set {
				has_field.set_field(3, true);
				_log_id = value;
			}
		}
		public bool HasLog_id { get { return has_field.has_field(3); } }

		/// <summary>
		/// Tags 1 to 4 fill bits 0 to 3 through the setters. log_id is read as a string rather than
		/// an integer.
		/// </summary>
		protected override void decode() {
			int tag = -1;
			while(-1 != (tag = deserialize.read_tag())) {
				switch (tag) {
				case 1:
					this.rank = this.deserialize.read_integer ();
					break;
				case 2:
					this.player = this.deserialize.read_obj<player.BasicPlayer>();
					break;
				case 3:
					this.score = this.deserialize.read_integer ();
					break;
				case 4:
					this.log_id = this.deserialize.read_string ();
					break;
				default:
					deserialize.read_unknow_data ();
					break;
				}
			}
		}

		public override int encode (Sproto.SprotoStream stream){

			this.serialize.open (stream);
			if (has_field.has_field (0)) {
				this.serialize.write_integer (this.rank, 1);
			}

			if (has_field.has_field (1)) {
				this.serialize.write_obj (this.player, 2);
			}

			if (has_field.has_field (2)) {
				this.serialize.write_integer (this.score, 3);
			}

			if (has_field.has_field (3)) {
				this.serialize.write_string (this.log_id, 4);
			}


			return serialize.close();
		}

		public override string ToString()
		{
			string ret = "{";
	      	if (has_field.has_field (0)) {
				ret += "rank:" + this.rank.ToString() + ";";
			}

			if (has_field.has_field (1)) {
				ret += "player:" + this.player.ToString() + ";";
			}

			if (has_field.has_field (2)) {
				ret += "score:" + this.score.ToString() + ";";
			}

			if (has_field.has_field (3)) {
				ret += "log_id:" + this.log_id.ToString() + ";";
			}

			ret += "}";
			return ret;
		}
	}
	/// <summary>
	/// Describes one participant in a battle, including uid, towers, hero, techs, random seed,
	/// result, robot, map side, name, flag, medal, level, medal change, props, ready and loading
	/// progress. Sixteen fields use bits 0 to 15.
	/// </summary>
	public class PvpUserInfo : Sproto.SprotoTypeBase {
		private static int max_field_count = 18;
		public PvpUserInfo() : base(max_field_count) {}
		public PvpUserInfo(byte[] buffer) : base(max_field_count, buffer) {
			decode ();
		}

		private long _uid;
		public long uid {
			get { return _uid; }
			set {
				has_field.set_field(0, true);
				_uid = value;
			}
		}
		public bool HasUid { get { return has_field.has_field(0); } }
		/// <summary>
		/// A list of integers read with read_integer_list and written with the write_integer
		/// overload that takes a list.
		/// </summary>
		private List<long> _towers;
		public List<long> towers {
			get { return _towers; }
			set {
				has_field.set_field(1, true);
				_towers = value;
			}
		}
		public bool HasTowers { get { return has_field.has_field(1); } }
		private rep.Hero _hero;
		public rep.Hero hero {
			get { return _hero; }
			set {
				has_field.set_field(2, true);
				_hero = value;
			}
		}
		public bool HasHero { get { return has_field.has_field(2); } }
		/// <summary>
		/// A list of nested objects read with read_obj_list and written with write_obj, so each
		/// Tech decodes itself.
		/// </summary>
		private List<rep.Tech> _techs;
		public List<rep.Tech> techs {
			get { return _techs; }
			set {
				has_field.set_field(3, true);
				_techs = value;
			}
		}
		public bool HasTechs { get { return has_field.has_field(3); } }
		private long _random_seed;
		public long random_seed {
			get { return _random_seed; }
			set {
				has_field.set_field(4, true);
				_random_seed = value;
			}
		}
		public bool HasRandom_seed { get { return has_field.has_field(4); } }
		private string _result;
		public string result {
			get { return _result; }
			set {
				has_field.set_field(5, true);
				_result = value;
			}
		}
		public bool HasResult { get { return has_field.has_field(5); } }
		private long _robot;
		public long robot {
			get { return _robot; }
			set {
				has_field.set_field(6, true);
				_robot = value;
			}
		}
		public bool HasRobot { get { return has_field.has_field(6); } }
		private long _map_left;
		public long map_left {
			get { return _map_left; }
			set {
				has_field.set_field(7, true);
				_map_left = value;
			}
		}
		public bool HasMap_left { get { return has_field.has_field(7); } }
		private string _name;
		public string name {
			get { return _name; }
			set {
				has_field.set_field(8, true);
				_name = value;
			}
		}
		public bool HasName { get { return has_field.has_field(8); } }
		private long _flag;
		public long flag {
			get { return _flag; }
			set {
				has_field.set_field(9, true);
				_flag = value;
			}
		}
		public bool HasFlag { get { return has_field.has_field(9); } }
		private long _medal;
		public long medal {
			get { return _medal; }
			set {
				has_field.set_field(10, true);
				_medal = value;
			}
		}
		public bool HasMedal { get { return has_field.has_field(10); } }
		private long _level;
		public long level {
			get { return _level; }
			set {
				has_field.set_field(11, true);
				_level = value;
			}
		}
		public bool HasLevel { get { return has_field.has_field(11); } }
		private long _medal_change;
		public long medal_change {
			get { return _medal_change; }
			set {
				has_field.set_field(12, true);
				_medal_change = value;
			}
		}
		public bool HasMedal_change { get { return has_field.has_field(12); } }
		private List<rep.Prop> _props;
		public List<rep.Prop> props {
			get { return _props; }
			set {
				has_field.set_field(13, true);
				_props = value;
			}
		}
		public bool HasProps { get { return has_field.has_field(13); } }
		private long _ready;
		public long ready {
			get { return _ready; }
			set {
				has_field.set_field(14, true);
				_ready = value;
			}
		}
		public bool HasReady { get { return has_field.has_field(14); } }
		private long _loading_progress;
		public long loading_progress {
			get { return _loading_progress; }
			set {
				has_field.set_field(15, true);
				_loading_progress = value;
			}
		}
		public bool HasLoading_progress { get { return has_field.has_field(15); } }

		/// <summary>
		/// Bits 0 to 7 come from tags 1 to 8, and bits 8 to 15 from tags 11 to 18. Tags 9 and 10
		/// have no case, so they are skipped like any unknown tag.
		/// </summary>
		protected override void decode() {
			int tag = -1;
			while(-1 != (tag = deserialize.read_tag())) {
				switch (tag) {
				case 1:
					this.uid = this.deserialize.read_integer ();
					break;
				case 2:
					// The whole list replaces any earlier value and marks bit 1 present, even if
					// the list is empty.
					this.towers = this.deserialize.read_integer_list();
					break;
				case 3:
					this.hero = this.deserialize.read_obj<rep.Hero>();
					break;
				case 4:
					// Each element is decoded as its own rep.Tech object.
					this.techs = this.deserialize.read_obj_list<rep.Tech>();
					break;
				case 5:
					this.random_seed = this.deserialize.read_integer ();
					break;
				case 6:
					this.result = this.deserialize.read_string ();
					break;
				case 7:
					this.robot = this.deserialize.read_integer ();
					break;
				case 8:
					this.map_left = this.deserialize.read_integer ();
					break;
				// name is the first field after the gap: bit 8 is carried by tag 11.
				case 11:
					this.name = this.deserialize.read_string ();
					break;
				case 12:
					this.flag = this.deserialize.read_integer ();
					break;
				case 13:
					this.medal = this.deserialize.read_integer ();
					break;
				case 14:
					this.level = this.deserialize.read_integer ();
					break;
				case 15:
					this.medal_change = this.deserialize.read_integer ();
					break;
				case 16:
					this.props = this.deserialize.read_obj_list<rep.Prop>();
					break;
				case 17:
					this.ready = this.deserialize.read_integer ();
					break;
				case 18:
					this.loading_progress = this.deserialize.read_integer ();
					break;
				default:
					deserialize.read_unknow_data ();
					break;
				}
			}
		}

		public override int encode (Sproto.SprotoStream stream){

			this.serialize.open (stream);
			if (has_field.has_field (0)) {
				this.serialize.write_integer (this.uid, 1);
			}

			if (has_field.has_field (1)) {
				// This overload takes the towers list, so the whole list is written under tag 2.
				this.serialize.write_integer (this.towers, 2);
			}

			if (has_field.has_field (2)) {
				this.serialize.write_obj (this.hero, 3);
			}

			if (has_field.has_field (3)) {
				this.serialize.write_obj (this.techs, 4);
			}

			if (has_field.has_field (4)) {
				this.serialize.write_integer (this.random_seed, 5);
			}

			if (has_field.has_field (5)) {
				this.serialize.write_string (this.result, 6);
			}

			if (has_field.has_field (6)) {
				this.serialize.write_integer (this.robot, 7);
			}

			if (has_field.has_field (7)) {
				this.serialize.write_integer (this.map_left, 8);
			}

			if (has_field.has_field (8)) {
				// Bit 8 is written under tag 11, which keeps encode in step with case 11 in
				// decode.
				this.serialize.write_string (this.name, 11);
			}

			if (has_field.has_field (9)) {
				this.serialize.write_integer (this.flag, 12);
			}

			if (has_field.has_field (10)) {
				this.serialize.write_integer (this.medal, 13);
			}

			if (has_field.has_field (11)) {
				this.serialize.write_integer (this.level, 14);
			}

			if (has_field.has_field (12)) {
				this.serialize.write_integer (this.medal_change, 15);
			}

			if (has_field.has_field (13)) {
				// props at bit 13 is written under tag 16 as a list of nested objects.
				this.serialize.write_obj (this.props, 16);
			}

			if (has_field.has_field (14)) {
				this.serialize.write_integer (this.ready, 17);
			}

			if (has_field.has_field (15)) {
				// The last field, bit 15, goes out under tag 18.
				this.serialize.write_integer (this.loading_progress, 18);
			}


			return serialize.close();
		}

		public override string ToString()
		{
			string ret = "{";
	      	if (has_field.has_field (0)) {
				ret += "uid:" + this.uid.ToString() + ";";
			}

			if (has_field.has_field (1)) {
				// List elements are printed one per "value;" with no field label, and the same
				// holds for techs and props below.
				foreach (long v in this.towers) {
					ret += v.ToString () + ";";
				}
			}


			if (has_field.has_field (2)) {
				ret += "hero:" + this.hero.ToString() + ";";
			}

			if (has_field.has_field (3)) {
				// Each Tech supplies its own ToString, usually a braced block of its present
				// fields.
				foreach (rep.Tech v in this.techs) {
					ret += v.ToString () + ";";
				}
			}


			if (has_field.has_field (4)) {
				ret += "random_seed:" + this.random_seed.ToString() + ";";
			}

			if (has_field.has_field (5)) {
				ret += "result:" + this.result.ToString() + ";";
			}

			if (has_field.has_field (6)) {
				ret += "robot:" + this.robot.ToString() + ";";
			}

			if (has_field.has_field (7)) {
				ret += "map_left:" + this.map_left.ToString() + ";";
			}

			if (has_field.has_field (8)) {
				ret += "name:" + this.name.ToString() + ";";
			}

			if (has_field.has_field (9)) {
				ret += "flag:" + this.flag.ToString() + ";";
			}

			if (has_field.has_field (10)) {
				ret += "medal:" + this.medal.ToString() + ";";
			}

			if (has_field.has_field (11)) {
				ret += "level:" + this.level.ToString() + ";";
			}

			if (has_field.has_field (12)) {
				ret += "medal_change:" + this.medal_change.ToString() + ";";
			}

			if (has_field.has_field (13)) {
				// Each Prop is printed through its own ToString and followed by ";", with no
				// "props:" label.
				foreach (rep.Prop v in this.props) {
					ret += v.ToString () + ";";
				}
			}


			if (has_field.has_field (14)) {
				ret += "ready:" + this.ready.ToString() + ";";
			}

			if (has_field.has_field (15)) {
				ret += "loading_progress:" + this.loading_progress.ToString() + ";";
			}


			// The closing brace is appended last, so a participant with no present fields prints
			// as "{}".
			ret += "}";
			return ret;
		}
	}

	}
}
