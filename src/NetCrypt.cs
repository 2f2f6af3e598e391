/*
 * Supplies 8-byte random keys, modular exponentiation over the fixed modulus P with base G, and
 * 8-byte mixes and hashes. Every value crosses the API as 8 bytes read and written little-endian,
 * the first four bytes forming the low 32 bits. DH_exchange raises G to a key, DH_Select raises
 * one key to another, and HMAC64, Hash and HashKey reduce inputs to 8-byte digests that
 * GetHexStringFromBytes prints.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public class NetCrypt
{
    public static readonly int DH_KEY_LENGTH = 8;

    private static readonly ulong P = 18446744073709551557;
    private static readonly ulong G = 5;

    /// <summary>
    /// 产生8字节随机密钥
    /// </summary>
    public static byte[] RandomKey()
    {
        int size = 8;
        byte[] keys = new byte[size];
        RandomNumberGenerator.Create().GetBytes(keys);
        return keys;
    }

    /// <summary>
    /// 将可能出现的大值。64位两长整数
    /// 求a*b%p的安全做法
    /// </summary>
    public static ulong Mul_Mod_P(ulong a, ulong b)
    {
        // Multiplies by shift-and-add: each set bit of b adds the current a to m, and a doubles
        // after every bit, both kept below P. For a = 3, b = 5 the bits add 3 and then 12, giving
        // 15.
        ulong m = 0;

        while (b != 0)
        {
            if ((b & 1) != 0)
            {
                // Comparing m with P - a instead of forming m + a keeps the sum from wrapping past
                // ulong range; when m + a would reach P, subtracting P - a gives the reduced sum
                // directly.
                ulong t = P - a;
                if (m >= t)
                {
                    m -= t;
                }
                else
                {
                    m += a;
                }
            }

            // a * 2 may exceed ulong range here, but in unchecked arithmetic the wrapped a * 2 - P
            // still equals the reduced double, as long as a is below P.
            if (a >= P - a)
            {
                a = a * 2 - P;
            }
            else
            {
                a = a * 2;
            }
            b >>= 1;
        }
        return m;
    }

    /// <summary>
    /// 计算a^b%p
    /// </summary>
    public static ulong Pow_Mod_P(ulong a, ulong b)
    {
        // Recursive square-and-multiply that stops at b == 1. For b = 5: the innermost call
        // returns a, squaring gives a^2, squaring again gives a^4, and the odd bit multiplies in a
        // to give a^5.
        if (b == 1)
        {
            return a;
        }

        ulong t = Pow_Mod_P(a, b >> 1);
        t = Mul_Mod_P(t, t);
        if (b % 2 != 0)
        {
            t = Mul_Mod_P(t, a);
        }
        return t;
    }

    public static ulong PowModP(ulong a, ulong b)
    {
        if (a > P)
        {
            a %= P;
        }
        return Pow_Mod_P(a, b);
    }

    /// <summary>
    /// 64位长整数分为8个字节
    /// </summary>
    /// <param name="r">待处理的长整数</param>
    /// <returns>包含处理后的分割字节序列的数组</returns>
    public static byte[] Push64(ulong r)
    {
        // Least significant byte first: 0x0102 becomes 02 01 followed by six zero bytes.
        byte[] bytes = new byte[8];

        bytes[0] = (byte)(r & 0xffUL);
        bytes[1] = (byte)((r >> 8) & 0xffUL);
        bytes[2] = (byte)((r >> 16) & 0xffUL);
        bytes[3] = (byte)((r >> 24) & 0xffUL);
        bytes[4] = (byte)((r >> 32) & 0xffUL);
        bytes[5] = (byte)((r >> 40) & 0xffUL);
        bytes[6] = (byte)((r >> 48) & 0xffUL);
        bytes[7] = (byte)((r >> 56) & 0xffUL);

        return bytes;
    }

    public static ulong DH_exchange(byte[] bytes)
    {
        if (bytes == null || bytes.Length != DH_KEY_LENGTH)
        {
            return 0;
        }

        uint[] v = { bytes[0] | (uint)bytes[1] << 8 | (uint)bytes[2] << 16 | (uint)bytes[3] << 24,
            bytes[4] | (uint)bytes[5] << 8 | (uint)bytes[6] << 16 | (uint)bytes[7] << 24 };

        // The 8 bytes form a little-endian exponent, and G is raised to it modulo P.
        ulong mod = PowModP(G, v[0] | (ulong)v[1] << 32);
        return mod;
    }

    static uint[] r = new uint[] {
    7U, 12U, 17U, 22U, 7U, 12U, 17U, 22U, 7U, 12U, 17U, 22U, 7U, 12U, 17U, 22U,
    5U, 9U, 14U, 20U, 5U, 9U, 14U, 20U, 5U, 9U, 14U, 20U, 5U, 9U, 14U, 20U,
    4U, 11U, 16U, 23U, 4U, 11U, 16U, 23U, 4U, 11U, 16U, 23U, 4U, 11U, 16U, 23U,
    6U, 10U, 15U, 21U, 6U, 10U, 15U, 21U, 6U, 10U, 15U, 21U, 6U, 10U, 15U, 21U
  };

    static uint[] k = new uint[] {
    0xd76aa478U, 0xe8c7b756U, 0x242070dbU, 0xc1bdceeeU,
    0xf57c0fafU, 0x4787c62aU, 0xa8304613U, 0xfd469501U,
    0x698098d8U, 0x8b44f7afU, 0xffff5bb1U, 0x895cd7beU,
    0x6b901122U, 0xfd987193U, 0xa679438eU, 0x49b40821U,
    0xf61e2562U, 0xc040b340U, 0x265e5a51U, 0xe9b6c7aaU,
    0xd62f105dU, 0x02441453U, 0xd8a1e681U, 0xe7d3fbc8U,
    0x21e1cde6U, 0xc33707d6U, 0xf4d50d87U, 0x455a14edU,
    0xa9e3e905U, 0xfcefa3f8U, 0x676f02d9U, 0x8d2a4c8aU,
    0xfffa3942U, 0x8771f681U, 0x6d9d6122U, 0xfde5380cU,
    0xa4beea44U, 0x4bdecfa9U, 0xf6bb4b60U, 0xbebfbc70U,
    0x289b7ec6U, 0xeaa127faU, 0xd4ef3085U, 0x04881d05U,
    0xd9d4d039U, 0xe6db99e5U, 0x1fa27cf8U, 0xc4ac5665U,
    0xf4292244U, 0x432aff97U, 0xab9423a7U, 0xfc93a039U,
    0x655b59c3U, 0x8f0ccc92U, 0xffeff47dU, 0x85845dd1U,
    0x6fa87e4fU, 0xfe2ce6e0U, 0xa3014314U, 0x4e0811a1U,
    0xf7537e82U, 0xbd3af235U, 0x2ad7d2bbU, 0xeb86d391U
  };

    private static uint LEFTROTATE(uint x, uint c)
    {
        // Rotation amounts come from table r and lie between 4 and 23, so both shift counts stay
        // inside 1..31.
        return (x << (int)c) | (x >> (int)(32 - c));
    }

    /// <summary>返回8个字节序列</summary>
    private static uint[] HMAC64_decode(uint[] x, uint[] y)
    {
        // All 16 message words get the pattern x[1], x[0], y[1], y[0] repeated four times; then 64
        // steps run in four rounds of 16, each with its own mixing function and word-index
        // schedule, and the final state is folded to two words as c^d and a^b.
        uint[] w = new uint[16];

        uint a = 0x67452301;
        uint b = 0xefcdab89;
        uint c = 0x98badcfe;
        uint d = 0x10325476;

        uint i;

        for (i = 0; i < 16; i += 4)
        {
            w[i] = x[1];
            w[i + 1] = x[0];
            w[i + 2] = y[1];
            w[i + 3] = y[0];
        }

        for (i = 0; i < 64; ++i)
        {
            uint f, g, t;
            if (i < 16)
            {
                f = (b & c) | ((~b) & d);
                g = i;
            }
            else if (i < 32)
            {
                f = (d & b) | ((~d) & c);
                g = (5 * i + 1) % 16;
            }
            else if (i < 48)
            {
                f = b ^ c ^ d;
                g = (3 * i + 5) % 16;
            }
            else
            {
                f = c ^ (b | (~d));
                g = (7 * i) % 16;
            }

            t = d;
            d = c;
            c = b;
            // Each step adds the constant k[i] and a message word, rotates by r[i], and shifts the
            // registers one place so each is updated in turn.
            b = b + LEFTROTATE((a + f + k[i] + w[g]), r[i]);
            a = t;
        }

        uint[] ret = { (c ^ d), (a ^ b) };
        return ret;
    }

    public static byte[] DH_Select(byte[] x, byte[] y)
    {
        if (x == null || x.Length != DH_KEY_LENGTH)
        {
            return null;
        }

        if (y == null || y.Length != DH_KEY_LENGTH)
        {
            return null;
        }

        uint[] v1 = { x[0] | (uint)x[1] << 8 | (uint)x[2] << 16 | (uint)x[3] << 24,
            x[4] | (uint)x[5] << 8 | (uint)x[6] << 16 | (uint)x[7] << 24 };

        uint[] v2 = { y[0] | (uint)y[1] << 8 | (uint)y[2] << 16 | (uint)y[3] << 24,
            y[4] | (uint)y[5] << 8 | (uint)y[6] << 16 | (uint)y[7] << 24 };

        // x is the base and y the exponent, each read as a little-endian 64-bit number; a null or
        // non-8-byte argument has already returned null.
        ulong r = PowModP(v1[0] | (ulong)(v1[1]) << 32, v2[0] | (ulong)(v2[1]) << 32);

        byte[] bytes = NetCrypt.Push64(r);
        return bytes;
    }

    public static byte[] HMAC64(byte[] x, byte[] y)
    {
        // Only null is rejected; the first 8 bytes of each array are read, so a shorter array
        // throws IndexOutOfRangeException.
        if (x == null || y == null)
        {
            return null;
        }

        uint[] x1 = { x[0] | (uint)x[1] << 8 | (uint)x[2] << 16 | (uint)x[3] << 24,
            x[4] | (uint)x[5] << 8 | (uint)x[6] << 16 | (uint)x[7] << 24 };

        uint[] y1 = { y[0] | (uint)y[1] << 8 | (uint)y[2] << 16 | (uint)y[3] << 24,
            y[4] | (uint)y[5] << 8 | (uint)y[6] << 16 | (uint)y[7] << 24 };

        uint[] r = NetCrypt.HMAC64_decode(x1, y1);

        byte[] bytes = new byte[8];
        bytes[0] = (byte)(r[0] & 0xffU);
        bytes[1] = (byte)((r[0] >> 8) & 0xffU);
        bytes[2] = (byte)((r[0] >> 16) & 0xffU);
        bytes[3] = (byte)((r[0] >> 24) & 0xffU);

        bytes[4] = (byte)(r[1] & 0xffU);
        bytes[5] = (byte)((r[1] >> 8) & 0xffU);
        bytes[6] = (byte)((r[1] >> 16) & 0xffU);
        bytes[7] = (byte)((r[1] >> 24) & 0xffU);

        return bytes;
    }

    public static byte[] Hash(byte[] datas, int size)
    {
        // Two 32-bit accumulators run over the first size bytes: a becomes 33*a + byte and b is
        // xor-mixed with its own shifts. For the single byte 65, a goes from 5381 to 177638.
        // Overflow wraps; a size above datas.Length throws.
        uint a = 5381;
        uint b = 1315423911;

        for (int i = 0; i < size; ++i)
        {
            uint ch = (uint)datas[i];
            a += (a << 5) + ch;
            b ^= (b << 5) + ch + (b >> 2);
        }
        byte[] result = new byte[]
    {
        (byte)(a & 0xff),
        (byte)((a >> 8) & 0xff),
        (byte)((a >> 16) & 0xff),
        (byte)((a >> 24) & 0xff),
        (byte)(b & 0xff),
        (byte)((b >> 8) & 0xff),
        (byte)((b >> 16) & 0xff),
        (byte)((b >> 24) & 0xff),
    };
        return result;
    }

    public static byte[] HashKey(string s)
    {
        // Hashes the whole UTF-8 encoding of s, so a non-ASCII character contributes several
        // bytes.
        byte[] buffer = Encoding.UTF8.GetBytes(s);
        byte[] bytes = NetCrypt.Hash(buffer, buffer.Length);
        return bytes;
    }

    public static string GetHexStringFromBytes(byte[] bytes)
    {
        // BitConverter gives dash-separated uppercase pairs such as 0A-FF; removing the dashes
        // yields 0AFF.
        string hexString = BitConverter.ToString(bytes, 0, bytes.Length);
        hexString = hexString.Replace("-", string.Empty);
        return hexString;
    }

}
