using System;
using System.Collections.Generic;

namespace table
{
	// Row of the Model table (read by Config.Deserialize(ModelDefine, DataReader)).
	public class ModelDefine
	{
		public string Model = string.Empty;
		public Fix64 Height = Fix64.Zero;
		public Fix64 Center = Fix64.Zero;
		public Fix64 Head = Fix64.Zero;
		public Fix64 AttackPoint = Fix64.Zero;
	}
}
