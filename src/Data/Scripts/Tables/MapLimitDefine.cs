using System;
using System.Collections.Generic;

namespace table
{
	// Row of the MapLimit table (read by Config.Deserialize(MapLimitDefine, DataReader)).
	public class MapLimitDefine
	{
		public int ID = 0;
		public string Icon = string.Empty;
		public string Name = string.Empty;
		public string Desc = string.Empty;
		public TargetArgs TargetArgs = new TargetArgs();
		public MapLimitType MapLimitType = default(MapLimitType);
		public Fix64 ActionArgs1 = Fix64.Zero;
		public BattleConfig BattleConfig = new BattleConfig();
		public bool Invade = false;
		public int Type = 0;
		public int Chapter = 0;

		// SlotCountLimit: the number of card slots, in ActionArgs1.
		public int GetSlotCount()
		{
			return (int)ActionArgs1;
		}

		// UseConfig: the battle set-up the limit imposes.
		public BattleConfig GetBattleConfig()
		{
			return BattleConfig;
		}

		// BanTower: the banned tower styles ((int)TowerStyle), ActionArgs1 holding one.
		public List<int> GetBanTowers()
		{
			return new List<int>() { (int)ActionArgs1 };
		}
	}
}
