using System;
using System.Collections.Generic;

namespace table
{
	// Row of the HeroFeature table (read by Config.Deserialize(HeroFeatureDefine, DataReader)).
	public class HeroFeatureDefine
	{
		public int id = 0;
		public int HeroId = 0;
		public int UnlockType = 0;
		public int PointMax = 0;
		public List<int> HeroLevels = new List<int>();
		public int Stage = 0;
		public string Icon = string.Empty;
		public string Name = string.Empty;
		public string Desc = string.Empty;
		public List<int> ActionList = new List<int>();
		public Ref DescP1 = new Ref();
		public Ref DescP2 = new Ref();
		public Ref DescP3 = new Ref();
		public List<int> PropId = new List<int>();

		// Hero level needed to put the given number of points into this feature (HeroLevels holds one level a point).
		public int GeHeroLevelByPoint(int point)
		{
			if (HeroLevels.Count == 0)
			{
				return 0;
			}
			if (point < 1)
			{
				point = 1;
			}
			if (point > HeroLevels.Count)
			{
				point = HeroLevels.Count;
			}
			return HeroLevels[point - 1];
		}
	}
}
