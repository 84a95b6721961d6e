/*
 * Mostly static game-wide settings and flags: file locations, clue costs, session and mute
 * switches, and load status, all readable without an instance. A few instance fields hold per-run
 * state such as players and currentPlayer, which MultiplayerGameState uses to pick the active
 * Player.
 */
using obnorix.gamescene;
using UnityEngine;

namespace obnorix
{
    public class GameData
    {
        public static bool ONLINE;

        public static string GENERIC_CONNECTION_ERROR = "Please check your internet connection and try again";

        /// <summary>
        /// The read, cache and state directories are taken once from Unity's Application paths when
        /// the class is first used; other code combines them with the file names below.
        /// </summary>
        public static string DATA_READ_DIRECTORY = Application.streamingAssetsPath;
        public static string DATA_WRITE_DIRECTORY = Application.temporaryCachePath;
        public static string DATA_STATE_DIRECTORY = Application.persistentDataPath;

        public static string GAME_DICTIONARY_FILE_NAME          = "abcdictionary.bytes";
        public static string GAME_PACKS_DATA_FILE_NAME          = "abcpacks.bytes";
        public static string GAME_PACKS_STATE_FILE_NAME         = "abcpackstate.bytes";

        public static int VIDEO_CLUES = 3;
        public static int START_CLUE_COST = 3;
        public static int CLUE_COST_INCREMENT = 4;
        public static int CLUE_COST_CAP = 15;
        
        public static int CLUES_FROM_NOTIFICATION = 3;

        public static float MOTD_SESSION = 1800;

        public static bool HAS_NOTIFICATION_CLUES = false;
        public static string NOTIFICATION_ACTION;

        public static bool USE_LOCAL_DATA = true;

        public static int XMAS_START_DAY = 1;

        public static bool PLAYING_DAILY_PUZZLE = false;

        public static bool MUTE_MUSIC = false;
        public static bool MUTE_SFX = false;

		public static bool MULTIPLAYER_UNIQUE_WORDS = false;

        public static int MAX_VIDEOS_PER_DAY = 500000;
        public static GameObject QATOOLVIEW;

        public static bool GAME_BLOCKED = true;
        public static bool GAME_LOCKED = false;
        public static bool GAME_LOADED = false;
        public int videoCounts;

        /// <summary>
        /// Instance wrapper over the static GAME_MODE, so every GameData instance reads and writes
        /// the same mode.
        /// </summary>
        public GameMode gameMode
        {
            get
            {
                return GAME_MODE;
            }

            set
            {
                GAME_MODE = value;
            }
        }

        public static float SESSION_TIME;
        public static GameMode GAME_MODE;
        public static MultiplayerGameMode MULTIPLAYER_GAME_MODE;
        public int lastLoadedLevel = -1;
        public int wordsFoundInBetweenSecretWords = 0;

        /// <summary>
        /// Index into players; it must stay within the array for the per-player accessors.
        /// </summary>
        public int currentPlayer;
        public Player[] players;
    }
}
