/*
 * Serializes the PvpPropUpgrade request, holding uid and propid under wire tags 1 and 2, and its
 * response, holding an integer errorCode under tag 1. Presence is tracked per field in has_field:
 * setters raise the flag and encode checks it before writing. decode, called from the byte-array
 * constructor, sets values through the same setters.
 */
using Sproto;

namespace SprotoType
{
	public class PvpPropUpgrade
	{
		public class request : SprotoTypeBase
		{
			static int max_field_count = 3;
			public request() : base(max_field_count) {}
			public request(byte[] buffer) : base(max_field_count, buffer) { decode (); }
			private long _uid;
			public long uid {
				set {
					has_field.set_field(0, true);
					_uid = value;
				}
				get {
					return _uid;
				}
			}
			public bool HasUid {
				get { return has_field.has_field (0); }
			}
			private long _propid;
			public long propid {
				set {
					// Reassigning propid overwrites the value while the flag stays set; nothing in
					// this type clears it.
					has_field.set_field(1, true);
					_propid = value;
				}
				get {
					return _propid;
				}
			}
			public bool HasPropid {
				get { return has_field.has_field (1); }
			}
			protected override void decode()
			{
				int tag = -1;
				while(-1 != (tag = deserialize.read_tag()))
				{
					switch (tag) {
					case 1 :
						this.uid = deserialize.read_integer ();
						break;
					case 2 :
						this.propid = deserialize.read_integer ();
						break;
					default :
						deserialize.read_unknow_data ();
						break;
					}
				}
			}
			public override int encode (SprotoStream stream)
			{
				// open binds the serializer to the stream and close ends it and supplies the int
				// that encode returns; every field write has to fall between the two.
				this.serialize.open (stream);
				if (this.has_field.has_field (0))
				{
					this.serialize.write_integer (this.uid, 1);
				}
				if (this.has_field.has_field (1))
				{
					this.serialize.write_integer (this.propid, 2);
				}
				return this.serialize.close ();
			}
			public override string ToString ()
			{
				string str = "{";
				if (this.has_field.has_field (0)) {
					str += "uid" + ":" + uid.ToString () + ";";
				}
				if (this.has_field.has_field (1)) {
					str += "propid" + ":" + propid.ToString () + ";";
				}
				str += "}";
				return str;
			}
		}
		public class response : SprotoTypeBase
		{
			static int max_field_count = 2;
			public response() : base(max_field_count) {}
			public response(byte[] buffer) : base(max_field_count, buffer) { decode (); }
			/// <summary>
			/// Meaningful only when HasErrorCode is true, since an absent field leaves this at 0.
			/// </summary>
			private long _errorCode;
			public long errorCode {
				set {
					has_field.set_field(0, true);
					_errorCode = value;
				}
				get {
					return _errorCode;
				}
			}
			public bool HasErrorCode {
				get { return has_field.has_field (0); }
			}
			protected override void decode()
			{
				int tag = -1;
				while(-1 != (tag = deserialize.read_tag()))
				{
					switch (tag) {
					case 1 :
						this.errorCode = deserialize.read_integer ();
						break;
					default :
						// Unknown tags are skipped rather than rejected.
						deserialize.read_unknow_data ();
						break;
					}
				}
			}
			public override int encode (SprotoStream stream)
			{
				this.serialize.open (stream);
				if (this.has_field.has_field (0))
				{
					this.serialize.write_integer (this.errorCode, 1);
				}
				return this.serialize.close ();
			}
			public override string ToString ()
			{
				string str = "{";
				if (this.has_field.has_field (0)) {
					str += "errorCode" + ":" + errorCode.ToString () + ";";
				}
				str += "}";
				return str;
			}
		}
	}
}
