/*
 * Holds one optional player.IntroduceGift under tag 1 of a message. The setter records presence
 * bit 0, and encode emits the object only when that bit is set. The buffer constructor decodes
 * straight away; when tag 1 is absent, introduce_info stays null and HasIntroduce_info stays
 * false.
 */
namespace SprotoType
{

	public class IntroduceGiftNotify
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

			private player.IntroduceGift _introduce_info;
			public player.IntroduceGift introduce_info
			{
				get { return _introduce_info; }
				set { has_field.set_field(0, true); _introduce_info = value; }
			}
			public bool HasIntroduce_info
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

							introduce_info = deserialize.read_obj<player.IntroduceGift>();
							break;
						default:
							// Any other tag is handed to read_unknow_data, and the loop carries on
							// with the next tag.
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
					serialize.write_obj(this.introduce_info, 1);
				}
				return this.serialize.close();
			}

			public override string ToString()
			{
				string outString = "{";
				if (has_field.has_field(0))
				{
					outString += "introduce_info:" + introduce_info.ToString() + ";";
				}
				outString += "}";
				return outString;
			}
		}
	}
}
