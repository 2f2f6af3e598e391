// What a tutorial Wait step waits for.
public enum GuideWaitType
{
    OnBattleEnd,
    OpenUI,
    CloseUI,
    BuildTower,
    MoveHero,
    WaveEnd,
    ClickPve,
    DragSkill,
    CardSet,
    BornMonster,
    PassPve,
    UseProp,
}
