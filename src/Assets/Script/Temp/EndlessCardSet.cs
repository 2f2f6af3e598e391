using System.Collections.Generic;

// CardSet.data (JSON through LitJson): the endless-level teams by level id, for one replay version.
public class EndlessCardSet
{
    public string version = string.Empty;
    public Dictionary<string, CardSetSave> CardSet = new Dictionary<string, CardSetSave>();
}
