// Stand-in for the Firebase SDK's app object, `Firebase.App` as the game names it (no Firebase here).
using UnityEngine;

namespace Firebase
{
    public class AppOptions
    {
    }

    public class App
    {
        protected App() { }

        public static App Create(AppOptions options)
        {
            Debug.Log("Firebase.App.Create");
            return new App();
        }
    }
}
