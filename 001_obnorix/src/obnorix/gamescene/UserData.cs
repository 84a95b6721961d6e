/*
 * Static wrappers over PlayerPrefs, plus the key names the game stores settings, counters and
 * flags under. Booleans are kept as ints, 1 for true and 0 for false, and counters are read and
 * incremented as ints. Writes are saved to disk by Flush, which calls PlayerPrefs.Save, or by
 * Unity on a normal quit.
 */
using UnityEngine;

namespace obnorix.gamescene
{
	public class UserData : MonoBehaviour {

		public static string MUTE_SFX = "MUTE_SFX";
		public static string MUTE_MUSIC = "MUTE_MUSIC";
		/// <summary>
		/// The stored key is "VIDEO_COUNT", not the field name, because only the string value
		/// reaches PlayerPrefs.
		/// </summary>
		public static string VIDEO_WATCHED_COUNT = "VIDEO_COUNT";
		public static string BUILD_VERSION = "BUILD_VERSION";
		public static string DATA_VERSION = "DATA_VERSION";
		
		public static string FIRST_LOAD = "FIRST_LOAD";
        public static string RATE_US = "RATE_US";
        public static string RATE_US_LATER = "RATE_US_LATER";
		public static string HAS_MADE_PURCHASE = "HAS_MADE_PURCHASE";
        public static string HAS_PURCHASED_SUBSCRIPTION = "HAS_PURCHASED_SUBSCRIPTION";
        public static string ALLOW_PUSH_NOTIFICATIONS = "ALLOW_PUSH_NOTIFICATIONS";
        public static string ALLOW_PUSH_MULTIPLAYER_NOTIFICATIONS = "ALLOW_PUSH_MULTIPLAYER_NOTIFICATIONS";

        //Show Queue Stuff
        public static string SHOW_VIDEO_TUTORIAL = "SHOW_VIDEO_TUTORIAL";
        public static string SESSIONS_PLAYED = "SESSIONS_PLAYED";
        public static string SHOW_WORD_HUNT_TUTORIAL = "SHOW_WORD_HUNT_TUTORIAL";
        public static string REPEATED_WORD_TUTORIAL = "REPEATED_WORD_TUTORIAL";
        public static string REPEATED_WORD_REMINDER = "REPEATED_WORD_REMINDER";
        public static string CLUE_TUTORIAL = "CLUE_TUTORIAL";
        public static string CLUE_REMINDER = "CLUE_REMINDER";
        /// <summary>
        /// The key string is "REPEATED_CLUE_REMINDER". Renaming the field keeps saved data, but
        /// changing the string loses it.
        /// </summary>
        public static string CHALLENGE_MODE_TUTORIAL = "REPEATED_CLUE_REMINDER";
        public static string WORD_HUNT_BONUS_TUTORIAL = "WORD_HUNT_BONUS_TUTORIAL";
        public static string HAS_TAPPED_CHALLENGE = "HAS_TAPPED_CHALLENGE";
        public static string PLAYED_FIRST_PUZZLE = "PLAYED_FIRST_PUZZLE";
        public static string LAST_PACK = "LAST_PACK";
        public static string LAST_LEVEL = "LAST_LEVEL";

        //Push Cadence Notifications

        public static string NOTIFICATION_DAY_2 = "NOTIFICATION_DAY_2";
        public static string NOTIFICATION_DAY_3 = "NOTIFICATION_DAY_3";
        public static string NOTIFICATION_DAY_5 = "NOTIFICATION_DAY_5";
        public static string NOTIFICATION_WEEKLY = "NOTIFICATION_WEEKLY";

        public static void DeleteAll()
		{
			// Removes every PlayerPrefs key, including keys set under names that are not listed
			// here.
			PlayerPrefs.DeleteAll();
		}
		
		public static void Flush()
		{
			PlayerPrefs.Save();
		}
		
		public static string GetString(string key)
		{
			return PlayerPrefs.GetString(key);
		}
		
		public static void SetString(string key, string value) 
		{ 
			PlayerPrefs.SetString(key, value);	
		}
		
		public static int GetInt(string key)
		{
			// A key that was never set reads as 0.
			return PlayerPrefs.GetInt(key);
		}
		
		public static void SetInt(string key, int value) 
		{ 
			PlayerPrefs.SetInt(key, value);	
		}
		
		public static float GetFloat(string key)
		{
			return PlayerPrefs.GetFloat(key);
		}
		
		public static void SetFloat(string key, float value) 
		{ 
			PlayerPrefs.SetFloat(key, value);	
		}
		
		public static int GetCount(string key)
		{
			return PlayerPrefs.GetInt(key);
		}
		
		/// <summary>
		/// Reads the count, adds one and writes it back. A missing key reads as 0, so the first
		/// call stores 1 and the second stores 2.
		/// </summary>
		public static void SetCount(string key) 
		{
			int count = GetCount(key);
			count++;
			PlayerPrefs.SetInt(key, count);
		}
		
		public static bool GetValue(string key)
		{
			// Only a stored 1 counts as true; a missing key, 0 or any other int gives false.
			return (PlayerPrefs.GetInt(key) == 1);
		}
		
		/// <summary>
		/// value defaults to true, so SetValue(key) alone turns a flag on.
		/// </summary>
		public static void SetValue(string key, bool value = true) 
		{ 
			PlayerPrefs.SetInt(key, (value ? 1 : 0));
		}
	}	
	
}
