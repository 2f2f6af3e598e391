using System;
using System.Collections.Generic;

namespace table
{
	// Row of the Music table (read by Config.Deserialize(MusicDefine, DataReader)).
	public class MusicDefine
	{
		public string ID = string.Empty;
		public string Music = string.Empty;
	}
}
