using System;
using System.Collections.Generic;

namespace table
{
	// Row of the Tech table (read by Config.Deserialize(TechDefine, DataReader)).
	public class TechDefine
	{
		public int TechType = 0;
		public int LevelCount = 0;
		public List<int> TechTag = new List<int>();
		public List<int> PlayerLevel = new List<int>();
		public List<int> CostWorker = new List<int>();
		public int CostItemId = 0;
		public List<int> UnitLevel = new List<int>();
		public List<int> CostItems = new List<int>();
		public List<int> CostTime = new List<int>();
		public List<int> PlayerExp = new List<int>();
		public int Sort = 0;
		public string Icon = string.Empty;
		public string Name = string.Empty;
		public string Desc = string.Empty;
		public string UnlockTips = string.Empty;
		public List<string> UnlockTipsArgs = new List<string>();
		public int TowerType = 0;
		public int Skill2 = 0;
		public List<Tag> JobTag = new List<Tag>();
		public TechActionType TechActionType = default(TechActionType);
		public List<int> TechArgs1 = new List<int>();
		public List<int> TechArgs2 = new List<int>();
		public int ControlTower = 0;

		public bool IsMaxLevel(int level)
		{
			return level >= LevelCount;
		}

		// Cost of the upgrade from this level to the next.
		public int GetCost(int level)
		{
			return AtLevel(CostItems, level);
		}

		public int GetCostWorker(int level)
		{
			return AtLevel(CostWorker, level);
		}

		public int GetCostTime(int level)
		{
			return AtLevel(CostTime, level);
		}

		// Player level needed to upgrade from this level.
		public int GetPlayerLevel(int level)
		{
			return AtLevel(PlayerLevel, level);
		}

		// Player experience given on reaching this level.
		public int GetPlayerExp(int level)
		{
			return AtLevel(PlayerExp, level);
		}

		// The n-th tower skill (1 is the first) that a skill tech upgrades; 0 if it has none.
		public int GetWeaponSkill(int index)
		{
			if (index < 1 || index > TechArgs1.Count)
			{
				return 0;
			}
			return TechArgs1[index - 1];
		}

		// The value of a per-level list for a level (1 is the first entry); a level past the list gives its last entry.
		private static int AtLevel(List<int> list, int level)
		{
			if (list.Count == 0)
			{
				return 0;
			}
			if (level < 1)
			{
				level = 1;
			}
			if (level > list.Count)
			{
				level = list.Count;
			}
			return list[level - 1];
		}
	}
}
