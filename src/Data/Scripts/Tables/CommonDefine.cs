/*
 * Holds global settings from the Common table. These cover PvP timing and limits, invade costs and
 * difficulty, friend-binding levels and rewards, ad limits, battle score factors, and caps on
 * speed and buff reductions.
 */
using System;
using System.Collections.Generic;

namespace table
{
	// Row of the Common table (read by Config.Deserialize(CommonDefine, DataReader)).
	public class CommonDefine
	{
		public List<string> Effect = new List<string>();
		/// <summary>
		/// Fix64, the same fixed-point type that battle timing uses.
		/// </summary>
		public List<Fix64> SpawnMonsterRandomTime = new List<Fix64>();
		public List<int> SpawnMonsterRandomGrid = new List<int>();
		/// <summary>
		/// Plain float rather than Fix64. PvpReadyTime and the two battle score factors below are
		/// floats too, so they stay outside fixed-point arithmetic.
		/// </summary>
		public float PvpMaxTime = 0f;
		public int PvpMatchMaxCount = 0;
		public List<int> PvpMaxChest = new List<int>();
		public int PvpSplashTresasureMaxCount = 0;
		public float PvpReadyTime = 0f;
		public int TipsNum = 0;
		public int PvpStartTime = 0;
		public int PveExhibitionUpdateTime = 0;
		public int PveExhibitionListLen = 0;
		public int ADReduceTime = 0;
		public List<int> BossInvateOpportunity = new List<int>();
		public List<int> InvadeRebornCost = new List<int>();
		public int InvadeRemoveLimitCostRatio = 0;
		public List<int> InvadeDifficultValue = new List<int>();
		public int InvadeMaxCount = 0;
		public int BindFriendLevel = 0;
		public int BindFriendOwnHeroNumber = 0;
		public List<int> BindFriendReward = new List<int>();
		public int BindFirendLimitLv = 0;
		public float BattleScoreConfigTimeC = 0f;
		public float BattleScoreConfigAllKillC = 0f;
		public int SandBugMoveMinDist = 0;
		public int PvpDailyRewardTime = 0;
		public int ADTimesLimit = 0;
		public int BindFriendViewAppearLv = 0;
		public List<int> InvadeRebornNewbie = new List<int>();
		/// <summary>
		/// The four MaxReduce fields are integer caps on how far move speed, attack speed, buffs
		/// and debuffs can be reduced.
		/// </summary>
		public int MaxReduceMoveSpeed = 0;
		public int MaxReduceAttackSpeed = 0;
		public int RobotMedalRange = 0;
		public int MaxReduceBuffRate = 0;
		public int MaxReduceDeBuffRate = 0;
	}
}
