/*
 * Carries one optional nested player.GuideProgress object as tag 1 of a sproto message. Setting
 * the property marks presence bit 0. encode writes the object only when that bit is set. The
 * byte-array constructor fills it back through decode, and ToString prints it only when it is
 * present.
 */
namespace SprotoType
{

	public class GuideUpdate
	{
		public class request : Sproto.SprotoTypeBase
		{
			private static int max_field_count = 2;

			public request() : base(max_field_count)
			{
			}
			public request(byte[] buffer) : base(max_field_count, buffer)
			{
				// Runs after the base constructor has received the buffer, so the instance is
				// already filled when construction finishes.
				decode();
			}

			private player.GuideProgress _guide_progress;
			public player.GuideProgress guide_progress
			{
				get { return _guide_progress; }
				set { has_field.set_field(0, true); _guide_progress = value; }
			}
			public bool HasGuide_progress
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

							guide_progress = deserialize.read_obj<player.GuideProgress>();
							break;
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
					serialize.write_obj(this.guide_progress, 1);
				}
				return this.serialize.close();
			}

			public override string ToString()
			{
				string outString = "{";
				if (has_field.has_field(0))
				{
					outString += "guide_progress:" + guide_progress.ToString() + ";";
				}
				outString += "}";
				return outString;
			}
		}
	}
}
