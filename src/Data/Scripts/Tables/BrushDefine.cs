/*
 * Holds one row of the Brush table for a map tile kind: walk and troop placement flags, priority,
 * gold changes on kill, build and sell, platform type and height, move points, and display assets.
 */
using System;
using System.Collections.Generic;

namespace table
{
	// Row of the Brush table (read by Config.Deserialize(BrushDefine, DataReader)).
	public class BrushDefine
	{
		public int id = 0;
		public bool CanWalk = false;
		public bool CanSetTroops = false;
		public int Priority = 0;
		public int KillExtraGold = 0;
		public int BuildGoldReduce = 0;
		public int SellGoldIncrease = 0;
		public int PlatformType = 0;
		public Fix64 PlatformHeight = Fix64.Zero;
		public int MovePoint = 0;
		public int PokexdexId = 0;
		public string Name = string.Empty;
		public string Info = string.Empty;
		public string Tip = string.Empty;
		public string Picture = string.Empty;
		public string Icon = string.Empty;
		public string Model = string.Empty;
		public List<Fix64> Args = new List<Fix64>();
	}
}
