/*
 * Holds one row of the Arena table for one arena grade. It holds medal limits and rates, chest
 * drops, allowed monsters, props and heroes, PvP maps, and the prop charge and slot settings read
 * by PropController.
 */
using System;
using System.Collections.Generic;

namespace table
{
	// Row of the Arena table (read by Config.Deserialize(ArenaDefine, DataReader)).
	public class ArenaDefine
	{
		public int id = 0;
		public int Level = 0;
		public int LimitMedalNumber = 0;
		public int WinMedalRate = 0;
		public int DrawMedalRate = 0;
		public int LoseMedalRate = 0;
		public List<int> ChestDropChance = new List<int>();
		public List<int> ChestTypeArray = new List<int>();
		public List<int> ChestConfig = new List<int>();
		public int PlayerLevel = 0;
		public int WinExp = 0;
		public List<int> MonsterID = new List<int>();
		public List<int> PropID = new List<int>();
		public List<int> HeroID = new List<int>();
		public string Name = string.Empty;
		public string Des = string.Empty;
		public string ArenaIcon = string.Empty;
		public List<string> PvpMap = new List<string>();
		/// <summary>
		/// Prop charge time per slot, in 1/100 s; PropController keeps its 30 s default unless this
		/// is positive.
		/// </summary>
		public int CD = 0;
		/// <summary>
		/// One price string per extra slot; their count plus one gives PropController.MaxSlot.
		/// </summary>
		public List<string> CostSlot = new List<string>();
		public List<string> CostCD = new List<string>();
		public int ReduceCDEach = 0;
		public List<int> PvpLevelAward = new List<int>();
		public string RobotSet = string.Empty;
	}
}
