using System;
using System.Collections.Generic;

namespace table
{
	// Row of the TaskGroup table (read by Config.Deserialize(TaskGroupDefine, DataReader)).
	public class TaskGroupDefine
	{
		public int id = 0;
		public int TriggerType = 0;
		public int TriggerValue = 0;
		public List<int> AfterGroup = new List<int>();
		public List<int> Tasks = new List<int>();
	}
}
