namespace obnorix.core
{
    /// <summary>
    /// LoadLevelCommand's name for the single-player mode, which is the mystery mode.
    /// </summary>
    public static class GameModes
    {
        public const GameMode GAME_MODE_SINGLEPLAYER = GameMode.GAME_MODE_MYSTERY;
    }
}
