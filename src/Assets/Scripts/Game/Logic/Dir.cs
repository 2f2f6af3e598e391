// Grid direction of a hero move (DragHeroState, Map.MoveTemp, BattleGrid.GoTo).
public enum Dir
{
    Invalid,
    Right,
    Left,
    Up,
    Down,
}
