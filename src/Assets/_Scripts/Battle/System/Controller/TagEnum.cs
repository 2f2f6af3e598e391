// Unit tag ids passed to TagMrg.HasTag(int) (BattleInput), so int constants. They share the id space of
// table.Tag and the tag lists of the unit tables; the literal tags the code tests are 6, 7, 13, 17, 21, 22 and 24.
public static class TagEnum
{
    public const int Invincible = 30;
    public const int Critical = 31;
}
