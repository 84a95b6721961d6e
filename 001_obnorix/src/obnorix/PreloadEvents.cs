namespace obnorix
{
    /// <summary>
    /// Preloader message and progress updates.
    /// </summary>
    public enum PreloadEvents
    {
        INIT_PRELOAD,
        UPDATE_PRELOAD_PROGRESS
    }
}
