using System;
using System.Collections.Generic;

namespace table
{
	// Row of the Guide table (read by Config.Deserialize(GuideDefine, DataReader)).
	public class GuideDefine
	{
		public int id = 0;
		public BattleConfig BattleConfig = new BattleConfig();
		public List<int> Rewards = new List<int>();
		public string MapID = string.Empty;
	}
}
