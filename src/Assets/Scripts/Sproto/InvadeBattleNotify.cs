/*
 * Carries one optional player.InvadeBattleInfo under tag 1, tracked by presence bit 0. encode
 * writes it only when set, and decode reads it back with read_obj. ToString shows
 * "{invade_info:...;}" or "{}" depending on that bit.
 */
namespace SprotoType
{

	public class InvadeBattleNotify
	{
		public class request : Sproto.SprotoTypeBase
		{
			private static int max_field_count = 2;

			public request() : base(max_field_count)
			{
			}
			public request(byte[] buffer) : base(max_field_count, buffer)
			{
				decode();
			}

			private player.InvadeBattleInfo _invade_info;
			public player.InvadeBattleInfo invade_info
			{
				get { return _invade_info; }
				set { has_field.set_field(0, true); _invade_info = value; }
			}
			public bool HasInvade_info
			{
				get { return has_field.has_field(0); }
			}

			protected override void decode()
			{
				int tag = -1;
				while (-1 != (tag = deserialize.read_tag()))
				{
					switch (tag)
					{
						case 1:

							// read_obj builds the nested object from the field's data, and the
							// setter marks it present.
							invade_info = deserialize.read_obj<player.InvadeBattleInfo>();
							break;
						default:
							deserialize.read_unknow_data();
							break;
					}
				}
			}

			/// <summary>
			/// open must come before the write and close after it; the value close returns is the
			/// result.
			/// </summary>
			public override int encode(Sproto.SprotoStream stream)
			{
				this.serialize.open(stream);
				if (has_field.has_field(0))
				{
					serialize.write_obj(this.invade_info, 1);
				}
				return this.serialize.close();
			}

			public override string ToString()
			{
				string outString = "{";
				if (has_field.has_field(0))
				{
					outString += "invade_info:" + invade_info.ToString() + ";";
				}
				outString += "}";
				return outString;
			}
		}
	}
}
