/*
 * Holds one row of the Shop table. It has a goods category, display text and order, price type and
 * value, the items given, arena level, discount, purchase limit, store product id, group,
 * priority, duration and gift fields.
 */
using System;
using System.Collections.Generic;

namespace table
{
	// Row of the Shop table (read by Config.Deserialize(ShopDefine, DataReader)).
	public class ShopDefine
	{
		public int id = 0;
		public GoodsType GoodsType = default(GoodsType);
		public string Icon = string.Empty;
		public string Name = string.Empty;
		public string Desc = string.Empty;
		public int SortOder = 0;
		public int ShowGroup = 0;
		public int PriceType = 0;
		public int PriceValue = 0;
		public List<int> Items = new List<int>();
		public int ArenaLevel = 0;
		public int Discount = 0;
		public int LimitCount = 0;
		public List<int> FirstMonthlyCardItems = new List<int>();
		public string ProductId = string.Empty;
		public int group_id = 0;
		public int priority = 0;
		public int during_time = 0;
		public List<int> supply_card_gift = new List<int>();
		public int worker_gift = 0;

		// Values of PriceType that are not item ids.
		public enum type
		{
			/// <summary>
			/// Fixed at 4 so it compares directly with the stored PriceType number.
			/// </summary>
			RMB = 4,
		}
	}
}
