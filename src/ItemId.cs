// Well-known item ids (ItemModel.m_id): the offline player starts with 5000 of item 1 (crystal) and 500 of item 2 (stardust) (PlayerSystem).
public enum ItemId
{
    /// <summary>
    /// These are item ids in data, so the numbers stay fixed.
    /// </summary>
    Crystal = 1,
    Stardust = 2,
}
