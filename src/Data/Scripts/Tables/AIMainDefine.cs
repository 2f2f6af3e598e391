using System;
using System.Collections.Generic;

namespace table
{
	// Row of the AIMain table (read by Config.Deserialize(AIMainDefine, DataReader)).
	public class AIMainDefine
	{
		public int Column = 0;
		public int Monsterid = 0;
	}
}
