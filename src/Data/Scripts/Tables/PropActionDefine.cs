/*
 * Holds one row of the PropAction table: the side it affects, its targeting, an action named by a
 * string, and four Fix64 parameter lists.
 */
using System;
using System.Collections.Generic;

namespace table
{
	// Row of the PropAction table (read by Config.Deserialize(PropActionDefine, DataReader)).
	public class PropActionDefine
	{
		public int Id = 0;
		public PropSide PropSide = default(PropSide);
		public TargetArgs TargetArgs = new TargetArgs();
		public string Action = string.Empty;
		public List<Fix64> ActionPara1 = new List<Fix64>();
		public List<Fix64> ActionPara2 = new List<Fix64>();
		public List<Fix64> ActionPara3 = new List<Fix64>();
		public List<Fix64> ActionPara4 = new List<Fix64>();
	}
}
