namespace obnorix
{
    /// <summary>
    /// Tutorial triggers. Numbered apart from GameEvents, because TutorialMediator compares event
    /// types of both enums by number.
    /// </summary>
    public enum TutorialEvents
    {
        GET_CLUE_TUTORIAL = 100,
        KILL_TUTORIAL,
        SHAKE_CLUE_BUTTON,
        SHOW_CLUE_REMINDER,
        SHOW_CLUE_REVEALED_TUTORIAL,
        SHOW_REPEAT_WORD_REMINDER,
        SHOW_REPEAT_WORD_TUTORIAL,
        SHOW_VIDEO_TUTORIAL,
        SHOW_WORD_HUNT_BONUS_TUTORIAL,
        WORDFACE_TUTORIAL
    }
}
