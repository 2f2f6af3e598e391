using System;
using System.Collections.Generic;

// One enemy wave of a map (MapInfoLoad reads it from the map file): which monsters come in which groups, when
// each group starts and at which interval its monsters follow, the pause before the next wave, the gold per
// second of a skipped pause, and the HP / gold growth of the wave's monsters.
public class SheetInfo : ICloneable
{
    public int MapId;
    public int WaveId;
    public Fix64 IntervalWave;
    public int RewardPerSecond;
    // one entry per group: monster id, start time, number, interval
    public List<int> MonsterID = new List<int>();
    public List<Fix64> TimeToAppear = new List<Fix64>();
    public List<int> MonsterNumber = new List<int>();
    public List<Fix64> IntervalMonster = new List<Fix64>();
    public Fix64 HpGrowUp;
    public Fix64 GoldGrowUp;
    public int InitResourceNum;

    // time from the start of the wave until its last monster is out
    public Fix64 TotalWaveTime
    {
        get
        {
            Fix64 total = Fix64.Zero;
            for (int i = 0; i < TimeToAppear.Count; i++)
            {
                Fix64 end = TimeToAppear[i];
                if (i < MonsterNumber.Count && i < IntervalMonster.Count && MonsterNumber[i] > 1)
                {
                    end += IntervalMonster[i] * (Fix64)(MonsterNumber[i] - 1);
                }
                if (end > total)
                {
                    total = end;
                }
            }
            return total;
        }
    }

    public object Clone()
    {
        SheetInfo copy = (SheetInfo)MemberwiseClone();
        copy.MonsterID = new List<int>(MonsterID);
        copy.TimeToAppear = new List<Fix64>(TimeToAppear);
        copy.MonsterNumber = new List<int>(MonsterNumber);
        copy.IntervalMonster = new List<Fix64>(IntervalMonster);
        return copy;
    }
}
