using System;
using System.Collections.Generic;

namespace table
{
	// Row of the AITower table (read by Config.Deserialize(AITowerDefine, DataReader)).
	public class AITowerDefine
	{
		public int TowerID = 0;
		public int AttackNum = 0;
		public int SkillNum = 0;
		public List<int> RankPower = new List<int>();
	}
}
