/*
 * Schedules and cancels Android notifications through static calls on a Java class via
 * AndroidJavaClass, and reacts when the app is opened from one. CreateNotifications queues one-off
 * reminders at 1, 3, 7 and 30 days, a repeating weekly one and, in December, a daily puzzle
 * reminder. Each carries an action string that HandleNotification later receives. Clue actions are
 * recorded in GameData, and bonus clues are requested through the injected dispatcher only once
 * the game has loaded.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace obnorix.gamescene
{
    public class NotificationManager : EventView {
        public IEventDispatcher dispatcher { get; set; }

        /// <summary>
        /// Action strings travel to the Java side with each notification and are compared by value
        /// in HandleNotification.
        /// </summary>
        public static string ACTION_NONE = "ACTION_NONE";
        public static string ACTION_GET_CLUE_1_DAYS = "NOTIFICATION_1_DAYS";
        public static string ACTION_GET_CLUE_3_DAYS = "NOTIFICATION_3_DAYS";
        public static string ACTION_GET_CLUE_7_DAYS = "NOTIFICATION_7_DAYS";
        public static string ACTION_GET_CLUE_30_DAYS = "NOTIFICATION_30_DAYS";
        public static string ACTION_GET_CLUE_WEEKLY = "NOTIFICATION_WEEKLY";
        public static string ACTION_CREATE_CHALLENGE = "ACTION_CREATE_CHALLENGE";
        public static string ACTION_LOAD_CHALLENGE = "ACTION_LOAD_CHALLENGE";
        [HideInInspector]
        public static string deviceToken;
        [HideInInspector]
        public string pushToken;
        [HideInInspector]
        public bool tokenSent = false;

        /// <summary>
        /// Java class names given to AndroidJavaClass: the first receives the scheduling calls, and
        /// the second is passed as an argument with every scheduled notification.
        /// </summary>
        private static string fullClassName = "com.dravotix.wordface.UnityNotificationManager";
        private static string mainActivityClassName = "com.dravotix.wordface.WordfaceActivity";

        void Awake() {
            // Gives the GameObject a fixed name that does not depend on its name in the scene.
            this.name = "NotificationManager";
        }

        public void CancelNotifications(){
            CancelNotification(Notifications.DAY_1);
            CancelNotification(Notifications.DAY_3);
            CancelNotification(Notifications.DAY_7);
            CancelNotification(Notifications.DAY_30);
            CancelNotification(Notifications.WEEKLY);
            CancelNotification(Notifications.XMAS_DAILY_PUZZLE);
        }

        public void CreateNotifications(){
            // Delays are milliseconds from now, so one day is 86,400,000.
            SendNotification(Notifications.DAY_1, (long)System.TimeSpan.FromDays(1).TotalMilliseconds, 
                "Get your bonus clues" ,"Play now for 3 extra clues",ACTION_GET_CLUE_1_DAYS); //1 day

            SendNotification(Notifications.DAY_3, (long)System.TimeSpan.FromDays(3).TotalMilliseconds, 
                "Get your bonus clues" ,"Play now for 3 extra clues",ACTION_GET_CLUE_3_DAYS); //3 days

            SendNotification(Notifications.DAY_7, (long)System.TimeSpan.FromDays(7).TotalMilliseconds, 
                "Get your bonus clues" ,"Play now for 3 extra clues",ACTION_GET_CLUE_7_DAYS); //7 days

            SendNotification(Notifications.DAY_30, (long)System.TimeSpan.FromDays(30).TotalMilliseconds, 
                "Get your bonus clues" ,"Play now for 3 extra clues",ACTION_GET_CLUE_30_DAYS); //30 days

            // The weekly reminder first fires after 18 days and then repeats every 7 days.
            SendRepeatingNotification(Notifications.WEEKLY, (long)System.TimeSpan.FromDays(18).TotalMilliseconds, (long)System.TimeSpan.FromDays(7).TotalMilliseconds, 
                "Get your bonus clues" ,"Play now for 3 extra clues", ACTION_GET_CLUE_WEEKLY, new Color32(36, 102, 217, 255)); //Weekly

            CreateXmasNotifications();
        }

        public void HandleDebugNotification(string log)
        {
        }

        //handle user opened the app from a notification
        public void HandleNotification(string action)
        {
            if (action != null) {
                // The day-based and weekly actions grant clues; the others are ignored here.
                if (action == ACTION_GET_CLUE_1_DAYS || action == ACTION_GET_CLUE_3_DAYS || action == ACTION_GET_CLUE_7_DAYS || action == ACTION_GET_CLUE_30_DAYS || action == ACTION_GET_CLUE_WEEKLY) {
                    GameData.HAS_NOTIFICATION_CLUES = true;
                    GameData.NOTIFICATION_ACTION = action;
                    // Before the game has loaded, only the GameData flags are set; once loaded,
                    // bonus clues are requested at once.
                    if (GameData.GAME_LOADED) {
                        dispatcher.Dispatch(GameEvents.LOAD_BONUS_CLUES); 
                    }
                }
            }
        }

        public static void SendNotification(Notifications id, long delay, string title, string message, string action) {
            // Short form using the default blue and the optional defaults of the full overload.
            SendNotification(id, delay, title, message, action, new Color32(36, 102, 217, 255));
        }

        public static void SendNotification(Notifications id, long delay, string title, string message, string action, Color32 bgColor, bool sound = true, bool vibrate = false, bool lights = true, string bigIcon = "", NotificationExecuteMode executeMode = NotificationExecuteMode.Inexact)
        {
            AndroidJavaClass unityClass = new AndroidJavaClass(fullClassName);
            if (unityClass != null)
            {
                // Arguments go positionally to the Java method, so their order and types must
                // match it. The colour is packed as r * 65536 + g * 256 + b, so the default (36,
                // 102, 217) becomes 2,385,625.
                unityClass.CallStatic("SetNotification", (int)id, delay, title, message, title,
                    0, 0, 0, "notify_icon_big", "notify_icon_small", bgColor.r * 65536 + bgColor.g * 256 + bgColor.b,
                    (int)executeMode, mainActivityClassName, action);
                unityClass.Dispose();
            }
        }

        public static void SendRepeatingNotification(Notifications id, long delay, long timeout, string title, string message, string action, Color32 bgColor) {

            AndroidJavaClass unityClass = new AndroidJavaClass(fullClassName);
            if (unityClass != null) {
                // Same layout as SendNotification, but the repeat interval goes in as timeout
                // after the title pair and no execute mode is sent.
                unityClass.CallStatic("SetRepeatingNotification", (int)id, delay, title, message, title,
                    timeout, 0, 0, 0, "notify_icon_big", "notify_icon_small", bgColor.r * 65536 + bgColor.g * 256 + bgColor.b, mainActivityClassName, action);
                unityClass.Dispose();
            }
        }

        public static void CancelNotification(Notifications id)
        {
            AndroidJavaClass unityClass = new AndroidJavaClass(fullClassName);
            if (unityClass != null)
            {
                unityClass.CallStatic("CancelAll");
                unityClass.Dispose();
            }
        }

        void Update()
        {
        }

        private void CreateXmasNotifications(){
            // Only in December, on days 1 to 24, a reminder is set for 7:30 the next morning,
            // local time, with its delay measured from now. Example: at 22:00 on 10 December it
            // fires 9.5 hours later, a delay of 34,200,000 ms.
            int month = System.DateTime.Now.Month;
            if (month == 12) {
                int currentDay = System.DateTime.Now.Day;
                int currentHour = System.DateTime.Now.Hour;
                System.DateTime today = System.DateTime.Today;
                System.DateTime notificationTime = today.AddDays(1);
                notificationTime = notificationTime.AddHours(7);
                notificationTime = notificationTime.AddMinutes(30);
                System.TimeSpan diffTime = notificationTime - System.DateTime.Now;
                if (currentDay > 0 && currentDay < 25) {
                    SendNotification(Notifications.XMAS_DAILY_PUZZLE, (long)diffTime.TotalMilliseconds,
                        "New Xmas puzzle", "Play it now!", ACTION_NONE);
                }
            }
        }
    }
}
