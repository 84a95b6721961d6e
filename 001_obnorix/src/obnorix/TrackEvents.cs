namespace obnorix
{
    /// <summary>
    /// Analytics requests handled by AnalyticsMediator.
    /// </summary>
    public enum TrackEvents
    {
        TRACK_BONUS_CLUES,
        TRACK_EVENT,
        TRACK_EVENT_DICTIONARY,
        TRACK_EVENT_FLOAT,
        TRACK_EVENT_INT,
        TRACK_EVENT_STRING
    }
}
