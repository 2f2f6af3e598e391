/*
 * Holds one row of the HeroWake table for one awakening star of a hero: item cost, HP and attack
 * additions, text with three references, an icon, and action ids.
 */
using System;
using System.Collections.Generic;

namespace table
{
	// Row of the HeroWake table (read by Config.Deserialize(HeroWakeDefine, DataReader)).
	public class HeroWakeDefine
	{
		public int id = 0;
		public int HeroId = 0;
		public int Star = 0;
		public int CostItemId = 0;
		public int CostItemCount = 0;
		public Fix64 HPAddition = Fix64.Zero;
		public Fix64 AttackAddition = Fix64.Zero;
		public string Name = string.Empty;
		public string Desc = string.Empty;
		public Ref DescP1 = new Ref();
		public Ref DescP2 = new Ref();
		public Ref DescP3 = new Ref();
		public string FeatureIcon = string.Empty;
		public List<int> ActionList = new List<int>();
	}
}
