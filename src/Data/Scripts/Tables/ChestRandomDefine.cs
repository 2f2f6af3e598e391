/*
 * Holds one row of the ChestRandom table: a random type with integer parameters, drop bounds,
 * fixed piece counts and probabilities, four piece pools A to D, and a piece cap.
 */
using System;
using System.Collections.Generic;

namespace table
{
	// Row of the ChestRandom table (read by Config.Deserialize(ChestRandomDefine, DataReader)).
	public class ChestRandomDefine
	{
		public int id = 0;
		public int RandomType = 0;
		public List<int> ParamIntList = new List<int>();
		public int PieceNumber = 0;
		public List<int> DropMax = new List<int>();
		public List<int> DropMin = new List<int>();
		public List<int> PieceBaseFixNum = new List<int>();
		public List<int> PieceDropProbability = new List<int>();
		public List<int> PiecePondA = new List<int>();
		public List<int> PiecePondB = new List<int>();
		public List<int> PiecePondC = new List<int>();
		public List<int> PiecePondD = new List<int>();
		public int MaxPiece = 0;
	}
}
