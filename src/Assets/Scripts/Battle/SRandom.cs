using System;

/// <summary>
/// 帧同步用的确定性随机数（同一种子在每台机器上给出同一序列）
/// Deterministic seeded random numbers for the lock-step battle and the defence AI:
/// a 32-bit xorshift generator, integers only, so a replay draws the same numbers.
/// </summary>
public class SRandom
{
    private uint state;

    public SRandom(uint seed)
    {
        // xorshift must not start at 0
        state = seed == 0 ? 0x9E3779B9u : seed;
        // mix the seed so near seeds give unrelated sequences
        for (int i = 0; i < 4; i++)
        {
            NextUInt();
        }
    }

    public uint NextUInt()
    {
        uint x = state;
        x ^= x << 13;
        x ^= x >> 17;
        x ^= x << 5;
        state = x;
        return x;
    }

    /// <summary> [0, maxValue) ；maxValue 不大于 0 时返回 0 </summary>
    public int Next(int maxValue)
    {
        if (maxValue <= 0)
        {
            return 0;
        }
        return (int)(NextUInt() % (uint)maxValue);
    }

    /// <summary> [minValue, maxValue) ，与 UnityEngine.Random.Range(int, int) 一样不含上限 </summary>
    public int Range(int minValue, int maxValue)
    {
        if (maxValue <= minValue)
        {
            return minValue;
        }
        return minValue + (int)(NextUInt() % (uint)(maxValue - minValue));
    }

    /// <summary> [minValue, maxValue) on the raw fixed-point values </summary>
    public Fix64 Range(Fix64 minValue, Fix64 maxValue)
    {
        long min = minValue.RawValue;
        long max = maxValue.RawValue;
        if (max <= min)
        {
            return minValue;
        }
        ulong span = (ulong)(max - min);
        ulong r = ((ulong)NextUInt() << 32) | NextUInt();
        return Fix64.FromRaw(min + (long)(r % span));
    }
}
