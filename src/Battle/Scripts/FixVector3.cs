/*
 * Three-component fixed-point vector with the same operations as the 2D type: normalization,
 * length, distance, dot product, interpolation, arithmetic and exact equality. Everything is
 * computed in Fix64, so results do not depend on floating-point hardware. x and z span the map
 * while y is height, so lengths and distances here include height.
 */
using System;

/// <summary>
/// 定点数三维向量（帧同步战斗用，只用 Fix64 整数运算）
/// Deterministic 3D vector on Fix64: x and z lie on the map, y is the height.
/// ToVector3() and ToFixVector2() are extension methods in BattleFunc.
/// </summary>
public struct FixVector3
{
    public Fix64 x;
    public Fix64 y;
    public Fix64 z;

    public static readonly FixVector3 Zero = new FixVector3(Fix64.Zero, Fix64.Zero, Fix64.Zero);
    public static readonly FixVector3 One = new FixVector3(Fix64.One, Fix64.One, Fix64.One);

    public FixVector3(Fix64 x, Fix64 y, Fix64 z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public FixVector3 GetNormalized()
    {
        // The length includes height y, so normalizing a raised vector gives a 3D direction; for a
        // direction on the map alone, convert to FixVector2 first.
        Fix64 len = Magnitude(this);
        if (len == Fix64.Zero)
        {
            // Zero length returns Zero rather than dividing by zero.
            return Zero;
        }
        return new FixVector3(x / len, y / len, z / len);
    }

    public static Fix64 SqrMagnitude(FixVector3 v)
    {
        return v.x * v.x + v.y * v.y + v.z * v.z;
    }

    public static Fix64 Magnitude(FixVector3 v)
    {
        return Fix64.Sqrt(SqrMagnitude(v));
    }

    public static Fix64 Distance(FixVector3 a, FixVector3 b)
    {
        // Height counts too: from (0,0,0) to (3,4,0) the result is Sqrt(25) = 5, even though 4 is
        // vertical.
        return Magnitude(a - b);
    }

    public static Fix64 Dot(FixVector3 a, FixVector3 b)
    {
        return a.x * b.x + a.y * b.y + a.z * b.z;
    }

    public static FixVector3 Lerp(FixVector3 a, FixVector3 b, Fix64 t)
    {
        // Each axis is interpolated on its own; t is not clamped, so t > 1 moves past b.
        return new FixVector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
    }

    public static FixVector3 operator +(FixVector3 a, FixVector3 b)
    {
        return new FixVector3(a.x + b.x, a.y + b.y, a.z + b.z);
    }

    public static FixVector3 operator -(FixVector3 a, FixVector3 b)
    {
        return new FixVector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public static FixVector3 operator -(FixVector3 a)
    {
        return new FixVector3(-a.x, -a.y, -a.z);
    }

    public static FixVector3 operator *(FixVector3 a, Fix64 b)
    {
        return new FixVector3(a.x * b, a.y * b, a.z * b);
    }

    public static FixVector3 operator *(Fix64 b, FixVector3 a)
    {
        return new FixVector3(a.x * b, a.y * b, a.z * b);
    }

    public static FixVector3 operator /(FixVector3 a, Fix64 b)
    {
        return new FixVector3(a.x / b, a.y / b, a.z / b);
    }

    public static bool operator ==(FixVector3 a, FixVector3 b)
    {
        return a.x == b.x && a.y == b.y && a.z == b.z;
    }

    public static bool operator !=(FixVector3 a, FixVector3 b)
    {
        return !(a == b);
    }

    public override bool Equals(object obj)
    {
        return obj is FixVector3 && this == (FixVector3)obj;
    }

    public override int GetHashCode()
    {
        // y is shifted left and z right before the XOR, so permuted components such as (1,2,3) and
        // (3,2,1) tend to hash apart.
        return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2);
    }

    public override string ToString()
    {
        // Raw Fix64 values are printed so logs show the exact stored numbers.
        return string.Format("({0}, {1}, {2})", x.RawValue, y.RawValue, z.RawValue);
    }
}
