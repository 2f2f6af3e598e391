/*
 * An integer grid coordinate with value equality, arithmetic helpers and a Euclidean distance.
 * Equals and GetHashCode make it usable as a dictionary key, as Battle does with Map.PathIndexMap.
 */
using System;
/// <summary>
/// 复杂计算（寻路、距离）过程中使用的坐标系的坐标值
/// </summary>
public struct BattleGrid
{
    public int x;
    public int y;

    public BattleGrid(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    public static bool operator ==(BattleGrid a, BattleGrid b)
    {
        return a.x == b.x && a.y == b.y;
    }

    public static bool operator !=(BattleGrid a, BattleGrid b)
    {
        return a.x != b.x || a.y != b.y;
    }

    /// <summary>
    /// Scales both coordinates, for example (2,3)*2 gives (4,6).
    /// </summary>
    public static BattleGrid operator *(BattleGrid a, int b)
    {
        return new BattleGrid(a.x * b, a.y * b);
    }

    public static BattleGrid operator +(BattleGrid a, BattleGrid b)
    {
        return new BattleGrid(a.x + b.x, a.y + b.y);
    }

    /// <summary>
    /// Adds the same integer to both coordinates, for example (2,3)+1 gives (3,4).
    /// </summary>
    public static BattleGrid operator +(BattleGrid a, int b)
    {
        return new BattleGrid(a.x + b, a.y + b);
    }


    public BattleGrid GoTo(Dir dir)
    {
        return BattleFunc.GoTo(this, dir);
    }

    public static Fix64 Distance(BattleGrid a, BattleGrid b)
    {
        // Integer squared differences are summed, then the square root is taken in double and
        // converted to Fix64; (0,0) to (3,4) gives 9+16=25, so the distance is 5.
        var dist = (Fix64)Math.Sqrt((int)(long)(System.Math.Abs(a.x - b.x) * System.Math.Abs(a.x - b.x) + System.Math.Abs(a.y - b.y) * System.Math.Abs(a.y - b.y)));
        return dist;
    }

    public override int GetHashCode()
    {
        // Equal grids always sum to the same value, so hashing stays consistent with Equals.
        return x + y;
    }

    public override bool Equals(object obj)
    {
        if (obj is BattleGrid && ((BattleGrid)obj).x == x && ((BattleGrid)obj).y == y)
        {
            return true;
        }
        return false;
    }

    public override string ToString()
    {
        return string.Format("{0},{1}",x,y);
    }
}
