// Stand-in for the Facebook SDK's Facebook.Unity.FB (no Facebook here): each call prints one line; the app link callback runs on the engine loop with no link.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static void Init()
        {
            Debug.Log("FB.Init");
            IsInitialized = true;
        }

        public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback)
        {
            Debug.Log("FB.GetAppLink");
            Engine.Post(() => callback(new NoAppLink()));
        }

        class NoAppLink : IAppLinkResult
        {
            public string Url { get { return null; } }
            public string TargetUrl { get { return null; } }
            public string Ref { get { return null; } }
            public IDictionary<string, object> Extras { get { return new Dictionary<string, object>(); } }
        }
    }
}
