/*
 * Starts Firebase, analytics and remote config, then fetches remote values into static settings of
 * ShopService and MOTDService. Execute updates the preload screen, runs the setup and keeps the
 * command retained. Either the fetch callback or a call delayed by 8 releases it, so loading goes
 * on even if the fetch never answers. Only a successful fetch changes the settings and sets
 * ShopService.REMOTE_DATA_LOADED, which CreateShopCommand checks before creating the store.
 */
namespace obnorix.gamescene
{
    using System.Threading.Tasks;
    using Firebase;
    using Firebase.Analytics;
    using Firebase.RemoteConfig;
    using strange.extensions.command.impl;
    using UnityEngine;

    public class FetchRemoteConfigDataCommand : EventCommand
    {
        private MonoBehaviour gameView;

        /// <summary>
        /// These are remote config keys. Most get defaults below, and the two test keys double as
        /// analytics user property names.
        /// </summary>
        public static string DETAILED_TUTORIAL_EVENTS_KEY = "tutorial_detailed_tracking";     
        public static string IAP_PRICE_SUFFIX_KEY = "iap_price_suffix";     
        public static string FREE_PACKS_KEY = "free_packs";
        public static string MOTD_GROUP_KEY = "motd_group";

        public static string MOTD_POSITION_NEW_PLAYER_KEY = "motd_position_new_player";
        public static string MOTD_ON_FIRST_PUZZLE_COMPLETE_KEY = "motd_on_first_puzzle_complete";
        public static string MOTD_ON_FIRST_BOOK_COMPLETE_KEY = "motd_on_first_book_complete";
        public static string TEST_BOOK_PRICE_POINTS_KEY = "TestBookPricePoints";
        public static string TEST_NUMBER_FREE_BOOKS_KEY = "TestNumberFreeBooks";

        public override void Execute()
        {
            Retain();

            dispatcher.Dispatch(PreloadEvents.INIT_PRELOAD,"Share us with your friends");
            dispatcher.Dispatch(PreloadEvents.UPDATE_PRELOAD_PROGRESS, 0.38f);
            
            InitializeFirebase();
            
            // This delayed Release is a fallback, since FetchComplete also calls Release.
            GameRoot.DelayAndCall(8, () =>
            {
                Release();
            });
        }


        private void InitializeFirebase()
        {
            AppOptions options = new AppOptions();
            // The app is created with default options and kept on AnalyticsManagerView, which
            // analytics and remote config are then initialised with.
            AnalyticsManagerView.app = Firebase.App.Create(options); 
            
            FirebaseAnalytics.Initialize(AnalyticsManagerView.app);
            
            FirebaseAnalytics.SetUserId(SystemInfo.deviceUniqueIdentifier);
            
            FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);
            
            Firebase.RemoteConfig.Initialize(AnalyticsManagerView.app);

            // Defaults are all strings, so numeric defaults become text by concatenation with an
            // empty string. The position key and the test keys get no default.
            System.Collections.Generic.Dictionary<string, string> defaults = new System.Collections.Generic.Dictionary<string, string>();

            defaults.Add(DETAILED_TUTORIAL_EVENTS_KEY, "true");
            defaults.Add(IAP_PRICE_SUFFIX_KEY, ShopService.DEFAULT_IAP_PRICE_SUFFIX + (string.Empty));
            defaults.Add(FREE_PACKS_KEY, ShopService.DEFAULT_FREE_PACKS + (string.Empty));
            defaults.Add(MOTD_GROUP_KEY, MOTDService.DEFAULT_MOTD_GROUP + (string.Empty));
            defaults.Add(MOTD_ON_FIRST_PUZZLE_COMPLETE_KEY, "true");
            defaults.Add(MOTD_ON_FIRST_BOOK_COMPLETE_KEY, "true");
  
            Firebase.RemoteConfig.SetDefaults(defaults);

            // The flag is set once setup is done, before any fetch result is known.
            AnalyticsManagerView.FIREBASE_INITIALISED = true;
            
            FetchData();
        } 

        public void FetchData() 
        {
            Task fetchTask = Firebase.RemoteConfig.Fetch();
            fetchTask.ContinueWith(FetchComplete);
        }

        private void FetchComplete(Task fetchTask) 
        {
            if (fetchTask.IsCanceled) 
            {
                Debug.Log("Fetch canceled.");
            } else if (fetchTask.IsFaulted) {
                Debug.Log("Fetch encountered an error.");
            } else if (fetchTask.IsCompleted) {
                Debug.Log("Fetch completed successfully!");
            }

            // The task state above is only logged. What happens next depends on remote config's
            // last fetch status, and only Success applies values.
            switch (Firebase.RemoteConfig.GetInfo().LastFetchStatus)
            {
                case Firebase.RemoteConfig.LastFetchStatus.Success:
                        Firebase.RemoteConfig.ActivateFetched();
                        
                        // Numbers are read as doubles and cast to int, which drops any fraction:
                        // 2.7 gives 2.
                        ShopService.FREE_PACKS = (int)Firebase.RemoteConfig.GetDouble(FREE_PACKS_KEY);
                        ShopService.IAP_SUFFIX = (int)Firebase.RemoteConfig.GetDouble(IAP_PRICE_SUFFIX_KEY);
                
                        MOTDService.MOTD_GROUP = (int)Firebase.RemoteConfig.GetDouble(MOTD_GROUP_KEY);
                        MOTDService.MOTD_ON_FIRST_BOOK_COMPLETE = Firebase.RemoteConfig.GetBoolean(MOTD_ON_FIRST_BOOK_COMPLETE_KEY);
                        MOTDService.MOTD_ON_FIRST_PUZZLE_COMPLETE = Firebase.RemoteConfig.GetBoolean(MOTD_ON_FIRST_PUZZLE_COMPLETE_KEY);

                        string puzzlePositionJson = Firebase.RemoteConfig.GetString(MOTD_POSITION_NEW_PLAYER_KEY);

                        // An empty position string leaves the existing MOTD_PUZZLE_POSITION as it
                        // was.
                        if (!string.IsNullOrEmpty(puzzlePositionJson))
                        {
                            MOTDService.MOTD_PUZZLE_POSITION = JsonUtility.FromJson<MOTDPuzzlePosition>(puzzlePositionJson);
                        }
                        
                        ShopService.REMOTE_DATA_LOADED = true;
                        
                        // The free-pack count and price suffix now in use are recorded as string
                        // user properties.
                        FirebaseAnalytics.SetUserProperty(TEST_NUMBER_FREE_BOOKS_KEY,string.Empty+ShopService.FREE_PACKS);
                        FirebaseAnalytics.SetUserProperty(TEST_BOOK_PRICE_POINTS_KEY,string.Empty+ShopService.IAP_SUFFIX);
                        
                        break;
            }
            Release();
        }
    }
}
