using System;
using System.Collections.Generic;

namespace table
{
	// Row of the Worker table (read by Config.Deserialize(WorkerDefine, DataReader)).
	public class WorkerDefine
	{
		public int id = 0;
		public string Icon = string.Empty;
		public string Name = string.Empty;
	}
}
