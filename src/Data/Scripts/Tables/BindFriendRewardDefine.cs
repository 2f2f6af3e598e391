using System;
using System.Collections.Generic;

namespace table
{
	// Row of the BindFriendReward table (read by Config.Deserialize(BindFriendRewardDefine, DataReader)).
	public class BindFriendRewardDefine
	{
		public int Id = 0;
		public int AllNum = 0;
		public List<int> FriendNumReward = new List<int>();
		public List<int> LevelReward = new List<int>();
		public List<int> HeroNumReward = new List<int>();
	}
}
