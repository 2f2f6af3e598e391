/*
 * Defines a message type with no fields of its own and a nested record of two integer fields. Both
 * are built on the base class's presence flags. A constructor given a buffer decodes it at once.
 * encode writes only the fields that were assigned, and ToString lists only those.
 */
namespace SprotoType
{
	public class debug : Sproto.SprotoTypeBase {
		/// <summary>
		/// Zero slots, because this type has no fields, so the base class is sized for none.
		/// </summary>
		private static int max_field_count = 0;
		public debug() : base(max_field_count) {}
		public debug(byte[] buffer) : base(max_field_count, buffer) {
			this.decode ();
		}

		protected override void decode () {
			int tag = -1;
			// read_tag returns -1 once the tags run out. No tag is recognised here, so each one is
			// skipped with read_unknow_data and any buffer decodes to an empty object.
			while (-1 != (tag = deserialize.read_tag())) {
				switch (tag) {
				default:
					deserialize.read_unknow_data ();
					break;
				}
			}
		}
		/// <summary>
		/// Opens the serializer and closes it straight away, so no fields are written; whatever
		/// close returns is passed back unchanged.
		/// </summary>
		public override int encode(Sproto.SprotoStream stream) {
			this.serialize.open (stream);

			return this.serialize.close ();
		}
		/// <summary>
		/// Always "{}", since there are no fields to list.
		/// </summary>
		public override string ToString () {
			string str = "{";
			str += "}";
			return str;
		}


		public class DelayInfo : Sproto.SprotoTypeBase {
			private static int max_field_count = 3;
			public DelayInfo() : base(max_field_count) {}
			public DelayInfo(byte[] buffer) : base(max_field_count, buffer) {
				this.decode ();
			}


			/// <summary>
			/// The setter marks presence slot 0. decode also assigns through this setter, so a
			/// decoded dtype reports HasDtype as true.
			/// </summary>
			private long _dtype;
			public long dtype {
				get { return _dtype; }
				set {
					has_field.set_field(0, true);
					_dtype = value;
				}
 			}
			public bool HasDtype {
				get { return has_field.has_field(0); }
			}
			private long _dvalue;
			public long dvalue {
				get { return _dvalue; }
				set {
					has_field.set_field(1, true);
					_dvalue = value;
				}
 			}
			public bool HasDvalue {
				get { return has_field.has_field(1); }
			}
			protected override void decode () {
				int tag = -1;
				while (-1 != (tag = deserialize.read_tag())) {
					switch (tag) {
					// Wire tags 1 and 2 map to presence slots 0 and 1, so tag numbers and slot
					// indexes differ by one in this type.
					case 1 /*dtype*/:
						this.dtype = deserialize.read_integer ();
						break;
					case 2 /*dvalue*/:
						this.dvalue = deserialize.read_integer ();
						break;
					default:
						deserialize.read_unknow_data ();
						break;
					}
				}
			}
			public override int encode(Sproto.SprotoStream stream) {
				this.serialize.open (stream);

				// Only fields whose slot was set are written, so a field that was never assigned
				// is left out rather than encoded as 0.
				if (this.has_field.has_field(0)) {
					this.serialize.write_integer (this.dtype, 1 /*dtype */);
				}
				if (this.has_field.has_field(1)) {
					this.serialize.write_integer (this.dvalue, 2 /*dvalue */);
				}

				return this.serialize.close ();
			}
			public override string ToString () {
				string str = "{";
				if (this.has_field.has_field(0)) {
					str += "dtype:" + this.dtype + ";";
				}
				if (this.has_field.has_field(1)) {
					str += "dvalue:" + this.dvalue + ";";
				}
				str += "}";
				return str;
			}

		}

	}
}
