// Condition that lets a tutorial be skipped (GuideModel.skip); 0 is no condition.
public enum GuideSkip
{
    None,
    PlayerLevel,
    PassPve,
    TechLevel,
    HeroFeature,
    HeroLevel,
}
