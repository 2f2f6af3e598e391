/*
 * Defines the StatBattleEnd message body: a request with eighteen optional battle-result fields
 * that it writes to and reads from Sproto wire format. Each property setter stores its value and
 * sets a presence bit in has_field. encode walks those bits in order and writes only the fields
 * that are present. The buffer constructor runs decode, whose assignments go through the same
 * setters and so set the same bits. Presence bit n always pairs with wire tag n+1, so bit 0
 * (log_id) is tag 1 and bit 17 (invade_boss) is tag 18. Two fields, towers and props, are lists of
 * stat.Tower objects rather than scalars.
 */
using Sproto;
using System.Collections.Generic;
namespace SprotoType {

#region Protocol StatBattleEnd
	// StatBattleEnd
    public class StatBattleEnd {
        /// <summary>
        /// Numeric message id taken from MessageId.StatBattleEnd as a compile-time constant, so it
        /// can be read without creating an instance.
        /// </summary>
        public const int tag = (int)MessageId.StatBattleEnd;
        public StatBattleEnd(){}


		// StatBattleEnd.request
		public class request : Sproto.SprotoTypeBase {
			/// <summary>
			/// Handed to the base constructor in both constructors below; it is one greater than
			/// the eighteen fields declared here, the same pattern as the other message types in
			/// this namespace.
			/// </summary>
			private static int max_field_count = 19;
			public request() : base( max_field_count ) {}
			/// <summary>
			/// Parses the buffer right away, so a request built this way already has a has_field
			/// bit set for every known tag that was present in the buffer.
			/// </summary>
			public request( byte[] buffer ) : base( max_field_count, buffer ) {
				this.decode ();
			}
			
			/// <summary>
			/// Reads tag/value pairs until read_tag returns -1. Each value is assigned through its
			/// property rather than its backing field, which records the field as present, so a
			/// later encode writes back the known fields that were received.
			/// </summary>
			protected override void decode () {
				int tag = -1;
				while ( -1 != (tag = this.deserialize.read_tag ()) ) {
					switch (tag) {
					case 1:
						this.log_id = this.deserialize.read_string ();
						break;
					case 2:
						this.uid = this.deserialize.read_integer ();
						break;
					case 3:
						this.map_id = this.deserialize.read_string ();
						break;
					case 4:
						this.time = this.deserialize.read_integer ();
						break;
					case 5:
						this.score = this.deserialize.read_integer ();
						break;
					case 6:
						this.star = this.deserialize.read_integer ();
						break;
					case 7:
						this.gold = this.deserialize.read_integer ();
						break;
					case 8:
						this.wave = this.deserialize.read_integer ();
						break;
					case 9:
						this.end_type = this.deserialize.read_integer ();
						break;
					case 10:
						// Tag 10 carries a whole list of stat.Tower objects, and the new list
						// replaces any list held before.
						this.towers = this.deserialize.read_obj_list<stat.Tower> ();
						break;
					case 11:
						this.end_ts = this.deserialize.read_integer ();
						break;
					case 12:
						this.hero_id = this.deserialize.read_integer ();
						break;
					case 13:
						this.hero_level = this.deserialize.read_integer ();
						break;
					case 14:
						this.battle_type = this.deserialize.read_integer ();
						break;
					case 15:
						this.robot = this.deserialize.read_integer ();
						break;
					case 16:
						// Tag 16 uses the same stat.Tower element type as towers.
						this.props = this.deserialize.read_obj_list<stat.Tower> ();
						break;
					case 17:
						this.invade_id = this.deserialize.read_integer ();
						break;
					case 18:
						this.invade_boss = this.deserialize.read_integer ();
						break;
					default:
						// Tags this switch does not name, including any above 18, are passed to
						// read_unknow_data and their values are not kept, so encode cannot send
						// them again.
						this.deserialize.read_unknow_data ();
						break;
					}
				}
			}

			/// <summary>
			/// Builds a debug string of only the present fields, in bit order, each written as
			/// name:value followed by ';'; with only uid=7 and star=3 set, the result is
			/// {uid:7;star:3;}.
			/// </summary>
			public override string ToString () {
			string str = "{";
			
			if (has_field.has_field(0)) {
			str += "log_id:" + this.log_id + ";";
			}
			
			if (has_field.has_field(1)) {
			str += "uid:" + this.uid + ";";
			}
			
			if (has_field.has_field(2)) {
			str += "map_id:" + this.map_id + ";";
			}
			
			if (has_field.has_field(3)) {
			str += "time:" + this.time + ";";
			}
			
			if (has_field.has_field(4)) {
			str += "score:" + this.score + ";";
			}
			
			if (has_field.has_field(5)) {
			str += "star:" + this.star + ";";
			}
			
			if (has_field.has_field(6)) {
			str += "gold:" + this.gold + ";";
			}
			
			if (has_field.has_field(7)) {
			str += "wave:" + this.wave + ";";
			}
			
			if (has_field.has_field(8)) {
			str += "end_type:" + this.end_type + ";";
			}
			
			if (has_field.has_field(9)) {
			// List fields print no name: each Tower's own ToString is appended followed by ';', so
			// a list that is present but empty adds nothing.
			foreach (var item in this.towers) {
				str += item.ToString ()  + ";";
			}
			}
			
			if (has_field.has_field(10)) {
			str += "end_ts:" + this.end_ts + ";";
			}
			
			if (has_field.has_field(11)) {
			str += "hero_id:" + this.hero_id + ";";
			}
			
			if (has_field.has_field(12)) {
			str += "hero_level:" + this.hero_level + ";";
			}
			
			if (has_field.has_field(13)) {
			str += "battle_type:" + this.battle_type + ";";
			}
			
			if (has_field.has_field(14)) {
			str += "robot:" + this.robot + ";";
			}
			
			if (has_field.has_field(15)) {
			// props items are printed unlabeled in the same way as towers items, and an empty list
			// adds nothing here either.
			foreach (var item in this.props) {
				str += item.ToString ()  + ";";
			}
			}
			
			if (has_field.has_field(16)) {
			str += "invade_id:" + this.invade_id + ";";
			}
			
			if (has_field.has_field(17)) {
			str += "invade_boss:" + this.invade_boss + ";";
			}
			
			str += "}";
			return str;
			}

			/// <summary>
			/// Opens the serializer on the stream, writes each present field with its wire tag (bit
			/// index plus one) in ascending tag order, and returns what close reports. Absent
			/// fields are left out entirely rather than written as zero.
			/// </summary>
			public override int encode (Sproto.SprotoStream stream) {
				this.serialize.open (stream);
				if (has_field.has_field(0)) {
					this.serialize.write_string (this.log_id, 1);
				}
				
				if (has_field.has_field(1)) {
					this.serialize.write_integer (this.uid, 2);
				}
				
				if (has_field.has_field(2)) {
					this.serialize.write_string (this.map_id, 3);
				}
				
				if (has_field.has_field(3)) {
					this.serialize.write_integer (this.time, 4);
				}
				
				if (has_field.has_field(4)) {
					this.serialize.write_integer (this.score, 5);
				}
				
				if (has_field.has_field(5)) {
					this.serialize.write_integer (this.star, 6);
				}
				
				if (has_field.has_field(6)) {
					this.serialize.write_integer (this.gold, 7);
				}
				
				if (has_field.has_field(7)) {
					this.serialize.write_integer (this.wave, 8);
				}
				
				if (has_field.has_field(8)) {
					this.serialize.write_integer (this.end_type, 9);
				}
				
				if (has_field.has_field(9)) {
					// The whole towers list goes out under tag 10 as a sequence of stat.Tower
					// objects.
					this.serialize.write_obj<stat.Tower> (this.towers, 10);
				}
				
				if (has_field.has_field(10)) {
					this.serialize.write_integer (this.end_ts, 11);
				}
				
				if (has_field.has_field(11)) {
					this.serialize.write_integer (this.hero_id, 12);
				}
				
				if (has_field.has_field(12)) {
					this.serialize.write_integer (this.hero_level, 13);
				}
				
				if (has_field.has_field(13)) {
					this.serialize.write_integer (this.battle_type, 14);
				}
				
				if (has_field.has_field(14)) {
					this.serialize.write_integer (this.robot, 15);
				}
				
				if (has_field.has_field(15)) {
					this.serialize.write_obj<stat.Tower> (this.props, 16);
				}
				
				if (has_field.has_field(16)) {
					this.serialize.write_integer (this.invade_id, 17);
				}
				
				if (has_field.has_field(17)) {
					this.serialize.write_integer (this.invade_boss, 18);
				}
				
				// The int returned is whatever serialize.close gives back, passed through
				// unchanged.
				return this.serialize.close ();
			}

			/// <summary>
			/// Every property below follows one pattern: the setter sets the field's presence bit
			/// and then stores the value. Even assigning 0 marks the field present, and encode will
			/// then write it. No code here ever clears a bit.
			/// </summary>
			private string _log_id;
			public string log_id {
				get {
					return this._log_id;
				}
				set {
					has_field.set_field(0, true);
					this._log_id = value;
					}
			}

			/// <summary>
			/// Reports only the presence bit: it tells whether the field was assigned or decoded,
			/// not whether the value differs from its default.
			/// </summary>
			public bool HasLog_id {
				get {
					return has_field.has_field(0);
				}
			}

			private long _uid;
			public long uid {
				get {
					return this._uid;
				}
				set {
					has_field.set_field(1, true);
					this._uid = value;
					}
			}

			public bool HasUid {
				get {
					return has_field.has_field(1);
				}
			}

			private string _map_id;
			public string map_id {
				get {
					return this._map_id;
				}
				set {
					has_field.set_field(2, true);
					this._map_id = value;
					}
			}

			public bool HasMap_id {
				get {
					return has_field.has_field(2);
				}
			}

			private long _time;
			public long time {
				get {
					return this._time;
				}
				set {
					has_field.set_field(3, true);
					this._time = value;
					}
			}

			public bool HasTime {
				get {
					return has_field.has_field(3);
				}
			}

			private long _score;
			public long score {
				get {
					return this._score;
				}
				set {
					has_field.set_field(4, true);
					this._score = value;
					}
			}

			public bool HasScore {
				get {
					return has_field.has_field(4);
				}
			}

			private long _star;
			public long star {
				get {
					return this._star;
				}
				set {
					has_field.set_field(5, true);
					this._star = value;
					}
			}

			public bool HasStar {
				get {
					return has_field.has_field(5);
				}
			}

			private long _gold;
			public long gold {
				get {
					return this._gold;
				}
				set {
					has_field.set_field(6, true);
					this._gold = value;
					}
			}

			public bool HasGold {
				get {
					return has_field.has_field(6);
				}
			}

			private long _wave;
			public long wave {
				get {
					return this._wave;
				}
				set {
					has_field.set_field(7, true);
					this._wave = value;
					}
			}

			public bool HasWave {
				get {
					return has_field.has_field(7);
				}
			}

			private long _end_type;
			public long end_type {
				get {
					return this._end_type;
				}
				set {
					has_field.set_field(8, true);
					this._end_type = value;
					}
			}

			public bool HasEnd_type {
				get {
					return has_field.has_field(8);
				}
			}

			/// <summary>
			/// The setter stores the list reference it is given, so later changes to that same list
			/// show up in a later encode or ToString.
			/// </summary>
			private List<stat.Tower> _towers;
			public List<stat.Tower> towers {
				get {
					return this._towers;
				}
				set {
					has_field.set_field(9, true);
					this._towers = value;
					}
			}

			public bool HasTowers {
				get {
					return has_field.has_field(9);
				}
			}

			private long _end_ts;
			public long end_ts {
				get {
					return this._end_ts;
				}
				set {
					has_field.set_field(10, true);
					this._end_ts = value;
					}
			}

			public bool HasEnd_ts {
				get {
					return has_field.has_field(10);
				}
			}

			private long _hero_id;
			public long hero_id {
				get {
					return this._hero_id;
				}
				set {
					has_field.set_field(11, true);
					this._hero_id = value;
					}
			}

			public bool HasHero_id {
				get {
					return has_field.has_field(11);
				}
			}

			private long _hero_level;
			public long hero_level {
				get {
					return this._hero_level;
				}
				set {
					has_field.set_field(12, true);
					this._hero_level = value;
					}
			}

			public bool HasHero_level {
				get {
					return has_field.has_field(12);
				}
			}

			private long _battle_type;
			public long battle_type {
				get {
					return this._battle_type;
				}
				set {
					has_field.set_field(13, true);
					this._battle_type = value;
					}
			}

			public bool HasBattle_type {
				get {
					return has_field.has_field(13);
				}
			}

			private long _robot;
			public long robot {
				get {
					return this._robot;
				}
				set {
					has_field.set_field(14, true);
					this._robot = value;
					}
			}

			public bool HasRobot {
				get {
					return has_field.has_field(14);
				}
			}

			private List<stat.Tower> _props;
			public List<stat.Tower> props {
				get {
					return this._props;
				}
				set {
					has_field.set_field(15, true);
					this._props = value;
					}
			}

			public bool HasProps {
				get {
					return has_field.has_field(15);
				}
			}

			private long _invade_id;
			public long invade_id {
				get {
					return this._invade_id;
				}
				set {
					has_field.set_field(16, true);
					this._invade_id = value;
					}
			}

			public bool HasInvade_id {
				get {
					return has_field.has_field(16);
				}
			}

			private long _invade_boss;
			public long invade_boss {
				get {
					return this._invade_boss;
				}
				set {
					has_field.set_field(17, true);
					this._invade_boss = value;
					}
			}

			/// <summary>
			/// Bit 17 is the last presence bit and pairs with wire tag 18, the highest tag that
			/// decode recognizes.
			/// </summary>
			public bool HasInvade_boss {
				get {
					return has_field.has_field(17);
				}
			}

		}
	}
#endregion


}
