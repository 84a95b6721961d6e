// Stand-in for Unity Ads (no ad network here): always ready; Show prints one line and reports Finished on the loop after PlaySeconds.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        const float PlaySeconds = 2f;

        public static bool IsReady(string placementId = null) { return true; }

        public static void Show(string placementId = null, ShowOptions options = null)
        {
            Debug.Log("Advertisement.Show " + (placementId ?? "default"));
            float end = Time.time + PlaySeconds;
            Action wait = null;
            wait = () =>
            {
                if (Time.time < end - 1e-4f)
                {
                    Engine.Post(wait);
                    return;
                }
                if (options != null && options.resultCallback != null)
                    options.resultCallback(ShowResult.Finished);
            };
            Engine.Post(wait);
        }
    }
}
