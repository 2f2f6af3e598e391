/*
 * Wraps a seeded SRandom for battle logic and logs each draw with its arguments to the battle log,
 * so runs from the same seed can be compared draw by draw.
 */
using System;

/// <summary>
/// 战斗随机盒子
/// </summary>
public class BattleRandom
{
    private SRandom random;

    private Battle battle;

    public BattleRandom(Battle battle, uint seed)
    {
        this.battle = battle;
        battle.BattleLog.LogFile("battleRandom init " + seed);
        random = new SRandom(seed);
    }

    public int Next(int maxValue)
    {
        int num = random.Next(maxValue);
        battle.BattleLog.LogFile("battleRandom1 next " + num + " " + maxValue);
        return num;
    }

    public int Next(int minValue, int maxValue)
    {
        int num = random.Range(minValue, maxValue);
        battle.BattleLog.LogFile("battleRandom next2 " + num + "  " + minValue + "  " + maxValue);
        return num;
    }

    public Fix64 Next(Fix64 minValue, Fix64 maxValue)
    {
        Fix64 num = random.Range(minValue, maxValue);
        battle.BattleLog.LogFile("battleRandom next3 " + num.RawValue + " " + minValue.RawValue + " " + maxValue.RawValue);
        return num;
    }

    public bool IsHit(int rate)
    {
        int value = random.Next(100);
        battle.BattleLog.LogFile("battleRandom next4 " + value + " " + rate);
        // Hits when the draw from random.Next(100) is below rate, so rate acts as a percentage.
        return value < rate;
    }

    public bool IsHit(Fix64 rate)
    {
        int value = random.Next(10000);
        battle.BattleLog.LogFile("battleRandom next5 " + value + " " + rate.RawValue);
        // Rate is a percentage with two decimals: 12.5 becomes 1250 and is compared with a draw
        // from random.Next(10000).
        return value < (int)(rate * 100);
    }
}
