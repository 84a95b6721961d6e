namespace obnorix
{
    /// <summary>
    /// Alerts, prompts and the overlay screens.
    /// </summary>
    public enum OverlayEvents
    {
        HIDE_OVERLAYS,
        HIDE_TIMES_UP,
        KILL_TIMES_UP,
        SHOW_ALERT,
        SHOW_GET_READY,
        SHOW_PROMPT,
        SHOW_RATE_US,
        SHOW_TIMES_UP
    }
}
