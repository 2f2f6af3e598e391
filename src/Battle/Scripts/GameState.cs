// Result of a battle; sent to the server as game_state.
public enum GameState
{
    Lose,
    Win,
    Draw,
}
