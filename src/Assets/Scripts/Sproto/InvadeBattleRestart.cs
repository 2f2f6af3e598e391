/*
 * Sends two optional integers: a map level id (tag 1, bit 0) and a random seed (tag 2, bit 1).
 * Each setter marks its bit, and encode writes only marked values in tag order. decode restores
 * them from a buffer through the same setters.
 */
namespace SprotoType
{

	public class InvadeBattleRestart
	{
		public class request : Sproto.SprotoTypeBase
		{
			private static int max_field_count = 3;

			public request() : base(max_field_count)
			{
			}
			public request(byte[] buffer) : base(max_field_count, buffer)
			{
				decode();
			}

			private long _map_level_id;
			public long map_level_id
			{
				get { return _map_level_id; }
				set { has_field.set_field(0, true); _map_level_id = value; }
			}
			public bool HasMap_level_id
			{
				get { return has_field.has_field(0); }
			}

			/// <summary>
			/// A seed of 0 is still sent once assigned, because encode checks the presence bit, not
			/// the value.
			/// </summary>
			private long _random_seed;
			public long random_seed
			{
				get { return _random_seed; }
				set { has_field.set_field(1, true); _random_seed = value; }
			}
			public bool HasRandom_seed
			{
				get { return has_field.has_field(1); }
			}

			protected override void decode()
			{
				int tag = -1;
				while (-1 != (tag = deserialize.read_tag()))
				{
					switch (tag)
					{
						case 1:

							map_level_id = deserialize.read_integer();
							break;
						case 2:

							random_seed = deserialize.read_integer();
							break;
						// Tags other than 1 and 2 go to read_unknow_data.
						default:
							deserialize.read_unknow_data();
							break;
					}
				}
			}

			public override int encode(Sproto.SprotoStream stream)
			{
				this.serialize.open(stream);
				if (has_field.has_field(0))
				{
					serialize.write_integer(this.map_level_id, 1);
				}
				if (has_field.has_field(1))
				{
					serialize.write_integer(this.random_seed, 2);
				}
				return this.serialize.close();
			}

			public override string ToString()
			{
				string outString = "{";
				if (has_field.has_field(0))
				{
					outString += "map_level_id:" + map_level_id.ToString() + ";";
				}
				if (has_field.has_field(1))
				{
					// Example: map_level_id = 3 and random_seed = 99 print
					// "{map_level_id:3;random_seed:99;}".
					outString += "random_seed:" + random_seed.ToString() + ";";
				}
				outString += "}";
				return outString;
			}
		}
	}
}
