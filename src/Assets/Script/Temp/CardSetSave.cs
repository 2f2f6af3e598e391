using System.Collections.Generic;

// A team kept in CardSet.data: the hero and the tower types (SaveManager).
public class CardSetSave
{
    public int hero;
    public List<int> towers = new List<int>();
}
