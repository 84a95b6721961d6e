/*
 * Plays the game end to end through the host. Each test builds a script of waits, taps, touches,
 * drags, calls and shows, runs it, and searches the printed output, where every command is echoed
 * after "> " and followed by what it produced. Runs that share a folder share saved progress, so
 * one run can set up state that a later run opens from the library. Drag strings list tile
 * positions as x y pairs along the traced path. Two tests skip the host script and drive a
 * SoundsManagerView or the host's scene directly through Engine in this process.
 */
using System.Linq;
using System.Text.RegularExpressions;
using obnorix;
using obnorix.gamescene;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;
using Xunit;

public class PuzzlePlayTests
{
    /// <summary>
    /// Waits out loading and taps Play. For a player with no progress this goes straight into the
    /// first puzzle.
    /// </summary>
    const string Play = "wait 15; tap GameRoot/GameView/mainMenuView/playButton; wait 5; ";
    const string Tap = "touch down 3 3; touch up 3 3; wait 1; ";
    /// <summary>Steps any tutorial bubble out of the way (a touch off the grid steps it).</summary>
    const string Taps = Tap + Tap + Tap + "wait 2; " + Tap + Tap;
    /// <summary>
    /// Same start as Play with a shorter wait. It is for folders that already hold progress, where
    /// Play opens the library.
    /// </summary>
    const string PackMenu = "wait 15; tap GameRoot/GameView/mainMenuView/playButton; wait 3; ";
    /// <summary>
    /// Pack menu items. The bare path is the first pack, and the #1 suffix picks the next one.
    /// </summary>
    const string Items = "GameRoot/PackMenuView/menuContainer/menuItemPrefab(Clone)";
    const string Levels = "GameRoot/LevelMenuView/menuContainer/levelItemPrefab(Clone)";

    /// <summary>The training pack's seven levels, each target word traced (fog, cat, spy, clue, poison,
    /// knife rope, alibi motive).</summary>
    static readonly string[][] Training =
    {
        new[] { "0 0 1 1 0 1" }, new[] { "1 -1 0 -1 1 0" }, new[] { "0 0 0 1 -1 0" },
        new[] { "1.5 0.5 0.5 1.5 -0.5 0.5 -0.5 -0.5" }, new[] { "-1.5 -2 -1.5 -1 -1.5 0 -0.5 0 0.5 -1 1.5 -2" },
        new[] { "1.5 1.5 0.5 0.5 -0.5 0.5 -1.5 0.5 -0.5 1.5", "-1.5 -0.5 -1.5 -1.5 -0.5 -1.5 0.5 -1.5" },
        new[] { "1.8 0 0.9 0 0 -0.9 0.9 -1.8 0.9 -0.9", "-0.9 -1.8 -1.8 -1.8 -1.8 -0.9 -0.9 -0.9 -1.8 0 -0.9 0.9" },
    };

    /// <summary>
    /// For each level this chains Taps, then every drag followed by a 2 s wait, then 12 s for the
    /// level end. Level 5, for example, becomes two Taps-and-drag groups and one wait 12. The
    /// closing wait 10 gives the last level end time to finish.
    /// </summary>
    static string TrainingDone()
    {
        return Play + string.Concat(Training.Select(level => string.Concat(level.Select(d => Taps + "drag " + d + "; wait 2; ")) + "wait 12; ")) + "wait 10; ";
    }

    static string After(string output, string command)
    {
        // Returns the output from the first echo of the command onward, so assertions see only
        // what followed it. A command that was never echoed makes IndexOf return -1, and Substring
        // then throws.
        return output.Substring(output.IndexOf("> " + command));
    }

    [Fact]
    public void FirstPuzzleTutorialWordsLevelEndAndRestart()
    {
        var folder = HostRun.NewFolder();
        // Plays far (an extra word that earns a clue), a path that is no word, and far again.
        // After the second tutorial bubble it plays two more extra words and then fog, the target
        // that ends the level.
        var run = HostRun.Run("game", Play + "show GameRoot/GridView; show GameRoot/ClueGridView; show GameRoot/TutorialView; " + Taps +
            "drag 0 0 -1 0 -1 -1; wait 2; show GameRoot/ClueMeterView/cluesLabel; drag -1 1 -1 0 0 1; wait 2; drag 0 0 -1 0 -1 -1; wait 2; show GameRoot/TutorialView; " +
            Taps + "drag -1 0 0 1 1 1; wait 2; drag 0 0 1 0 1 -1; wait 2; drag 0 0 1 1 0 1; wait 15; show GameRoot/GameView/levelNumber", folder);
        Assert.Contains("gridTilePrefab(Clone)#4 (0, 0) [f]", run);
        Assert.Contains("label (-0.6, 3.2) \"F\"", run);
        Assert.Contains("Hello! Let's start", run);
        Assert.Contains("gs_tutorial_stage_1_step_4", run);
        Assert.Contains("word=far, earned_clue=1", run);
        Assert.Contains("cluesLabel (0, 0) \"1\"", run);
        Assert.Contains("genericNotaWord", run);
        Assert.Contains("genericSameWord", run);
        Assert.Contains("You already\nmade FAR", run);
        Assert.Contains("word=fog", run);
        // A third extra word (fur) makes it a two-star end: each star plays its sound.
        Assert.Contains("starEarned[1]", run);
        Assert.DoesNotContain("starEarned[2]", run);
        // Only the output after the fog drag is searched, so the next puzzle's id must follow the
        // target word.
        Assert.Contains("puzzle_id=training-2", After(run, "drag 0 0 1 1 0 1"));
        Assert.Contains("levelNumber (0, 0) \"Puzzle 2\"", run);
        Assert.DoesNotContain("Exception", run);

        // A second run on the same folder reads the saved progress: 1 of 7 levels, and the four
        // words of the first run (far, two more extras, fog).
        var again = HostRun.Run("game", PackMenu + "show " + Items + "; call " + Items + " SelectPack; wait 3; show " + Levels, folder);
        Assert.Contains("progressLabel (0, 0) \"1/7\"", again);
        Assert.Contains("wordsFoundLabel (0, 0) \"4 words found\"", again);
        Assert.DoesNotContain("Player state cleared", again);
    }

    [Fact]
    public void PacksLevelMenuCluesAndBackNavigation()
    {
        // Pack 1, level 1 (butler): its extra words, which fill the clue meter again and again.
        var extras = new[] { "-1.5 1.5 -0.5 1.5 -1.5 0.5", "-1.5 1.5 -0.5 0.5 -0.5 -0.5 -1.5 -1.5", "-1.5 0.5 -1.5 -0.5 -1.5 -1.5",
            "-1.5 0.5 -0.5 0.5 0.5 1.5 -0.5 1.5", "-1.5 0.5 -0.5 -0.5 -1.5 -0.5", "-1.5 0.5 -0.5 -0.5 -1.5 -1.5",
            "-1.5 0.5 -0.5 -0.5 -0.5 0.5 -1.5 -0.5", "-1.5 0.5 -0.5 -0.5 0.5 -0.5 0.5 -1.5", "-1.5 -1.5 -1.5 -0.5 -1.5 0.5",
            "-0.5 0.5 -0.5 -0.5 0.5 0.5", "-0.5 0.5 0.5 1.5 0.5 0.5", "-0.5 0.5 0.5 1.5 1.5 1.5", "-0.5 -1.5 0.5 -1.5 1.5 -0.5 0.5 -0.5",
            "0.5 0.5 -0.5 1.5 -1.5 0.5", "0.5 0.5 -0.5 -0.5 -1.5 0.5", "0.5 0.5 -0.5 -0.5 -1.5 0.5 -1.5 -0.5", "0.5 0.5 -0.5 -0.5 -1.5 -1.5",
            "0.5 0.5 0.5 1.5 1.5 0.5", "0.5 0.5 1.5 -0.5 1.5 0.5", "0.5 -0.5 -0.5 -0.5 -1.5 0.5", "0.5 -0.5 -0.5 -0.5 -1.5 -0.5",
            "0.5 -0.5 -0.5 -0.5 -1.5 -1.5 -1.5 -0.5", "0.5 -0.5 -0.5 -0.5 -1.5 -1.5 -1.5 -0.5 -0.5 0.5", "0.5 -0.5 1.5 -0.5 0.5 0.5",
            "0.5 -1.5 1.5 -0.5 1.5 0.5", "1.5 0.5 0.5 1.5 0.5 0.5 -0.5 1.5", "1.5 0.5 1.5 -0.5 0.5 0.5",
            "1.5 0.5 1.5 -0.5 0.5 -0.5 0.5 -1.5", "1.5 -0.5 0.5 0.5 0.5 -0.5 0.5 -1.5" };
        // Finishes the training pack and opens the second pack's first level. It then traces every
        // extra word and shows the meter after each, spends a clue, touches the back button at its
        // shown position, and backs out of the level menu and the library.
        var run = HostRun.Run("game", TrainingDone() + "show " + Items + "; call " + Items + "#1 SelectPack; wait 3; show " + Levels + "#1; " +
            "tap " + Levels + "/itemButton; wait 6; show GameRoot/GameView/backButton; " +
            string.Concat(extras.Select(d => "drag " + d + "; wait 2; show GameRoot/ClueMeterView/powerLabel; ")) +
            "show GameRoot/ClueMeterView/cluesLabel; tap GameRoot/ClueMeterView/clueButton; wait 2; show GameRoot/ClueGridView/viewGameObject; " +
            "touch down -2.5 4.5; touch up -2.5 4.5; wait 3; show GameRoot/LevelMenuView/viewGameObject; tap GameRoot/LevelMenuView/backButton; wait 3; " +
            "show GameRoot/PackMenuView/viewGameObject; tap GameRoot/PackMenuView/backButton; wait 3");
        // Seven puzzle completions, one for each training level.
        Assert.Equal(7, Regex.Matches(run, "gs_puzzle_complete \\{book_id=1_training").Count);
        Assert.Contains("progressLabel (0, 0) \"7/7\"", run);
        Assert.Contains("puzzle_id=manor-1", run);
        Assert.Contains("backButton (-2.5, 4.5)", run);
        // Collects the denominator of every meter reading, which is the current clue cost.
        var meter = Regex.Matches(run, "powerLabel \\(0, 0\\) \"\\d+/(\\d+)\"").Select(m => int.Parse(m.Groups[1].Value)).ToList();
        // The cost steps by four from 3 to 15 and then stays at 15, so 15 appears for several
        // fills.
        Assert.Equal(new[] { 3, 7, 11, 15 }, meter.Distinct());
        Assert.True(meter.Count(cost => cost == 15) >= 3);
        var clues = After(run, "tap GameRoot/ClueMeterView/clueButton");
        Assert.Contains("name=CLUE_USED", clues);
        // Takes the clue grid labels printed between the clue tap and the next touch. There are
        // six letters, and exactly two of them are not "_".
        var tiles = Regex.Matches(clues.Substring(0, clues.IndexOf("> touch")), "label \\(.*\"(.)\"").Select(m => m.Groups[1].Value).ToList();
        Assert.Equal(6, tiles.Count);
        Assert.Equal(2, tiles.Count(letter => letter != "_"));
        // Carriage returns are dropped so the echo and the next line match on either line ending.
        // The show must print a viewGameObject line directly after its echo.
        Assert.Contains("> show GameRoot/LevelMenuView/viewGameObject\nviewGameObject", run.Replace("\r", ""));
        Assert.Contains("> show GameRoot/PackMenuView/viewGameObject\nviewGameObject", run.Replace("\r", ""));
        // Backing out of the library shows the main menu again.
        Assert.Contains("menuAnimator Show", After(run, "tap GameRoot/PackMenuView/backButton"));
        Assert.DoesNotContain("Exception", run);
    }

    [Fact]
    public void TheLibraryIsBuiltOnAPhoneThatWritesDecimalsWithAComma()
    {
        // The packs' colours are written "0.17,0.39,0.85" whatever the phone's language.
        var run = HostRun.Run("game", "wait 15; show " + Items + "#1/title", locale: "fr_FR.UTF-8");
        Assert.DoesNotContain("Exception", run);
        // The loading trigger and the pack title show that the library was built under the comma
        // locale.
        Assert.Contains("Animator.SetTrigger menuAnimator HideLoading", run);
        Assert.Contains("title (0, 0) \"MURDER AT THE MANOR\"", run);
    }

    [Fact]
    public void ThePhonesBackKeyLeavesTheLibraryAndTheChallengeScreen()
    {
        var folder = HostRun.NewFolder();
        // A qatool run first writes saved data into the folder, so in the game run below Play
        // opens the library.
        HostRun.Run("qatool", "wait 3; call GameRoot/QATool/QAToolView SaveData; wait 1", folder);
        // A level menu back to the library, the library to the main menu, a back there that has nothing to close,
        // then Play still opens the library; last the challenge create screen.
        var run = HostRun.Run("game", PackMenu + "call " + Items + " SelectPack; wait 3; key escape; wait 3; key escape; wait 3; key escape; wait 2; "
            + "tap GameRoot/GameView/mainMenuView/playButton; wait 3; key escape; wait 3; tap GameRoot/GameView/mainMenuView/challengeButton; wait 2; "
            + "key escape; wait 2; show GameRoot/MultiplayerManager/createGameScreen", folder);
        // Splits at each escape echo: keys[0] is everything before the first escape, keys[1]
        // follows the first escape, and so on.
        var keys = run.Split("> key escape");
        // Leaving the level menu for the library shows no menu, and leaving the library shows it.
        // The third escape changes nothing; the Hide in keys[3] comes from the Play tap after it.
        // The fourth escape leaves the library again.
        Assert.DoesNotContain("menuAnimator Show", keys[1]);
        Assert.Contains("menuAnimator Show", keys[2]);
        Assert.Contains("menuAnimator Hide", keys[3]);
        Assert.Contains("menuAnimator Show", keys[4]);
        // After the last escape, the create screen's show lists no viewGameObject.
        Assert.DoesNotContain("viewGameObject", After(run, "show GameRoot/MultiplayerManager/createGameScreen"));
    }

    [Fact]
    public void WordHuntOnACompletedLevel()
    {
        // The words of the first puzzle's grid besides its target: the secret words come from them.
        var words = new[] { "-1 0 -1 -1 0 -1", "-1 0 0 1 1 1", "-1 -1 -1 0 -1 1", "-1 -1 -1 0 0 1", "-1 -1 -1 0 0 -1", "0 1 1 0 0 -1",
            "0 0 -1 0 -1 -1", "0 0 -1 0 -1 -1 0 -1", "0 0 1 1 1 0 1 -1", "0 0 1 0 1 -1", "0 -1 -1 0 -1 1", "0 -1 1 0 0 1",
            "1 1 1 0 1 -1", "1 -1 1 0 0 1", "1 -1 1 0 0 -1" };
        var folder = HostRun.NewFolder();
        // Solves puzzles 1 and 2 (fog, cat), so the next run finds puzzle 1 completed.
        HostRun.Run("game", Play + Taps + "drag 0 0 1 1 0 1; wait 14; " + Taps + "drag 1 -1 0 -1 1 0; wait 15", folder);
        // Every secret word to the hunt's end, then a second visit (its tutorial saved as done) on puzzle 2: "rise".
        var run = HostRun.Run("game", PackMenu + "call " + Items + " SelectPack; wait 3; tap " + Levels + "/itemButton; wait 6; show GameRoot/TutorialView; show GameRoot/ClueGridView; " +
            string.Concat(words.Select(d => Taps + "drag " + d + "; wait 2; ")) + "wait 5; show " + Levels + "; tap " + Levels + "#1/itemButton; wait 6; drag -1 1 0 0 1 1 0 1; wait 2", folder);
        Assert.Contains("Welcome to\nWord Hunt Mode", run);
        // The secret word is read from the run's own output, so the test holds for whichever word
        // the hunt picks.
        var secret = Regex.Match(run, "SECRET WORD: (\\w+)").Groups[1].Value;
        // The clue grid shows one blank per letter of the secret word.
        Assert.Equal(secret.Length, Regex.Matches(After(run, "show GameRoot/ClueGridView"), "label \\(.*\"_\"").Count);
        // The searched text starts with the first drag's echo, so a find must lie past position 0.
        var found = After(run, "drag").IndexOf("word=" + secret + ",");
        Assert.True(found > 0);
        // A SECRET WORD line still follows the find.
        Assert.Contains("SECRET WORD: ", After(run, "drag").Substring(found));
        // The 16 words are the 15 drags above plus fog, the target already found.
        Assert.Contains("wordsFoundLabel (0, 0) \"All 16 words found\"", run);
        // This drag has no Taps before it: no tutorial bubble is in the way on this visit.
        Assert.Contains("word=rise", After(run, "tap " + Levels + "#1"));
    }

    [Fact]
    public void TheLevelEndPopupClosesOnceBesideAStarPopup()
    {
        const string Popup = "GameRoot/TopBarView/wordCountPopup";
        const string End = "GameRoot/GameView/levelNumber";
        // A star popup (TopBarMediator's call) still sliding in as the level ends: the level end runs once, to puzzle 2.
        var crossed = HostRun.Run("game", Play + Taps + "drag 0 0 1 1 0 1; wait 0.5; call " + Popup + " ShowData 1 1 false false false; wait 15; show " + End);
        // ShowEndLevel is counted over the whole output, so a second level end would fail this
        // check.
        Assert.Equal(1, Regex.Matches(crossed, "ShowEndLevel").Count);
        Assert.Contains("levelNumber (0, 0) \"Puzzle 2\"", After(crossed, "show " + End));
        // A star popup turned away while the level-end popup shows: the level end still goes on.
        var turnedAway = HostRun.Run("game", Play + Taps + "drag 0 0 1 1 0 1; wait 2.5; call " + Popup + " ShowData 2 1 false false false; wait 15; show " + End);
        Assert.Contains("levelNumber (0, 0) \"Puzzle 2\"", After(turnedAway, "show " + End));
        Assert.DoesNotContain("Exception", crossed + turnedAway);
    }

    [Fact]
    public void BackFromALevelMenuOpenedFromTheLibrary()
    {
        var folder = HostRun.NewFolder();
        // Solving puzzle 1 saves progress, so Play in the next run opens the library.
        HostRun.Run("game", Play + Taps + "drag 0 0 1 1 0 1; wait 15", folder);
        var run = HostRun.Run("game", PackMenu + "call " + Items + " SelectPack; wait 3; tap GameRoot/LevelMenuView/backButton; wait 3; " +
            "tap GameRoot/PackMenuView/backButton; wait 3", folder);
        // Backing out of the level menu and then the library lands on the main menu.
        Assert.Contains("menuAnimator Show", After(run, "tap GameRoot/PackMenuView/backButton"));
    }

    [Fact]
    public void SoundsFollowTheGame()
    {
        var sounds = HostRun.Run("game", Play + Taps + "drag 0 0 -1 0 -1 -1; wait 2; drag 0 0 1 1 0 1; wait 3");
        // Only the output from the far drag up to the next wait echo is checked, so the found
        // sound belongs to that drag.
        var extra = After(sounds, "drag 0 0 -1 0 -1 -1");
        Assert.Contains("AudioSource.Play genericWordFoundSounds", extra.Substring(0, extra.IndexOf("> wait")));
        Assert.Contains("AudioSource.Play tutorialBubbleSound", sounds);
        Assert.Contains("AudioSource.Play genericTileSelectSounds[0]", sounds);
        Assert.Contains("AudioSource.Play puzzleSolved[0]", sounds);
    }

    [Fact]
    public void MusicFadedOutForAPuzzleComesBackAtFullVolume()
    {
        GameData.MUTE_MUSIC = false;
        var go = new GameObject("SoundsManagerView");
        // The object is inactive while the view is added, so Unity holds back Awake and OnEnable
        // until sourceBg is assigned and the object is activated.
        go.SetActive(false);
        var sounds = go.AddComponent<SoundsManagerView>();
        sounds.sourceBg = new GameObject("sourceBg").AddComponent<AudioSource>();
        go.SetActive(true);
        // StopBG fades the music; after five seconds the volume must be at most 0.1.
        Engine.RunOnLoop(sounds.StopBG);
        Engine.RunFor(5);
        Assert.True(sounds.sourceBg.volume <= 0.1f);
        // The settings' music toggle turned on again.
        Engine.RunOnLoop(sounds.StartBG);
        // Checked without any wait: StartBG sets the volume and mute at once.
        Assert.Equal(1f, sounds.sourceBg.volume);
        Assert.False(sounds.sourceBg.mute);
        Object.Destroy(go);
        // Object.Destroy takes effect at the end of the frame, so the last Frame lets the view go
        // before the next test.
        SoundsManagerView.Kill();
        Engine.Frame();
    }

    [Fact]
    public void SelectionChainsOnlyAdjacentTilesAndStepsBack()
    {
        // f(0,0) a(-1,0) back onto f, then o(1,1) g(0,1): the step back undoes "a", so "fog" is submitted;
        // a jump from y(-1,1) to o(1,1) is not adjacent and leaves "y" alone, too short to submit;
        // a two-letter target-less selection is not submitted either.
        var run = HostRun.Run("game", Play + Taps + "drag -1 1 1 1; wait 1; drag 0 0 1 1; wait 1; drag 0 0 -1 0 0 0 1 1 0 1; wait 3");
        // Nothing before the third drag's echo counts as a found word, which covers the jump and
        // the two-letter selection.
        Assert.DoesNotContain("gs_word_found", run.Substring(0, run.IndexOf("> drag 0 0 -1 0")));
        Assert.DoesNotContain("genericNotaWord", run);
        Assert.Contains("word=fog", After(run, "drag 0 0 -1 0"));
    }

    /// <summary>Views destroyed while the game plays on: their removed mediators hear none of the game's later
    /// events (a cleared screen, a sound setting, a challenge screen), on the host's scene in this process.</summary>
    [Fact]
    public void DestroyedViewsHearNoLaterEvents()
    {
        GameData.DATA_STATE_DIRECTORY = HostRun.NewFolder();
        Engine.BeginLoad();
        // Loads the built host assembly and calls its static Host.Scene.LoadGame by reflection,
        // between Engine.BeginLoad and EndLoad, to get the game's root object in this process.
        var go = (GameObject)System.Reflection.Assembly.LoadFrom(HostRun.Built("host")).GetType("Host.Scene").GetMethod("LoadGame").Invoke(null, null);
        Engine.EndLoad();
        // MUTE_SFX is static and shared by all tests, so it is saved here and restored in finally.
        bool muted = GameData.MUTE_SFX;
        try
        {
            Engine.RunFor(15);
            // The root's context supplies the injection binder, and through it the context's own
            // event dispatcher.
            var binder = ((GameRootContext)go.GetComponent<GameRoot>().context).injectionBinder;
            var dispatcher = (IEventDispatcher)binder.GetInstance<IEventDispatcher>(ContextKeys.CONTEXT_DISPATCHER);
            // Opens the daily puzzle so the clue grid, clue meter and pack title are showing
            // before their views are destroyed, as the assert below checks.
            Engine.RunOnLoop(() => dispatcher.Dispatch(TransitionEvents.JUMP_TO_DAILY_PUZZLE_FROM_MAIN_MENU, 4));
            Engine.RunFor(5);
            // true includes inactive children.
            var clueGrid = go.GetComponentInChildren<ClueGridView>(true);
            var clueMeter = go.GetComponentInChildren<ClueMeterView>(true);
            var topBar = go.GetComponentInChildren<TopBarView>(true);
            var sounds = go.GetComponentInChildren<SoundsManagerView>(true);
            bool mute = sounds.source.mute;
            Assert.True(clueGrid.viewGameObject.activeSelf && clueMeter.viewGameObject.activeSelf && topBar.packTitleContainer.activeSelf);
            foreach (Component view in new Component[] { clueGrid, clueMeter, topBar, sounds })
                Object.Destroy(view.gameObject);
            // Destroy is deferred to the end of the frame, so one frame passes before the events
            // are dispatched.
            Engine.Frame();

            // Flips the setting so that a reaction to the sound settings event would change the
            // mute value. The assert below expects the old value.
            GameData.MUTE_SFX = !mute;
            binder.GetInstance<GameData>().gameMode = GameMode.GAME_MODE_MULTIPLAYER;
            Engine.RunOnLoop(() =>
            {
                dispatcher.Dispatch(GameEvents.CLEAR_GAME_SCREEN);
                dispatcher.Dispatch(GameEvents.UPDATE_SOUND_SETTINGS);
                dispatcher.Dispatch(GameEvents.SHOW_MULTIPLAYER_GAME_INIT_SCREEN);
            });
            Engine.Frame();
            // Every value is still what it was before the events, so none of the removed mediators
            // reacted.
            Assert.True(clueGrid.viewGameObject.activeSelf);
            Assert.True(clueMeter.viewGameObject.activeSelf);
            Assert.Equal(mute, sounds.source.mute);
            Assert.True(topBar.packTitleContainer.activeSelf);
        }
        finally
        {
            GameData.MUTE_SFX = muted;
            Object.Destroy(go);
            Engine.Frame();
        }
    }
}
