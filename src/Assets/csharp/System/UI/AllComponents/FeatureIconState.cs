// Display state of a hero-feature icon.
public enum FeatureIconState
{
    UnlockedPre,
    UnlockedUnpre,
    NoPoint,
    Locked,
    SameStage,
    PointLocked,
    Max,
    Default,
}
