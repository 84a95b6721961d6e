/*
 * Central table of analytics names: event names prefixed gs_, parameter keys, and fixed parameter
 * values, all public static strings so other code can refer to them by field rather than retyping
 * the text. The class derives from MonoBehaviour but declares only static fields, so reading them
 * needs no instance or scene object. Event names, parameter keys and values are grouped
 * separately, and pairing an event with its parameters is left to the code that sends it.
 */
using UnityEngine;

public class GameTrackEvents : MonoBehaviour
{
    /// <summary>
    /// Single-player and app-level events; the values are lowercase snake case, and anything
    /// matching on them must use the exact text.
    /// </summary>
    public static string EVENT_HOMESCREEN_BTN_TOUCH = "gs_homescreen_btn_touch";
    public static string EVENT_SINGLE_PLAYER_FOUND_WORD = "gs_word_found";
    public static string EVENT_SINGLE_PLAYER_PUZZLE_START = "gs_puzzle_start";
    public static string EVENT_SINGLE_PLAYER_PUZZLE_COMPLETE = "gs_puzzle_complete";
    public static string EVENT_SINGLE_PLAYER_PUZZLE_EVENT = "gs_puzzle_event";
    public static string EVENT_NOTIFICATION = "gs_local_notification";
    public static string EVENT_MOTD_SHOWN = "gs_motd_shown";
    public static string EVENT_PUSH_REQUEST = "gs_push_notifications_request";

    /// <summary>
    /// The constant names say OWNER and CHALLENGER while the strings they hold say creator and
    /// acceptor, so search by the string value when matching reported data back to code.
    /// </summary>
    public static string EVENT_MULTI_PLAYER_OWNER_CHALLENGE_START = "gs_challenge_creator_start";
    public static string EVENT_MULTI_PLAYER_OWNER_CHALLENGE_COMPLETE = "gs_challenge_creator_complete";
    public static string EVENT_MULTI_PLAYER_OWNER_SHARE = "gs_challenge_creator_shared";
    public static string EVENT_MULTI_PLAYER_CHALLENGER_CHALLENGE_START = "gs_challenge_acceptor_start";
    public static string EVENT_MULTI_PLAYER_CHALLENGER_CHALLENGE_COMPLETE = "gs_challenge_acceptor_complete";

    /// <summary>
    /// Tutorial funnel: one start event, 27 step events across stages 1 to 9 with uneven step
    /// counts (stage 5 has 8, stage 3 has 1), and one completion event; a new step needs its own
    /// field with a matching string.
    /// </summary>
    public static string EVENT_TUTORIAL_START = "gs_tutorial_start";
    public static string EVENT_TUTORIAL_STAGE_1_STEP_1 = "gs_tutorial_stage_1_step_1";
    public static string EVENT_TUTORIAL_STAGE_1_STEP_2 = "gs_tutorial_stage_1_step_2";
    public static string EVENT_TUTORIAL_STAGE_1_STEP_3 = "gs_tutorial_stage_1_step_3";
    public static string EVENT_TUTORIAL_STAGE_1_STEP_4 = "gs_tutorial_stage_1_step_4";
    public static string EVENT_TUTORIAL_STAGE_2_STEP_1 = "gs_tutorial_stage_2_step_1";
    public static string EVENT_TUTORIAL_STAGE_2_STEP_2 = "gs_tutorial_stage_2_step_2";
    public static string EVENT_TUTORIAL_STAGE_3_STEP_1 = "gs_tutorial_stage_3_step_1";
    public static string EVENT_TUTORIAL_STAGE_4_STEP_1 = "gs_tutorial_stage_4_step_1";
    public static string EVENT_TUTORIAL_STAGE_4_STEP_2 = "gs_tutorial_stage_4_step_2";
    public static string EVENT_TUTORIAL_STAGE_4_STEP_3 = "gs_tutorial_stage_4_step_3";
    public static string EVENT_TUTORIAL_STAGE_5_STEP_1 = "gs_tutorial_stage_5_step_1";
    public static string EVENT_TUTORIAL_STAGE_5_STEP_2 = "gs_tutorial_stage_5_step_2";
    public static string EVENT_TUTORIAL_STAGE_5_STEP_3 = "gs_tutorial_stage_5_step_3";
    public static string EVENT_TUTORIAL_STAGE_5_STEP_4 = "gs_tutorial_stage_5_step_4";
    public static string EVENT_TUTORIAL_STAGE_5_STEP_5 = "gs_tutorial_stage_5_step_5";
    public static string EVENT_TUTORIAL_STAGE_5_STEP_6 = "gs_tutorial_stage_5_step_6";
    public static string EVENT_TUTORIAL_STAGE_5_STEP_7 = "gs_tutorial_stage_5_step_7";
    public static string EVENT_TUTORIAL_STAGE_5_STEP_8 = "gs_tutorial_stage_5_step_8";
    public static string EVENT_TUTORIAL_STAGE_6_STEP_1 = "gs_tutorial_stage_6_step_1";
    public static string EVENT_TUTORIAL_STAGE_6_STEP_2 = "gs_tutorial_stage_6_step_2";
    public static string EVENT_TUTORIAL_STAGE_6_STEP_3 = "gs_tutorial_stage_6_step_3";
    public static string EVENT_TUTORIAL_STAGE_7_STEP_1 = "gs_tutorial_stage_7_step_1";
    public static string EVENT_TUTORIAL_STAGE_7_STEP_2 = "gs_tutorial_stage_7_step_2";
    public static string EVENT_TUTORIAL_STAGE_8_STEP_1 = "gs_tutorial_stage_8_step_1";
    public static string EVENT_TUTORIAL_STAGE_8_STEP_2 = "gs_tutorial_stage_8_step_2";
    public static string EVENT_TUTORIAL_STAGE_9_STEP_1 = "gs_tutorial_stage_9_step_1";
    public static string EVENT_TUTORIAL_STAGE_9_STEP_2 = "gs_tutorial_stage_9_step_2";
    public static string EVENT_TUTORIAL_COMPLETE = "gs_tutorial_complete";

    /// <summary>
    /// Parameter keys attached to events; they are plain lowercase keys, separate from the event
    /// name strings, and one key can go with several events.
    /// </summary>
    public static string PARAMETER_NAME = "name";
    public static string PARAMETER_BOOK_ID = "book_id";
    public static string PARAMETER_LOCAL_NOTIFICATION = "local_notification";
    public static string PARAMETER_BOOK_INDEX = "book_index";
    public static string PARAMETER_PUZZLE_ID = "puzzle_id";
    public static string PARAMETER_PUZZLE_HASH = "puzzle_hash";
    public static string PARAMETER_PUZZLE_INDEX = "puzzle_index";
    public static string PARAMETER_WORD = "word";
    public static string PARAMETER_EARNED_CLUE = "earned_clue";
    public static string PARAMETER_GAME_ID = "game_id";
    public static string PARAMETER_SCORE = "score";
    public static string PARAMETER_WORDS_MADE = "words_made";
    public static string PARAMETER_CLUE_COUNT = "clue_count";
    public static string PARAMETER_PUZZLE_SOLVED = "puzzle_solved";
    public static string PARAMETER_MOTD_GROUP = "motd_group";
    public static string PARAMETER_MOTD_TAPPED = "motd_tapped";
    public static string PARAMETER_PUSH_REQUEST_LOCATION = "push_notification_request_location";
    public static string PARAMETER_PUSH_REQUEST_RESULT = "push_notification_request_result";
    
    /// <summary>
    /// These are values for a parameter, not names; unlike the keys they are uppercase, and
    /// VALUE_CHALLENGE_CTA contains a space, so comparisons must use the exact text.
    /// </summary>
    public static string VALUE_CLUE_USED = "CLUE_USED";
    public static string VALUE_CLUE_EARNED = "CLUE_EARNED";
    public static string VALUE_SHOW_VIDEO = "SHOW_VIDEO";
    public static string VALUE_SHARE_BTN = "SHARE";
    public static string VALUE_SETTINGS_BTN = "SETTINGS";
    public static string VALUE_CHALLENGE_CTA = "CHALLENGE CTA";
}
