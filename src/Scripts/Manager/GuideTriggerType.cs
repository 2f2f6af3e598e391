// How a tutorial starts (GuideModel.trigger).
public enum GuideTriggerType
{
    Auto,
    Depend,
    Button,
    PlayerLevel,
}
