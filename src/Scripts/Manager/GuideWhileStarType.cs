// Loop conditions of a tutorial StartWhile step.
public enum GuideWhileStarType
{
    TowerAttackNum,
    ForbidBuild,
    PassPveByStar,
}
