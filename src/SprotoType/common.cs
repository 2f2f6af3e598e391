/*
 * Defines common, a message with no fields of its own, and two nested records in the Sproto
 * format. PlatformCommon holds client and device strings plus a friend count under tags 1 to 9,
 * and ServerCommon holds one mc_area_id under tag 1. Every property setter marks a presence bit at
 * index tag minus one. decode fills fields through those setters until read_tag returns -1, and
 * encode and ToString emit only the fields whose bits are set, in tag order.
 */
namespace SprotoType
{
	//common
	public class common: Sproto.SprotoTypeBase
	{
		private static int max_field_count = 0;
		public common() : base(max_field_count) {}
		public common(byte[] buffer) : base(max_field_count, buffer) { decode (); }
		/// <summary>
		/// No tag is known here, so every field in the buffer is skipped and the result has nothing
		/// set.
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

		/// <summary>
		/// Opens the stream and at once closes it, so the message puts no fields on the wire.
		/// </summary>
		public override int encode(Sproto.SprotoStream stream) {
			this.serialize.open (stream);
			return serialize.close();
		}
		
		public override string ToString() {
			string ret = "{";
			ret = ret + "}";
			return ret;
		}
		//type PlatformCommon
		public class PlatformCommon: Sproto.SprotoTypeBase
		{
			/// <summary>
			/// Presence indexes 0 to 8 cover the nine properties below, with wire tags 1 to 9.
			/// </summary>
			private static int max_field_count = 10;
			public PlatformCommon() : base(max_field_count) {}
			/// <summary>
			/// The byte-array constructor decodes at once, so the returned object already holds
			/// every field found in the buffer.
			/// </summary>
			public PlatformCommon(byte[] buffer) : base(max_field_count, buffer) { decode (); }
			
			/// <summary>
			/// Only player_friends_num is numeric; the eight others are strings, null until set or
			/// decoded.
			/// </summary>
			private long _player_friends_num;
			private string _client_version;
			private string _system_hardware;
			private string _telecom_oper;
			private string _network;
			private string _client_ip;
			private string _imei;
			private string _idfa;
			private string _lang;
			public long player_friends_num {
				get { return _player_friends_num; }
				// Every setter flips its presence bit to true before storing; nothing here clears
				// a bit, so once set, a field stays in later encodes.
				set { base.has_field.set_field((int)0, true); _player_friends_num = value; }
			}
			public bool HasPlayer_friends_num {
				get { return base.has_field.has_field((int)0); }
			}
			public string client_version {
				get { return _client_version; }
				set { base.has_field.set_field((int)1, true); _client_version = value; }
			}
			public bool HasClient_version {
				get { return base.has_field.has_field((int)1); }
			}
			public string system_hardware {
				get { return _system_hardware; }
				set { base.has_field.set_field((int)2, true); _system_hardware = value; }
			}
			public bool HasSystem_hardware {
				get { return base.has_field.has_field((int)2); }
			}
			public string telecom_oper {
				get { return _telecom_oper; }
				set { base.has_field.set_field((int)3, true); _telecom_oper = value; }
			}
			public bool HasTelecom_oper {
				get { return base.has_field.has_field((int)3); }
			}
			public string network {
				get { return _network; }
				set { base.has_field.set_field((int)4, true); _network = value; }
			}
			public bool HasNetwork {
				get { return base.has_field.has_field((int)4); }
			}
			public string client_ip {
				get { return _client_ip; }
				set { base.has_field.set_field((int)5, true); _client_ip = value; }
			}
			public bool HasClient_ip {
				get { return base.has_field.has_field((int)5); }
			}
			public string imei {
				get { return _imei; }
				set { base.has_field.set_field((int)6, true); _imei = value; }
			}
			public bool HasImei {
				get { return base.has_field.has_field((int)6); }
			}
			public string idfa {
				get { return _idfa; }
				set { base.has_field.set_field((int)7, true); _idfa = value; }
			}
			public bool HasIdfa {
				get { return base.has_field.has_field((int)7); }
			}
			public string lang {
				get { return _lang; }
				set { base.has_field.set_field((int)8, true); _lang = value; }
			}
			public bool HasLang {
				get { return base.has_field.has_field((int)8); }
			}
			/// <summary>
			/// Tag 1 is read as an integer and tags 2 to 9 as strings. Tags outside 1 to 9 are
			/// skipped, so extra fields from a sender do not stop the loop.
			/// </summary>
			protected override void decode() {
				int tag = -1;
				while (-1 != (tag = deserialize.read_tag())) {
					switch (tag) {
					case 1:
						player_friends_num = (long)deserialize.read_integer();
						break;
					case 2:
						client_version = deserialize.read_string();
						break;
					case 3:
						system_hardware = deserialize.read_string();
						break;
					case 4:
						telecom_oper = deserialize.read_string();
						break;
					case 5:
						network = deserialize.read_string();
						break;
					case 6:
						client_ip = deserialize.read_string();
						break;
					case 7:
						imei = deserialize.read_string();
						break;
					case 8:
						idfa = deserialize.read_string();
						break;
					case 9:
						lang = deserialize.read_string();
						break;
					default:
						deserialize.read_unknow_data ();
						break;
					}
				}
			}
			
			/// <summary>
			/// Fields are written in tag order; a record with only lang and client_ip set writes
			/// tag 6 and then tag 9.
			/// </summary>
			public override int encode(Sproto.SprotoStream stream) {
			    this.serialize.open (stream);
			    if (base.has_field.has_field ((int)0)) {
			        serialize.write_integer (this.player_friends_num, 1);
			    }
			    if (base.has_field.has_field ((int)1)) {
			        serialize.write_string (this.client_version, 2);
			    }
			    if (base.has_field.has_field ((int)2)) {
			        serialize.write_string (this.system_hardware, 3);
			    }
			    if (base.has_field.has_field ((int)3)) {
			        serialize.write_string (this.telecom_oper, 4);
			    }
			    if (base.has_field.has_field ((int)4)) {
			        serialize.write_string (this.network, 5);
			    }
			    if (base.has_field.has_field ((int)5)) {
			        serialize.write_string (this.client_ip, 6);
			    }
			    if (base.has_field.has_field ((int)6)) {
			        serialize.write_string (this.imei, 7);
			    }
			    if (base.has_field.has_field ((int)7)) {
			        serialize.write_string (this.idfa, 8);
			    }
			    if (base.has_field.has_field ((int)8)) {
			        serialize.write_string (this.lang, 9);
			    }
			    return serialize.close();
			}
			
			/// <summary>
			/// Example: player_friends_num 12 and lang "en" set give
			/// "{player_friends_num:12;lang:en;}".
			/// </summary>
			public override string ToString() {
			    string ret = "{";
			    if (base.has_field.has_field((int)0)) {
			        ret = ret + "player_friends_num:" + this.player_friends_num.ToString () + ";";
			    }
			    if (base.has_field.has_field((int)1)) {
			        ret = ret + "client_version:" + this.client_version.ToString () + ";";
			    }
			    if (base.has_field.has_field((int)2)) {
			        ret = ret + "system_hardware:" + this.system_hardware.ToString () + ";";
			    }
			    if (base.has_field.has_field((int)3)) {
			        ret = ret + "telecom_oper:" + this.telecom_oper.ToString () + ";";
			    }
			    if (base.has_field.has_field((int)4)) {
			        ret = ret + "network:" + this.network.ToString () + ";";
			    }
			    if (base.has_field.has_field((int)5)) {
			        ret = ret + "client_ip:" + this.client_ip.ToString () + ";";
			    }
			    if (base.has_field.has_field((int)6)) {
			        ret = ret + "imei:" + this.imei.ToString () + ";";
			    }
			    if (base.has_field.has_field((int)7)) {
			        ret = ret + "idfa:" + this.idfa.ToString () + ";";
			    }
			    if (base.has_field.has_field((int)8)) {
			        ret = ret + "lang:" + this.lang.ToString () + ";";
			    }
			    ret = ret + "}";
			    return ret;
			}
		}

		//type ServerCommon
		public class ServerCommon: Sproto.SprotoTypeBase
		{
			/// <summary>
			/// ServerCommon's only property uses presence index 0 and wire tag 1.
			/// </summary>
			private static int max_field_count = 2;
			public ServerCommon() : base(max_field_count) {}
			public ServerCommon(byte[] buffer) : base(max_field_count, buffer) { decode (); }
			
			private long _mc_area_id;
			public long mc_area_id {
				get { return _mc_area_id; }
				set { base.has_field.set_field((int)0, true); _mc_area_id = value; }
			}
			public bool HasMc_area_id {
				get { return base.has_field.has_field((int)0); }
			}
			/// <summary>
			/// mc_area_id is taken from tag 1 and every other tag is skipped; a buffer lacking tag
			/// 1 leaves HasMc_area_id false and mc_area_id 0.
			/// </summary>
			protected override void decode() {
				int tag = -1;
				while (-1 != (tag = deserialize.read_tag())) {
					switch (tag) {
						case 1:
							mc_area_id = (long)deserialize.read_integer();
							break;
						default:
							deserialize.read_unknow_data ();
							break;
					}
				}
			}
			
			/// <summary>
			/// mc_area_id is written only after its setter or decode has set bit 0; otherwise the
			/// encoded message is empty.
			/// </summary>
			public override int encode(Sproto.SprotoStream stream) {
				this.serialize.open (stream);
				if (base.has_field.has_field ((int)0)) {
					serialize.write_integer (this.mc_area_id, 1);
				}
				return serialize.close();
			}
			
			/// <summary>
			/// Gives "{mc_area_id:5;}" for area 5, or "{}" when unset.
			/// </summary>
			public override string ToString() {
				string ret = "{";
				if (base.has_field.has_field((int)0)) {
					ret = ret + "mc_area_id:" + this.mc_area_id.ToString () + ";";
				}
				ret = ret + "}";
				return ret;
			}
		}
	}
}
