using strange.extensions.signal.impl;

namespace obnorix.gamescene
{
    /// <summary>
    /// One step of a Tutorial: a bubble or a popup, active while it is on screen, with the
    /// tracking events sent when it starts and when the next step replaces it.
    /// </summary>
    public interface ITutorialAction
    {
        bool IsActive();
        Signal GetSignalComplete();
        string GetStartEvent();
        string GetCompleteEvent();
    }
}
