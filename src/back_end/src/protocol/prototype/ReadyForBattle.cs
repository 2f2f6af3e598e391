/*
 * Carries a battle-readiness request: tower ids, one hero, tech and prop lists, and a version
 * string, with no response class declared. Each property setter stores the value and raises a
 * presence bit at index wire-tag minus one. encode writes only the fields whose bit is up. The
 * byte-array constructor runs decode, which feeds every recognised tag through the same setters,
 * so decoded fields count as present too. ToString lists the present fields.
 */
using System.Collections.Generic;
using Sproto;

namespace SprotoType
{
	public class ReadyForBattle
	{
		/// <summary>
		/// Message id taken from MessageId; inside decode the local variable also named tag hides
		/// this constant.
		/// </summary>
		public const int tag = (int)MessageId.ReadyForBattle;
		public class request : SprotoTypeBase {
			static int max_field_count = 6;
			public request () : base(max_field_count) {}
			/// <summary>
			/// decode runs before the constructor returns, so an instance built from bytes is
			/// already filled in.
			/// </summary>
			public request (byte[] buffer) : base(max_field_count, buffer){
				decode();
			}

			private List<long> _towers;
			public List<long> towers {
				set {
					_towers = value;
					// Presence index 0 pairs with wire tag 1; HasTowers reads this bit, which is
					// what tells an unsent list from a null field.
					has_field.set_field((int)0, true);
				}
				get {
					return _towers;
				}
			}
			public bool HasTowers {
				get {
					return has_field.has_field((int)0);
				}
			}
			private rep.Hero _hero;
			public rep.Hero hero {
				set {
					_hero = value;
					has_field.set_field((int)1, true);
				}
				get {
					return _hero;
				}
			}
			public bool HasHero {
				get {
					return has_field.has_field((int)1);
				}
			}
			private List<rep.Tech> _techs;
			public List<rep.Tech> techs {
				set {
					_techs = value;
					has_field.set_field((int)2, true);
				}
				get {
					return _techs;
				}
			}
			public bool HasTechs {
				get {
					return has_field.has_field((int)2);
				}
			}
			private string _version;
			public string version {
				set {
					_version = value;
					has_field.set_field((int)3, true);
				}
				get {
					return _version;
				}
			}
			public bool HasVersion {
				get {
					return has_field.has_field((int)3);
				}
			}
			private List<rep.Prop> _props;
			public List<rep.Prop> props {
				set {
					_props = value;
					has_field.set_field((int)4, true);
				}
				get {
					return _props;
				}
			}
			public bool HasProps {
				get {
					return has_field.has_field((int)4);
				}
			}
			protected override void decode() {
				int tag = -1;
				// read_tag yields -1 once the fields run out; tags may come in any order, and a
				// repeated tag overwrites the earlier value.
				while (-1 != (tag = deserialize.read_tag()))
				{
					switch (tag)
					{
					case 1 :
						towers = deserialize.read_integer_list();
						break;
					case 2 :
						hero = deserialize.read_obj<rep.Hero>();
						break;
					case 3 :
						techs = deserialize.read_obj_list<rep.Tech>();
						break;
					case 4 :
						version = deserialize.read_string();
						break;
					case 5 :
						props = deserialize.read_obj_list<rep.Prop>();
						break;
					default:
						// Tags this version does not know are skipped, so a newer sender with
						// extra fields still decodes.
						deserialize.read_unknow_data();
						break;
					}

				}
			}
			public override int encode(SprotoStream stream) {
				serialize.open(stream);
				// Unset fields are left out of the stream entirely rather than written as
				// defaults.
				if (has_field.has_field((int)0)) {
					serialize.write_integer(towers, 1);
				}
				if (has_field.has_field((int)1)) {
					serialize.write_obj(hero, 2);
				}
				if (has_field.has_field((int)2)) {
					serialize.write_obj(techs, 3);
				}
				if (has_field.has_field((int)3)) {
					serialize.write_string(version, 4);
				}
				if (has_field.has_field((int)4)) {
					serialize.write_obj(props, 5);
				}
				return serialize.close();
			}
			public override string ToString()
			{
				string str = "{";
				// List items print with no label; towers 3 and 7 plus version "v" give
				// "{3;7;version:v;}".
				if (has_field.has_field((int)0)) {
					foreach (long item in towers) 
					{
						str += item.ToString()+";";
					}
				}
				if (has_field.has_field((int)1)) {
					str += "hero:" + hero.ToString() + ";";
				}
				if (has_field.has_field((int)2)) {
					foreach (rep.Tech item in techs) 
					{
						str += item.ToString()+";";
					}
				}
				if (has_field.has_field((int)3)) {
					str += "version:" + version.ToString() + ";";
				}
				if (has_field.has_field((int)4)) {
					foreach (rep.Prop item in props) 
					{
						str += item.ToString()+";";
					}
				}
				str += "}";
				return str;
			}

		}
	}
}
