using System;
using System.Collections.Generic;

namespace table
{
	// Row of the DailySign table (read by Config.Deserialize(DailySignDefine, DataReader)).
	public class DailySignDefine
	{
		public int Id = 0;
		public string BgIconSprite = string.Empty;
		public int Number = 0;
		public int ItemId = 0;
	}
}
