// A stack of one item: its id and count (rewards, costs, the player's items).
public class ItemModel
{
    public int m_id;
    public int m_count;

    public ItemModel()
    {
    }

    public ItemModel(int id, int count)
    {
        m_id = id;
        m_count = count;
    }
}
