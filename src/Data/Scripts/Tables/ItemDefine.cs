using System;
using System.Collections.Generic;

namespace table
{
	// Row of the Item table (read by Config.Deserialize(ItemDefine, DataReader)).
	public class ItemDefine
	{
		public int id = 0;
		public int item_type = 0;
		public int param_int = 0;
		public List<int> param_int_list = new List<int>();
		public int StackCount = 0;
		public string Icon = string.Empty;
		public string Model = string.Empty;
		public string Name = string.Empty;
		public string Desc = string.Empty;
		public int AllItem = 0;

		// Values of item_type.
		public enum type
		{
			PieceTech = 2,
			PiecesHero = 3,
			PieceProp = 4,
			Chest = 5,
			ChestRandom = 6,
		}

		// Contents of a fixed chest: param_int_list holds item id and count pairs.
		public Dictionary<int, int> GetChestItems()
		{
			Dictionary<int, int> items = new Dictionary<int, int>();
			for (int i = 0; i + 1 < param_int_list.Count; i += 2)
			{
				int count;
				items.TryGetValue(param_int_list[i], out count);
				items[param_int_list[i]] = count + param_int_list[i + 1];
			}
			return items;
		}
	}
}
