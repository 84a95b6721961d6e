namespace obnorix
{
    /// <summary>
    /// Touch and back-button input.
    /// </summary>
    public enum InputEvents
    {
        HANDLE_OS_BACK,
        HANDLE_SWIPE,
        HANDLE_TOUCH_DOWN,
        HANDLE_TOUCH_MOVE,
        HANDLE_TOUCH_UP
    }
}
