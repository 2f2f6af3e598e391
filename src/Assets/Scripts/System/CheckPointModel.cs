// The player's result on one PvE check point: its level id (big level * 100 + small level), stars and score.
public class CheckPointModel
{
    public int m_level;
    public int m_star;
    public int m_score;
    public int m_big_level;
    public int m_small_level;

    public CheckPointModel(int level, int star, int score)
    {
        m_level = level;
        m_star = star;
        m_score = score;
        m_big_level = level / 100;
        m_small_level = level % 100;
    }

    // the base row of this check point (difficulty 1, else 0)
    public table.CheckPointDefine Define
    {
        get { return ResManager.Config.GetBaseCheckPointDefine(m_level); }
    }

    // the last small level of its big level
    public bool m_is_boss_level
    {
        get { return Define.is_boss_level; }
    }
}
