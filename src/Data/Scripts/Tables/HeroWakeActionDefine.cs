/*
 * Holds one row of the HeroWakeAction table: an effect kind, targeting args for source, target and
 * extended target, and four Fix64 argument lists whose meaning depends on that kind.
 */
using System;
using System.Collections.Generic;

namespace table
{
	// Row of the HeroWakeAction table (read by Config.Deserialize(HeroWakeActionDefine, DataReader)).
	public class HeroWakeActionDefine
	{
		public int id = 0;
		public HeroFeatureType HeroFeatureType = default(HeroFeatureType);
		public TargetArgs SourceArgs = new TargetArgs();
		public TargetArgs TargetArgs = new TargetArgs();
		public TargetArgs ExtendTargetArgs = new TargetArgs();
		public List<Fix64> ActionArgs1 = new List<Fix64>();
		public List<Fix64> ActionArgs2 = new List<Fix64>();
		public List<Fix64> ActionArgs3 = new List<Fix64>();
		public List<Fix64> ActionArgs4 = new List<Fix64>();
	}
}
