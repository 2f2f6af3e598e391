/*
 * Defines both halves of a version check exchanged over Sproto. The request carries
 * client_version, platform, data_ver, client_sig and client_type. The response carries code,
 * version, salt, url, lua_conf, datasheet_conf, a nested common.ServerCommon ud, client_ver and
 * about_server. Each half keeps its own has_field presence set: setters raise flags, encode writes
 * only flagged fields in ascending tag order, and decode walks the incoming tags and assigns
 * through the setters. The two halves number their fields independently, so tag 1 is
 * client_version in the request but code in the response.
 */
using Sproto;
namespace SprotoType{
public class CheckVersion {
	public CheckVersion(){

	}
	public class request : SprotoTypeBase {
		/// <summary>
		/// Passed to the base constructor, which sizes the presence set from it; the highest
		/// presence index the request uses is 4.
		/// </summary>
		static int max_field_count = 6;
		public request() : base(max_field_count)  {
		}
		/// <summary>
		/// Decoding happens here, so a request read from bytes is ready to inspect through its Has
		/// properties.
		/// </summary>
		public request(byte[] buffer) : base(max_field_count,buffer) {
			decode ();
		}
		private string _client_version;
		public string client_version {
			get { return _client_version;}
	        set { 
	        		has_field.set_field(0,true); 
	        		_client_version = value; 
	        	}
        }

        public bool HasClient_version { 
			// HasClient_version reads the flag, not the value, so it tells an assigned empty
			// string apart from a field that was never assigned.
			get { return has_field.has_field(0); }
		}
		private string _platform;
		public string platform {
			get { return _platform;}
	        set { 
	        		has_field.set_field(1,true); 
	        		_platform = value; 
	        	}
        }

        public bool HasPlatform { 
			get { return has_field.has_field(1); }
		}
		private string _data_ver;
		public string data_ver {
			get { return _data_ver;}
	        set { 
	        		has_field.set_field(2,true); 
	        		_data_ver = value; 
	        	}
        }

        public bool HasData_ver { 
			get { return has_field.has_field(2); }
		}
		private string _client_sig;
		public string client_sig {
			get { return _client_sig;}
	        set { 
	        		has_field.set_field(3,true); 
	        		_client_sig = value; 
	        	}
        }

        public bool HasClient_sig { 
			get { return has_field.has_field(3); }
		}
		private long _client_type;
		public long client_type {
			get { return _client_type;}
	        set { 
	        		// The only integer in the request: presence index 4, wire tag 5.
	        		has_field.set_field(4,true); 
	        		_client_type = value; 
	        	}
        }

        public bool HasClient_type { 
			get { return has_field.has_field(4); }
		}
 
		protected override void decode () {
			int tag = -1;
			// Reads until read_tag returns -1; tags 1 to 5 map to the five fields, and
			// read_unknow_data skips anything else, so a request with extra fields still decodes.
			while(-1!=(tag = deserialize.read_tag())){
				switch(tag){
				case 1 :
					client_version = deserialize.read_string ();
					break;
				case 2 :
					platform = deserialize.read_string ();
					break;
				case 3 :
					data_ver = deserialize.read_string ();
					break;
				case 4 :
					client_sig = deserialize.read_string ();
					break;
				case 5 :
					client_type = deserialize.read_integer ();
					break;
				default:
					deserialize.read_unknow_data ();
					break;
				}
			}
		}
			
	    public override int encode (SprotoStream stream) {
			// open attaches the caller's stream; fields are then written for tags 1 through 5,
			// each only if flagged, and close ends the message and yields the int that encode
			// returns.
			this.serialize.open (stream);
			if (has_field.has_field (0)) {
				this.serialize.write_string (this.client_version, 1);
			}
			if (has_field.has_field (1)) {
				this.serialize.write_string (this.platform, 2);
			}
			if (has_field.has_field (2)) {
				this.serialize.write_string (this.data_ver, 3);
			}
			if (has_field.has_field (3)) {
				this.serialize.write_string (this.client_sig, 4);
			}
			if (has_field.has_field (4)) {
				this.serialize.write_integer (this.client_type, 5);
			}
			return this.serialize.close ();
		}

		public override string ToString () {
			string ret = "{";
			// For a request with only platform "pc" and client_type 2 set, this returns
			// {platform:pc;client_type:2;}.
			if (has_field.has_field (0)) { 
				ret += "client_version:" + client_version.ToString () + ";";
			}
			if (has_field.has_field (1)) { 
				ret += "platform:" + platform.ToString () + ";";
			}
			if (has_field.has_field (2)) { 
				ret += "data_ver:" + data_ver.ToString () + ";";
			}
			if (has_field.has_field (3)) { 
				ret += "client_sig:" + client_sig.ToString () + ";";
			}
			if (has_field.has_field (4)) { 
				ret += "client_type:" + client_type.ToString () + ";";
			}
			ret += "}";
			return ret;
		}
	}	public class response : SprotoTypeBase {
		/// <summary>
		/// Sizes the response's presence set, whose indices run from 0 to 8 for the nine fields
		/// below.
		/// </summary>
		static int max_field_count = 10;
		public response() : base(max_field_count)  {
		}
		/// <summary>
		/// Builds a response straight from bytes by decoding in the constructor.
		/// </summary>
		public response(byte[] buffer) : base(max_field_count,buffer) {
			decode ();
		}
		private long _code;
		public long code {
			get { return _code;}
	        set { 
	        		// Response numbering begins here: code is index 0 and tag 1, independent of
	        		// the request's numbering.
	        		has_field.set_field(0,true); 
	        		_code = value; 
	        	}
        }

        public bool HasCode { 
			get { return has_field.has_field(0); }
		}
		private string _version;
		public string version {
			get { return _version;}
	        set { 
	        		has_field.set_field(1,true); 
	        		_version = value; 
	        	}
        }

        public bool HasVersion { 
			get { return has_field.has_field(1); }
		}
		private string _salt;
		public string salt {
			get { return _salt;}
	        set { 
	        		has_field.set_field(2,true); 
	        		_salt = value; 
	        	}
        }

        public bool HasSalt { 
			get { return has_field.has_field(2); }
		}
		private string _url;
		public string url {
			get { return _url;}
	        set { 
	        		has_field.set_field(3,true); 
	        		_url = value; 
	        	}
        }

        public bool HasUrl { 
			get { return has_field.has_field(3); }
		}
		private string _lua_conf;
		public string lua_conf {
			get { return _lua_conf;}
	        set { 
	        		has_field.set_field(4,true); 
	        		_lua_conf = value; 
	        	}
        }

        public bool HasLua_conf { 
			get { return has_field.has_field(4); }
		}
		private string _datasheet_conf;
		public string datasheet_conf {
			get { return _datasheet_conf;}
	        set { 
	        		has_field.set_field(5,true); 
	        		_datasheet_conf = value; 
	        	}
        }

        public bool HasDatasheet_conf { 
			get { return has_field.has_field(5); }
		}
		/// <summary>
		/// ud is a nested common.ServerCommon, encoded with write_obj and decoded with read_obj
		/// under tag 7.
		/// </summary>
		private common.ServerCommon _ud;
		public common.ServerCommon ud {
			get { return _ud;}
	        set { 
	        		has_field.set_field(6,true); 
	        		_ud = value; 
	        	}
        }

        public bool HasUd { 
			// True only after ud has been assigned or decoded; it does not check ud for null.
			get { return has_field.has_field(6); }
		}
		private string _client_ver;
		public string client_ver {
			get { return _client_ver;}
	        set { 
	        		has_field.set_field(7,true); 
	        		_client_ver = value; 
	        	}
        }

        public bool HasClient_ver { 
			get { return has_field.has_field(7); }
		}
		private string _about_server;
		public string about_server {
			get { return _about_server;}
	        set { 
	        		has_field.set_field(8,true); 
	        		_about_server = value; 
	        	}
        }

        public bool HasAbout_server { 
			get { return has_field.has_field(8); }
		}
 
		protected override void decode () {
			int tag = -1;
			// Same loop as the request's decode, over tags 1 to 9; the order of tags in the input
			// does not matter because each case sets only its own field.
			while(-1!=(tag = deserialize.read_tag())){
				switch(tag){
				case 1 :
					code = deserialize.read_integer ();
					break;
				case 2 :
					version = deserialize.read_string ();
					break;
				case 3 :
					salt = deserialize.read_string ();
					break;
				case 4 :
					url = deserialize.read_string ();
					break;
				case 5 :
					lua_conf = deserialize.read_string ();
					break;
				case 6 :
					datasheet_conf = deserialize.read_string ();
					break;
				case 7 :
					ud = deserialize.read_obj<common.ServerCommon>();
					break;
				case 8 :
					client_ver = deserialize.read_string ();
					break;
				case 9 :
					about_server = deserialize.read_string ();
					break;
				default:
					deserialize.read_unknow_data ();
					break;
				}
			}
		}
			
	    public override int encode (SprotoStream stream) {
			// Writes present fields from tag 1 to tag 9 in order, so a response with only code and
			// url set emits just tags 1 and 4.
			this.serialize.open (stream);
			if (has_field.has_field (0)) {
				this.serialize.write_integer (this.code, 1);
			}
			if (has_field.has_field (1)) {
				this.serialize.write_string (this.version, 2);
			}
			if (has_field.has_field (2)) {
				this.serialize.write_string (this.salt, 3);
			}
			if (has_field.has_field (3)) {
				this.serialize.write_string (this.url, 4);
			}
			if (has_field.has_field (4)) {
				this.serialize.write_string (this.lua_conf, 5);
			}
			if (has_field.has_field (5)) {
				this.serialize.write_string (this.datasheet_conf, 6);
			}
			if (has_field.has_field (6)) {
				this.serialize.write_obj (this.ud, 7);
			}
			if (has_field.has_field (7)) {
				this.serialize.write_string (this.client_ver, 8);
			}
			if (has_field.has_field (8)) {
				this.serialize.write_string (this.about_server, 9);
			}
			return this.serialize.close ();
		}

		public override string ToString () {
			// Each flagged value's own ToString is used, so a flagged string or ud must be
			// non-null here; with code 0 and version "1.2" set the result is
			// {code:0;version:1.2;}.
			string ret = "{";
			if (has_field.has_field (0)) { 
				ret += "code:" + code.ToString () + ";";
			}
			if (has_field.has_field (1)) { 
				ret += "version:" + version.ToString () + ";";
			}
			if (has_field.has_field (2)) { 
				ret += "salt:" + salt.ToString () + ";";
			}
			if (has_field.has_field (3)) { 
				ret += "url:" + url.ToString () + ";";
			}
			if (has_field.has_field (4)) { 
				ret += "lua_conf:" + lua_conf.ToString () + ";";
			}
			if (has_field.has_field (5)) { 
				ret += "datasheet_conf:" + datasheet_conf.ToString () + ";";
			}
			if (has_field.has_field (6)) { 
				ret += "ud:" + ud.ToString () + ";";
			}
			if (has_field.has_field (7)) { 
				ret += "client_ver:" + client_ver.ToString () + ";";
			}
			if (has_field.has_field (8)) { 
				ret += "about_server:" + about_server.ToString () + ";";
			}
			ret += "}";
			return ret;
		}
	}}
}
