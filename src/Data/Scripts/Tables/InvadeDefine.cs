/*
 * Holds one row of the Invade table: a map, wave and PvE progress ranges, boss ids with a
 * probability, and experience and rewards for normal and boss wins.
 */
using System;
using System.Collections.Generic;

namespace table
{
	// Row of the Invade table (read by Config.Deserialize(InvadeDefine, DataReader)).
	public class InvadeDefine
	{
		public int ID = 0;
		public string Map = string.Empty;
		public List<int> WaveRange = new List<int>();
		public List<int> PveProgressRange = new List<int>();
		public List<int> BossId = new List<int>();
		public int BossProbability = 0;
		public int WinExp = 0;
		public int BossWinExp = 0;
		public List<int> Reward = new List<int>();
		public List<int> BossReward = new List<int>();
	}
}
