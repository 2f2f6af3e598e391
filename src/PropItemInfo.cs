// A PvP prop the player owns: its id and level (PlayerModel.m_prop_info).
public class PropItemInfo
{
    public int PropID;
    public int Level;

    public PropItemInfo()
    {
    }

    /// <summary>
    /// Stores the values as given, with no range check on id or level.
    /// </summary>
    public PropItemInfo(int prop_id, int level)
    {
        PropID = prop_id;
        Level = level;
    }
}
