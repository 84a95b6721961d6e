namespace obnorix
{
    /// <summary>
    /// Challenge-mode failures, sent with a MultiplayerError.
    /// </summary>
    public enum ErrorEvents
    {
        MULTIPLAYER_FAILED_TO_CREATE_GAME,
        MULTIPLAYER_FAILED_TO_LOAD_GAME,
        MULTIPLAYER_FAILED_TO_SEND_SCORE
    }
}
