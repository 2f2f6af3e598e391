/*
 * Turns a grid path into waypoint lists for one, two and three side-by-side lanes and answers
 * where a unit or position stands relative to those waypoints. The static constructor fills
 * per-direction offset tables before any instance exists, and Init links the corner tables by
 * incoming direction. ResetPath clears and refills every list: Way1, Way2 and Way3 get only the
 * start, each turn and the end, while AllWay1, AllWay2 and AllWay3 get every cell. The corner
 * queries compare path indices from battle.Map.InPathIndex.
 */
using System.Collections.Generic;

public class Way
{
	/// <summary>
	/// Key points of the path: the start, each turn cell and the end cell, at the cells' own
	/// coordinates.
	/// </summary>
	public List<FixVector2> Way1 = new List<FixVector2>();
	/// <summary>
	/// Indexed by lane; each lane list grows in step with Way1, shifted by that lane's offset.
	/// </summary>
	public List<FixVector2>[] Way2 = new List<FixVector2>[2] { new List<FixVector2>(), new List<FixVector2>() };
	public List<FixVector2>[] Way3 = new List<FixVector2>[3] { new List<FixVector2>(), new List<FixVector2>(), new List<FixVector2>() };

	/// <summary>
	/// Same lanes as Way1..Way3 but with an entry for every path cell, straight cells included.
	/// </summary>
	public List<FixVector2> AllWay1 = new List<FixVector2>();
	public List<FixVector2>[] AllWay2 = new List<FixVector2>[2] { new List<FixVector2>(), new List<FixVector2>() };
	public List<FixVector2>[] AllWay3 = new List<FixVector2>[3] { new List<FixVector2>(), new List<FixVector2>(), new List<FixVector2>() };

	/// <summary>
	/// Keyed by direction of travel; in the three-lane table lane 0 has no offset and lanes 1 and 2
	/// sit on opposite sides, swapping sides when the direction reverses.
	/// </summary>
	private static Dictionary<Dir, List<FixVector2>> startWay3;
	private static Dictionary<Dir, List<FixVector2>> startWay2;
	/// <summary>
	/// Corner tables named for the incoming direction and keyed by the outgoing one; each offset is
	/// the sum of the two straight offsets, so Up then Right puts lane 1 at (-1229, 0) + (0, 1229)
	/// = (-1229, 1229) in raw Fix64 units.
	/// </summary>
	private static Dictionary<Dir, List<FixVector2>> upway3;
	private static Dictionary<Dir, List<FixVector2>> downway3;
	private static Dictionary<Dir, List<FixVector2>> leftway3;
	private static Dictionary<Dir, List<FixVector2>> rightway3;
	private static Dictionary<Dir, List<FixVector2>> upway2;
	private static Dictionary<Dir, List<FixVector2>> downway2;
	private static Dictionary<Dir, List<FixVector2>> leftway2;
	private static Dictionary<Dir, List<FixVector2>> rightway2;
	/// <summary>
	/// Per-instance maps over the shared static tables; only perpendicular turns have entries, so a
	/// lookup for a reversal such as Up then Down throws KeyNotFoundException.
	/// </summary>
	private Dictionary<Dir, Dictionary<Dir, List<FixVector2>>> turnWay3;
	private Dictionary<Dir, Dictionary<Dir, List<FixVector2>>> turnWay2;

	private Battle battle;

	public Way(Battle battle)
	{
		this.battle = battle;

		// The static constructor has already run, so the corner tables Init stores are filled.
		Init();
	}

	private void Init()
	{
		turnWay3 = new Dictionary<Dir, Dictionary<Dir, List<FixVector2>>>();
		turnWay3.Add(Dir.Up, upway3);
		turnWay3.Add(Dir.Down, downway3);
		turnWay3.Add(Dir.Left, leftway3);
		turnWay3.Add(Dir.Right, rightway3);

		turnWay2 = new Dictionary<Dir, Dictionary<Dir, List<FixVector2>>>();
		turnWay2.Add(Dir.Up, upway2);
		turnWay2.Add(Dir.Down, downway2);
		turnWay2.Add(Dir.Left, leftway2);
		turnWay2.Add(Dir.Right, rightway2);
	}

	public void ResetPath(List<BattleGrid> path)
	{
		// All twelve lists are cleared first, so a path with fewer than two grids leaves them
		// empty.
		Way1.Clear();
		Way2[0].Clear();
		Way2[1].Clear();
		Way3[0].Clear();
		Way3[1].Clear();
		Way3[2].Clear();

		AllWay1.Clear();
		AllWay2[0].Clear();
		AllWay2[1].Clear();
		AllWay3[0].Clear();
		AllWay3[1].Clear();
		AllWay3[2].Clear();

		Dir prev = Dir.Invalid;
		for (int i = 0; i < path.Count - 1; i++)
		{
			BattleGrid curr = path[i];
			BattleGrid next = path[i + 1];
			Dir dir = BattleFunc.GetDir(curr, next);

			// The first segment's direction places the start point and seeds prev.
			if (i == 0)
			{
				prev = dir;
				AddStartEndPos(curr, dir);
			}
			else
			{
				// A straight cell goes only to the AllWay lists; a change of direction makes the
				// cell a corner in both sets, offset by the turn table for (prev, dir).
				if (prev == dir)
				{
					AddAllWays(curr, dir);
				}
				else
				{
					AddTurnCorner(curr, prev, dir);
					prev = dir;

				}
				//末端补充
				if (i == path.Count - 2)
				{
					// The end point takes the last segment's direction. It is added only in the
					// else branch, so a two-grid path gets just its start point. For grids (0,0),
					// (1,0), (1,1), (1,2), Way1 holds the first, second and fourth cells and
					// AllWay1 all four.
					AddStartEndPos(next, dir);
				}
			}
		}
	}

	private void AddStartEndPos(BattleGrid grid, Dir dir)
	{
		// Grid x and y become the Fix64 base point; lane offsets come from the straight tables for
		// dir.
		FixVector2 offset = new FixVector2((Fix64)grid.x, (Fix64)grid.y);

		Way1.Add(offset);
		Way2[0].Add(offset + startWay2[dir][0]);
		Way2[1].Add(offset + startWay2[dir][1]);
		Way3[0].Add(offset + startWay3[dir][0]);
		Way3[1].Add(offset + startWay3[dir][1]);
		Way3[2].Add(offset + startWay3[dir][2]);

		AllWay1.Add(offset);
		AllWay2[0].Add(offset + startWay2[dir][0]);
		AllWay2[1].Add(offset + startWay2[dir][1]);
		AllWay3[0].Add(offset + startWay3[dir][0]);
		AllWay3[1].Add(offset + startWay3[dir][1]);
		AllWay3[2].Add(offset + startWay3[dir][2]);
	}

	private void AddTurnCorner(BattleGrid grid, Dir dir1, Dir dir2)
	{
		// Lane offsets come from the corner tables for the pair dir1 then dir2.
		FixVector2 offset = new FixVector2((Fix64)grid.x, (Fix64)grid.y);

		Way1.Add(offset);
		Way2[0].Add(offset + turnWay2[dir1][dir2][0]);
		Way2[1].Add(offset + turnWay2[dir1][dir2][1]);
		Way3[0].Add(offset + turnWay3[dir1][dir2][0]);
		Way3[1].Add(offset + turnWay3[dir1][dir2][1]);
		Way3[2].Add(offset + turnWay3[dir1][dir2][2]);

		AllWay1.Add(offset);
		AllWay2[0].Add(offset + turnWay2[dir1][dir2][0]);
		AllWay2[1].Add(offset + turnWay2[dir1][dir2][1]);
		AllWay3[0].Add(offset + turnWay3[dir1][dir2][0]);
		AllWay3[1].Add(offset + turnWay3[dir1][dir2][1]);
		AllWay3[2].Add(offset + turnWay3[dir1][dir2][2]);
	}

	private void AddAllWays(BattleGrid grid, Dir dir)
	{
		// Straight cells use the start-table offsets and touch only the AllWay lists, leaving
		// Way1..Way3 at key points.
		FixVector2 offset = new FixVector2((Fix64)grid.x, (Fix64)grid.y);

		AllWay1.Add(offset);
		AllWay2[0].Add(offset + startWay2[dir][0]);
		AllWay2[1].Add(offset + startWay2[dir][1]);
		AllWay3[0].Add(offset + startWay3[dir][0]);
		AllWay3[1].Add(offset + startWay3[dir][1]);
		AllWay3[2].Add(offset + startWay3[dir][2]);
	}

	/// <summary>
	/// Find the last corner before the unit
	/// </summary>
	/// <returns></returns>
	public int GetPrevCorner(Unit unit, List<FixVector2> wayPoint)
	{
		// Scans waypoints from last to first for the first whose path index is strictly below the
		// unit's. With waypoint indices 0, 5, 9 and the unit at 7 it returns 1; a unit at 5
		// returns 0, as does a unit before every waypoint.
		int idx = battle.Map.InPathIndex(unit);

		for (int i = wayPoint.Count - 1; i >= 0; i--)
		{
			int corner = battle.Map.InPathIndex(wayPoint[i]);

			if (idx > corner)
			{
				return i;
			}
		}

		return 0;
	}

	/// <summary>
	/// Find the last corner before the unit
	/// </summary>
	/// <returns></returns>
	public int GetPrevCorner(FixVector2 pos, List<FixVector2> wayPoint)
	{
		// Same search as the Unit overload, using the path index of a bare position.
		int idx = battle.Map.InPathIndex(pos);

		for (int i = wayPoint.Count - 1; i >= 0; i--)
		{
			int corner = battle.Map.InPathIndex(wayPoint[i]);

			if (idx > corner)
			{
				return i;
			}
		}

		return 0;
	}

	/// <summary>
	/// is unit on the corner
	/// </summary>
	/// <returns></returns>
	public bool IsOnCorner(Unit unit, List<FixVector2> wayPoint)
	{
		// True when any waypoint shares the unit's path index exactly.
		int idx = battle.Map.InPathIndex(unit);

		for (int i = 0; i < wayPoint.Count; i++)
		{
			int corner = battle.Map.InPathIndex(wayPoint[i]);

			if (idx == corner)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Find the first corner after the unit
	/// </summary>
	/// <returns></returns>
	public int GetNextCorner(Unit unit, List<FixVector2> wayPoint)
	{
		// Scans forward for the first waypoint with a path index strictly above the unit's; with
		// indices 0, 5, 9 and the unit at 7 it returns 2. Past the last waypoint it returns Count
		// - 1, which is -1 for an empty list.
		int idx = battle.Map.InPathIndex(unit);

		for (int i = 0; i < wayPoint.Count; i++)
		{
			int corner = battle.Map.InPathIndex(wayPoint[i]);

			if (idx < corner)
			{
				return i;
			}
		}

		return wayPoint.Count - 1;
	}

	/// <summary>
	/// Runs once before the first Way is constructed or any static member is used, building each
	/// table in a local and assigning it to the static field of the same name.
	/// </summary>
	static Way()
	{
		//startWay3
		Dictionary<Dir, List<FixVector2>> startWay3 = new Dictionary<Dir, List<FixVector2>>();
		startWay3.Add(Dir.Right, new List<FixVector2>() { new FixVector2(Fix64.Zero, Fix64.Zero), new FixVector2(Fix64.Zero, Fix64.FromRaw(1229L)), new FixVector2(Fix64.Zero, Fix64.FromRaw(-1229L)) });
		startWay3.Add(Dir.Left, new List<FixVector2>() { new FixVector2(Fix64.Zero, Fix64.Zero), new FixVector2(Fix64.Zero, Fix64.FromRaw(-1229L)), new FixVector2(Fix64.Zero, Fix64.FromRaw(1229L)) });
		startWay3.Add(Dir.Up, new List<FixVector2>() { new FixVector2(Fix64.Zero, Fix64.Zero), new FixVector2(Fix64.FromRaw(-1229L), Fix64.Zero), new FixVector2(Fix64.FromRaw(1229L), Fix64.Zero) });
		startWay3.Add(Dir.Down, new List<FixVector2>() { new FixVector2(Fix64.Zero, Fix64.Zero), new FixVector2(Fix64.FromRaw(1229L), Fix64.Zero), new FixVector2(Fix64.FromRaw(-1229L), Fix64.Zero) });
		Way.startWay3 = startWay3;

		//startWay2
		Dictionary<Dir, List<FixVector2>> startWay2 = new Dictionary<Dir, List<FixVector2>>();
		// Two-lane offsets have no centre lane; both lanes sit at equal distance on either side of
		// the cell.
		startWay2.Add(Dir.Right, new List<FixVector2>() { new FixVector2(Fix64.Zero, Fix64.FromRaw(819L)), new FixVector2(Fix64.Zero, Fix64.FromRaw(-819L)) });
		startWay2.Add(Dir.Left, new List<FixVector2>() { new FixVector2(Fix64.Zero, Fix64.FromRaw(-819L)), new FixVector2(Fix64.Zero, Fix64.FromRaw(819L)) });
		startWay2.Add(Dir.Up, new List<FixVector2>() { new FixVector2(Fix64.FromRaw(-819L), Fix64.Zero), new FixVector2(Fix64.FromRaw(819L), Fix64.Zero) });
		startWay2.Add(Dir.Down, new List<FixVector2>() { new FixVector2(Fix64.FromRaw(819L), Fix64.Zero), new FixVector2(Fix64.FromRaw(-819L), Fix64.Zero) });
		Way.startWay2 = startWay2;

		//upway3
		Dictionary<Dir, List<FixVector2>> upway3 = new Dictionary<Dir, List<FixVector2>>();
		upway3.Add(Dir.Right, new List<FixVector2>() { new FixVector2(Fix64.Zero, Fix64.Zero), new FixVector2(Fix64.FromRaw(-1229L), Fix64.FromRaw(1229L)), new FixVector2(Fix64.FromRaw(1229L), Fix64.FromRaw(-1229L)) });
		upway3.Add(Dir.Left, new List<FixVector2>() { new FixVector2(Fix64.Zero, Fix64.Zero), new FixVector2(Fix64.FromRaw(-1229L), Fix64.FromRaw(-1229L)), new FixVector2(Fix64.FromRaw(1229L), Fix64.FromRaw(1229L)) });
		Way.upway3 = upway3;

		//downway3
		Dictionary<Dir, List<FixVector2>> downway3 = new Dictionary<Dir, List<FixVector2>>();
		downway3.Add(Dir.Right, new List<FixVector2>() { new FixVector2(Fix64.Zero, Fix64.Zero), new FixVector2(Fix64.FromRaw(1229L), Fix64.FromRaw(1229L)), new FixVector2(Fix64.FromRaw(-1229L), Fix64.FromRaw(-1229L)) });
		downway3.Add(Dir.Left, new List<FixVector2>() { new FixVector2(Fix64.Zero, Fix64.Zero), new FixVector2(Fix64.FromRaw(1229L), Fix64.FromRaw(-1229L)), new FixVector2(Fix64.FromRaw(-1229L), Fix64.FromRaw(1229L)) });
		Way.downway3 = downway3;

		//leftway3
		Dictionary<Dir, List<FixVector2>> leftway3 = new Dictionary<Dir, List<FixVector2>>();
		leftway3.Add(Dir.Up, new List<FixVector2>() { new FixVector2(Fix64.Zero, Fix64.Zero), new FixVector2(Fix64.FromRaw(-1229L), Fix64.FromRaw(-1229L)), new FixVector2(Fix64.FromRaw(1229L), Fix64.FromRaw(1229L)) });
		leftway3.Add(Dir.Down, new List<FixVector2>() { new FixVector2(Fix64.Zero, Fix64.Zero), new FixVector2(Fix64.FromRaw(1229L), Fix64.FromRaw(-1229L)), new FixVector2(Fix64.FromRaw(-1229L), Fix64.FromRaw(1229L)) });
		Way.leftway3 = leftway3;

		//rightway3
		Dictionary<Dir, List<FixVector2>> rightway3 = new Dictionary<Dir, List<FixVector2>>();
		rightway3.Add(Dir.Up, new List<FixVector2>() { new FixVector2(Fix64.Zero, Fix64.Zero), new FixVector2(Fix64.FromRaw(-1229L), Fix64.FromRaw(1229L)), new FixVector2(Fix64.FromRaw(1229L), Fix64.FromRaw(-1229L)) });
		rightway3.Add(Dir.Down, new List<FixVector2>() { new FixVector2(Fix64.Zero, Fix64.Zero), new FixVector2(Fix64.FromRaw(1229L), Fix64.FromRaw(1229L)), new FixVector2(Fix64.FromRaw(-1229L), Fix64.FromRaw(-1229L)) });
		Way.rightway3 = rightway3;

		//upway2
		Dictionary<Dir, List<FixVector2>> upway2 = new Dictionary<Dir, List<FixVector2>>();
		upway2.Add(Dir.Right, new List<FixVector2>() { new FixVector2(Fix64.FromRaw(-819L), Fix64.FromRaw(819L)), new FixVector2(Fix64.FromRaw(819L), Fix64.FromRaw(-819L)) });
		upway2.Add(Dir.Left, new List<FixVector2>() { new FixVector2(Fix64.FromRaw(-819L), Fix64.FromRaw(-819L)), new FixVector2(Fix64.FromRaw(819L), Fix64.FromRaw(819L)) });
		Way.upway2 = upway2;

		//downway2
		Dictionary<Dir, List<FixVector2>> downway2 = new Dictionary<Dir, List<FixVector2>>();
		downway2.Add(Dir.Right, new List<FixVector2>() { new FixVector2(Fix64.FromRaw(819L), Fix64.FromRaw(819L)), new FixVector2(Fix64.FromRaw(-819L), Fix64.FromRaw(-819L)) });
		downway2.Add(Dir.Left, new List<FixVector2>() { new FixVector2(Fix64.FromRaw(819L), Fix64.FromRaw(-819L)), new FixVector2(Fix64.FromRaw(-819L), Fix64.FromRaw(819L)) });
		Way.downway2 = downway2;

		//leftway2
		Dictionary<Dir, List<FixVector2>> leftway2 = new Dictionary<Dir, List<FixVector2>>();
		leftway2.Add(Dir.Up, new List<FixVector2>() { new FixVector2(Fix64.FromRaw(-819L), Fix64.FromRaw(-819L)), new FixVector2(Fix64.FromRaw(819L), Fix64.FromRaw(819L)) });
		leftway2.Add(Dir.Down, new List<FixVector2>() { new FixVector2(Fix64.FromRaw(819L), Fix64.FromRaw(-819L)), new FixVector2(Fix64.FromRaw(-819L), Fix64.FromRaw(819L)) });
		Way.leftway2 = leftway2;

		//rightway2
		Dictionary<Dir, List<FixVector2>> rightway2 = new Dictionary<Dir, List<FixVector2>>();
		rightway2.Add(Dir.Up, new List<FixVector2>() { new FixVector2(Fix64.FromRaw(-819L), Fix64.FromRaw(819L)), new FixVector2(Fix64.FromRaw(819L), Fix64.FromRaw(-819L)) });
		rightway2.Add(Dir.Down, new List<FixVector2>() { new FixVector2(Fix64.FromRaw(819L), Fix64.FromRaw(819L)), new FixVector2(Fix64.FromRaw(-819L), Fix64.FromRaw(-819L)) });
		Way.rightway2 = rightway2;
	}
}
