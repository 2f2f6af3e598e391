// Unit tag ids passed to TagMrg.HasTag(int) (BattleInput), so int constants: the table.Tag values of these names
// (one id space with the tag lists of the unit tables; the literal tags the code tests are 6, 7, 13, 17, 21, 22, 24).
public static class TagEnum
{
    public const int Invincible = (int)table.Tag.Invincible;
    public const int Critical = (int)table.Tag.Critical;
}
