using System.Collections.Generic;

// The enemy waves of a map (MapInfo.MapEnemyInfos) and its difficulty value in ten-thousandths
// (10000 = as in the map file; invasions set it from CommonDefine.InvadeDifficultValue).
public class MapEnemyInfos
{
    public List<SheetInfo> EnemyInfoList = new List<SheetInfo>();
    public int DifficultValue = 10000;

    private bool m_inited;

    // called once the battle's wave list is final (Map): applies the difficulty value to the monsters' HP growth
    public void Init(Battle battle)
    {
        if (m_inited)
        {
            return;
        }
        m_inited = true;
        if (DifficultValue <= 0 || DifficultValue == 10000)
        {
            return;
        }
        foreach (SheetInfo wave in EnemyInfoList)
        {
            wave.HpGrowUp = wave.HpGrowUp * (Fix64)DifficultValue / (Fix64)10000;
        }
    }

    // every monster kind of all waves, once each, in order of appearance
    public List<table.MonsterDefine> GetAllMonsters()
    {
        List<table.MonsterDefine> monsters = new List<table.MonsterDefine>();
        HashSet<int> seen = new HashSet<int>();
        foreach (SheetInfo wave in EnemyInfoList)
        {
            foreach (int id in wave.MonsterID)
            {
                if (seen.Add(id))
                {
                    table.MonsterDefine define = ResManager.Config.GetMonsterByid(id);
                    if (define != null)
                    {
                        monsters.Add(define);
                    }
                }
            }
        }
        return monsters;
    }
}
