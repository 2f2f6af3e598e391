/*
 * Each nested class maps sproto wire tags to typed properties and back. Every property setter sets
 * a 0-based presence flag through the inherited has_field. encode opens serialize on a stream,
 * writes only the flagged fields in ascending tag order, and returns what close reports. The
 * byte[] constructor lets the base take the buffer and then runs decode, which reads tags until
 * read_tag yields -1, sends each known tag through the matching setter and skips unknown ones.
 * Nested values such as Player.basic or Basic.items go through the same encode and decode of their
 * own types. ToString prints only flagged fields.
 */
using System.Collections.Generic;

namespace SprotoType {
	/// <summary>
	/// Holds no fields of its own and encloses every message type below; it is built with a field
	/// capacity of 0, so it has no presence flags to set.
	/// </summary>
	public class player : Sproto.SprotoTypeBase {
	
		/// <summary>
		/// Capacity handed to both base constructors; nothing in this class calls set_field, so
		/// zero covers every flag it uses.
		/// </summary>
		private static int max_field_count = 0;
		/// <summary>
		/// Empty instance for encoding, which yields a message with no fields at all.
		/// </summary>
		public player() : base(max_field_count) {}
		
		/// <summary>
		/// Has the base take the buffer, then decodes at once; decode below has no cases, so every
		/// tag found is skipped and the object keeps no data.
		/// </summary>
		public player(byte[] buffer) : base(max_field_count, buffer) {
			decode();
		}
		protected override void decode() {
			int tag = -1;
			// read_tag yields the next wire tag, and -1 once the input is used up; every decode
			// here uses this loop shape, with the assignment inside the loop condition.
			while (-1 != (tag = this.deserialize.read_tag())) {
				switch (tag) {
					default:
						// Moves the reader past a field that is not kept, so the next read_tag
						// starts at the following field instead of inside this one's data.
						this.deserialize.read_unknow_data();
						break;
				}
			}
		}
		
		/// <summary>
		/// Opens the serializer on stream and closes it with no writes between, so the result
		/// describes an empty message; in every encode here open must come before any write and
		/// close must come last.
		/// </summary>
		public override int encode(Sproto.SprotoStream stream) {
			this.serialize.open(stream);
			return this.serialize.close();
		}
		
		/// <summary>
		/// Always returns "{}", as there is nothing to list.
		/// </summary>
		public override string ToString() {
			string ret = "{";
			ret += "}";
			return ret;
		}
		
		/// <summary>
		/// Progress of one achievement; Personal.achs holds these in a dictionary keyed by ach_id
		/// through its gen_key_delegate_2.
		/// </summary>
		public class Ach : Sproto.SprotoTypeBase {
			/// <summary>
			/// Capacity of 4 for the three presence flags 0 to 2 used below; in this class each
			/// flag index is the wire tag minus one.
			/// </summary>
			private static int max_field_count = 4;
			public Ach() : base(max_field_count) {}
			
			/// <summary>
			/// Decoding constructor: after the base takes buffer, decode fills only the fields
			/// whose tags occur, so the Has properties tell which fields arrived.
			/// </summary>
			public Ach(byte[] buffer) : base(max_field_count, buffer) {
				decode();
			}
			
			// 成就ID
			private long _ach_id;
			public long ach_id {
				get { return _ach_id; }
				// Assigning any value, 0 included, sets presence flag 0, so an explicit 0 is still
				// encoded while an ach_id that was never assigned is not.
				set { base.has_field.set_field(0, true); _ach_id = value; }
			}
			/// <summary>
			/// Reads the flag alone; when it is false, ach_id still returns the default 0, so check
			/// this before trusting a zero.
			/// </summary>
			public bool HasAch_id {
				get { return base.has_field.has_field(0); }
			}
			
			// 进度值
			private long _point;
			public long point {
				get { return _point; }
				// Flag 1 backs point; this flag index and tag 2 in encode and decode must stay
				// paired when fields are renumbered.
				set { base.has_field.set_field(1, true); _point = value; }
			}
			public bool HasPoint {
				get { return base.has_field.has_field(1); }
			}
			
			// 是否领取过
			private long _get_level;
			public long get_level {
				get { return _get_level; }
				// Flag 2 pairs with wire tag 3 in both decode and encode.
				set { base.has_field.set_field(2, true); _get_level = value; }
			}
			public bool HasGet_level {
				get { return base.has_field.has_field(2); }
			}
			
			
			protected override void decode() {
				int tag = -1;
				while (-1 != (tag = this.deserialize.read_tag())) {
					switch (tag) {
						case 1: {
							// Assigns through the property, not the backing field, so decoding tag
							// 1 also sets flag 0; if tag 1 appeared twice, the later value would
							// win.
							this.ach_id = this.deserialize.read_integer();
							break;
						}
						case 2: {
							this.point = this.deserialize.read_integer();
							break;
						}
						case 3: {
							this.get_level = this.deserialize.read_integer();
							break;
						}
						default:
							// A tag this class lacks, such as a tag 4 from a peer that sends more
							// fields, is skipped, so the known fields still decode.
							this.deserialize.read_unknow_data();
							break;
					}
				}
			}
			
			public override int encode(Sproto.SprotoStream stream) {
				// Writes follow ascending tag order 1, 2, 3, the order in which sproto records the
				// gaps between fields; a new field belongs at its tag's place in this sequence.
				this.serialize.open(stream);
				// Only flagged fields are written, so a decoder of this output leaves the missing
				// ones unflagged rather than flagged at zero.
				if(base.has_field.has_field(0)) {
					this.serialize.write_integer(this.ach_id, 1);
				}
				if(base.has_field.has_field(1)) {
					this.serialize.write_integer(this.point, 2);
				}
				if(base.has_field.has_field(2)) {
					this.serialize.write_integer(this.get_level, 3);
				}
				return this.serialize.close();
			}
			
			/// <summary>
			/// Lists flagged fields only; with ach_id 12 and point 30 assigned and get_level never
			/// set, the result is "{ach_id:12;point:30;}".
			/// </summary>
			public override string ToString() {
				string ret = "{";
				if(this.has_field.has_field(0)) {
					ret += "ach_id" + ":" + this.ach_id + ";";
				}
				if(this.has_field.has_field(1)) {
					ret += "point" + ":" + this.point + ";";
				}
				if(this.has_field.has_field(2)) {
					ret += "get_level" + ":" + this.get_level + ";";
				}
				ret += "}";
				return ret;
			}
		}
		/// <summary>
		/// One-property record; Personal.arena_reward files each entry under its level through
		/// gen_key_delegate_27, so level is both the key and the whole content.
		/// </summary>
		public class ArenaReward : Sproto.SprotoTypeBase {
			/// <summary>
			/// Capacity 2 for the single flag 0 in use.
			/// </summary>
			private static int max_field_count = 2;
			public ArenaReward() : base(max_field_count) {}
			
			/// <summary>
			/// Decodes at once; a buffer without tag 1 yields an object whose HasLevel is false and
			/// whose level reads 0.
			/// </summary>
			public ArenaReward(byte[] buffer) : base(max_field_count, buffer) {
				decode();
			}
			
			// 等级
			private long _level;
			public long level {
				get { return _level; }
				// Flag 0 pairs with wire tag 1.
				set { base.has_field.set_field(0, true); _level = value; }
			}
			public bool HasLevel {
				get { return base.has_field.has_field(0); }
			}
			
			
			protected override void decode() {
				int tag = -1;
				while (-1 != (tag = this.deserialize.read_tag())) {
					switch (tag) {
						case 1: {
							// Going through the setter here also sets flag 0 during decode.
							this.level = this.deserialize.read_integer();
							break;
						}
						default:
							// Skips any tag other than 1.
							this.deserialize.read_unknow_data();
							break;
					}
				}
			}
			
			public override int encode(Sproto.SprotoStream stream) {
				this.serialize.open(stream);
				// When level was never assigned, only the empty frame from open and close is
				// produced.
				if(base.has_field.has_field(0)) {
					this.serialize.write_integer(this.level, 1);
				}
				return this.serialize.close();
			}
			
			/// <summary>
			/// Example: level 3 gives "{level:3;}", and a level that was never set gives "{}".
			/// </summary>
			public override string ToString() {
				string ret = "{";
				if(this.has_field.has_field(0)) {
					ret += "level" + ":" + this.level + ";";
				}
				ret += "}";
				return ret;
			}
		}
		/// <summary>
		/// Profile of one player, carried as Player.basic and SvrPlayer.basic; besides scalars and
		/// strings it holds one nested CardSet, two lists and six dictionaries whose keys decode
		/// takes from the decoded elements.
		/// </summary>
		public class Basic : Sproto.SprotoTypeBase {
			/// <summary>
			/// Capacity 25 for flags 0 to 23; in this class each flag index is the wire tag minus
			/// one, so target_bindcode is flag 23 and tag 24.
			/// </summary>
			private static int max_field_count = 25;
			public Basic() : base(max_field_count) {}
			
			/// <summary>
			/// Decoding constructor; nested maps, lists and the CardSet are all built during this
			/// one decode call, so a whole profile is ready when it returns.
			/// </summary>
			public Basic(byte[] buffer) : base(max_field_count, buffer) {
				decode();
			}
			
			// 玩家ID
			private string _name;
			public string name {
				get { return _name; }
				// Assigning null still sets flag 0, so presence and a non-null value are separate
				// questions for every reference-typed field here.
				set { base.has_field.set_field(0, true); _name = value; }
			}
			public bool HasName {
				get { return base.has_field.has_field(0); }
			}
			
			// 语言
			private long _lang;
			public long lang {
				get { return _lang; }
				// lang, country and flag travel as plain integers with tags 2, 3 and 4 and are
				// read with read_integer.
				set { base.has_field.set_field(1, true); _lang = value; }
			}
			public bool HasLang {
				get { return base.has_field.has_field(1); }
			}
			
			// 国家
			private long _country;
			public long country {
				get { return _country; }
				set { base.has_field.set_field(2, true); _country = value; }
			}
			public bool HasCountry {
				get { return base.has_field.has_field(2); }
			}
			
			// 头像标志
			private long _flag;
			public long flag {
				get { return _flag; }
				set { base.has_field.set_field(3, true); _flag = value; }
			}
			public bool HasFlag {
				get { return base.has_field.has_field(3); }
			}
			
			// 等级
			private long _level;
			public long level {
				get { return _level; }
				set { base.has_field.set_field(4, true); _level = value; }
			}
			public bool HasLevel {
				get { return base.has_field.has_field(4); }
			}
			
			// 经验值
			private long _exp;
			public long exp {
				get { return _exp; }
				set { base.has_field.set_field(5, true); _exp = value; }
			}
			public bool HasExp {
				get { return base.has_field.has_field(5); }
			}
			
			// 体力重置时间
			private long _heart_ts;
			public long heart_ts {
				get { return _heart_ts; }
				// Flag 6 and tag 7; read with read_integer like the other scalar longs.
				set { base.has_field.set_field(6, true); _heart_ts = value; }
			}
			public bool HasHeart_ts {
				get { return base.has_field.has_field(6); }
			}
			
			// 拥有的道具
			private System.Collections.Generic.Dictionary<long, Item> _items;
			public System.Collections.Generic.Dictionary<long, Item> items {
				get { return _items; }
				// Flag 7 marks only that a dictionary was assigned: adding or removing entries
				// later leaves the flag alone, and encode writes whatever the dictionary holds
				// when it runs.
				set { base.has_field.set_field(7, true); _items = value; }
			}
			public bool HasItems {
				get { return base.has_field.has_field(7); }
			}
			
			// 游戏进度
			private System.Collections.Generic.Dictionary<long, CheckPoint> _check_points;
			public System.Collections.Generic.Dictionary<long, CheckPoint> check_points {
				get { return _check_points; }
				// On decode the keys come from each CheckPoint's level field, not from its id
				// field.
				set { base.has_field.set_field(8, true); _check_points = value; }
			}
			public bool HasCheck_points {
				get { return base.has_field.has_field(8); }
			}
			
			// 奖牌数
			private long _medal;
			public long medal {
				get { return _medal; }
				set { base.has_field.set_field(9, true); _medal = value; }
			}
			public bool HasMedal {
				get { return base.has_field.has_field(9); }
			}
			
			// 拥有的英雄
			private System.Collections.Generic.Dictionary<long, Hero> _heroes;
			public System.Collections.Generic.Dictionary<long, Hero> heroes {
				get { return _heroes; }
				// On decode, heroes are keyed by Hero.hero_id.
				set { base.has_field.set_field(10, true); _heroes = value; }
			}
			public bool HasHeroes {
				get { return base.has_field.has_field(10); }
			}
			
			// 玩家当前卡组
			private CardSet _card_sets;
			public CardSet card_sets {
				get { return _card_sets; }
				// A single CardSet object, not a collection; it is written with write_obj and read
				// back with read_obj<CardSet>.
				set { base.has_field.set_field(11, true); _card_sets = value; }
			}
			public bool HasCard_sets {
				get { return base.has_field.has_field(11); }
			}
			
			// 科技状态
			private System.Collections.Generic.Dictionary<long, Tech> _techs;
			public System.Collections.Generic.Dictionary<long, Tech> techs {
				get { return _techs; }
				// On decode, techs are keyed by Tech.tech_type.
				set { base.has_field.set_field(12, true); _techs = value; }
			}
			public bool HasTechs {
				get { return base.has_field.has_field(12); }
			}
			
			// 科技研究中
			private System.Collections.Generic.List<Working> _workings;
			public System.Collections.Generic.List<Working> workings {
				get { return _workings; }
				// A list of Working objects; unlike the dictionaries here, its entries carry no
				// key and may repeat.
				set { base.has_field.set_field(13, true); _workings = value; }
			}
			public bool HasWorkings {
				get { return base.has_field.has_field(13); }
			}
			
			// 玩家拥有的打工者
			private System.Collections.Generic.List<long> _worker_list;
			public System.Collections.Generic.List<long> worker_list {
				get { return _worker_list; }
				// A list of plain longs: encode passes it to the write_integer overload and decode
				// reads it back with read_integer_list.
				set { base.has_field.set_field(14, true); _worker_list = value; }
			}
			public bool HasWorker_list {
				get { return base.has_field.has_field(14); }
			}
			
			// 图鉴
			private System.Collections.Generic.Dictionary<long, PokedexInfo> _pokedex;
			public System.Collections.Generic.Dictionary<long, PokedexInfo> pokedex {
				get { return _pokedex; }
				// On decode, pokedex entries are keyed by PokedexInfo.id.
				set { base.has_field.set_field(15, true); _pokedex = value; }
			}
			public bool HasPokedex {
				get { return base.has_field.has_field(15); }
			}
			
			// 道具
			private System.Collections.Generic.Dictionary<long, PropItemInfo> _props;
			public System.Collections.Generic.Dictionary<long, PropItemInfo> props {
				get { return _props; }
				// On decode, props entries are keyed by PropItemInfo.id.
				set { base.has_field.set_field(16, true); _props = value; }
			}
			public bool HasProps {
				get { return base.has_field.has_field(16); }
			}
			
			// 玩家关卡最大等级
			private long _cp_max_level;
			public long cp_max_level {
				get { return _cp_max_level; }
				set { base.has_field.set_field(17, true); _cp_max_level = value; }
			}
			public bool HasCp_max_level {
				get { return base.has_field.has_field(17); }
			}
			
			// 连续签到天数
			private long _sign_count;
			public long sign_count {
				get { return _sign_count; }
				set { base.has_field.set_field(18, true); _sign_count = value; }
			}
			public bool HasSign_count {
				get { return base.has_field.has_field(18); }
			}
			
			// 玩家上次的签到的位置
			private long _sign_symbol;
			public long sign_symbol {
				get { return _sign_symbol; }
				set { base.has_field.set_field(19, true); _sign_symbol = value; }
			}
			public bool HasSign_symbol {
				get { return base.has_field.has_field(19); }
			}
			
			// 已获得奖牌最多数目
			private long _medal_max;
			public long medal_max {
				get { return _medal_max; }
				set { base.has_field.set_field(20, true); _medal_max = value; }
			}
			public bool HasMedal_max {
				get { return base.has_field.has_field(20); }
			}
			
			// 邀请码
			private string _invite_code;
			public string invite_code {
				get { return _invite_code; }
				// A string field at tag 22, read with read_string like name.
				set { base.has_field.set_field(21, true); _invite_code = value; }
			}
			public bool HasInvite_code {
				get { return base.has_field.has_field(21); }
			}
			
			// 绑定状态（0:未绑定过好友邀请码；1:已绑定过好友邀请码）
			private long _bind_status;
			public long bind_status {
				get { return _bind_status; }
				set { base.has_field.set_field(22, true); _bind_status = value; }
			}
			public bool HasBind_status {
				get { return base.has_field.has_field(22); }
			}
			
			// 绑定的好友邀请码
			private string _target_bindcode;
			public string target_bindcode {
				get { return _target_bindcode; }
				set { base.has_field.set_field(23, true); _target_bindcode = value; }
			}
			public bool HasTarget_bindcode {
				get { return base.has_field.has_field(23); }
			}
			
			
			/// <summary>
			/// Key selectors handed to read_map: each decoded element is filed under one of its own
			/// fields, so an Item with id 7 and count 3 lands at items[7]. When building a Basic to
			/// encode, keep each dictionary key equal to that field, because decode rebuilds the
			/// keys through these selectors.
			/// </summary>
			private static Sproto.SprotoTypeDeserialize.gen_key_func<long, Item> gen_key_delegate_8 = (Item v) => { return v.id; };
			/// <summary>
			/// check_points use CheckPoint.level as the key, not its id.
			/// </summary>
			private static Sproto.SprotoTypeDeserialize.gen_key_func<long, CheckPoint> gen_key_delegate_9 = (CheckPoint v) => { return v.level; };
			/// <summary>
			/// Hero entries are keyed by hero_id.
			/// </summary>
			private static Sproto.SprotoTypeDeserialize.gen_key_func<long, Hero> gen_key_delegate_11 = (Hero v) => { return v.hero_id; };
			/// <summary>
			/// Tech entries are keyed by tech_type.
			/// </summary>
			private static Sproto.SprotoTypeDeserialize.gen_key_func<long, Tech> gen_key_delegate_13 = (Tech v) => { return v.tech_type; };
			/// <summary>
			/// PokedexInfo here and PropItemInfo below are both keyed by their own id field.
			/// </summary>
			private static Sproto.SprotoTypeDeserialize.gen_key_func<long, PokedexInfo> gen_key_delegate_16 = (PokedexInfo v) => { return v.id; };
			private static Sproto.SprotoTypeDeserialize.gen_key_func<long, PropItemInfo> gen_key_delegate_17 = (PropItemInfo v) => { return v.id; };
			
			protected override void decode() {
				int tag = -1;
				// Every case calls a setter, so after decode the flags name exactly the fields
				// whose tags were present.
				while (-1 != (tag = this.deserialize.read_tag())) {
					switch (tag) {
						case 1: {
							this.name = this.deserialize.read_string();
							break;
						}
						case 2: {
							this.lang = this.deserialize.read_integer();
							break;
						}
						case 3: {
							this.country = this.deserialize.read_integer();
							break;
						}
						case 4: {
							this.flag = this.deserialize.read_integer();
							break;
						}
						case 5: {
							this.level = this.deserialize.read_integer();
							break;
						}
						case 6: {
							this.exp = this.deserialize.read_integer();
							break;
						}
						case 7: {
							this.heart_ts = this.deserialize.read_integer();
							break;
						}
						case 8: {
							// read_map takes the selector that turns each decoded Item into its
							// dictionary key.
							this.items = this.deserialize.read_map<long, Item>(gen_key_delegate_8);
							break;
						}
						case 9: {
							this.check_points = this.deserialize.read_map<long, CheckPoint>(gen_key_delegate_9);
							break;
						}
						case 10: {
							this.medal = this.deserialize.read_integer();
							break;
						}
						case 11: {
							this.heroes = this.deserialize.read_map<long, Hero>(gen_key_delegate_11);
							break;
						}
						case 12: {
							// read_obj<CardSet> decodes the embedded CardSet message through that
							// class's own decode.
							this.card_sets = this.deserialize.read_obj<CardSet>();
							break;
						}
						case 13: {
							this.techs = this.deserialize.read_map<long, Tech>(gen_key_delegate_13);
							break;
						}
						case 14: {
							// read_obj_list builds a List<Working> from the embedded array,
							// decoding each element with Working's decode.
							this.workings = this.deserialize.read_obj_list<Working>();
							break;
						}
						case 15: {
							// Integer arrays come back as List<long> from read_integer_list.
							this.worker_list = this.deserialize.read_integer_list();
							break;
						}
						case 16: {
							this.pokedex = this.deserialize.read_map<long, PokedexInfo>(gen_key_delegate_16);
							break;
						}
						case 17: {
							this.props = this.deserialize.read_map<long, PropItemInfo>(gen_key_delegate_17);
							break;
						}
						case 18: {
							this.cp_max_level = this.deserialize.read_integer();
							break;
						}
						case 19: {
							this.sign_count = this.deserialize.read_integer();
							break;
						}
						case 20: {
							this.sign_symbol = this.deserialize.read_integer();
							break;
						}
						case 21: {
							this.medal_max = this.deserialize.read_integer();
							break;
						}
						case 22: {
							this.invite_code = this.deserialize.read_string();
							break;
						}
						case 23: {
							this.bind_status = this.deserialize.read_integer();
							break;
						}
						case 24: {
							this.target_bindcode = this.deserialize.read_string();
							break;
						}
						default:
							// Tags above 24, or any tag without a case here, are skipped.
							this.deserialize.read_unknow_data();
							break;
					}
				}
			}
			
			public override int encode(Sproto.SprotoStream stream) {
				// Fields go out in tag order 1 to 24; map, list and object fields each use the
				// write_obj overload that matches the reader used for the same tag in decode.
				this.serialize.open(stream);
				if(base.has_field.has_field(0)) {
					this.serialize.write_string(this.name, 1);
				}
				if(base.has_field.has_field(1)) {
					this.serialize.write_integer(this.lang, 2);
				}
				if(base.has_field.has_field(2)) {
					this.serialize.write_integer(this.country, 3);
				}
				if(base.has_field.has_field(3)) {
					this.serialize.write_integer(this.flag, 4);
				}
				if(base.has_field.has_field(4)) {
					this.serialize.write_integer(this.level, 5);
				}
				if(base.has_field.has_field(5)) {
					this.serialize.write_integer(this.exp, 6);
				}
				if(base.has_field.has_field(6)) {
					this.serialize.write_integer(this.heart_ts, 7);
				}
				if(base.has_field.has_field(7)) {
					// The dictionary goes out through write_obj<long, Item>; decode reads it back
					// with read_map and the id selector.
					this.serialize.write_obj<long, Item>(this.items, 8);
				}
				if(base.has_field.has_field(8)) {
					this.serialize.write_obj<long, CheckPoint>(this.check_points, 9);
				}
				if(base.has_field.has_field(9)) {
					this.serialize.write_integer(this.medal, 10);
				}
				if(base.has_field.has_field(10)) {
					this.serialize.write_obj<long, Hero>(this.heroes, 11);
				}
				if(base.has_field.has_field(11)) {
					// Non-generic write_obj for the single nested CardSet, matching
					// read_obj<CardSet> for tag 12.
					this.serialize.write_obj(this.card_sets, 12);
				}
				if(base.has_field.has_field(12)) {
					this.serialize.write_obj<long, Tech>(this.techs, 13);
				}
				if(base.has_field.has_field(13)) {
					// write_obj<Working> writes the whole list of objects as one field with tag
					// 14.
					this.serialize.write_obj<Working>(this.workings, 14);
				}
				if(base.has_field.has_field(14)) {
					// The long list goes through the write_integer overload and pairs with
					// read_integer_list.
					this.serialize.write_integer(this.worker_list, 15);
				}
				if(base.has_field.has_field(15)) {
					this.serialize.write_obj<long, PokedexInfo>(this.pokedex, 16);
				}
				if(base.has_field.has_field(16)) {
					this.serialize.write_obj<long, PropItemInfo>(this.props, 17);
				}
				if(base.has_field.has_field(17)) {
					this.serialize.write_integer(this.cp_max_level, 18);
				}
				if(base.has_field.has_field(18)) {
					this.serialize.write_integer(this.sign_count, 19);
				}
				if(base.has_field.has_field(19)) {
					this.serialize.write_integer(this.sign_symbol, 20);
				}
				if(base.has_field.has_field(20)) {
					this.serialize.write_integer(this.medal_max, 21);
				}
				if(base.has_field.has_field(21)) {
					this.serialize.write_string(this.invite_code, 22);
				}
				if(base.has_field.has_field(22)) {
					this.serialize.write_integer(this.bind_status, 23);
				}
				if(base.has_field.has_field(23)) {
					this.serialize.write_string(this.target_bindcode, 24);
				}
				return this.serialize.close();
			}
			
			/// <summary>
			/// Collections print their entries without a field name: items holding one Item with id
			/// 7 and count 3 adds "7,{id:7;count:3;};", and worker_list [4, 5] adds "4;5;".
			/// </summary>
			public override string ToString() {
				string ret = "{";
				if(this.has_field.has_field(0)) {
					// A flagged name holding null prints as "name:;", because C# string
					// concatenation treats null as empty.
					ret += "name" + ":" + this.name + ";";
				}
				if(this.has_field.has_field(1)) {
					ret += "lang" + ":" + this.lang + ";";
				}
				if(this.has_field.has_field(2)) {
					ret += "country" + ":" + this.country + ";";
				}
				if(this.has_field.has_field(3)) {
					ret += "flag" + ":" + this.flag + ";";
				}
				if(this.has_field.has_field(4)) {
					ret += "level" + ":" + this.level + ";";
				}
				if(this.has_field.has_field(5)) {
					ret += "exp" + ":" + this.exp + ";";
				}
				if(this.has_field.has_field(6)) {
					ret += "heart_ts" + ":" + this.heart_ts + ";";
				}
				if(this.has_field.has_field(7)) {
					foreach (KeyValuePair<long, Item> pair in this.items) {
						// pair.Value goes through Item.ToString, so nested objects print in the
						// same brace format inside this text.
						ret += pair.Key + "," + pair.Value + ";";
					}
				}
				if(this.has_field.has_field(8)) {
					foreach (KeyValuePair<long, CheckPoint> pair in this.check_points) {
						ret += pair.Key + "," + pair.Value + ";";
					}
				}
				if(this.has_field.has_field(9)) {
					ret += "medal" + ":" + this.medal + ";";
				}
				if(this.has_field.has_field(10)) {
					foreach (KeyValuePair<long, Hero> pair in this.heroes) {
						ret += pair.Key + "," + pair.Value + ";";
					}
				}
				if(this.has_field.has_field(11)) {
					// card_sets prints with its field name, unlike the collections around it.
					ret += "card_sets" + ":" + this.card_sets + ";";
				}
				if(this.has_field.has_field(12)) {
					foreach (KeyValuePair<long, Tech> pair in this.techs) {
						ret += pair.Key + "," + pair.Value + ";";
					}
				}
				if(this.has_field.has_field(13)) {
					foreach (Working v in this.workings) {
						ret += v + ";";
					}
				}
				if(this.has_field.has_field(14)) {
					foreach (long v in this.worker_list) {
						ret += v + ";";
					}
				}
				if(this.has_field.has_field(15)) {
					foreach (KeyValuePair<long, PokedexInfo> pair in this.pokedex) {
						ret += pair.Key + "," + pair.Value + ";";
					}
				}
				if(this.has_field.has_field(16)) {
					foreach (KeyValuePair<long, PropItemInfo> pair in this.props) {
						ret += pair.Key + "," + pair.Value + ";";
					}
				}
				if(this.has_field.has_field(17)) {
					ret += "cp_max_level" + ":" + this.cp_max_level + ";";
				}
				if(this.has_field.has_field(18)) {
					ret += "sign_count" + ":" + this.sign_count + ";";
				}
				if(this.has_field.has_field(19)) {
					ret += "sign_symbol" + ":" + this.sign_symbol + ";";
				}
				if(this.has_field.has_field(20)) {
					ret += "medal_max" + ":" + this.medal_max + ";";
				}
				if(this.has_field.has_field(21)) {
					ret += "invite_code" + ":" + this.invite_code + ";";
				}
				if(this.has_field.has_field(22)) {
					ret += "bind_status" + ":" + this.bind_status + ";";
				}
				if(this.has_field.has_field(23)) {
					ret += "target_bindcode" + ":" + this.target_bindcode + ";";
				}
				ret += "}";
				return ret;
			}
		}
		/// <summary>
		/// Short summary of a player: uid, name, flag, medal and level, each a single scalar or
		/// string.
		/// </summary>
		public class BasicPlayer : Sproto.SprotoTypeBase {
			/// <summary>
			/// Capacity 6 for flags 0 to 4; each flag index is the wire tag minus one.
			/// </summary>
			private static int max_field_count = 6;
			public BasicPlayer() : base(max_field_count) {}
			
			/// <summary>
			/// Decoding constructor; only the tags present in buffer become flagged fields.
			/// </summary>
			public BasicPlayer(byte[] buffer) : base(max_field_count, buffer) {
				decode();
			}
			
			// 玩家id
			private long _uid;
			public long uid {
				get { return _uid; }
				// uid is tag 1 here, so name moves to tag 2, unlike Basic, where name is tag 1.
				set { base.has_field.set_field(0, true); _uid = value; }
			}
			public bool HasUid {
				get { return base.has_field.has_field(0); }
			}
			
			// 玩家昵称
			private string _name;
			public string name {
				get { return _name; }
				set { base.has_field.set_field(1, true); _name = value; }
			}
			public bool HasName {
				get { return base.has_field.has_field(1); }
			}
			
			// 玩家头像
			private long _flag;
			public long flag {
				get { return _flag; }
				set { base.has_field.set_field(2, true); _flag = value; }
			}
			public bool HasFlag {
				get { return base.has_field.has_field(2); }
			}
			
			// 玩家奖牌数
			private long _medal;
			public long medal {
				get { return _medal; }
				set { base.has_field.set_field(3, true); _medal = value; }
			}
			public bool HasMedal {
				get { return base.has_field.has_field(3); }
			}
			
			// 玩家等级
			private long _level;
			public long level {
				get { return _level; }
				set { base.has_field.set_field(4, true); _level = value; }
			}
			public bool HasLevel {
				get { return base.has_field.has_field(4); }
			}
			
			
			protected override void decode() {
				int tag = -1;
				while (-1 != (tag = this.deserialize.read_tag())) {
					switch (tag) {
						case 1: {
							this.uid = this.deserialize.read_integer();
							break;
						}
						case 2: {
							// The string is read with read_string and passes through the name
							// setter, which sets flag 1.
							this.name = this.deserialize.read_string();
							break;
						}
						case 3: {
							this.flag = this.deserialize.read_integer();
							break;
						}
						case 4: {
							this.medal = this.deserialize.read_integer();
							break;
						}
						case 5: {
							this.level = this.deserialize.read_integer();
							break;
						}
						default:
							this.deserialize.read_unknow_data();
							break;
					}
				}
			}
			
			public override int encode(Sproto.SprotoStream stream) {
				// Five fields go out in ascending tag order; fields that were never flagged are
				// left out.
				this.serialize.open(stream);
				if(base.has_field.has_field(0)) {
					this.serialize.write_integer(this.uid, 1);
				}
				if(base.has_field.has_field(1)) {
					this.serialize.write_string(this.name, 2);
				}
				if(base.has_field.has_field(2)) {
					this.serialize.write_integer(this.flag, 3);
				}
				if(base.has_field.has_field(3)) {
					this.serialize.write_integer(this.medal, 4);
				}
				if(base.has_field.has_field(4)) {
					this.serialize.write_integer(this.level, 5);
				}
				return this.serialize.close();
			}
			
			/// <summary>
			/// Example: uid 5 and name "A" give "{uid:5;name:A;}".
			/// </summary>
			public override string ToString() {
				string ret = "{";
				if(this.has_field.has_field(0)) {
					ret += "uid" + ":" + this.uid + ";";
				}
				if(this.has_field.has_field(1)) {
					ret += "name" + ":" + this.name + ";";
				}
				if(this.has_field.has_field(2)) {
					ret += "flag" + ":" + this.flag + ";";
				}
				if(this.has_field.has_field(3)) {
					ret += "medal" + ":" + this.medal + ";";
				}
				if(this.has_field.has_field(4)) {
					ret += "level" + ":" + this.level + ";";
				}
				ret += "}";
				return ret;
			}
		}
		/// <summary>
		/// A deck description: a number, one hero value and a list of tower values; Basic.card_sets
		/// and VisiPlayer.card_sets each hold one.
		/// </summary>
		public class CardSet : Sproto.SprotoTypeBase {
			/// <summary>
			/// Capacity 4 for flags 0 to 2.
			/// </summary>
			private static int max_field_count = 4;
			public CardSet() : base(max_field_count) {}
			
			public CardSet(byte[] buffer) : base(max_field_count, buffer) {
				decode();
			}
			
			// 卡组编号
			private long _number;
			public long number {
				get { return _number; }
				set { base.has_field.set_field(0, true); _number = value; }
			}
			public bool HasNumber {
				get { return base.has_field.has_field(0); }
			}
			
			// 卡组携带的英雄
			private long _hero;
			public long hero {
				get { return _hero; }
				// hero is one long, not a Hero object; nothing here looks it up in Basic.heroes.
				set { base.has_field.set_field(1, true); _hero = value; }
			}
			public bool HasHero {
				get { return base.has_field.has_field(1); }
			}
			
			// 卡组携带的塔
			private System.Collections.Generic.List<long> _towers;
			public System.Collections.Generic.List<long> towers {
				get { return _towers; }
				// Flag 2 marks only that a list was assigned; entries added later are still
				// encoded, because encode reads the list when it runs.
				set { base.has_field.set_field(2, true); _towers = value; }
			}
			public bool HasTowers {
				get { return base.has_field.has_field(2); }
			}
			
			
			protected override void decode() {
				int tag = -1;
				while (-1 != (tag = this.deserialize.read_tag())) {
					switch (tag) {
						case 1: {
							this.number = this.deserialize.read_integer();
							break;
						}
						case 2: {
							this.hero = this.deserialize.read_integer();
							break;
						}
						case 3: {
							// read_integer_list returns the tower values as List<long>.
							this.towers = this.deserialize.read_integer_list();
							break;
						}
						default:
							this.deserialize.read_unknow_data();
							break;
					}
				}
			}
			
			public override int encode(Sproto.SprotoStream stream) {
				this.serialize.open(stream);
				if(base.has_field.has_field(0)) {
					this.serialize.write_integer(this.number, 1);
				}
				if(base.has_field.has_field(1)) {
					this.serialize.write_integer(this.hero, 2);
				}
				if(base.has_field.has_field(2)) {
					// The same long-list overload of write_integer as Basic.worker_list uses.
					this.serialize.write_integer(this.towers, 3);
				}
				return this.serialize.close();
			}
			
			/// <summary>
			/// Example: number 1, hero 5 and towers [2, 3] give "{number:1;hero:5;2;3;}"; tower
			/// values appear without a label.
			/// </summary>
			public override string ToString() {
				string ret = "{";
				if(this.has_field.has_field(0)) {
					ret += "number" + ":" + this.number + ";";
				}
				if(this.has_field.has_field(1)) {
					ret += "hero" + ":" + this.hero + ";";
				}
				if(this.has_field.has_field(2)) {
					foreach (long v in this.towers) {
						ret += v + ";";
					}
				}
				ret += "}";
				return ret;
			}
		}
		/// <summary>
		/// Result for one level: star and score counts, a receive value and an id;
		/// Basic.check_points and VisiPlayer.check_points key these by level.
		/// </summary>
		public class CheckPoint : Sproto.SprotoTypeBase {
			/// <summary>
			/// Capacity 6 for flags 0 to 4.
			/// </summary>
			private static int max_field_count = 6;
			public CheckPoint() : base(max_field_count) {}
			
			public CheckPoint(byte[] buffer) : base(max_field_count, buffer) {
				decode();
			}
			
			// 关卡id
			private long _level;
			public long level {
				get { return _level; }
				// level is also the dictionary key in both containers, so one map cannot hold two
				// CheckPoints with the same level.
				set { base.has_field.set_field(0, true); _level = value; }
			}
			public bool HasLevel {
				get { return base.has_field.has_field(0); }
			}
			
			// 获得的星星
			private long _star;
			public long star {
				get { return _star; }
				set { base.has_field.set_field(1, true); _star = value; }
			}
			public bool HasStar {
				get { return base.has_field.has_field(1); }
			}
			
			// 获得的分数
			private long _score;
			public long score {
				get { return _score; }
				set { base.has_field.set_field(2, true); _score = value; }
			}
			public bool HasScore {
				get { return base.has_field.has_field(2); }
			}
			
			// 领取成就(领取成就为1)
			private long _receive;
			public long receive {
				get { return _receive; }
				set { base.has_field.set_field(3, true); _receive = value; }
			}
			public bool HasReceive {
				get { return base.has_field.has_field(3); }
			}
			
			// 关卡1-1_1、1-1_2, 没有_2就是没有挂机, 挂机的时候是1-1_1_2, 但是星星是在1-1_1获得的
			private long _id;
			public long id {
				get { return _id; }
				// id is flag 4 and tag 5, and it plays no part in keying.
				set { base.has_field.set_field(4, true); _id = value; }
			}
			public bool HasId {
				get { return base.has_field.has_field(4); }
			}
			
			
			protected override void decode() {
				int tag = -1;
				while (-1 != (tag = this.deserialize.read_tag())) {
					// Tags 1 to 5 map to flags 0 to 4 through the setters.
					switch (tag) {
						case 1: {
							this.level = this.deserialize.read_integer();
							break;
						}
						case 2: {
							this.star = this.deserialize.read_integer();
							break;
						}
						case 3: {
							this.score = this.deserialize.read_integer();
							break;
						}
						case 4: {
							this.receive = this.deserialize.read_integer();
							break;
						}
						case 5: {
							this.id = this.deserialize.read_integer();
							break;
						}
						default:
							this.deserialize.read_unknow_data();
							break;
					}
				}
			}
			
			public override int encode(Sproto.SprotoStream stream) {
				// Five integer writes in tag order; a CheckPoint without level flagged is sent
				// without its key field.
				this.serialize.open(stream);
				if(base.has_field.has_field(0)) {
					this.serialize.write_integer(this.level, 1);
				}
				if(base.has_field.has_field(1)) {
					this.serialize.write_integer(this.star, 2);
				}
				if(base.has_field.has_field(2)) {
					this.serialize.write_integer(this.score, 3);
				}
				if(base.has_field.has_field(3)) {
					this.serialize.write_integer(this.receive, 4);
				}
				if(base.has_field.has_field(4)) {
					this.serialize.write_integer(this.id, 5);
				}
				return this.serialize.close();
			}
			
			/// <summary>
			/// Example: level 2 and star 3 flagged give "{level:2;star:3;}".
			/// </summary>
			public override string ToString() {
				string ret = "{";
				if(this.has_field.has_field(0)) {
					ret += "level" + ":" + this.level + ";";
				}
				if(this.has_field.has_field(1)) {
					ret += "star" + ":" + this.star + ";";
				}
				if(this.has_field.has_field(2)) {
					ret += "score" + ":" + this.score + ";";
				}
				if(this.has_field.has_field(3)) {
					ret += "receive" + ":" + this.receive + ";";
				}
				if(this.has_field.has_field(4)) {
					ret += "id" + ":" + this.id + ";";
				}
				ret += "}";
				return ret;
			}
		}
		/// <summary>
		/// An id plus a List&lt;Item&gt;; being a list, it may hold several Items with the same id,
		/// unlike the dictionaries keyed by Item.id.
		/// </summary>
		public class Chest : Sproto.SprotoTypeBase {
			/// <summary>
			/// Capacity 3 for flags 0 and 1.
			/// </summary>
			private static int max_field_count = 3;
			public Chest() : base(max_field_count) {}
			
			public Chest(byte[] buffer) : base(max_field_count, buffer) {
				decode();
			}
			
			// 宝箱id
			private long _id;
			public long id {
				get { return _id; }
				set { base.has_field.set_field(0, true); _id = value; }
			}
			public bool HasId {
				get { return base.has_field.has_field(0); }
			}
			
			// 宝箱内的物品
			private System.Collections.Generic.List<Item> _items;
			public System.Collections.Generic.List<Item> items {
				get { return _items; }
				// Flag 1 marks only that a list was assigned.
				set { base.has_field.set_field(1, true); _items = value; }
			}
			public bool HasItems {
				get { return base.has_field.has_field(1); }
			}
			
			
			protected override void decode() {
				int tag = -1;
				while (-1 != (tag = this.deserialize.read_tag())) {
					switch (tag) {
						case 1: {
							this.id = this.deserialize.read_integer();
							break;
						}
						case 2: {
							// read_obj_list<Item> decodes every embedded Item through Item's own
							// decode.
							this.items = this.deserialize.read_obj_list<Item>();
							break;
						}
						default:
							this.deserialize.read_unknow_data();
							break;
					}
				}
			}
			
			public override int encode(Sproto.SprotoStream stream) {
				this.serialize.open(stream);
				if(base.has_field.has_field(0)) {
					this.serialize.write_integer(this.id, 1);
				}
				if(base.has_field.has_field(1)) {
					// write_obj<Item> pairs with read_obj_list<Item> for tag 2.
					this.serialize.write_obj<Item>(this.items, 2);
				}
				return this.serialize.close();
			}
			
			/// <summary>
			/// Example: id 9 with one Item of id 1 and count 2 gives "{id:9;{id:1;count:2;};}".
			/// </summary>
			public override string ToString() {
				string ret = "{";
				if(this.has_field.has_field(0)) {
					ret += "id" + ":" + this.id + ";";
				}
				if(this.has_field.has_field(1)) {
					foreach (Item v in this.items) {
						ret += v + ";";
					}
				}
				ret += "}";
				return ret;
			}
		}
		/// <summary>
		/// Summary of another player: a string account_id, a numeric uid, level, cp_max_level and
		/// medal.
		/// </summary>
		public class FriendBaseInfo : Sproto.SprotoTypeBase {
			/// <summary>
			/// Capacity 6 for flags 0 to 4.
			/// </summary>
			private static int max_field_count = 6;
			public FriendBaseInfo() : base(max_field_count) {}
			
			public FriendBaseInfo(byte[] buffer) : base(max_field_count, buffer) {
				decode();
			}
			
			// 账户id
			private string _account_id;
			public string account_id {
				get { return _account_id; }
				// account_id is a string at tag 1, separate from the long uid at tag 2.
				set { base.has_field.set_field(0, true); _account_id = value; }
			}
			public bool HasAccount_id {
				get { return base.has_field.has_field(0); }
			}
			
			// 角色id
			private long _uid;
			public long uid {
				get { return _uid; }
				set { base.has_field.set_field(1, true); _uid = value; }
			}
			public bool HasUid {
				get { return base.has_field.has_field(1); }
			}
			
			// 账号等级
			private long _level;
			public long level {
				get { return _level; }
				set { base.has_field.set_field(2, true); _level = value; }
			}
			public bool HasLevel {
				get { return base.has_field.has_field(2); }
			}
			
			// 账号最大关卡
			private long _cp_max_level;
			public long cp_max_level {
				get { return _cp_max_level; }
				set { base.has_field.set_field(3, true); _cp_max_level = value; }
			}
			public bool HasCp_max_level {
				get { return base.has_field.has_field(3); }
			}
			
			/// <summary>
			/// medal is flag 4 and tag 5, the last field of this type.
			/// </summary>
			private long _medal;
			public long medal {
				get { return _medal; }
				set { base.has_field.set_field(4, true); _medal = value; }
			}
			public bool HasMedal {
				get { return base.has_field.has_field(4); }
			}
			
			
			protected override void decode() {
				int tag = -1;
				while (-1 != (tag = this.deserialize.read_tag())) {
					switch (tag) {
						case 1: {
							// Tag 1 is read as a string; a sender that puts an integer at tag 1
							// does not match this reader.
							this.account_id = this.deserialize.read_string();
							break;
						}
						case 2: {
							this.uid = this.deserialize.read_integer();
							break;
						}
						case 3: {
							this.level = this.deserialize.read_integer();
							break;
						}
						case 4: {
							this.cp_max_level = this.deserialize.read_integer();
							break;
						}
						case 5: {
							this.medal = this.deserialize.read_integer();
							break;
						}
						default:
							this.deserialize.read_unknow_data();
							break;
					}
				}
			}
			
			public override int encode(Sproto.SprotoStream stream) {
				// Writes go out in tag order 1 to 5, the string first.
				this.serialize.open(stream);
				if(base.has_field.has_field(0)) {
					this.serialize.write_string(this.account_id, 1);
				}
				if(base.has_field.has_field(1)) {
					this.serialize.write_integer(this.uid, 2);
				}
				if(base.has_field.has_field(2)) {
					this.serialize.write_integer(this.level, 3);
				}
				if(base.has_field.has_field(3)) {
					this.serialize.write_integer(this.cp_max_level, 4);
				}
				if(base.has_field.has_field(4)) {
					this.serialize.write_integer(this.medal, 5);
				}
				return this.serialize.close();
			}
			
			/// <summary>
			/// Example: uid 4 and level 10 flagged give "{uid:4;level:10;}".
			/// </summary>
			public override string ToString() {
				string ret = "{";
				if(this.has_field.has_field(0)) {
					ret += "account_id" + ":" + this.account_id + ";";
				}
				if(this.has_field.has_field(1)) {
					ret += "uid" + ":" + this.uid + ";";
				}
				if(this.has_field.has_field(2)) {
					ret += "level" + ":" + this.level + ";";
				}
				if(this.has_field.has_field(3)) {
					ret += "cp_max_level" + ":" + this.cp_max_level + ";";
				}
				if(this.has_field.has_field(4)) {
					ret += "medal" + ":" + this.medal + ";";
				}
				ret += "}";
				return ret;
			}
		}
		/// <summary>
		/// Tutorial position given as a current id plus a list of ids; Personal.guide_progress
		/// carries one under tag 40.
		/// </summary>
		public class GuideProgress : Sproto.SprotoTypeBase {
			/// <summary>
			/// Capacity 3 for flags 0 and 1.
			/// </summary>
			private static int max_field_count = 3;
			public GuideProgress() : base(max_field_count) {}
			
			public GuideProgress(byte[] buffer) : base(max_field_count, buffer) {
				decode();
			}
			
			// 当前引导节点
			private long _current_id;
			public long current_id {
				get { return _current_id; }
				set { base.has_field.set_field(0, true); _current_id = value; }
			}
			public bool HasCurrent_id {
				get { return base.has_field.has_field(0); }
			}
			
			// 当前引导步骤
			private System.Collections.Generic.List<long> _excuted_ids;
			public System.Collections.Generic.List<long> excuted_ids {
				get { return _excuted_ids; }
				// Flags the list reference; an empty list assigned here is still flagged and
				// encoded.
				set { base.has_field.set_field(1, true); _excuted_ids = value; }
			}
			public bool HasExcuted_ids {
				get { return base.has_field.has_field(1); }
			}
			
			
			protected override void decode() {
				int tag = -1;
				while (-1 != (tag = this.deserialize.read_tag())) {
					switch (tag) {
						case 1: {
							this.current_id = this.deserialize.read_integer();
							break;
						}
						case 2: {
							// read_integer_list returns the ids as List<long>.
							this.excuted_ids = this.deserialize.read_integer_list();
							break;
						}
						default:
							this.deserialize.read_unknow_data();
							break;
					}
				}
			}
			
			public override int encode(Sproto.SprotoStream stream) {
				this.serialize.open(stream);
				if(base.has_field.has_field(0)) {
					this.serialize.write_integer(this.current_id, 1);
				}
				if(base.has_field.has_field(1)) {
					this.serialize.write_integer(this.excuted_ids, 2);
				}
				return this.serialize.close();
			}
			
			/// <summary>
			/// Example: current_id 4 and excuted_ids [1, 2] give "{current_id:4;1;2;}".
			/// </summary>
			public override string ToString() {
				string ret = "{";
				if(this.has_field.has_field(0)) {
					ret += "current_id" + ":" + this.current_id + ";";
				}
				if(this.has_field.has_field(1)) {
					foreach (long v in this.excuted_ids) {
						ret += v + ";";
					}
				}
				ret += "}";
				return ret;
			}
		}
		/// <summary>
		/// One hero's level, exp and star, plus a list of HeroFeature; Basic.heroes keys these by
		/// hero_id.
		/// </summary>
		public class Hero : Sproto.SprotoTypeBase {
			/// <summary>
			/// Capacity 6 for flags 0 to 4.
			/// </summary>
			private static int max_field_count = 6;
			public Hero() : base(max_field_count) {}
			
			public Hero(byte[] buffer) : base(max_field_count, buffer) {
				decode();
			}
			
			// 英雄编号
			private long _hero_id;
			public long hero_id {
				get { return _hero_id; }
				set { base.has_field.set_field(0, true); _hero_id = value; }
			}
			public bool HasHero_id {
				get { return base.has_field.has_field(0); }
			}
			
			// 等级
			private long _level;
			public long level {
				get { return _level; }
				set { base.has_field.set_field(1, true); _level = value; }
			}
			public bool HasLevel {
				get { return base.has_field.has_field(1); }
			}
			
			// 经验
			private long _exp;
			public long exp {
				get { return _exp; }
				set { base.has_field.set_field(2, true); _exp = value; }
			}
			public bool HasExp {
				get { return base.has_field.has_field(2); }
			}
			
			// 英雄特性
			private System.Collections.Generic.List<HeroFeature> _features;
			public System.Collections.Generic.List<HeroFeature> features {
				get { return _features; }
				// A list, so one feature_id may appear in several HeroFeature entries.
				set { base.has_field.set_field(3, true); _features = value; }
			}
			public bool HasFeatures {
				get { return base.has_field.has_field(3); }
			}
			
			// 星阶
			private long _star;
			public long star {
				get { return _star; }
				set { base.has_field.set_field(4, true); _star = value; }
			}
			public bool HasStar {
				get { return base.has_field.has_field(4); }
			}
			
			
			protected override void decode() {
				int tag = -1;
				while (-1 != (tag = this.deserialize.read_tag())) {
					switch (tag) {
						case 1: {
							this.hero_id = this.deserialize.read_integer();
							break;
						}
						case 2: {
							this.level = this.deserialize.read_integer();
							break;
						}
						case 3: {
							this.exp = this.deserialize.read_integer();
							break;
						}
						case 4: {
							// read_obj_list<HeroFeature> decodes each entry with HeroFeature's
							// decode.
							this.features = this.deserialize.read_obj_list<HeroFeature>();
							break;
						}
						case 5: {
							this.star = this.deserialize.read_integer();
							break;
						}
						default:
							this.deserialize.read_unknow_data();
							break;
					}
				}
			}
			
			public override int encode(Sproto.SprotoStream stream) {
				this.serialize.open(stream);
				if(base.has_field.has_field(0)) {
					this.serialize.write_integer(this.hero_id, 1);
				}
				if(base.has_field.has_field(1)) {
					this.serialize.write_integer(this.level, 2);
				}
				if(base.has_field.has_field(2)) {
					this.serialize.write_integer(this.exp, 3);
				}
				if(base.has_field.has_field(3)) {
					// write_obj<HeroFeature> pairs with the list reader for tag 4.
					this.serialize.write_obj<HeroFeature>(this.features, 4);
				}
				if(base.has_field.has_field(4)) {
					this.serialize.write_integer(this.star, 5);
				}
				return this.serialize.close();
			}
			
			/// <summary>
			/// Example: hero_id 3 with one feature of feature_id 8 and point 1 gives
			/// "{hero_id:3;{feature_id:8;point:1;};}".
			/// </summary>
			public override string ToString() {
				string ret = "{";
				if(this.has_field.has_field(0)) {
					ret += "hero_id" + ":" + this.hero_id + ";";
				}
				if(this.has_field.has_field(1)) {
					ret += "level" + ":" + this.level + ";";
				}
				if(this.has_field.has_field(2)) {
					ret += "exp" + ":" + this.exp + ";";
				}
				if(this.has_field.has_field(3)) {
					foreach (HeroFeature v in this.features) {
						ret += v + ";";
					}
				}
				if(this.has_field.has_field(4)) {
					ret += "star" + ":" + this.star + ";";
				}
				ret += "}";
				return ret;
			}
		}
		/// <summary>
		/// A feature_id and point pair, held inside Hero.features.
		/// </summary>
		public class HeroFeature : Sproto.SprotoTypeBase {
			/// <summary>
			/// Capacity 3 for flags 0 and 1.
			/// </summary>
			private static int max_field_count = 3;
			public HeroFeature() : base(max_field_count) {}
			
			public HeroFeature(byte[] buffer) : base(max_field_count, buffer) {
				decode();
			}
			
			// 特性id
			private long _feature_id;
			public long feature_id {
				get { return _feature_id; }
				set { base.has_field.set_field(0, true); _feature_id = value; }
			}
			public bool HasFeature_id {
				get { return base.has_field.has_field(0); }
			}
			
			// 特性点数
			private long _point;
			public long point {
				get { return _point; }
				set { base.has_field.set_field(1, true); _point = value; }
			}
			public bool HasPoint {
				get { return base.has_field.has_field(1); }
			}
			
			
			protected override void decode() {
				int tag = -1;
				while (-1 != (tag = this.deserialize.read_tag())) {
					switch (tag) {
						case 1: {
							this.feature_id = this.deserialize.read_integer();
							break;
						}
						case 2: {
							this.point = this.deserialize.read_integer();
							break;
						}
						default:
							this.deserialize.read_unknow_data();
							break;
					}
				}
			}
			
			public override int encode(Sproto.SprotoStream stream) {
				this.serialize.open(stream);
				if(base.has_field.has_field(0)) {
					this.serialize.write_integer(this.feature_id, 1);
				}
				if(base.has_field.has_field(1)) {
					this.serialize.write_integer(this.point, 2);
				}
				return this.serialize.close();
			}
			
			/// <summary>
			/// Example: feature_id 8 and point 1 give "{feature_id:8;point:1;}".
			/// </summary>
			public override string ToString() {
				string ret = "{";
				if(this.has_field.has_field(0)) {
					ret += "feature_id" + ":" + this.feature_id + ";";
				}
				if(this.has_field.has_field(1)) {
					ret += "point" + ":" + this.point + ";";
				}
				ret += "}";
				return ret;
			}
		}
		/// <summary>
		/// Gift record with group_id, progress and introduce_during integers;
		/// Personal.introduce_gift keys these by group_id.
		/// </summary>
		public class IntroduceGift : Sproto.SprotoTypeBase {
			/// <summary>
			/// Capacity 4 for flags 0 to 2.
			/// </summary>
			private static int max_field_count = 4;
			public IntroduceGift() : base(max_field_count) {}
			
			public IntroduceGift(byte[] buffer) : base(max_field_count, buffer) {
				decode();
			}
			
			// 礼包id
			private long _group_id;
			public long group_id {
				get { return _group_id; }
				// group_id is the dictionary key through Personal.gen_key_delegate_21, so keep it
				// equal to the key when encoding.
				set { base.has_field.set_field(0, true); _group_id = value; }
			}
			public bool HasGroup_id {
				get { return base.has_field.has_field(0); }
			}
			
			// 购买状态
			private long _progress;
			public long progress {
				get { return _progress; }
				set { base.has_field.set_field(1, true); _progress = value; }
			}
			public bool HasProgress {
				get { return base.has_field.has_field(1); }
			}
			
			// 推荐时长
			private long _introduce_during;
			public long introduce_during {
				get { return _introduce_during; }
				set { base.has_field.set_field(2, true); _introduce_during = value; }
			}
			public bool HasIntroduce_during {
				get { return base.has_field.has_field(2); }
			}
			
			
			protected override void decode() {
				int tag = -1;
				while (-1 != (tag = this.deserialize.read_tag())) {
					switch (tag) {
						case 1: {
							this.group_id = this.deserialize.read_integer();
							break;
						}
						case 2: {
							this.progress = this.deserialize.read_integer();
							break;
						}
						case 3: {
							this.introduce_during = this.deserialize.read_integer();
							break;
						}
						default:
							this.deserialize.read_unknow_data();
							break;
					}
				}
			}
			
			public override int encode(Sproto.SprotoStream stream) {
				this.serialize.open(stream);
				if(base.has_field.has_field(0)) {
					this.serialize.write_integer(this.group_id, 1);
				}
				if(base.has_field.has_field(1)) {
					this.serialize.write_integer(this.progress, 2);
				}
				if(base.has_field.has_field(2)) {
					this.serialize.write_integer(this.introduce_during, 3);
				}
				return this.serialize.close();
			}
			
			/// <summary>
			/// Example: group_id 2 and progress 1 give "{group_id:2;progress:1;}".
			/// </summary>
			public override string ToString() {
				string ret = "{";
				if(this.has_field.has_field(0)) {
					ret += "group_id" + ":" + this.group_id + ";";
				}
				if(this.has_field.has_field(1)) {
					ret += "progress" + ":" + this.progress + ";";
				}
				if(this.has_field.has_field(2)) {
					ret += "introduce_during" + ":" + this.introduce_during + ";";
				}
				ret += "}";
				return ret;
			}
		}
		/// <summary>
		/// An id and a state value; TriggerIntroduceGift.info keys these by id.
		/// </summary>
		public class IntroduceState : Sproto.SprotoTypeBase {
			/// <summary>
			/// Capacity 3 for flags 0 and 1.
			/// </summary>
			private static int max_field_count = 3;
			public IntroduceState() : base(max_field_count) {}
			
			public IntroduceState(byte[] buffer) : base(max_field_count, buffer) {
				decode();
			}
			
			// 礼包id
			private long _id;
			public long id {
				get { return _id; }
				set { base.has_field.set_field(0, true); _id = value; }
			}
			public bool HasId {
				get { return base.has_field.has_field(0); }
			}
			
			// 当前阶段（0:未触发；1:已触发）
			private long _state;
			public long state {
				get { return _state; }
				set { base.has_field.set_field(1, true); _state = value; }
			}
			public bool HasState {
				get { return base.has_field.has_field(1); }
			}
			
			
			protected override void decode() {
				int tag = -1;
				while (-1 != (tag = this.deserialize.read_tag())) {
					switch (tag) {
						case 1: {
							this.id = this.deserialize.read_integer();
							break;
						}
						case 2: {
							this.state = this.deserialize.read_integer();
							break;
						}
						default:
							this.deserialize.read_unknow_data();
							break;
					}
				}
			}
			
			public override int encode(Sproto.SprotoStream stream) {
				this.serialize.open(stream);
				if(base.has_field.has_field(0)) {
					this.serialize.write_integer(this.id, 1);
				}
				if(base.has_field.has_field(1)) {
					this.serialize.write_integer(this.state, 2);
				}
				return this.serialize.close();
			}
			
			/// <summary>
			/// Example: id 6 and state 1 give "{id:6;state:1;}".
			/// </summary>
			public override string ToString() {
				string ret = "{";
				if(this.has_field.has_field(0)) {
					ret += "id" + ":" + this.id + ";";
				}
				if(this.has_field.has_field(1)) {
					ret += "state" + ":" + this.state + ";";
				}
				ret += "}";
				return ret;
			}
		}
		/// <summary>
		/// State of one invasion run: counters and ids, a reward dictionary of Items and a list of
		/// limit ids; Personal.invade_battle_info carries one under tag 27.
		/// </summary>
		public class InvadeBattleInfo : Sproto.SprotoTypeBase {
			/// <summary>
			/// Capacity 8 for flags 0 to 6; each flag index is the wire tag minus one.
			/// </summary>
			private static int max_field_count = 8;
			public InvadeBattleInfo() : base(max_field_count) {}
			
			public InvadeBattleInfo(byte[] buffer) : base(max_field_count, buffer) {
				decode();
			}
			
			// 当前波数
			private long _cur_count;
			public long cur_count {
				get { return _cur_count; }
				set { base.has_field.set_field(0, true); _cur_count = value; }
			}
			public bool HasCur_count {
				get { return base.has_field.has_field(0); }
			}
			
			// 地图关卡id
			private long _map_level_id;
			public long map_level_id {
				get { return _map_level_id; }
				set { base.has_field.set_field(1, true); _map_level_id = value; }
			}
			public bool HasMap_level_id {
				get { return base.has_field.has_field(1); }
			}
			
			// 本次入侵类型
			private long _invade_id;
			public long invade_id {
				get { return _invade_id; }
				set { base.has_field.set_field(2, true); _invade_id = value; }
			}
			public bool HasInvade_id {
				get { return base.has_field.has_field(2); }
			}
			
			// 本次boss节点
			private long _boss_id;
			public long boss_id {
				get { return _boss_id; }
				set { base.has_field.set_field(3, true); _boss_id = value; }
			}
			public bool HasBoss_id {
				get { return base.has_field.has_field(3); }
			}
			
			// 战斗胜利奖励
			private System.Collections.Generic.Dictionary<long, Item> _reward;
			public System.Collections.Generic.Dictionary<long, Item> reward {
				get { return _reward; }
				// reward is a Dictionary keyed by Item.id, unlike Mail.attachment and Chest.items,
				// which are lists.
				set { base.has_field.set_field(4, true); _reward = value; }
			}
			public bool HasReward {
				get { return base.has_field.has_field(4); }
			}
			
			// 入侵背景限制
			private System.Collections.Generic.List<long> _limit_id;
			public System.Collections.Generic.List<long> limit_id {
				get { return _limit_id; }
				set { base.has_field.set_field(5, true); _limit_id = value; }
			}
			public bool HasLimit_id {
				get { return base.has_field.has_field(5); }
			}
			
			// 玩家进入的入侵路径
			private long _path_idx;
			public long path_idx {
				get { return _path_idx; }
				set { base.has_field.set_field(6, true); _path_idx = value; }
			}
			public bool HasPath_idx {
				get { return base.has_field.has_field(6); }
			}
			
			
			/// <summary>
			/// Key selector for reward: each decoded Item lands under its own id, and as a
			/// dictionary, reward can hold only one entry per id.
			/// </summary>
			private static Sproto.SprotoTypeDeserialize.gen_key_func<long, Item> gen_key_delegate_4 = (Item v) => { return v.id; };
			
			protected override void decode() {
				int tag = -1;
				while (-1 != (tag = this.deserialize.read_tag())) {
					switch (tag) {
						case 1: {
							this.cur_count = this.deserialize.read_integer();
							break;
						}
						case 2: {
							this.map_level_id = this.deserialize.read_integer();
							break;
						}
						case 3: {
							this.invade_id = this.deserialize.read_integer();
							break;
						}
						case 4: {
							this.boss_id = this.deserialize.read_integer();
							break;
						}
						case 5: {
							// read_map gets the selector, so each Item's id becomes its key.
							this.reward = this.deserialize.read_map<long, Item>(gen_key_delegate_4);
							break;
						}
						case 6: {
							// The limit ids come back as List<long>.
							this.limit_id = this.deserialize.read_integer_list();
							break;
						}
						case 7: {
							this.path_idx = this.deserialize.read_integer();
							break;
						}
						default:
							this.deserialize.read_unknow_data();
							break;
					}
				}
			}
			
			public override int encode(Sproto.SprotoStream stream) {
				this.serialize.open(stream);
				if(base.has_field.has_field(0)) {
					this.serialize.write_integer(this.cur_count, 1);
				}
				if(base.has_field.has_field(1)) {
					this.serialize.write_integer(this.map_level_id, 2);
				}
				if(base.has_field.has_field(2)) {
					this.serialize.write_integer(this.invade_id, 3);
				}
				if(base.has_field.has_field(3)) {
					this.serialize.write_integer(this.boss_id, 4);
				}
				if(base.has_field.has_field(4)) {
					// write_obj<long, Item> pairs with read_map for tag 5.
					this.serialize.write_obj<long, Item>(this.reward, 5);
				}
				if(base.has_field.has_field(5)) {
					this.serialize.write_integer(this.limit_id, 6);
				}
				if(base.has_field.has_field(6)) {
					this.serialize.write_integer(this.path_idx, 7);
				}
				return this.serialize.close();
			}
			
			/// <summary>
			/// Example: cur_count 2 and a reward holding an Item with id 5 and count 10 give
			/// "{cur_count:2;5,{id:5;count:10;};}".
			/// </summary>
			public override string ToString() {
				string ret = "{";
				if(this.has_field.has_field(0)) {
					ret += "cur_count" + ":" + this.cur_count + ";";
				}
				if(this.has_field.has_field(1)) {
					ret += "map_level_id" + ":" + this.map_level_id + ";";
				}
				if(this.has_field.has_field(2)) {
					ret += "invade_id" + ":" + this.invade_id + ";";
				}
				if(this.has_field.has_field(3)) {
					ret += "boss_id" + ":" + this.boss_id + ";";
				}
				if(this.has_field.has_field(4)) {
					foreach (KeyValuePair<long, Item> pair in this.reward) {
						ret += pair.Key + "," + pair.Value + ";";
					}
				}
				if(this.has_field.has_field(5)) {
					foreach (long v in this.limit_id) {
						ret += v + ";";
					}
				}
				if(this.has_field.has_field(6)) {
					ret += "path_idx" + ":" + this.path_idx + ";";
				}
				ret += "}";
				return ret;
			}
		}
		/// <summary>
		/// An id and count pair: Basic.items and InvadeBattleInfo.reward key it by id, while
		/// Chest.items and Mail.attachment keep it in lists.
		/// </summary>
		public class Item : Sproto.SprotoTypeBase {
			/// <summary>
			/// Capacity 3 for flags 0 and 1.
			/// </summary>
			private static int max_field_count = 3;
			public Item() : base(max_field_count) {}
			
			public Item(byte[] buffer) : base(max_field_count, buffer) {
				decode();
			}
			
			/// <summary>
			/// id is flag 0 and tag 1, and it is the key that gen_key_delegate_8 in Basic and
			/// gen_key_delegate_4 in InvadeBattleInfo read.
			/// </summary>
			private long _id;
			public long id {
				get { return _id; }
				set { base.has_field.set_field(0, true); _id = value; }
			}
			public bool HasId {
				get { return base.has_field.has_field(0); }
			}
			
			// 数量
			private long _count;
			public long count {
				get { return _count; }
				// count is flag 1 and tag 2.
				set { base.has_field.set_field(1, true); _count = value; }
			}
			public bool HasCount {
				get { return base.has_field.has_field(1); }
			}
			
			
			protected override void decode() {
				int tag = -1;
				while (-1 != (tag = this.deserialize.read_tag())) {
					switch (tag) {
						case 1: {
							this.id = this.deserialize.read_integer();
							break;
						}
						case 2: {
							this.count = this.deserialize.read_integer();
							break;
						}
						default:
							this.deserialize.read_unknow_data();
							break;
					}
				}
			}
			
			public override int encode(Sproto.SprotoStream stream) {
				this.serialize.open(stream);
				if(base.has_field.has_field(0)) {
					this.serialize.write_integer(this.id, 1);
				}
				if(base.has_field.has_field(1)) {
					this.serialize.write_integer(this.count, 2);
				}
				return this.serialize.close();
			}
			
			/// <summary>
			/// Example: id 7 and count 3 give "{id:7;count:3;}".
			/// </summary>
			public override string ToString() {
				string ret = "{";
				if(this.has_field.has_field(0)) {
					ret += "id" + ":" + this.id + ";";
				}
				if(this.has_field.has_field(1)) {
					ret += "count" + ":" + this.count + ";";
				}
				ret += "}";
				return ret;
			}
		}
		/// <summary>
		/// A message with four strings, send and expire integers and a list of attached Items.
		/// </summary>
		public class Mail : Sproto.SprotoTypeBase {
			/// <summary>
			/// Capacity 8 for flags 0 to 6.
			/// </summary>
			private static int max_field_count = 8;
			public Mail() : base(max_field_count) {}
			
			public Mail(byte[] buffer) : base(max_field_count, buffer) {
				decode();
			}
			
			// 邮件委托id
			private string _mail_id;
			public string mail_id {
				get { return _mail_id; }
				// mail_id is a string read with read_string, not a number.
				set { base.has_field.set_field(0, true); _mail_id = value; }
			}
			public bool HasMail_id {
				get { return base.has_field.has_field(0); }
			}
			
			// 邮件发送者
			private string _sender;
			public string sender {
				get { return _sender; }
				set { base.has_field.set_field(1, true); _sender = value; }
			}
			public bool HasSender {
				get { return base.has_field.has_field(1); }
			}
			
			// 邮件标题
			private string _title;
			public string title {
				get { return _title; }
				set { base.has_field.set_field(2, true); _title = value; }
			}
			public bool HasTitle {
				get { return base.has_field.has_field(2); }
			}
			
			// 邮件内容
			private string _content;
			public string content {
				get { return _content; }
				set { base.has_field.set_field(3, true); _content = value; }
			}
			public bool HasContent {
				get { return base.has_field.has_field(3); }
			}
			
			// 邮件发送时间
			private long _send_ts;
			public long send_ts {
				get { return _send_ts; }
				set { base.has_field.set_field(4, true); _send_ts = value; }
			}
			public bool HasSend_ts {
				get { return base.has_field.has_field(4); }
			}
			
			// 邮件失效时间
			private long _expire_ts;
			public long expire_ts {
				get { return _expire_ts; }
				set { base.has_field.set_field(5, true); _expire_ts = value; }
			}
			public bool HasExpire_ts {
				get { return base.has_field.has_field(5); }
			}
			
			// 附件
			private System.Collections.Generic.List<Item> _attachment;
			public System.Collections.Generic.List<Item> attachment {
				get { return _attachment; }
				// attachment is a List<Item>, so one Item id may occur more than once.
				set { base.has_field.set_field(6, true); _attachment = value; }
			}
			public bool HasAttachment {
				get { return base.has_field.has_field(6); }
			}
			
			
			protected override void decode() {
				int tag = -1;
				while (-1 != (tag = this.deserialize.read_tag())) {
					switch (tag) {
						case 1: {
							this.mail_id = this.deserialize.read_string();
							break;
						}
						case 2: {
							this.sender = this.deserialize.read_string();
							break;
						}
						case 3: {
							this.title = this.deserialize.read_string();
							break;
						}
						case 4: {
							this.content = this.deserialize.read_string();
							break;
						}
						case 5: {
							this.send_ts = this.deserialize.read_integer();
							break;
						}
						case 6: {
							this.expire_ts = this.deserialize.read_integer();
							break;
						}
						case 7: {
							// read_obj_list<Item> decodes each attachment through Item's decode.
							this.attachment = this.deserialize.read_obj_list<Item>();
							break;
						}
						default:
							this.deserialize.read_unknow_data();
							break;
					}
				}
			}
			
			public override int encode(Sproto.SprotoStream stream) {
				this.serialize.open(stream);
				if(base.has_field.has_field(0)) {
					this.serialize.write_string(this.mail_id, 1);
				}
				if(base.has_field.has_field(1)) {
					this.serialize.write_string(this.sender, 2);
				}
				if(base.has_field.has_field(2)) {
					this.serialize.write_string(this.title, 3);
				}
				if(base.has_field.has_field(3)) {
					this.serialize.write_string(this.content, 4);
				}
				if(base.has_field.has_field(4)) {
					this.serialize.write_integer(this.send_ts, 5);
				}
				if(base.has_field.has_field(5)) {
					this.serialize.write_integer(this.expire_ts, 6);
				}
				if(base.has_field.has_field(6)) {
					// write_obj<Item> pairs with the list reader for tag 7.
					this.serialize.write_obj<Item>(this.attachment, 7);
				}
				return this.serialize.close();
			}
			
			/// <summary>
			/// A flagged string holding null shows as an empty value, for instance "title:;", and
			/// attachments print without a label.
			/// </summary>
			public override string ToString() {
				string ret = "{";
				if(this.has_field.has_field(0)) {
					ret += "mail_id" + ":" + this.mail_id + ";";
				}
				if(this.has_field.has_field(1)) {
					ret += "sender" + ":" + this.sender + ";";
				}
				if(this.has_field.has_field(2)) {
					ret += "title" + ":" + this.title + ";";
				}
				if(this.has_field.has_field(3)) {
					ret += "content" + ":" + this.content + ";";
				}
				if(this.has_field.has_field(4)) {
					ret += "send_ts" + ":" + this.send_ts + ";";
				}
				if(this.has_field.has_field(5)) {
					ret += "expire_ts" + ":" + this.expire_ts + ";";
				}
				if(this.has_field.has_field(6)) {
					foreach (Item v in this.attachment) {
						ret += v + ";";
					}
				}
				ret += "}";
				return ret;
			}
		}
		/// <summary>
		/// State, last-claim value and remaining count for one card; Personal.monthly_card_info
		/// holds one under tag 33.
		/// </summary>
		public class MonthlyCard : Sproto.SprotoTypeBase {
			/// <summary>
			/// Capacity 4 for flags 0 to 2.
			/// </summary>
			private static int max_field_count = 4;
			public MonthlyCard() : base(max_field_count) {}
			
			public MonthlyCard(byte[] buffer) : base(max_field_count, buffer) {
				decode();
			}
			
			// 月卡状态
			private long _state;
			public long state {
				get { return _state; }
				set { base.has_field.set_field(0, true); _state = value; }
			}
			public bool HasState {
				get { return base.has_field.has_field(0); }
			}
			
			// 上次领取时间
			private long _get_ts;
			public long get_ts {
				get { return _get_ts; }
				set { base.has_field.set_field(1, true); _get_ts = value; }
			}
			public bool HasGet_ts {
				get { return base.has_field.has_field(1); }
			}
			
			// 剩余可领取次数
			private long _left_count;
			public long left_count {
				get { return _left_count; }
				set { base.has_field.set_field(2, true); _left_count = value; }
			}
			public bool HasLeft_count {
				get { return base.has_field.has_field(2); }
			}
			
			
			protected override void decode() {
				int tag = -1;
				while (-1 != (tag = this.deserialize.read_tag())) {
					switch (tag) {
						case 1: {
							this.state = this.deserialize.read_integer();
							break;
						}
						case 2: {
							this.get_ts = this.deserialize.read_integer();
							break;
						}
						case 3: {
							this.left_count = this.deserialize.read_integer();
							break;
						}
						default:
							this.deserialize.read_unknow_data();
							break;
					}
				}
			}
			
			public override int encode(Sproto.SprotoStream stream) {
				this.serialize.open(stream);
				if(base.has_field.has_field(0)) {
					this.serialize.write_integer(this.state, 1);
				}
				if(base.has_field.has_field(1)) {
					this.serialize.write_integer(this.get_ts, 2);
				}
				if(base.has_field.has_field(2)) {
					this.serialize.write_integer(this.left_count, 3);
				}
				return this.serialize.close();
			}
			
			/// <summary>
			/// Example: state 1 and left_count 29 give "{state:1;left_count:29;}".
			/// </summary>
			public override string ToString() {
				string ret = "{";
				if(this.has_field.has_field(0)) {
					ret += "state" + ":" + this.state + ";";
				}
				if(this.has_field.has_field(1)) {
					ret += "get_ts" + ":" + this.get_ts + ";";
				}
				if(this.has_field.has_field(2)) {
					ret += "left_count" + ":" + this.left_count + ";";
				}
				ret += "}";
				return ret;
			}
		}
		/// <summary>
		/// Per-player progress store, carried as Player.personal and SvrPlayer.personal; unlike the
		/// other types here its wire tags are not contiguous, so flag indices and tags part ways
		/// after tag 6.
		/// </summary>
		public class Personal : Sproto.SprotoTypeBase {
			/// <summary>
			/// Capacity 32 for flags 0 to 27; the flags are numbered without gaps, while the tags
			/// run 1 to 6, 18 to 31, 33, and 35 to 41.
			/// </summary>
			private static int max_field_count = 32;
			public Personal() : base(max_field_count) {}
			
			/// <summary>
			/// Decoding constructor; nested maps, lists and objects are all built in this one
			/// decode.
			/// </summary>
			public Personal(byte[] buffer) : base(max_field_count, buffer) {
				decode();
			}
			
			// 资源
			private long _share;
			public long share {
				get { return _share; }
				set { base.has_field.set_field(0, true); _share = value; }
			}
			public bool HasShare {
				get { return base.has_field.has_field(0); }
			}
			
			// 拥有并进度未满的成就
			private System.Collections.Generic.Dictionary<long, Ach> _achs;
			public System.Collections.Generic.Dictionary<long, Ach> achs {
				get { return _achs; }
				// On decode, achs is keyed by Ach.ach_id.
				set { base.has_field.set_field(1, true); _achs = value; }
			}
			public bool HasAchs {
				get { return base.has_field.has_field(1); }
			}
			
			// 断线或退出春菜过程中，这里可能会断掉，记录断线关卡的id
			private long _unfinish_pve_id;
			public long unfinish_pve_id {
				get { return _unfinish_pve_id; }
				set { base.has_field.set_field(2, true); _unfinish_pve_id = value; }
			}
			public bool HasUnfinish_pve_id {
				get { return base.has_field.has_field(2); }
			}
			
			// 用于协议断线重连时，战斗数据回到上一回合的起始状态
			private battle.BattleLog _unfinish_log;
			/// <summary>
			/// battle.BattleLog is a type from another namespace; it is read with read_obj and
			/// written with write_obj, like the local nested objects.
			/// </summary>
			public battle.BattleLog unfinish_log {
				get { return _unfinish_log; }
				set { base.has_field.set_field(3, true); _unfinish_log = value; }
			}
			public bool HasUnfinish_log {
				get { return base.has_field.has_field(3); }
			}
			
			// 已经使用的改名卡张数
			private long _rename_count;
			public long rename_count {
				get { return _rename_count; }
				set { base.has_field.set_field(4, true); _rename_count = value; }
			}
			public bool HasRename_count {
				get { return base.has_field.has_field(4); }
			}
			
			// 任务组（同一时间的任务）
			private System.Collections.Generic.Dictionary<long, TaskGroup> _task_groups;
			public System.Collections.Generic.Dictionary<long, TaskGroup> task_groups {
				get { return _task_groups; }
				// task_groups nests two maps: TaskGroup keyed by group_id here, and Task keyed by
				// task_id inside each TaskGroup.
				set { base.has_field.set_field(5, true); _task_groups = value; }
			}
			public bool HasTask_groups {
				get { return base.has_field.has_field(5); }
			}
			
			// 多人匹配等级
			private long _match_level;
			public long match_level {
				get { return _match_level; }
				// Flag 6 but wire tag 18: change the setter index, the decode case and the encode
				// tag together.
				set { base.has_field.set_field(6, true); _match_level = value; }
			}
			public bool HasMatch_level {
				get { return base.has_field.has_field(6); }
			}
			
			// 玩家正在使用的头像框
			private long _user_frame_id;
			public long user_frame_id {
				get { return _user_frame_id; }
				set { base.has_field.set_field(7, true); _user_frame_id = value; }
			}
			public bool HasUser_frame_id {
				get { return base.has_field.has_field(7); }
			}
			
			// 多人匹配宝箱凹槽位
			private System.Collections.Generic.List<PvpChestGroove> _pvp_chest_groove;
			public System.Collections.Generic.List<PvpChestGroove> pvp_chest_groove {
				get { return _pvp_chest_groove; }
				// A list of PvpChestGroove objects, flag 8 and tag 20.
				set { base.has_field.set_field(8, true); _pvp_chest_groove = value; }
			}
			public bool HasPvp_chest_groove {
				get { return base.has_field.has_field(8); }
			}
			
			// 木箱剩余开启时间(-1 不计算)
			private long _reset_treasurebox_remain;
			public long reset_treasurebox_remain {
				get { return _reset_treasurebox_remain; }
				set { base.has_field.set_field(9, true); _reset_treasurebox_remain = value; }
			}
			public bool HasReset_treasurebox_remain {
				get { return base.has_field.has_field(9); }
			}
			
			// 宝箱开启编号
			private long _pvp_chest_iterator;
			public long pvp_chest_iterator {
				get { return _pvp_chest_iterator; }
				set { base.has_field.set_field(10, true); _pvp_chest_iterator = value; }
			}
			public bool HasPvp_chest_iterator {
				get { return base.has_field.has_field(10); }
			}
			
			// 已购买物品记录
			private System.Collections.Generic.Dictionary<long, PurchasedRecord> _purchased_records;
			public System.Collections.Generic.Dictionary<long, PurchasedRecord> purchased_records {
				get { return _purchased_records; }
				// On decode, purchased_records is keyed by PurchasedRecord.goods_id.
				set { base.has_field.set_field(11, true); _purchased_records = value; }
			}
			public bool HasPurchased_records {
				get { return base.has_field.has_field(11); }
			}
			
			// 已领取引导步骤
			private System.Collections.Generic.List<long> _received_guide_id;
			public System.Collections.Generic.List<long> received_guide_id {
				get { return _received_guide_id; }
				set { base.has_field.set_field(12, true); _received_guide_id = value; }
			}
			public bool HasReceived_guide_id {
				get { return base.has_field.has_field(12); }
			}
			
			// 每日挑战记录
			private System.Collections.Generic.Dictionary<long, PvpRecord> _pvp_records;
			public System.Collections.Generic.Dictionary<long, PvpRecord> pvp_records {
				get { return _pvp_records; }
				// On decode, pvp_records is keyed by PvpRecord.uid.
				set { base.has_field.set_field(13, true); _pvp_records = value; }
			}
			public bool HasPvp_records {
				get { return base.has_field.has_field(13); }
			}
			
			// 能力探测值
			private long _ability;
			public long ability {
				get { return _ability; }
				set { base.has_field.set_field(14, true); _ability = value; }
			}
			public bool HasAbility {
				get { return base.has_field.has_field(14); }
			}
			
			// 入侵玩法临时数据
			private InvadeBattleInfo _invade_battle_info;
			public InvadeBattleInfo invade_battle_info {
				get { return _invade_battle_info; }
				// A single nested InvadeBattleInfo, flag 15 and tag 27.
				set { base.has_field.set_field(15, true); _invade_battle_info = value; }
			}
			public bool HasInvade_battle_info {
				get { return base.has_field.has_field(15); }
			}
			
			// 探索玩法上次通关时间
			private long _invade_reset_time;
			public long invade_reset_time {
				get { return _invade_reset_time; }
				set { base.has_field.set_field(16, true); _invade_reset_time = value; }
			}
			public bool HasInvade_reset_time {
				get { return base.has_field.has_field(16); }
			}
			
			// 断线或退出探索过程中，这里可能会断掉，记录断线关卡的id
			private long _unfinish_invade_id;
			public long unfinish_invade_id {
				get { return _unfinish_invade_id; }
				set { base.has_field.set_field(17, true); _unfinish_invade_id = value; }
			}
			public bool HasUnfinish_invade_id {
				get { return base.has_field.has_field(17); }
			}
			
			// 我邀请的玩家
			private System.Collections.Generic.List<rep.BindFriendRewardInfo> _invite_reward_info;
			/// <summary>
			/// A list of rep.BindFriendRewardInfo, a type from another namespace, read with
			/// read_obj_list.
			/// </summary>
			public System.Collections.Generic.List<rep.BindFriendRewardInfo> invite_reward_info {
				get { return _invite_reward_info; }
				set { base.has_field.set_field(18, true); _invite_reward_info = value; }
			}
			public bool HasInvite_reward_info {
				get { return base.has_field.has_field(18); }
			}
			
			// 首充信息(没有不用置值,如果值为0表示不显示首充)
			private long _first_recharge_id;
			public long first_recharge_id {
				get { return _first_recharge_id; }
				set { base.has_field.set_field(19, true); _first_recharge_id = value; }
			}
			public bool HasFirst_recharge_id {
				get { return base.has_field.has_field(19); }
			}
			
			// 月卡信息
			private MonthlyCard _monthly_card_info;
			public MonthlyCard monthly_card_info {
				get { return _monthly_card_info; }
				// Flag 20 but tag 33; no field uses tag 32.
				set { base.has_field.set_field(20, true); _monthly_card_info = value; }
			}
			public bool HasMonthly_card_info {
				get { return base.has_field.has_field(20); }
			}
			
			// 推荐时长礼包
			private System.Collections.Generic.Dictionary<long, IntroduceGift> _introduce_gift;
			public System.Collections.Generic.Dictionary<long, IntroduceGift> introduce_gift {
				get { return _introduce_gift; }
				// Flag 21 and tag 35, keyed by IntroduceGift.group_id; no field uses tag 34.
				set { base.has_field.set_field(21, true); _introduce_gift = value; }
			}
			public bool HasIntroduce_gift {
				get { return base.has_field.has_field(21); }
			}
			
			// 触发推荐条件
			private System.Collections.Generic.Dictionary<long, TriggerIntroduceGift> _trigger_introduce_gift;
			public System.Collections.Generic.Dictionary<long, TriggerIntroduceGift> trigger_introduce_gift {
				get { return _trigger_introduce_gift; }
				// Flag 22 and tag 36, keyed by TriggerIntroduceGift.condition_id; each element
				// carries its own map of IntroduceState.
				set { base.has_field.set_field(22, true); _trigger_introduce_gift = value; }
			}
			public bool HasTrigger_introduce_gift {
				get { return base.has_field.has_field(22); }
			}
			
			// 多人匹配次数
			private long _pvp_daily_victory_match_count;
			public long pvp_daily_victory_match_count {
				get { return _pvp_daily_victory_match_count; }
				set { base.has_field.set_field(23, true); _pvp_daily_victory_match_count = value; }
			}
			public bool HasPvp_daily_victory_match_count {
				get { return base.has_field.has_field(23); }
			}
			
			// 看广告次数
			private long _ads_video_count;
			public long ads_video_count {
				get { return _ads_video_count; }
				set { base.has_field.set_field(24, true); _ads_video_count = value; }
			}
			public bool HasAds_video_count {
				get { return base.has_field.has_field(24); }
			}
			
			// 第一次入侵限制刷新魔法师
			private long _is_first_invade;
			public long is_first_invade {
				get { return _is_first_invade; }
				set { base.has_field.set_field(25, true); _is_first_invade = value; }
			}
			public bool HasIs_first_invade {
				get { return base.has_field.has_field(25); }
			}
			
			// 引导步骤
			private GuideProgress _guide_progress;
			public GuideProgress guide_progress {
				get { return _guide_progress; }
				set { base.has_field.set_field(26, true); _guide_progress = value; }
			}
			public bool HasGuide_progress {
				get { return base.has_field.has_field(26); }
			}
			
			// 截止到本月最远领奖记录
			private System.Collections.Generic.Dictionary<long, ArenaReward> _arena_reward;
			public System.Collections.Generic.Dictionary<long, ArenaReward> arena_reward {
				get { return _arena_reward; }
				// Last field: flag 27 and tag 41, keyed by ArenaReward.level.
				set { base.has_field.set_field(27, true); _arena_reward = value; }
			}
			public bool HasArena_reward {
				get { return base.has_field.has_field(27); }
			}
			
			
			/// <summary>
			/// Key selectors for the seven dictionary fields; each names the element field whose
			/// value becomes the key, so an Ach with ach_id 11 lands at achs[11].
			/// </summary>
			private static Sproto.SprotoTypeDeserialize.gen_key_func<long, Ach> gen_key_delegate_2 = (Ach v) => { return v.ach_id; };
			/// <summary>
			/// TaskGroup is keyed by group_id.
			/// </summary>
			private static Sproto.SprotoTypeDeserialize.gen_key_func<long, TaskGroup> gen_key_delegate_5 = (TaskGroup v) => { return v.group_id; };
			/// <summary>
			/// PurchasedRecord is keyed by goods_id.
			/// </summary>
			private static Sproto.SprotoTypeDeserialize.gen_key_func<long, PurchasedRecord> gen_key_delegate_11 = (PurchasedRecord v) => { return v.goods_id; };
			private static Sproto.SprotoTypeDeserialize.gen_key_func<long, PvpRecord> gen_key_delegate_13 = (PvpRecord v) => { return v.uid; };
			/// <summary>
			/// IntroduceGift is keyed by group_id, TriggerIntroduceGift by condition_id, and
			/// ArenaReward by level.
			/// </summary>
			private static Sproto.SprotoTypeDeserialize.gen_key_func<long, IntroduceGift> gen_key_delegate_21 = (IntroduceGift v) => { return v.group_id; };
			private static Sproto.SprotoTypeDeserialize.gen_key_func<long, TriggerIntroduceGift> gen_key_delegate_22 = (TriggerIntroduceGift v) => { return v.condition_id; };
			private static Sproto.SprotoTypeDeserialize.gen_key_func<long, ArenaReward> gen_key_delegate_27 = (ArenaReward v) => { return v.level; };
			
			protected override void decode() {
				int tag = -1;
				// Tags 7 to 17, 32 and 34 have no case and fall through to the default, which
				// skips them.
				while (-1 != (tag = this.deserialize.read_tag())) {
					switch (tag) {
						case 1: {
							this.share = this.deserialize.read_integer();
							break;
						}
						case 2: {
							this.achs = this.deserialize.read_map<long, Ach>(gen_key_delegate_2);
							break;
						}
						case 3: {
							this.unfinish_pve_id = this.deserialize.read_integer();
							break;
						}
						case 4: {
							// read_obj decodes the nested battle.BattleLog.
							this.unfinish_log = this.deserialize.read_obj<battle.BattleLog>();
							break;
						}
						case 5: {
							this.rename_count = this.deserialize.read_integer();
							break;
						}
						case 6: {
							this.task_groups = this.deserialize.read_map<long, TaskGroup>(gen_key_delegate_5);
							break;
						}
						// From here on, wire tags stop matching flag index plus one: tag 18 fills
						// match_level, which is flag 6.
						case 18: {
							this.match_level = this.deserialize.read_integer();
							break;
						}
						case 19: {
							this.user_frame_id = this.deserialize.read_integer();
							break;
						}
						case 20: {
							this.pvp_chest_groove = this.deserialize.read_obj_list<PvpChestGroove>();
							break;
						}
						case 21: {
							this.reset_treasurebox_remain = this.deserialize.read_integer();
							break;
						}
						case 22: {
							this.pvp_chest_iterator = this.deserialize.read_integer();
							break;
						}
						case 23: {
							this.purchased_records = this.deserialize.read_map<long, PurchasedRecord>(gen_key_delegate_11);
							break;
						}
						case 24: {
							this.received_guide_id = this.deserialize.read_integer_list();
							break;
						}
						case 25: {
							this.pvp_records = this.deserialize.read_map<long, PvpRecord>(gen_key_delegate_13);
							break;
						}
						case 26: {
							this.ability = this.deserialize.read_integer();
							break;
						}
						case 27: {
							this.invade_battle_info = this.deserialize.read_obj<InvadeBattleInfo>();
							break;
						}
						case 28: {
							this.invade_reset_time = this.deserialize.read_integer();
							break;
						}
						case 29: {
							this.unfinish_invade_id = this.deserialize.read_integer();
							break;
						}
						case 30: {
							this.invite_reward_info = this.deserialize.read_obj_list<rep.BindFriendRewardInfo>();
							break;
						}
						case 31: {
							this.first_recharge_id = this.deserialize.read_integer();
							break;
						}
						// Tag 33 follows 31 directly, so a tag 32 in the input is skipped.
						case 33: {
							this.monthly_card_info = this.deserialize.read_obj<MonthlyCard>();
							break;
						}
						// Tag 35 follows 33, so a tag 34 in the input is skipped.
						case 35: {
							this.introduce_gift = this.deserialize.read_map<long, IntroduceGift>(gen_key_delegate_21);
							break;
						}
						case 36: {
							this.trigger_introduce_gift = this.deserialize.read_map<long, TriggerIntroduceGift>(gen_key_delegate_22);
							break;
						}
						case 37: {
							this.pvp_daily_victory_match_count = this.deserialize.read_integer();
							break;
						}
						case 38: {
							this.ads_video_count = this.deserialize.read_integer();
							break;
						}
						case 39: {
							this.is_first_invade = this.deserialize.read_integer();
							break;
						}
						case 40: {
							this.guide_progress = this.deserialize.read_obj<GuideProgress>();
							break;
						}
						case 41: {
							this.arena_reward = this.deserialize.read_map<long, ArenaReward>(gen_key_delegate_27);
							break;
						}
						default:
							// Covers the tag gaps as well as tags above 41.
							this.deserialize.read_unknow_data();
							break;
					}
				}
			}
			
			public override int encode(Sproto.SprotoStream stream) {
				// Writes keep ascending tag order even across the gaps, since sproto records the
				// gap between successive fields.
				this.serialize.open(stream);
				if(base.has_field.has_field(0)) {
					this.serialize.write_integer(this.share, 1);
				}
				if(base.has_field.has_field(1)) {
					this.serialize.write_obj<long, Ach>(this.achs, 2);
				}
				if(base.has_field.has_field(2)) {
					this.serialize.write_integer(this.unfinish_pve_id, 3);
				}
				if(base.has_field.has_field(3)) {
					this.serialize.write_obj(this.unfinish_log, 4);
				}
				if(base.has_field.has_field(4)) {
					this.serialize.write_integer(this.rename_count, 5);
				}
				if(base.has_field.has_field(5)) {
					this.serialize.write_obj<long, TaskGroup>(this.task_groups, 6);
				}
				// Trace: setting match_level = 5 sets flag 6, this branch writes it with tag 18,
				// and decode's case 18 calls the setter, which sets flag 6 again.
				if(base.has_field.has_field(6)) {
					this.serialize.write_integer(this.match_level, 18);
				}
				if(base.has_field.has_field(7)) {
					this.serialize.write_integer(this.user_frame_id, 19);
				}
				if(base.has_field.has_field(8)) {
					this.serialize.write_obj<PvpChestGroove>(this.pvp_chest_groove, 20);
				}
				if(base.has_field.has_field(9)) {
					this.serialize.write_integer(this.reset_treasurebox_remain, 21);
				}
				if(base.has_field.has_field(10)) {
					this.serialize.write_integer(this.pvp_chest_iterator, 22);
				}
				if(base.has_field.has_field(11)) {
					this.serialize.write_obj<long, PurchasedRecord>(this.purchased_records, 23);
				}
				if(base.has_field.has_field(12)) {
					this.serialize.write_integer(this.received_guide_id, 24);
				}
				if(base.has_field.has_field(13)) {
					this.serialize.write_obj<long, PvpRecord>(this.pvp_records, 25);
				}
				if(base.has_field.has_field(14)) {
					this.serialize.write_integer(this.ability, 26);
				}
				if(base.has_field.has_field(15)) {
					this.serialize.write_obj(this.invade_battle_info, 27);
				}
				if(base.has_field.has_field(16)) {
					this.serialize.write_integer(this.invade_reset_time, 28);
				}
				if(base.has_field.has_field(17)) {
					this.serialize.write_integer(this.unfinish_invade_id, 29);
				}
				if(base.has_field.has_field(18)) {
					this.serialize.write_obj<rep.BindFriendRewardInfo>(this.invite_reward_info, 30);
				}
				if(base.has_field.has_field(19)) {
					this.serialize.write_integer(this.first_recharge_id, 31);
				}
				// Flag 20 goes out as tag 33.
				if(base.has_field.has_field(20)) {
					this.serialize.write_obj(this.monthly_card_info, 33);
				}
				if(base.has_field.has_field(21)) {
					this.serialize.write_obj<long, IntroduceGift>(this.introduce_gift, 35);
				}
				if(base.has_field.has_field(22)) {
					this.serialize.write_obj<long, TriggerIntroduceGift>(this.trigger_introduce_gift, 36);
				}
				if(base.has_field.has_field(23)) {
					this.serialize.write_integer(this.pvp_daily_victory_match_count, 37);
				}
				if(base.has_field.has_field(24)) {
					this.serialize.write_integer(this.ads_video_count, 38);
				}
				if(base.has_field.has_field(25)) {
					this.serialize.write_integer(this.is_first_invade, 39);
				}
				if(base.has_field.has_field(26)) {
					this.serialize.write_obj(this.guide_progress, 40);
				}
				if(base.has_field.has_field(27)) {
					// Flag 27, the highest flag in use, goes out as tag 41.
					this.serialize.write_obj<long, ArenaReward>(this.arena_reward, 41);
				}
				return this.serialize.close();
			}
			
			/// <summary>
			/// Prints in flag order; dictionary and list fields print their entries without labels,
			/// and nested objects print with their labels.
			/// </summary>
			public override string ToString() {
				string ret = "{";
				if(this.has_field.has_field(0)) {
					ret += "share" + ":" + this.share + ";";
				}
				if(this.has_field.has_field(1)) {
					foreach (KeyValuePair<long, Ach> pair in this.achs) {
						ret += pair.Key + "," + pair.Value + ";";
					}
				}
				if(this.has_field.has_field(2)) {
					ret += "unfinish_pve_id" + ":" + this.unfinish_pve_id + ";";
				}
				if(this.has_field.has_field(3)) {
					// unfinish_log relies on battle.BattleLog's ToString for its text.
					ret += "unfinish_log" + ":" + this.unfinish_log + ";";
				}
				if(this.has_field.has_field(4)) {
					ret += "rename_count" + ":" + this.rename_count + ";";
				}
				if(this.has_field.has_field(5)) {
					foreach (KeyValuePair<long, TaskGroup> pair in this.task_groups) {
						ret += pair.Key + "," + pair.Value + ";";
					}
				}
				if(this.has_field.has_field(6)) {
					ret += "match_level" + ":" + this.match_level + ";";
				}
				if(this.has_field.has_field(7)) {
					ret += "user_frame_id" + ":" + this.user_frame_id + ";";
				}
				if(this.has_field.has_field(8)) {
					foreach (PvpChestGroove v in this.pvp_chest_groove) {
						ret += v + ";";
					}
				}
				if(this.has_field.has_field(9)) {
					ret += "reset_treasurebox_remain" + ":" + this.reset_treasurebox_remain + ";";
				}
				if(this.has_field.has_field(10)) {
					ret += "pvp_chest_iterator" + ":" + this.pvp_chest_iterator + ";";
				}
				if(this.has_field.has_field(11)) {
					foreach (KeyValuePair<long, PurchasedRecord> pair in this.purchased_records) {
						ret += pair.Key + "," + pair.Value + ";";
					}
				}
				if(this.has_field.has_field(12)) {
					foreach (long v in this.received_guide_id) {
						ret += v + ";";
					}
				}
				if(this.has_field.has_field(13)) {
					foreach (KeyValuePair<long, PvpRecord> pair in this.pvp_records) {
						ret += pair.Key + "," + pair.Value + ";";
					}
				}
				if(this.has_field.has_field(14)) {
					ret += "ability" + ":" + this.ability + ";";
				}
				if(this.has_field.has_field(15)) {
					ret += "invade_battle_info" + ":" + this.invade_battle_info + ";";
				}
				if(this.has_field.has_field(16)) {
					ret += "invade_reset_time" + ":" + this.invade_reset_time + ";";
				}
				if(this.has_field.has_field(17)) {
					ret += "unfinish_invade_id" + ":" + this.unfinish_invade_id + ";";
				}
				if(this.has_field.has_field(18)) {
					foreach (rep.BindFriendRewardInfo v in this.invite_reward_info) {
						ret += v + ";";
					}
				}
				if(this.has_field.has_field(19)) {
					ret += "first_recharge_id" + ":" + this.first_recharge_id + ";";
				}
				if(this.has_field.has_field(20)) {
					ret += "monthly_card_info" + ":" + this.monthly_card_info + ";";
				}
				if(this.has_field.has_field(21)) {
					foreach (KeyValuePair<long, IntroduceGift> pair in this.introduce_gift) {
						ret += pair.Key + "," + pair.Value + ";";
					}
				}
				if(this.has_field.has_field(22)) {
					foreach (KeyValuePair<long, TriggerIntroduceGift> pair in this.trigger_introduce_gift) {
						ret += pair.Key + "," + pair.Value + ";";
					}
				}
				if(this.has_field.has_field(23)) {
					ret += "pvp_daily_victory_match_count" + ":" + this.pvp_daily_victory_match_count + ";";
				}
				if(this.has_field.has_field(24)) {
					ret += "ads_video_count" + ":" + this.ads_video_count + ";";
				}
				if(this.has_field.has_field(25)) {
					ret += "is_first_invade" + ":" + this.is_first_invade + ";";
				}
				if(this.has_field.has_field(26)) {
					ret += "guide_progress" + ":" + this.guide_progress + ";";
				}
				if(this.has_field.has_field(27)) {
					foreach (KeyValuePair<long, ArenaReward> pair in this.arena_reward) {
						ret += pair.Key + "," + pair.Value + ";";
					}
				}
				ret += "}";
				return ret;
			}
		}
		/// <summary>
		/// Top-level player record: uid, a nested Basic and Personal, and the create_ts, version,
		/// open_id and logout scalars, with tags 1 to 7.
		/// </summary>
		public class Player : Sproto.SprotoTypeBase {
			/// <summary>
			/// Capacity 8 for flags 0 to 6; each flag index is the wire tag minus one.
			/// </summary>
			private static int max_field_count = 8;
			public Player() : base(max_field_count) {}
			
			/// <summary>
			/// Decoding a Player also decodes the nested Basic and Personal in the same pass, with
			/// all their maps and lists.
			/// </summary>
			public Player(byte[] buffer) : base(max_field_count, buffer) {
				decode();
			}
			
			// 玩家id
			private long _uid;
			public long uid {
				get { return _uid; }
				set { base.has_field.set_field(0, true); _uid = value; }
			}
			public bool HasUid {
				get { return base.has_field.has_field(0); }
			}
			
			// 玩家名称,等级,图标,国家的基本数据
			private Basic _basic;
			public Basic basic {
				get { return _basic; }
				// Setting basic flags only the reference; later edits inside the Basic object
				// still appear when encode runs.
				set { base.has_field.set_field(1, true); _basic = value; }
			}
			public bool HasBasic {
				get { return base.has_field.has_field(1); }
			}
			
			// 玩家背包等a信息
			private Personal _personal;
			public Personal personal {
				get { return _personal; }
				set { base.has_field.set_field(2, true); _personal = value; }
			}
			public bool HasPersonal {
				get { return base.has_field.has_field(2); }
			}
			
			// 创建时间
			private long _create_ts;
			public long create_ts {
				get { return _create_ts; }
				set { base.has_field.set_field(3, true); _create_ts = value; }
			}
			public bool HasCreate_ts {
				get { return base.has_field.has_field(3); }
			}
			
			// 数据版本
			private long _version;
			public long version {
				get { return _version; }
				set { base.has_field.set_field(4, true); _version = value; }
			}
			public bool HasVersion {
				get { return base.has_field.has_field(4); }
			}
			
			// 玩家账号
			private string _open_id;
			public string open_id {
				get { return _open_id; }
				set { base.has_field.set_field(5, true); _open_id = value; }
			}
			public bool HasOpen_id {
				get { return base.has_field.has_field(5); }
			}
			
			// 是否更新登出时间(由于在redis保存的是sproto数据,所以要以数据形式体现,并非外部协议)[0:不更新;其他:更新]
			private long _logout;
			public long logout {
				get { return _logout; }
				set { base.has_field.set_field(6, true); _logout = value; }
			}
			public bool HasLogout {
				get { return base.has_field.has_field(6); }
			}
			
			
			protected override void decode() {
				int tag = -1;
				while (-1 != (tag = this.deserialize.read_tag())) {
					switch (tag) {
						case 1: {
							this.uid = this.deserialize.read_integer();
							break;
						}
						case 2: {
							// read_obj<Basic> hands the embedded bytes to Basic's decode.
							this.basic = this.deserialize.read_obj<Basic>();
							break;
						}
						case 3: {
							this.personal = this.deserialize.read_obj<Personal>();
							break;
						}
						case 4: {
							this.create_ts = this.deserialize.read_integer();
							break;
						}
						case 5: {
							this.version = this.deserialize.read_integer();
							break;
						}
						case 6: {
							// open_id is tag 6 here but tag 7 in SvrPlayer, where tag 6 holds
							// svr_data, so the two types do not share this tag's meaning.
							this.open_id = this.deserialize.read_string();
							break;
						}
						case 7: {
							// logout is tag 7 here and tag 8 in SvrPlayer.
							this.logout = this.deserialize.read_integer();
							break;
						}
						default:
							this.deserialize.read_unknow_data();
							break;
					}
				}
			}
			
			public override int encode(Sproto.SprotoStream stream) {
				this.serialize.open(stream);
				if(base.has_field.has_field(0)) {
					this.serialize.write_integer(this.uid, 1);
				}
				if(base.has_field.has_field(1)) {
					// Non-generic write_obj encodes the nested Basic through its own encode.
					this.serialize.write_obj(this.basic, 2);
				}
				if(base.has_field.has_field(2)) {
					this.serialize.write_obj(this.personal, 3);
				}
				if(base.has_field.has_field(3)) {
					this.serialize.write_integer(this.create_ts, 4);
				}
				if(base.has_field.has_field(4)) {
					this.serialize.write_integer(this.version, 5);
				}
				if(base.has_field.has_field(5)) {
					this.serialize.write_string(this.open_id, 6);
				}
				if(base.has_field.has_field(6)) {
					this.serialize.write_integer(this.logout, 7);
				}
				return this.serialize.close();
			}
			
			/// <summary>
			/// The nested basic and personal print through their own ToString, so the text contains
			/// nested braces.
			/// </summary>
			public override string ToString() {
				string ret = "{";
				if(this.has_field.has_field(0)) {
					ret += "uid" + ":" + this.uid + ";";
				}
				if(this.has_field.has_field(1)) {
					ret += "basic" + ":" + this.basic + ";";
				}
				if(this.has_field.has_field(2)) {
					ret += "personal" + ":" + this.personal + ";";
				}
				if(this.has_field.has_field(3)) {
					ret += "create_ts" + ":" + this.create_ts + ";";
				}
				if(this.has_field.has_field(4)) {
					ret += "version" + ":" + this.version + ";";
				}
				if(this.has_field.has_field(5)) {
					ret += "open_id" + ":" + this.open_id + ";";
				}
				if(this.has_field.has_field(6)) {
					ret += "logout" + ":" + this.logout + ";";
				}
				ret += "}";
				return ret;
			}
		}
		/// <summary>
		/// An id and status pair; Basic.pokedex keys these by id.
		/// </summary>
		public class PokedexInfo : Sproto.SprotoTypeBase {
			/// <summary>
			/// Capacity 3 for flags 0 and 1.
			/// </summary>
			private static int max_field_count = 3;
			public PokedexInfo() : base(max_field_count) {}
			
			public PokedexInfo(byte[] buffer) : base(max_field_count, buffer) {
				decode();
			}
			
			// 图鉴id
			private long _id;
			public long id {
				get { return _id; }
				set { base.has_field.set_field(0, true); _id = value; }
			}
			public bool HasId {
				get { return base.has_field.has_field(0); }
			}
			
			// 状态
			private long _status;
			public long status {
				get { return _status; }
				set { base.has_field.set_field(1, true); _status = value; }
			}
			public bool HasStatus {
				get { return base.has_field.has_field(1); }
			}
			
			
			protected override void decode() {
				int tag = -1;
				while (-1 != (tag = this.deserialize.read_tag())) {
					switch (tag) {
						case 1: {
							this.id = this.deserialize.read_integer();
							break;
						}
						case 2: {
							this.status = this.deserialize.read_integer();
							break;
						}
						default:
							this.deserialize.read_unknow_data();
							break;
					}
				}
			}
			
			public override int encode(Sproto.SprotoStream stream) {
				this.serialize.open(stream);
				if(base.has_field.has_field(0)) {
					this.serialize.write_integer(this.id, 1);
				}
				if(base.has_field.has_field(1)) {
					this.serialize.write_integer(this.status, 2);
				}
				return this.serialize.close();
			}
			
			/// <summary>
			/// Example: id 12 and status 1 give "{id:12;status:1;}".
			/// </summary>
			public override string ToString() {
				string ret = "{";
				if(this.has_field.has_field(0)) {
					ret += "id" + ":" + this.id + ";";
				}
				if(this.has_field.has_field(1)) {
					ret += "status" + ":" + this.status + ";";
				}
				ret += "}";
				return ret;
			}
		}
		/// <summary>
		/// An id and level pair; Basic.props keys these by id.
		/// </summary>
		public class PropItemInfo : Sproto.SprotoTypeBase {
			/// <summary>
			/// Capacity 3 for flags 0 and 1.
			/// </summary>
			private static int max_field_count = 3;
			public PropItemInfo() : base(max_field_count) {}
			
			public PropItemInfo(byte[] buffer) : base(max_field_count, buffer) {
				decode();
			}
			
			// 道具id
			private long _id;
			public long id {
				get { return _id; }
				set { base.has_field.set_field(0, true); _id = value; }
			}
			public bool HasId {
				get { return base.has_field.has_field(0); }
			}
			
			// 道具等级
			private long _level;
			public long level {
				get { return _level; }
				set { base.has_field.set_field(1, true); _level = value; }
			}
			public bool HasLevel {
				get { return base.has_field.has_field(1); }
			}
			
			
			protected override void decode() {
				int tag = -1;
				while (-1 != (tag = this.deserialize.read_tag())) {
					switch (tag) {
						case 1: {
							this.id = this.deserialize.read_integer();
							break;
						}
						case 2: {
							this.level = this.deserialize.read_integer();
							break;
						}
						default:
							this.deserialize.read_unknow_data();
							break;
					}
				}
			}
			
			public override int encode(Sproto.SprotoStream stream) {
				this.serialize.open(stream);
				if(base.has_field.has_field(0)) {
					this.serialize.write_integer(this.id, 1);
				}
				if(base.has_field.has_field(1)) {
					this.serialize.write_integer(this.level, 2);
				}
				return this.serialize.close();
			}
			
			/// <summary>
			/// Example: id 3 and level 2 give "{id:3;level:2;}".
			/// </summary>
			public override string ToString() {
				string ret = "{";
				if(this.has_field.has_field(0)) {
					ret += "id" + ":" + this.id + ";";
				}
				if(this.has_field.has_field(1)) {
					ret += "level" + ":" + this.level + ";";
				}
				ret += "}";
				return ret;
			}
		}
		/// <summary>
		/// goods_id and purchase_count; Personal.purchased_records keys these by goods_id.
		/// </summary>
		public class PurchasedRecord : Sproto.SprotoTypeBase {
			/// <summary>
			/// Capacity 3 for flags 0 and 1.
			/// </summary>
			private static int max_field_count = 3;
			public PurchasedRecord() : base(max_field_count) {}
			
			public PurchasedRecord(byte[] buffer) : base(max_field_count, buffer) {
				decode();
			}
			
			// 商品ID
			private long _goods_id;
			/// <summary>
			/// goods_id is the key read by Personal.gen_key_delegate_11.
			/// </summary>
			public long goods_id {
				get { return _goods_id; }
				set { base.has_field.set_field(0, true); _goods_id = value; }
			}
			public bool HasGoods_id {
				get { return base.has_field.has_field(0); }
			}
			
			// 已购买次数
			private long _purchase_count;
			public long purchase_count {
				get { return _purchase_count; }
				set { base.has_field.set_field(1, true); _purchase_count = value; }
			}
			public bool HasPurchase_count {
				get { return base.has_field.has_field(1); }
			}
			
			
			protected override void decode() {
				int tag = -1;
				while (-1 != (tag = this.deserialize.read_tag())) {
					switch (tag) {
						case 1: {
							this.goods_id = this.deserialize.read_integer();
							break;
						}
						case 2: {
							this.purchase_count = this.deserialize.read_integer();
							break;
						}
						default:
							this.deserialize.read_unknow_data();
							break;
					}
				}
			}
			
			public override int encode(Sproto.SprotoStream stream) {
				this.serialize.open(stream);
				if(base.has_field.has_field(0)) {
					this.serialize.write_integer(this.goods_id, 1);
				}
				if(base.has_field.has_field(1)) {
					this.serialize.write_integer(this.purchase_count, 2);
				}
				return this.serialize.close();
			}
			
			/// <summary>
			/// Example: goods_id 101 and purchase_count 2 give "{goods_id:101;purchase_count:2;}".
			/// </summary>
			public override string ToString() {
				string ret = "{";
				if(this.has_field.has_field(0)) {
					ret += "goods_id" + ":" + this.goods_id + ";";
				}
				if(this.has_field.has_field(1)) {
					ret += "purchase_count" + ":" + this.purchase_count + ";";
				}
				ret += "}";
				return ret;
			}
		}
		/// <summary>
		/// One slot entry of idx and status; Personal.pvp_chest_groove keeps these in a list, so
		/// idx is not used as a key and may repeat.
		/// </summary>
		public class PvpChestGroove : Sproto.SprotoTypeBase {
			/// <summary>
			/// Capacity 3 for flags 0 and 1.
			/// </summary>
			private static int max_field_count = 3;
			public PvpChestGroove() : base(max_field_count) {}
			
			public PvpChestGroove(byte[] buffer) : base(max_field_count, buffer) {
				decode();
			}
			
			// 当前槽位
			private long _idx;
			public long idx {
				get { return _idx; }
				set { base.has_field.set_field(0, true); _idx = value; }
			}
			public bool HasIdx {
				get { return base.has_field.has_field(0); }
			}
			
			// 当前槽位的宝箱状态
			private long _status;
			public long status {
				get { return _status; }
				set { base.has_field.set_field(1, true); _status = value; }
			}
			public bool HasStatus {
				get { return base.has_field.has_field(1); }
			}
			
			
			protected override void decode() {
				int tag = -1;
				while (-1 != (tag = this.deserialize.read_tag())) {
					switch (tag) {
						case 1: {
							this.idx = this.deserialize.read_integer();
							break;
						}
						case 2: {
							this.status = this.deserialize.read_integer();
							break;
						}
						default:
							this.deserialize.read_unknow_data();
							break;
					}
				}
			}
			
			public override int encode(Sproto.SprotoStream stream) {
				this.serialize.open(stream);
				if(base.has_field.has_field(0)) {
					this.serialize.write_integer(this.idx, 1);
				}
				if(base.has_field.has_field(1)) {
					this.serialize.write_integer(this.status, 2);
				}
				return this.serialize.close();
			}
			
			/// <summary>
			/// Example: idx 0 and status 2 give "{idx:0;status:2;}"; idx 0 still prints because its
			/// flag is set.
			/// </summary>
			public override string ToString() {
				string ret = "{";
				if(this.has_field.has_field(0)) {
					ret += "idx" + ":" + this.idx + ";";
				}
				if(this.has_field.has_field(1)) {
					ret += "status" + ":" + this.status + ";";
				}
				ret += "}";
				return ret;
			}
		}
		/// <summary>
		/// uid and count; Personal.pvp_records keys these by uid.
		/// </summary>
		public class PvpRecord : Sproto.SprotoTypeBase {
			/// <summary>
			/// Capacity 3 for flags 0 and 1.
			/// </summary>
			private static int max_field_count = 3;
			public PvpRecord() : base(max_field_count) {}
			
			public PvpRecord(byte[] buffer) : base(max_field_count, buffer) {
				decode();
			}
			
			// 玩家账号
			private long _uid;
			public long uid {
				get { return _uid; }
				set { base.has_field.set_field(0, true); _uid = value; }
			}
			public bool HasUid {
				get { return base.has_field.has_field(0); }
			}
			
			// 玩家连胜记录
			private long _count;
			public long count {
				get { return _count; }
				set { base.has_field.set_field(1, true); _count = value; }
			}
			public bool HasCount {
				get { return base.has_field.has_field(1); }
			}
			
			
			protected override void decode() {
				int tag = -1;
				while (-1 != (tag = this.deserialize.read_tag())) {
					switch (tag) {
						case 1: {
							this.uid = this.deserialize.read_integer();
							break;
						}
						case 2: {
							this.count = this.deserialize.read_integer();
							break;
						}
						default:
							this.deserialize.read_unknow_data();
							break;
					}
				}
			}
			
			public override int encode(Sproto.SprotoStream stream) {
				this.serialize.open(stream);
				if(base.has_field.has_field(0)) {
					this.serialize.write_integer(this.uid, 1);
				}
				if(base.has_field.has_field(1)) {
					this.serialize.write_integer(this.count, 2);
				}
				return this.serialize.close();
			}
			
			/// <summary>
			/// Example: uid 8 and count 3 give "{uid:8;count:3;}".
			/// </summary>
			public override string ToString() {
				string ret = "{";
				if(this.has_field.has_field(0)) {
					ret += "uid" + ":" + this.uid + ";";
				}
				if(this.has_field.has_field(1)) {
					ret += "count" + ":" + this.count + ";";
				}
				ret += "}";
				return ret;
			}
		}
		/// <summary>
		/// Two integer versions, pay_version and daily_version; SvrPlayer.svr_data carries one
		/// under tag 6.
		/// </summary>
		public class ServerData : Sproto.SprotoTypeBase {
			/// <summary>
			/// Capacity 3 for flags 0 and 1.
			/// </summary>
			private static int max_field_count = 3;
			public ServerData() : base(max_field_count) {}
			
			public ServerData(byte[] buffer) : base(max_field_count, buffer) {
				decode();
			}
			
			// 支付版本号(9<->1)[没什么用]
			private long _pay_version;
			public long pay_version {
				get { return _pay_version; }
				set { base.has_field.set_field(0, true); _pay_version = value; }
			}
			public bool HasPay_version {
				get { return base.has_field.has_field(0); }
			}
			
			// 每日数据版本
			private long _daily_version;
			public long daily_version {
				get { return _daily_version; }
				set { base.has_field.set_field(1, true); _daily_version = value; }
			}
			public bool HasDaily_version {
				get { return base.has_field.has_field(1); }
			}
			
			
			protected override void decode() {
				int tag = -1;
				while (-1 != (tag = this.deserialize.read_tag())) {
					switch (tag) {
						case 1: {
							this.pay_version = this.deserialize.read_integer();
							break;
						}
						case 2: {
							this.daily_version = this.deserialize.read_integer();
							break;
						}
						default:
							this.deserialize.read_unknow_data();
							break;
					}
				}
			}
			
			public override int encode(Sproto.SprotoStream stream) {
				this.serialize.open(stream);
				if(base.has_field.has_field(0)) {
					this.serialize.write_integer(this.pay_version, 1);
				}
				if(base.has_field.has_field(1)) {
					this.serialize.write_integer(this.daily_version, 2);
				}
				return this.serialize.close();
			}
			
			/// <summary>
			/// Example: daily_version 5 alone gives "{daily_version:5;}".
			/// </summary>
			public override string ToString() {
				string ret = "{";
				if(this.has_field.has_field(0)) {
					ret += "pay_version" + ":" + this.pay_version + ";";
				}
				if(this.has_field.has_field(1)) {
					ret += "daily_version" + ":" + this.daily_version + ";";
				}
				ret += "}";
				return ret;
			}
		}
		/// <summary>
		/// Same layout as Player up to tag 5, followed by svr_data at tag 6, which moves open_id to
		/// tag 7 and logout to tag 8.
		/// </summary>
		public class SvrPlayer : Sproto.SprotoTypeBase {
			/// <summary>
			/// Capacity 9 for flags 0 to 7; each flag index is the wire tag minus one.
			/// </summary>
			private static int max_field_count = 9;
			public SvrPlayer() : base(max_field_count) {}
			
			public SvrPlayer(byte[] buffer) : base(max_field_count, buffer) {
				decode();
			}
			
			// 玩家id
			private long _uid;
			public long uid {
				get { return _uid; }
				set { base.has_field.set_field(0, true); _uid = value; }
			}
			public bool HasUid {
				get { return base.has_field.has_field(0); }
			}
			
			// 玩家名称,等级,图标,国家的基本数据
			private Basic _basic;
			public Basic basic {
				get { return _basic; }
				set { base.has_field.set_field(1, true); _basic = value; }
			}
			public bool HasBasic {
				get { return base.has_field.has_field(1); }
			}
			
			// 玩家背包等a信息
			private Personal _personal;
			public Personal personal {
				get { return _personal; }
				set { base.has_field.set_field(2, true); _personal = value; }
			}
			public bool HasPersonal {
				get { return base.has_field.has_field(2); }
			}
			
			// 创建时间
			private long _create_ts;
			public long create_ts {
				get { return _create_ts; }
				set { base.has_field.set_field(3, true); _create_ts = value; }
			}
			public bool HasCreate_ts {
				get { return base.has_field.has_field(3); }
			}
			
			// 数据版本
			private long _version;
			public long version {
				get { return _version; }
				set { base.has_field.set_field(4, true); _version = value; }
			}
			public bool HasVersion {
				get { return base.has_field.has_field(4); }
			}
			
			// 服务器自己需要存储的数据
			private ServerData _svr_data;
			public ServerData svr_data {
				get { return _svr_data; }
				// Flag 5 and tag 6, the field that Player lacks.
				set { base.has_field.set_field(5, true); _svr_data = value; }
			}
			public bool HasSvr_data {
				get { return base.has_field.has_field(5); }
			}
			
			// 玩家账号
			private string _open_id;
			public string open_id {
				get { return _open_id; }
				set { base.has_field.set_field(6, true); _open_id = value; }
			}
			public bool HasOpen_id {
				get { return base.has_field.has_field(6); }
			}
			
			// 是否更新登出时间(由于在redis保存的是sproto数据,所以要以数据形式体现,并非外部协议)[0:不更新;其他:更新]
			private long _logout;
			public long logout {
				get { return _logout; }
				set { base.has_field.set_field(7, true); _logout = value; }
			}
			public bool HasLogout {
				get { return base.has_field.has_field(7); }
			}
			
			
			protected override void decode() {
				int tag = -1;
				while (-1 != (tag = this.deserialize.read_tag())) {
					switch (tag) {
						case 1: {
							this.uid = this.deserialize.read_integer();
							break;
						}
						case 2: {
							this.basic = this.deserialize.read_obj<Basic>();
							break;
						}
						case 3: {
							this.personal = this.deserialize.read_obj<Personal>();
							break;
						}
						case 4: {
							this.create_ts = this.deserialize.read_integer();
							break;
						}
						case 5: {
							this.version = this.deserialize.read_integer();
							break;
						}
						case 6: {
							// read_obj<ServerData> decodes the nested versions.
							this.svr_data = this.deserialize.read_obj<ServerData>();
							break;
						}
						case 7: {
							// open_id is tag 7 here and tag 6 in Player.
							this.open_id = this.deserialize.read_string();
							break;
						}
						case 8: {
							this.logout = this.deserialize.read_integer();
							break;
						}
						default:
							this.deserialize.read_unknow_data();
							break;
					}
				}
			}
			
			public override int encode(Sproto.SprotoStream stream) {
				this.serialize.open(stream);
				if(base.has_field.has_field(0)) {
					this.serialize.write_integer(this.uid, 1);
				}
				if(base.has_field.has_field(1)) {
					this.serialize.write_obj(this.basic, 2);
				}
				if(base.has_field.has_field(2)) {
					this.serialize.write_obj(this.personal, 3);
				}
				if(base.has_field.has_field(3)) {
					this.serialize.write_integer(this.create_ts, 4);
				}
				if(base.has_field.has_field(4)) {
					this.serialize.write_integer(this.version, 5);
				}
				if(base.has_field.has_field(5)) {
					// svr_data is written before open_id so that the tags stay ascending.
					this.serialize.write_obj(this.svr_data, 6);
				}
				if(base.has_field.has_field(6)) {
					this.serialize.write_string(this.open_id, 7);
				}
				if(base.has_field.has_field(7)) {
					this.serialize.write_integer(this.logout, 8);
				}
				return this.serialize.close();
			}
			
			/// <summary>
			/// Example: uid 1 and version 3 flagged give "{uid:1;version:3;}".
			/// </summary>
			public override string ToString() {
				string ret = "{";
				if(this.has_field.has_field(0)) {
					ret += "uid" + ":" + this.uid + ";";
				}
				if(this.has_field.has_field(1)) {
					ret += "basic" + ":" + this.basic + ";";
				}
				if(this.has_field.has_field(2)) {
					ret += "personal" + ":" + this.personal + ";";
				}
				if(this.has_field.has_field(3)) {
					ret += "create_ts" + ":" + this.create_ts + ";";
				}
				if(this.has_field.has_field(4)) {
					ret += "version" + ":" + this.version + ";";
				}
				if(this.has_field.has_field(5)) {
					ret += "svr_data" + ":" + this.svr_data + ";";
				}
				if(this.has_field.has_field(6)) {
					ret += "open_id" + ":" + this.open_id + ";";
				}
				if(this.has_field.has_field(7)) {
					ret += "logout" + ":" + this.logout + ";";
				}
				ret += "}";
				return ret;
			}
		}
		/// <summary>
		/// A task_id and value pair; TaskGroup.tasks keys these by task_id.
		/// </summary>
		public class Task : Sproto.SprotoTypeBase {
			/// <summary>
			/// Capacity 3 for flags 0 and 1.
			/// </summary>
			private static int max_field_count = 3;
			public Task() : base(max_field_count) {}
			
			public Task(byte[] buffer) : base(max_field_count, buffer) {
				decode();
			}
			
			// 任务id
			private long _task_id;
			public long task_id {
				get { return _task_id; }
				set { base.has_field.set_field(0, true); _task_id = value; }
			}
			public bool HasTask_id {
				get { return base.has_field.has_field(0); }
			}
			
			// 任务初始值
			private long _value;
			public long value {
				get { return _value; }
				// Inside this setter the contextual keyword value is the incoming argument, not
				// the property of the same name, so _value receives whatever was assigned.
				set { base.has_field.set_field(1, true); _value = value; }
			}
			public bool HasValue {
				get { return base.has_field.has_field(1); }
			}
			
			
			protected override void decode() {
				int tag = -1;
				while (-1 != (tag = this.deserialize.read_tag())) {
					switch (tag) {
						case 1: {
							this.task_id = this.deserialize.read_integer();
							break;
						}
						case 2: {
							// Here this.value names the property, so its setter runs and sets flag
							// 1.
							this.value = this.deserialize.read_integer();
							break;
						}
						default:
							this.deserialize.read_unknow_data();
							break;
					}
				}
			}
			
			public override int encode(Sproto.SprotoStream stream) {
				this.serialize.open(stream);
				if(base.has_field.has_field(0)) {
					this.serialize.write_integer(this.task_id, 1);
				}
				if(base.has_field.has_field(1)) {
					this.serialize.write_integer(this.value, 2);
				}
				return this.serialize.close();
			}
			
			/// <summary>
			/// Example: task_id 2 and value 0 assigned give "{task_id:2;value:0;}", since a flagged
			/// zero still prints.
			/// </summary>
			public override string ToString() {
				string ret = "{";
				if(this.has_field.has_field(0)) {
					ret += "task_id" + ":" + this.task_id + ";";
				}
				if(this.has_field.has_field(1)) {
					ret += "value" + ":" + this.value + ";";
				}
				ret += "}";
				return ret;
			}
		}
		/// <summary>
		/// A group_id plus a dictionary of Tasks keyed by task_id; Personal.task_groups keys the
		/// groups by group_id, so a lookup reads like task_groups[1].tasks[2].
		/// </summary>
		public class TaskGroup : Sproto.SprotoTypeBase {
			/// <summary>
			/// Capacity 3 for flags 0 and 1.
			/// </summary>
			private static int max_field_count = 3;
			public TaskGroup() : base(max_field_count) {}
			
			public TaskGroup(byte[] buffer) : base(max_field_count, buffer) {
				decode();
			}
			
			// 当前进行中的组id
			private long _group_id;
			public long group_id {
				get { return _group_id; }
				set { base.has_field.set_field(0, true); _group_id = value; }
			}
			public bool HasGroup_id {
				get { return base.has_field.has_field(0); }
			}
			
			// 任务信息
			private System.Collections.Generic.Dictionary<long, Task> _tasks;
			public System.Collections.Generic.Dictionary<long, Task> tasks {
				get { return _tasks; }
				set { base.has_field.set_field(1, true); _tasks = value; }
			}
			public bool HasTasks {
				get { return base.has_field.has_field(1); }
			}
			
			
			/// <summary>
			/// Selector that turns each decoded Task into its task_id key.
			/// </summary>
			private static Sproto.SprotoTypeDeserialize.gen_key_func<long, Task> gen_key_delegate_1 = (Task v) => { return v.task_id; };
			
			protected override void decode() {
				int tag = -1;
				while (-1 != (tag = this.deserialize.read_tag())) {
					switch (tag) {
						case 1: {
							this.group_id = this.deserialize.read_integer();
							break;
						}
						case 2: {
							// read_map rebuilds the dictionary, with each key taken from the
							// decoded Task.
							this.tasks = this.deserialize.read_map<long, Task>(gen_key_delegate_1);
							break;
						}
						default:
							this.deserialize.read_unknow_data();
							break;
					}
				}
			}
			
			public override int encode(Sproto.SprotoStream stream) {
				this.serialize.open(stream);
				if(base.has_field.has_field(0)) {
					this.serialize.write_integer(this.group_id, 1);
				}
				if(base.has_field.has_field(1)) {
					// write_obj<long, Task> pairs with read_map for tag 2.
					this.serialize.write_obj<long, Task>(this.tasks, 2);
				}
				return this.serialize.close();
			}
			
			/// <summary>
			/// Example: group_id 1 with a Task of task_id 2 and value 5 gives
			/// "{group_id:1;2,{task_id:2;value:5;};}".
			/// </summary>
			public override string ToString() {
				string ret = "{";
				if(this.has_field.has_field(0)) {
					ret += "group_id" + ":" + this.group_id + ";";
				}
				if(this.has_field.has_field(1)) {
					foreach (KeyValuePair<long, Task> pair in this.tasks) {
						ret += pair.Key + "," + pair.Value + ";";
					}
				}
				ret += "}";
				return ret;
			}
		}
		/// <summary>
		/// tech_type and tech_level; Basic.techs keys these by tech_type.
		/// </summary>
		public class Tech : Sproto.SprotoTypeBase {
			/// <summary>
			/// Capacity 3 for flags 0 and 1.
			/// </summary>
			private static int max_field_count = 3;
			public Tech() : base(max_field_count) {}
			
			public Tech(byte[] buffer) : base(max_field_count, buffer) {
				decode();
			}
			
			// 科技类型
			private long _tech_type;
			public long tech_type {
				get { return _tech_type; }
				set { base.has_field.set_field(0, true); _tech_type = value; }
			}
			public bool HasTech_type {
				get { return base.has_field.has_field(0); }
			}
			
			// 科技等级
			private long _tech_level;
			public long tech_level {
				get { return _tech_level; }
				set { base.has_field.set_field(1, true); _tech_level = value; }
			}
			public bool HasTech_level {
				get { return base.has_field.has_field(1); }
			}
			
			
			protected override void decode() {
				int tag = -1;
				while (-1 != (tag = this.deserialize.read_tag())) {
					switch (tag) {
						case 1: {
							this.tech_type = this.deserialize.read_integer();
							break;
						}
						case 2: {
							this.tech_level = this.deserialize.read_integer();
							break;
						}
						default:
							this.deserialize.read_unknow_data();
							break;
					}
				}
			}
			
			public override int encode(Sproto.SprotoStream stream) {
				this.serialize.open(stream);
				if(base.has_field.has_field(0)) {
					this.serialize.write_integer(this.tech_type, 1);
				}
				if(base.has_field.has_field(1)) {
					this.serialize.write_integer(this.tech_level, 2);
				}
				return this.serialize.close();
			}
			
			/// <summary>
			/// Example: tech_type 4 and tech_level 2 give "{tech_type:4;tech_level:2;}".
			/// </summary>
			public override string ToString() {
				string ret = "{";
				if(this.has_field.has_field(0)) {
					ret += "tech_type" + ":" + this.tech_type + ";";
				}
				if(this.has_field.has_field(1)) {
					ret += "tech_level" + ":" + this.tech_level + ";";
				}
				ret += "}";
				return ret;
			}
		}
		/// <summary>
		/// condition_id plus a map of IntroduceState keyed by id; Personal.trigger_introduce_gift
		/// keys these outer records by condition_id.
		/// </summary>
		public class TriggerIntroduceGift : Sproto.SprotoTypeBase {
			/// <summary>
			/// Capacity 3 for flags 0 and 1.
			/// </summary>
			private static int max_field_count = 3;
			public TriggerIntroduceGift() : base(max_field_count) {}
			
			public TriggerIntroduceGift(byte[] buffer) : base(max_field_count, buffer) {
				decode();
			}
			
			// 触发条件
			private long _condition_id;
			public long condition_id {
				get { return _condition_id; }
				set { base.has_field.set_field(0, true); _condition_id = value; }
			}
			public bool HasCondition_id {
				get { return base.has_field.has_field(0); }
			}
			
			// 触发推荐礼包
			private System.Collections.Generic.Dictionary<long, IntroduceState> _info;
			public System.Collections.Generic.Dictionary<long, IntroduceState> info {
				get { return _info; }
				set { base.has_field.set_field(1, true); _info = value; }
			}
			public bool HasInfo {
				get { return base.has_field.has_field(1); }
			}
			
			
			/// <summary>
			/// Selector that files each decoded IntroduceState under its id.
			/// </summary>
			private static Sproto.SprotoTypeDeserialize.gen_key_func<long, IntroduceState> gen_key_delegate_1 = (IntroduceState v) => { return v.id; };
			
			protected override void decode() {
				int tag = -1;
				while (-1 != (tag = this.deserialize.read_tag())) {
					switch (tag) {
						case 1: {
							this.condition_id = this.deserialize.read_integer();
							break;
						}
						case 2: {
							// read_map rebuilds info, with keys taken through the selector above.
							this.info = this.deserialize.read_map<long, IntroduceState>(gen_key_delegate_1);
							break;
						}
						default:
							this.deserialize.read_unknow_data();
							break;
					}
				}
			}
			
			public override int encode(Sproto.SprotoStream stream) {
				this.serialize.open(stream);
				if(base.has_field.has_field(0)) {
					this.serialize.write_integer(this.condition_id, 1);
				}
				if(base.has_field.has_field(1)) {
					this.serialize.write_obj<long, IntroduceState>(this.info, 2);
				}
				return this.serialize.close();
			}
			
			/// <summary>
			/// Example: condition_id 2 with an IntroduceState of id 6 and state 1 gives
			/// "{condition_id:2;6,{id:6;state:1;};}".
			/// </summary>
			public override string ToString() {
				string ret = "{";
				if(this.has_field.has_field(0)) {
					ret += "condition_id" + ":" + this.condition_id + ";";
				}
				if(this.has_field.has_field(1)) {
					foreach (KeyValuePair<long, IntroduceState> pair in this.info) {
						ret += pair.Key + "," + pair.Value + ";";
					}
				}
				ret += "}";
				return ret;
			}
		}
		/// <summary>
		/// Player view with uid, name, level, medal, medal_max, check_points keyed by level, and
		/// one CardSet; it reuses the CheckPoint and CardSet types that Basic also uses.
		/// </summary>
		public class VisiPlayer : Sproto.SprotoTypeBase {
			/// <summary>
			/// Capacity 8 for flags 0 to 6; each flag index is the wire tag minus one.
			/// </summary>
			private static int max_field_count = 8;
			public VisiPlayer() : base(max_field_count) {}
			
			public VisiPlayer(byte[] buffer) : base(max_field_count, buffer) {
				decode();
			}
			
			// 玩家id
			private long _uid;
			public long uid {
				get { return _uid; }
				set { base.has_field.set_field(0, true); _uid = value; }
			}
			public bool HasUid {
				get { return base.has_field.has_field(0); }
			}
			
			// 玩家昵称
			private string _name;
			public string name {
				get { return _name; }
				set { base.has_field.set_field(1, true); _name = value; }
			}
			public bool HasName {
				get { return base.has_field.has_field(1); }
			}
			
			// 等级
			private long _level;
			public long level {
				get { return _level; }
				set { base.has_field.set_field(2, true); _level = value; }
			}
			public bool HasLevel {
				get { return base.has_field.has_field(2); }
			}
			
			// 玩家奖牌数
			private long _medal;
			public long medal {
				get { return _medal; }
				set { base.has_field.set_field(3, true); _medal = value; }
			}
			public bool HasMedal {
				get { return base.has_field.has_field(3); }
			}
			
			// 玩家拥有的奖牌数
			private long _medal_max;
			public long medal_max {
				get { return _medal_max; }
				set { base.has_field.set_field(4, true); _medal_max = value; }
			}
			public bool HasMedal_max {
				get { return base.has_field.has_field(4); }
			}
			
			// 游戏进度
			private System.Collections.Generic.Dictionary<long, CheckPoint> _check_points;
			public System.Collections.Generic.Dictionary<long, CheckPoint> check_points {
				get { return _check_points; }
				// The dictionary is keyed by CheckPoint.level on decode, as in Basic.
				set { base.has_field.set_field(5, true); _check_points = value; }
			}
			public bool HasCheck_points {
				get { return base.has_field.has_field(5); }
			}
			
			// 玩家当前卡组
			private CardSet _card_sets;
			public CardSet card_sets {
				get { return _card_sets; }
				set { base.has_field.set_field(6, true); _card_sets = value; }
			}
			public bool HasCard_sets {
				get { return base.has_field.has_field(6); }
			}
			
			
			/// <summary>
			/// The same level-based key selector as Basic.gen_key_delegate_9.
			/// </summary>
			private static Sproto.SprotoTypeDeserialize.gen_key_func<long, CheckPoint> gen_key_delegate_5 = (CheckPoint v) => { return v.level; };
			
			protected override void decode() {
				int tag = -1;
				while (-1 != (tag = this.deserialize.read_tag())) {
					switch (tag) {
						case 1: {
							this.uid = this.deserialize.read_integer();
							break;
						}
						case 2: {
							this.name = this.deserialize.read_string();
							break;
						}
						case 3: {
							this.level = this.deserialize.read_integer();
							break;
						}
						case 4: {
							this.medal = this.deserialize.read_integer();
							break;
						}
						case 5: {
							this.medal_max = this.deserialize.read_integer();
							break;
						}
						case 6: {
							// read_map rebuilds check_points, with keys taken from each
							// CheckPoint's level.
							this.check_points = this.deserialize.read_map<long, CheckPoint>(gen_key_delegate_5);
							break;
						}
						case 7: {
							this.card_sets = this.deserialize.read_obj<CardSet>();
							break;
						}
						default:
							this.deserialize.read_unknow_data();
							break;
					}
				}
			}
			
			public override int encode(Sproto.SprotoStream stream) {
				this.serialize.open(stream);
				if(base.has_field.has_field(0)) {
					this.serialize.write_integer(this.uid, 1);
				}
				if(base.has_field.has_field(1)) {
					this.serialize.write_string(this.name, 2);
				}
				if(base.has_field.has_field(2)) {
					this.serialize.write_integer(this.level, 3);
				}
				if(base.has_field.has_field(3)) {
					this.serialize.write_integer(this.medal, 4);
				}
				if(base.has_field.has_field(4)) {
					this.serialize.write_integer(this.medal_max, 5);
				}
				if(base.has_field.has_field(5)) {
					this.serialize.write_obj<long, CheckPoint>(this.check_points, 6);
				}
				if(base.has_field.has_field(6)) {
					// write_obj for the single CardSet, matching read_obj<CardSet> for tag 7.
					this.serialize.write_obj(this.card_sets, 7);
				}
				return this.serialize.close();
			}
			
			/// <summary>
			/// Example: uid 5 and medal 40 give "{uid:5;medal:40;}"; check_points entries print as
			/// "level,{...};".
			/// </summary>
			public override string ToString() {
				string ret = "{";
				if(this.has_field.has_field(0)) {
					ret += "uid" + ":" + this.uid + ";";
				}
				if(this.has_field.has_field(1)) {
					ret += "name" + ":" + this.name + ";";
				}
				if(this.has_field.has_field(2)) {
					ret += "level" + ":" + this.level + ";";
				}
				if(this.has_field.has_field(3)) {
					ret += "medal" + ":" + this.medal + ";";
				}
				if(this.has_field.has_field(4)) {
					ret += "medal_max" + ":" + this.medal_max + ";";
				}
				if(this.has_field.has_field(5)) {
					foreach (KeyValuePair<long, CheckPoint> pair in this.check_points) {
						ret += pair.Key + "," + pair.Value + ";";
					}
				}
				if(this.has_field.has_field(6)) {
					ret += "card_sets" + ":" + this.card_sets + ";";
				}
				ret += "}";
				return ret;
			}
		}
		/// <summary>
		/// One running job: start_time, upgrade_time, tech_type, a list of worker_ids, and
		/// prop_type; Basic.workings holds these in a list.
		/// </summary>
		public class Working : Sproto.SprotoTypeBase {
			/// <summary>
			/// Capacity 6 for flags 0 to 4; each flag index is the wire tag minus one.
			/// </summary>
			private static int max_field_count = 6;
			public Working() : base(max_field_count) {}
			
			public Working(byte[] buffer) : base(max_field_count, buffer) {
				decode();
			}
			
			// 开始时间戳
			private long _start_time;
			public long start_time {
				get { return _start_time; }
				set { base.has_field.set_field(0, true); _start_time = value; }
			}
			public bool HasStart_time {
				get { return base.has_field.has_field(0); }
			}
			
			// 升级时间
			private long _upgrade_time;
			public long upgrade_time {
				get { return _upgrade_time; }
				set { base.has_field.set_field(1, true); _upgrade_time = value; }
			}
			public bool HasUpgrade_time {
				get { return base.has_field.has_field(1); }
			}
			
			// 科技类型
			private long _tech_type;
			public long tech_type {
				get { return _tech_type; }
				set { base.has_field.set_field(2, true); _tech_type = value; }
			}
			public bool HasTech_type {
				get { return base.has_field.has_field(2); }
			}
			
			// 打工者
			private System.Collections.Generic.List<long> _worker_ids;
			public System.Collections.Generic.List<long> worker_ids {
				get { return _worker_ids; }
				// worker_ids is a List<long>, flagged by reference, so entries added later still
				// get encoded.
				set { base.has_field.set_field(3, true); _worker_ids = value; }
			}
			public bool HasWorker_ids {
				get { return base.has_field.has_field(3); }
			}
			
			// 道具类型
			private long _prop_type;
			public long prop_type {
				get { return _prop_type; }
				set { base.has_field.set_field(4, true); _prop_type = value; }
			}
			public bool HasProp_type {
				get { return base.has_field.has_field(4); }
			}
			
			
			protected override void decode() {
				int tag = -1;
				while (-1 != (tag = this.deserialize.read_tag())) {
					switch (tag) {
						case 1: {
							this.start_time = this.deserialize.read_integer();
							break;
						}
						case 2: {
							this.upgrade_time = this.deserialize.read_integer();
							break;
						}
						case 3: {
							this.tech_type = this.deserialize.read_integer();
							break;
						}
						case 4: {
							// read_integer_list returns the worker ids as List<long>.
							this.worker_ids = this.deserialize.read_integer_list();
							break;
						}
						case 5: {
							this.prop_type = this.deserialize.read_integer();
							break;
						}
						default:
							this.deserialize.read_unknow_data();
							break;
					}
				}
			}
			
			public override int encode(Sproto.SprotoStream stream) {
				this.serialize.open(stream);
				if(base.has_field.has_field(0)) {
					this.serialize.write_integer(this.start_time, 1);
				}
				if(base.has_field.has_field(1)) {
					this.serialize.write_integer(this.upgrade_time, 2);
				}
				if(base.has_field.has_field(2)) {
					this.serialize.write_integer(this.tech_type, 3);
				}
				if(base.has_field.has_field(3)) {
					// The long-list overload of write_integer pairs with read_integer_list for tag
					// 4.
					this.serialize.write_integer(this.worker_ids, 4);
				}
				if(base.has_field.has_field(4)) {
					this.serialize.write_integer(this.prop_type, 5);
				}
				return this.serialize.close();
			}
			
			/// <summary>
			/// Example: tech_type 2 and worker_ids [7, 9] give "{tech_type:2;7;9;}", with the
			/// worker ids unlabeled.
			/// </summary>
			public override string ToString() {
				string ret = "{";
				if(this.has_field.has_field(0)) {
					ret += "start_time" + ":" + this.start_time + ";";
				}
				if(this.has_field.has_field(1)) {
					ret += "upgrade_time" + ":" + this.upgrade_time + ";";
				}
				if(this.has_field.has_field(2)) {
					ret += "tech_type" + ":" + this.tech_type + ";";
				}
				if(this.has_field.has_field(3)) {
					foreach (long v in this.worker_ids) {
						ret += v + ";";
					}
				}
				if(this.has_field.has_field(4)) {
					ret += "prop_type" + ":" + this.prop_type + ";";
				}
				ret += "}";
				return ret;
			}
		}
	}
}
