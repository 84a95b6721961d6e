/*
 * Pairs one event name with an array of Firebase Analytics parameters.
 */
using Firebase.Analytics;

public class TrackEventDictionaryVO
{
    public string event_name;
    public Firebase.Analytics.Parameter[] event_params;
}
