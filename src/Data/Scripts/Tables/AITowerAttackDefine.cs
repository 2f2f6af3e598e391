/*
 * Holds one row of the AITowerAttack table: a tower id followed by thirty-three integer columns,
 * M1 to M33, each starting at zero.
 */
using System;
using System.Collections.Generic;

namespace table
{
	// Row of the AITowerAttack table (read by Config.Deserialize(AITowerAttackDefine, DataReader)).
	public class AITowerAttackDefine
	{
		public int TowerID = 0;
		/// <summary>
		/// These are separate fields, not a list, so code that reads them must name each one, and a
		/// new column needs a new field.
		/// </summary>
		public int M1 = 0;
		public int M2 = 0;
		public int M3 = 0;
		public int M4 = 0;
		public int M5 = 0;
		public int M6 = 0;
		public int M7 = 0;
		public int M8 = 0;
		public int M9 = 0;
		public int M10 = 0;
		public int M11 = 0;
		public int M12 = 0;
		public int M13 = 0;
		public int M14 = 0;
		public int M15 = 0;
		public int M16 = 0;
		public int M17 = 0;
		public int M18 = 0;
		public int M19 = 0;
		public int M20 = 0;
		public int M21 = 0;
		public int M22 = 0;
		public int M23 = 0;
		public int M24 = 0;
		public int M25 = 0;
		public int M26 = 0;
		public int M27 = 0;
		public int M28 = 0;
		public int M29 = 0;
		public int M30 = 0;
		public int M31 = 0;
		public int M32 = 0;
		public int M33 = 0;
	}
}
