// Sort order of the tech and prop lists.
public enum SortType
{
    TowerLevel,
    TowerType,
    Default,
}
