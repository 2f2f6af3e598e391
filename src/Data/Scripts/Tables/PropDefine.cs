using System;
using System.Collections.Generic;

namespace table
{
	// Row of the Prop table (read by Config.Deserialize(PropDefine, DataReader)).
	public class PropDefine
	{
		public int Id = 0;
		public int PropEnum = 0;
		public PropSide PropSide = default(PropSide);
		public TargetArgs TargetArgs = new TargetArgs();
		public List<int> ActionList = new List<int>();
		public string Des = string.Empty;
		public Ref DesP1 = new Ref();
		public Ref DesP2 = new Ref();
		public Ref DesP3 = new Ref();
		public Ref DesP4 = new Ref();
		public string Name = string.Empty;
		public string Icon = string.Empty;
		public string Label = string.Empty;
		public int LevelCount = 0;
		public List<int> PlayerLevel = new List<int>();
		public List<int> CostWorker = new List<int>();
		public int ItemId = 0;
		public int CostItemId = 0;
		public List<int> CostItems = new List<int>();
		public List<int> CostTime = new List<int>();
		public List<int> PlayerExp = new List<int>();
		public int Sort = 0;
		public string UnlockTips = string.Empty;
		public List<string> UnlockTipsArgs = new List<string>();
		public List<string> Effect = new List<string>();
		public List<int> SummonTower = new List<int>();
		public List<int> SummonMonster = new List<int>();
		public AITarget AITarget = default(AITarget);
		public int AIMinTargetNum = 0;
		public Fix64 AINeedEnemyK = Fix64.Zero;

		public bool IsMaxLevel(int level)
		{
			return level >= LevelCount;
		}

		// Cost of the upgrade from this level to the next.
		public int GetCostPiece(int level)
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
