/*
 * Two-component fixed-point vector offering arithmetic, length, normalization, distance, dot
 * product and interpolation, all built only from Fix64 operations. Every operator and helper
 * returns a new vector and leaves its inputs unchanged. Equality compares the components exactly,
 * with no tolerance, and Equals and GetHashCode follow that comparison.
 */
using System;

/// <summary>
/// 定点数二维向量（帧同步战斗用，只用 Fix64 整数运算）
/// Deterministic 2D vector on Fix64 for the lock-step battle: x is the map's x, y the map's z.
/// </summary>
public struct FixVector2
{
    public Fix64 x;
    public Fix64 y;

    public static readonly FixVector2 Zero = new FixVector2(Fix64.Zero, Fix64.Zero);
    public static readonly FixVector2 One = new FixVector2(Fix64.One, Fix64.One);

    public FixVector2(Fix64 x, Fix64 y)
    {
        this.x = x;
        this.y = y;
    }

    /// <summary> 所在格子（四舍五入到格子中心） </summary>
    public BattleGrid GetGridPos()
    {
        return BattleFunc.GetGridPos(x, y);
    }

    public FixVector2 GetNormalized()
    {
        Fix64 len = Magnitude(this);
        // A zero vector has no direction, so Zero is returned instead of dividing by a zero
        // length.
        if (len == Fix64.Zero)
        {
            return Zero;
        }
        return new FixVector2(x / len, y / len);
    }

    /// <summary>
    /// Cheaper than Magnitude because it skips Fix64.Sqrt; use it to compare lengths when only
    /// their order matters.
    /// </summary>
    public static Fix64 SqrMagnitude(FixVector2 v)
    {
        return v.x * v.x + v.y * v.y;
    }

    public static Fix64 Magnitude(FixVector2 v)
    {
        return Fix64.Sqrt(SqrMagnitude(v));
    }

    public static Fix64 Distance(FixVector2 a, FixVector2 b)
    {
        return Magnitude(a - b);
    }

    public static Fix64 Dot(FixVector2 a, FixVector2 b)
    {
        return a.x * b.x + a.y * b.y;
    }

    public static FixVector2 Lerp(FixVector2 a, FixVector2 b, Fix64 t)
    {
        // t is not clamped: t = 0 gives a, t = 1 gives b, and other values extrapolate, e.g.
        // a=(0,0), b=(2,4), t=1.5 gives (3,6).
        return new FixVector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
    }

    public static FixVector2 operator +(FixVector2 a, FixVector2 b)
    {
        return new FixVector2(a.x + b.x, a.y + b.y);
    }

    public static FixVector2 operator -(FixVector2 a, FixVector2 b)
    {
        return new FixVector2(a.x - b.x, a.y - b.y);
    }

    public static FixVector2 operator -(FixVector2 a)
    {
        return new FixVector2(-a.x, -a.y);
    }

    public static FixVector2 operator *(FixVector2 a, Fix64 b)
    {
        return new FixVector2(a.x * b, a.y * b);
    }

    public static FixVector2 operator *(Fix64 b, FixVector2 a)
    {
        return new FixVector2(a.x * b, a.y * b);
    }

    public static FixVector2 operator /(FixVector2 a, Fix64 b)
    {
        return new FixVector2(a.x / b, a.y / b);
    }

    public static bool operator ==(FixVector2 a, FixVector2 b)
    {
        return a.x == b.x && a.y == b.y;
    }

    public static bool operator !=(FixVector2 a, FixVector2 b)
    {
        return !(a == b);
    }

    public override bool Equals(object obj)
    {
        return obj is FixVector2 && this == (FixVector2)obj;
    }

    public override int GetHashCode()
    {
        // y is shifted before the XOR so that swapped components such as (1,2) and (2,1) tend to
        // hash differently.
        return x.GetHashCode() ^ (y.GetHashCode() << 2);
    }

    public override string ToString()
    {
        // Prints raw Fix64 values, not decimals, so the text shows the exact stored state.
        return string.Format("({0}, {1})", x.RawValue, y.RawValue);
    }
}
