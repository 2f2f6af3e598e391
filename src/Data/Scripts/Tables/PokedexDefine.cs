using System;
using System.Collections.Generic;

namespace table
{
	// Row of the Pokedex table (read by Config.Deserialize(PokedexDefine, DataReader)).
	public class PokedexDefine
	{
		public int Id = 0;
		public int Type = 0;
		public int Typeid = 0;
		public int PageNumber = 0;
		public int Size = 0;
	}
}
