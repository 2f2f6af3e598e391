// Achievement id (player.Ach.ach_id from the server).
public enum AchType
{
    PassPve,
    CollectCrystal,
}
