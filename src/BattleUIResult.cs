/*
 * Collects the scoring data for one battle: a start timestamp, the kill time, the kill-monster
 * score, and the gold spent and gained. In PVE battles, setting KillTime or KillMonsterScore
 * recomputes InBattleScore right away. Star grades the hero's remaining life. The campaign and
 * endless scores are computed by Lua config functions, using these values and the spawn manager's
 * wave counts.
 */
using UnityEngine;

public class BattleResult
{
    private Battle battle;
    public int m_ts_start;
    public int m_ts_end;

    private Fix64 killTime;
    private Fix64 killMonsterScore;
    public Fix64 SpendGold;
    public Fix64 GetGold;

    public int InBattleScore;

    public BattleResult(Battle battle)
    {
        m_ts_start = GameTime.GameSystemTime;
        this.battle = battle;
    }

    /// <summary>
    /// Weighted sum of time and kill score using two config coefficients, rounded up. Example: a
    /// Time of 30 with coefficient 2, plus a kill score of 10 with coefficient 1.5, gives 75.
    /// </summary>
    int BattleBasicScore(float Time, float AllKillScore)
    {
        float totalscore = Time * ResManager.Config.GetCommon().BattleScoreConfigTimeC + AllKillScore * ResManager.Config.GetCommon().BattleScoreConfigAllKillC;
        return (int)Mathf.Ceil(totalscore);
    }

    public Fix64 KillTime
    {
        get { return killTime; }
        set
        {
            killTime = value;
            PveInBattleScore();
        }
    }

    public Fix64 KillMonsterScore
    {
        get { return killMonsterScore; }
        set
        {
            killMonsterScore = value;
            PveInBattleScore();
        }
    }



    public void PveInBattleScore()
    {
        if (BattleSystem.Instance.m_battle_type != BattleType.Pve)
            return;
        
        InBattleScore = BattleBasicScore((float)KillTime, (float)KillMonsterScore);
    }

    public int Star
    {
        get
        {
            if (!battle.Inited)
            {
                return 3;
            }
            // Life is converted to Fix64 before dividing, so the percentage keeps its fraction.
            // Example: 300 of 1000 gives 30, which is 1 star; 0 or less gives 0 stars, under 50
            // gives 1, under 100 gives 2, and full life gives 3.
            Fix64 perLife = (Fix64)battle.Hero.Prop.Life / battle.Hero.Prop.MaxLife * 100;
            if (perLife <= Fix64.Zero)
            {
                return 0;
            }
            else if (perLife < 50)
            {
                return 1;
            }
            else if (perLife < 100)
            {
                return 2;
            }
            return 3;
        }
    }

    public int PveCampaignScore()
    {
        if (!battle.Inited)
        {
            return 100;
        }
        // Returns 100 when the battle is not initialised. The Lua result must be a boxed long: C#
        // unboxing to long throws on any other boxed type, and only then is it narrowed to int.
        // The wave passed is CurWave + 1.
        return (int)(long)LuaManager.Instance.ConfigCall("PveCampaignScore", 
            PlayerSystem.Instance.m_player.m_level, BattleSystem.Instance.m_check_point_battle.PveLevel, battle.SpawnManager.CurWave + 1, battle.SpawnManager.TotalWave, 
            (float)KillTime, (float)KillMonsterScore, Star, (float)SpendGold, (float)GetGold)[0];
    }

    public int PveEndlessScore()
    {
        // Returns 10 when the spawn manager or its wave list is missing.
        if (battle.SpawnManager == null || battle.SpawnManager.WaveList == null)
        {
            return 10;
        }
        return (int)(long)LuaManager.Instance.ConfigCall("PveEndlessScore", 
            battle.SpawnManager.CurWave + 1, battle.SpawnManager.TotalWave, 
            (float)KillTime, (float)KillMonsterScore)[0];
    }
}
