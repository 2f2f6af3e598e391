using System;
using System.Collections.Generic;

namespace table
{
	// Row of the Task table (read by Config.Deserialize(TaskDefine, DataReader)).
	public class TaskDefine
	{
		public int id = 0;
		public int Type = 0;
		public int Condition = 0;
		public int Number = 0;
		public List<int> Rewards = new List<int>();
		public string Name = string.Empty;
		public string Desc = string.Empty;
		public List<string> DescParam = new List<string>();
		public string AchiIdGpg = string.Empty;
		public string AchiIdGC = string.Empty;
		public int SortOder = 0;

		// The rewards by item id, made afresh at each read (Rewards holds item id and count pairs).
		public Dictionary<int, ItemModel> reward
		{
			get
			{
				Dictionary<int, ItemModel> items = new Dictionary<int, ItemModel>();
				for (int i = 0; i + 1 < Rewards.Count; i += 2)
				{
					ItemModel item;
					if (items.TryGetValue(Rewards[i], out item))
					{
						item.m_count += Rewards[i + 1];
					}
					else
					{
						items.Add(Rewards[i], new ItemModel(Rewards[i], Rewards[i + 1]));
					}
				}
				return items;
			}
		}
	}
}
