// Stand-in for FixMath.NET's Fix64 as this game uses it: a signed fixed-point number with 12 fractional bits
// (FromRaw(4096) is 1.0), integer arithmetic only so that lockstep battles are the same on every machine.
using System;
using System.Globalization;

namespace FixMath.NET
{
    public struct Fix64 : IEquatable<Fix64>, IComparable<Fix64>
    {
        private readonly long m_rawValue;

        private const int FRACTIONAL_PLACES = 12;
        private const long ONE = 1L << FRACTIONAL_PLACES;

        public static readonly Fix64 Zero = new Fix64(0);
        public static readonly Fix64 One = new Fix64(ONE);
        public static readonly Fix64 MaxValue = new Fix64(long.MaxValue);
        public static readonly Fix64 MinValue = new Fix64(long.MinValue);

        // CORDIC tables in Q30: atan(2^-i) and the gain 1/prod(sqrt(1 + 2^-2i))
        private static readonly long[] AtanTable = {
            843314857, 497837829, 263043837, 133525159, 67021687, 33543516, 16775851, 8388437, 4194283, 2097149,
            1048576, 524288, 262144, 131072, 65536, 32768, 16384, 8192, 4096, 2048, 1024, 512, 256, 128, 64, 32,
            16, 8, 4, 2, 1 };
        private const long CordicGain = 652032874;
        private const long PiQ30 = 3373259426;
        private const long TwoPiQ30 = 6746518852;
        private const long HalfPiQ30 = 1686629713;

        private Fix64(long rawValue)
        {
            m_rawValue = rawValue;
        }

        public Fix64(int value)
        {
            m_rawValue = (long)value << FRACTIONAL_PLACES;
        }

        public long RawValue
        {
            get { return m_rawValue; }
        }

        public static Fix64 FromRaw(long rawValue)
        {
            return new Fix64(rawValue);
        }

        private static long Saturate(Int128 v)
        {
            if (v > long.MaxValue) return long.MaxValue;
            if (v < long.MinValue) return long.MinValue;
            return (long)v;
        }

        // ---- arithmetic ----
        public static Fix64 operator +(Fix64 x, Fix64 y) { return new Fix64(x.m_rawValue + y.m_rawValue); }
        /// <summary>
        /// Sums and differences here wrap around on overflow, where FixMath.NET's operators + and -
        /// saturate at MaxValue or MinValue.
        /// </summary>
        public static Fix64 operator -(Fix64 x, Fix64 y) { return new Fix64(x.m_rawValue - y.m_rawValue); }
        /// <summary>
        /// Negating MinValue gives MinValue here, where FixMath.NET's unary minus returns MaxValue.
        /// </summary>
        public static Fix64 operator -(Fix64 x) { return new Fix64(-x.m_rawValue); }

        public static Fix64 operator *(Fix64 x, Fix64 y)
        {
            return new Fix64(Saturate(((Int128)x.m_rawValue * y.m_rawValue) >> FRACTIONAL_PLACES));
        }

        public static Fix64 operator /(Fix64 x, Fix64 y)
        {
            if (y.m_rawValue == 0) throw new DivideByZeroException();
            return new Fix64(Saturate(((Int128)x.m_rawValue << FRACTIONAL_PLACES) / y.m_rawValue));
        }

        public static Fix64 operator %(Fix64 x, Fix64 y)
        {
            if (y.m_rawValue == 0) throw new DivideByZeroException();
            // FixMath.NET returns zero for a raw MinValue % -1; this stub takes the plain long
            // remainder for that case too.
            return new Fix64(x.m_rawValue % y.m_rawValue);
        }

        // int operands: exact, no conversion of the int needed
        public static Fix64 operator +(Fix64 x, int y) { return x + (Fix64)y; }
        /// <summary>
        /// FixMath.NET's Fix64 has no int or float operator overloads and no implicit conversion
        /// from int; these exist only in this stub.
        /// </summary>
        public static Fix64 operator +(int x, Fix64 y) { return (Fix64)x + y; }
        public static Fix64 operator -(Fix64 x, int y) { return x - (Fix64)y; }
        public static Fix64 operator -(int x, Fix64 y) { return (Fix64)x - y; }
        public static Fix64 operator *(Fix64 x, int y) { return new Fix64(x.m_rawValue * y); }
        public static Fix64 operator *(int x, Fix64 y) { return new Fix64(x * y.m_rawValue); }

        public static Fix64 operator /(Fix64 x, int y)
        {
            if (y == 0) throw new DivideByZeroException();
            return new Fix64(x.m_rawValue / y);
        }

        public static Fix64 operator /(int x, Fix64 y) { return (Fix64)x / y; }
        public static Fix64 operator %(Fix64 x, int y) { return x % (Fix64)y; }
        public static Fix64 operator %(int x, Fix64 y) { return (Fix64)x % y; }

        // float operands (a constant such as 0.5f in the AI code): the float is turned into Fix64 first
        public static Fix64 operator +(Fix64 x, float y) { return x + (Fix64)y; }
        public static Fix64 operator -(Fix64 x, float y) { return x - (Fix64)y; }
        public static Fix64 operator *(Fix64 x, float y) { return x * (Fix64)y; }
        public static Fix64 operator /(Fix64 x, float y) { return x / (Fix64)y; }

        // ---- comparison ----
        public static bool operator ==(Fix64 x, Fix64 y) { return x.m_rawValue == y.m_rawValue; }
        public static bool operator !=(Fix64 x, Fix64 y) { return x.m_rawValue != y.m_rawValue; }
        public static bool operator >(Fix64 x, Fix64 y) { return x.m_rawValue > y.m_rawValue; }
        public static bool operator <(Fix64 x, Fix64 y) { return x.m_rawValue < y.m_rawValue; }
        public static bool operator >=(Fix64 x, Fix64 y) { return x.m_rawValue >= y.m_rawValue; }
        public static bool operator <=(Fix64 x, Fix64 y) { return x.m_rawValue <= y.m_rawValue; }

        public static bool operator ==(Fix64 x, int y) { return x == (Fix64)y; }
        public static bool operator !=(Fix64 x, int y) { return x != (Fix64)y; }
        public static bool operator >(Fix64 x, int y) { return x > (Fix64)y; }
        public static bool operator <(Fix64 x, int y) { return x < (Fix64)y; }
        public static bool operator >=(Fix64 x, int y) { return x >= (Fix64)y; }
        public static bool operator <=(Fix64 x, int y) { return x <= (Fix64)y; }
        public static bool operator ==(int x, Fix64 y) { return (Fix64)x == y; }
        public static bool operator !=(int x, Fix64 y) { return (Fix64)x != y; }
        public static bool operator >(int x, Fix64 y) { return (Fix64)x > y; }
        public static bool operator <(int x, Fix64 y) { return (Fix64)x < y; }
        public static bool operator >=(int x, Fix64 y) { return (Fix64)x >= y; }
        public static bool operator <=(int x, Fix64 y) { return (Fix64)x <= y; }

        // ---- conversions ----
        public static implicit operator Fix64(int value) { return new Fix64((long)value << FRACTIONAL_PLACES); }
        public static explicit operator Fix64(long value) { return new Fix64(value << FRACTIONAL_PLACES); }
        public static explicit operator Fix64(float value) { return new Fix64((long)(value * ONE)); }
        public static explicit operator Fix64(double value) { return new Fix64((long)(value * ONE)); }

        // to integers: the floor, as the raw value shifted down
        public static explicit operator int(Fix64 value) { return (int)(value.m_rawValue >> FRACTIONAL_PLACES); }
        public static explicit operator long(Fix64 value) { return value.m_rawValue >> FRACTIONAL_PLACES; }
        public static explicit operator uint(Fix64 value) { return (uint)(value.m_rawValue >> FRACTIONAL_PLACES); }
        public static explicit operator float(Fix64 value) { return (float)value.m_rawValue / ONE; }
        public static explicit operator double(Fix64 value) { return (double)value.m_rawValue / ONE; }
        public static explicit operator decimal(Fix64 value) { return (decimal)value.m_rawValue / ONE; }

        // ---- functions ----
        public static Fix64 Abs(Fix64 value)
        {
            // Abs(MinValue) stays MinValue here, where FixMath.NET's Abs returns MaxValue.
            return new Fix64(value.m_rawValue < 0 ? -value.m_rawValue : value.m_rawValue);
        }

        public static Fix64 Ceiling(Fix64 value)
        {
            long frac = value.m_rawValue & (ONE - 1);
            return new Fix64(frac == 0 ? value.m_rawValue : (value.m_rawValue & ~(ONE - 1)) + ONE);
        }

        // floor of the square root, found bit by bit on raw << 12
        public static Fix64 Sqrt(Fix64 value)
        {
            if (value.m_rawValue < 0) throw new ArgumentOutOfRangeException("value", "Sqrt of a negative number");
            UInt128 num = (UInt128)(ulong)value.m_rawValue << FRACTIONAL_PLACES;
            UInt128 result = 0;
            UInt128 bit = (UInt128)1 << 126;
            while (bit > num) bit >>= 2;
            while (bit != 0)
            {
                if (num >= result + bit)
                {
                    num -= result + bit;
                    result = (result >> 1) + bit;
                }
                else
                {
                    result >>= 1;
                }
                bit >>= 2;
            }
            // Unlike FixMath.NET's Sqrt, there is no final rounding step here, which adds one when
            // the remainder exceeds the result.
            return new Fix64((long)result);
        }

        // sine and cosine in Q30 of an angle in Q30 radians, by CORDIC rotation
        private static void SinCosQ30(long angle, out long sin, out long cos)
        {
            angle %= TwoPiQ30;
            if (angle > PiQ30) angle -= TwoPiQ30;
            else if (angle < -PiQ30) angle += TwoPiQ30;
            bool flip = false;
            if (angle > HalfPiQ30) { angle -= PiQ30; flip = true; }
            else if (angle < -HalfPiQ30) { angle += PiQ30; flip = true; }
            long x = CordicGain, y = 0, z = angle;
            for (int i = 0; i < AtanTable.Length; i++)
            {
                long nx, ny;
                if (z >= 0)
                {
                    nx = x - (y >> i); ny = y + (x >> i); z -= AtanTable[i];
                }
                else
                {
                    nx = x + (y >> i); ny = y - (x >> i); z += AtanTable[i];
                }
                x = nx; y = ny;
            }
            sin = flip ? -y : y;
            cos = flip ? -x : x;
        }

        public static Fix64 Tan(Fix64 value)
        {
            long sin, cos;
            SinCosQ30(value.m_rawValue << 18, out sin, out cos);
            if (cos == 0) return sin >= 0 ? MaxValue : MinValue;
            return new Fix64(Saturate(((Int128)sin << FRACTIONAL_PLACES) / cos));
        }

        // angle of (x, y) in radians, in (-pi, pi], by CORDIC vectoring
        public static Fix64 Atan2(Fix64 y, Fix64 x)
        {
            long yr = y.m_rawValue, xr = x.m_rawValue;
            if (yr == 0 && xr == 0) return Zero;
            long offset = 0;
            if (xr < 0)
            {
                offset = yr >= 0 ? PiQ30 : -PiQ30;
                xr = -xr; yr = -yr;
            }
            // scale so the vector has ample bits and the CORDIC growth (x1.65) cannot overflow
            long m = Math.Max(Math.Abs(xr), Math.Abs(yr));
            while (m > (1L << 58)) { xr >>= 1; yr >>= 1; m >>= 1; }
            while (m < (1L << 40)) { xr <<= 1; yr <<= 1; m <<= 1; }
            long z = 0;
            for (int i = 0; i < AtanTable.Length; i++)
            {
                long nx, ny;
                if (yr > 0)
                {
                    nx = xr + (yr >> i); ny = yr - (xr >> i); z += AtanTable[i];
                }
                else
                {
                    nx = xr - (yr >> i); ny = yr + (xr >> i); z -= AtanTable[i];
                }
                xr = nx; yr = ny;
            }
            z += offset;
            return new Fix64((z + (1L << 17)) >> 18);
        }

        // ---- object ----
        public override bool Equals(object obj)
        {
            return obj is Fix64 && ((Fix64)obj).m_rawValue == m_rawValue;
        }

        public bool Equals(Fix64 other)
        {
            return m_rawValue == other.m_rawValue;
        }

        public int CompareTo(Fix64 other)
        {
            return m_rawValue.CompareTo(other.m_rawValue);
        }

        public override int GetHashCode()
        {
            return m_rawValue.GetHashCode();
        }

        public override string ToString()
        {
            // Prints the exact decimal in the invariant culture, where FixMath.NET's ToString uses
            // the current culture and at most ten decimal places.
            return ((decimal)this).ToString(CultureInfo.InvariantCulture);
        }
    }
}
