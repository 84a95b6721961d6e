/*
 * Checks the game's shipped and saved data: the encrypted packs file read straight from streaming
 * assets, progress written by the game's own save command and read back by its load commands in a
 * fresh context, and whole host runs that share one save folder across restarts. The in-process
 * tests build a minimal MVCS context whose commands must run in a fixed order: the root's Start
 * creates the context, then load, then pack, and save only after PuzzleData has changed. Each Load
 * builds a new context, so anything read back can only have come from the files.
 */
using System.IO;
using System.Linq;
using obnorix;
using obnorix.gamescene;
using strange.extensions.context.impl;
using UnityEngine;
using Xunit;

/// <summary>The shipped packs the shop and the daily puzzle need, and progress saved and loaded as the game does it.</summary>
public class DataTests
{
    /// <summary>
    /// Builds the path to a file in the data folder under streaming assets, using the platform's
    /// own separator.
    /// </summary>
    static string DataFile(string name)
    {
        return Path.Combine(Application.streamingAssetsPath, "data", name);
    }

    [Fact]
    public void ShippedPacksPassTheFreeOnesAndHoldTheDecemberPack()
    {
        // The file is stored encrypted, so it is decrypted before ProtoLoader turns the bytes into
        // GamePacksData.
        var packs = ProtoLoader.deserializeProtoObject<GamePacksData>(Encryption.Decrypt(File.ReadAllBytes(DataFile(GameData.GAME_PACKS_DATA_FILE_NAME))));
        // Non-negative keys are the numbered packs, and there are at least 13 of them. The key -1
        // is a pack outside that numbering.
        Assert.True(packs.packIDs.Keys.Count(k => k >= 0) >= 13);
        Assert.Contains(-1, packs.packIDs.Keys);
    }

    /// <summary>A scene root that holds the game's loading and saving commands and nothing else.</summary>
    class SaveRoot : GameRoot
    {
        /// <summary>
        /// The context is kept here as well as in GameRoot's context field, so the tests can reach
        /// its dispatcher and injection binder.
        /// </summary>
        public MVCSContext game;

        /// <summary>
        /// Unity calls Start just before the object's first update, so Load runs a frame after
        /// adding this component before it dispatches anything.
        /// </summary>
        void Start()
        {
            context = game = new SaveContext(this);
        }
    }

    class SaveContext : MVCSContext
    {
        public SaveContext(MonoBehaviour view) : base(view) { }

        /// <summary>
        /// The three data classes are singletons, so the commands and the test's GetInstance share
        /// one PuzzleData per context. The commands are bound to plain string events.
        /// </summary>
        protected override void mapBindings()
        {
            injectionBinder.Bind<GameData>().ToSingleton();
            injectionBinder.Bind<PuzzleData>().ToSingleton();
            injectionBinder.Bind<MultiplayerData>().ToSingleton();
            commandBinder.Bind("load").To<LoadPuzzleDataCommand>();
            commandBinder.Bind("pack").To<LoadSelectedPackCommand>();
            commandBinder.Bind("save").To<UpdatePlayerStateCommand>();
        }
    }

    /// <summary>Starts the game's data as at launch, then opens pack 0 as the pack menu does.</summary>
    static PuzzleData Load(out SaveRoot root)
    {
        root = new GameObject("root").AddComponent<SaveRoot>();
        Engine.Frame();
        // A lambda cannot capture an out parameter, so the root is copied into a local first.
        var r = root;
        // The root is the load event's payload. Each dispatch gets 0.2 seconds of run time before
        // the next step reads its results.
        Engine.RunOnLoop(() => r.game.dispatcher.Dispatch("load", r));
        Engine.RunFor(0.2f);
        Engine.RunOnLoop(() => r.game.dispatcher.Dispatch("pack", new LoadPackVO(0, null, 0)));
        Engine.RunFor(0.2f);
        // Each call builds a new context, so a second Load returns a new PuzzleData filled only
        // from the saved files.
        return root.game.injectionBinder.GetInstance<PuzzleData>();
    }

    [Fact]
    public void ProgressSavedByTheGameLoadsBackInANewSession()
    {
        GameData.GAME_MODE = GameMode.GAME_MODE_MYSTERY;
        // A new folder per test keeps other tests' saved files out.
        GameData.DATA_STATE_DIRECTORY = HostRun.NewFolder();
        var data = Load(out var first);
        string id = data.GetPackId();
        data.SelectLevel(0);
        var level0 = data.levelPuzzle;
        // Takes the first extra word that is not a target, so the saved list holds a word beyond
        // the targets.
        data.levelState.wordsFound.Add(level0.extraWordsToFind.Except(level0.targetWords).First());
        data.levelState.clues = 2;
        data.EndLevel();
        Engine.RunOnLoop(() => first.game.dispatcher.Dispatch("save"));
        // No dirty packs remain after the save command, so everything changed above was written.
        Assert.Empty(data.dirtyPacks);
        Object.Destroy(first.gameObject);

        var again = Load(out var second);
        Assert.NotSame(data, again);
        Assert.Equal(1, again.gamePuzzleState.completedLevelsById[id]);
        Assert.True(again.gamePuzzleState.purchasedPacks[id]);
        Assert.Equal(data.packState.levels[0].wordsFound, again.packState.levels[0].wordsFound);
        Assert.Equal(2, again.packState.levels[0].clues);
        Assert.True(again.IsLevelCompleted(0, 0));
        Assert.False(again.IsLevelLocked(0, 1));

        // A saved state shorter than its pack (the pack gained a level) still loads and selects.
        again.packState.levels.RemoveRange(1, again.packState.levels.Count - 1);
        // Marks pack 0 dirty so that the next save writes the shortened level list.
        again.PackIsDirty(0);
        Engine.RunOnLoop(() => second.game.dispatcher.Dispatch("save"));
        Object.Destroy(second.gameObject);
        var shorter = Load(out var third);
        // On load the state is padded back to the pack's level count, and the dictionary entry is
        // the same object as the selected pack state.
        Assert.Equal(again.pack.levels.Count, shorter.packState.levels.Count);
        Assert.Same(shorter.packsState[id], shorter.packState);
        Object.Destroy(third.gameObject);
        Engine.Frame();
    }

    /// <summary>A new player's training pack, through the host: "bit" (it earns a clue) in the unfinished
    /// puzzle 2 outlasts a restart, and so does puzzle 2 solved as the game closes mid level end.</summary>
    [Fact]
    public void UnfinishedLevelAndOneSolvedAsTheGameClosesKeepTheirProgress()
    {
        // A touch at 3 3 lies off the grid and steps a tutorial bubble. Taps repeats that touch
        // five times.
        const string Tap = "touch down 3 3; touch up 3 3; wait 1; ";
        const string Taps = Tap + Tap + Tap + "wait 2; " + Tap + Tap;
        const string Pack = "GameRoot/PackMenuView/menuContainer/menuItemPrefab(Clone)";
        const string Puzzle2 = "GameRoot/LevelMenuView/menuContainer/levelItemPrefab(Clone)#1";
        const string LevelMenu = "wait 15; tap GameRoot/GameView/mainMenuView/playButton; wait 3; call " + Pack + " SelectPack; wait 3; show " + Puzzle2 + "; ";
        var folder = HostRun.NewFolder();
        // Every run uses the same folder and so starts from what the previous run saved. This run
        // solves puzzle 1, makes a word in puzzle 2 and stops.
        HostRun.Run("game", "wait 15; tap GameRoot/GameView/mainMenuView/playButton; wait 5; " + Taps + "drag 0 0 1 1 0 1; wait 15; " + Taps + "drag -1 -1 0 0 1 0; wait 3", folder);
        // Opens puzzle 2 again and traces cat, then stops one second later while its level end is
        // still running.
        var unfinished = HostRun.Run("game", LevelMenu + "tap " + Puzzle2 + "/itemButton; wait 6; " + Taps + "drag 1 -1 0 -1 1 0; wait 1", folder);
        Assert.Contains("numCluesLabel (0, 0) \"1\"", unfinished);
        Assert.Contains("word=cat", unfinished);
        // The level end was cut off before puzzle 3 opened.
        Assert.DoesNotContain("puzzle_id=training-3", unfinished);
        // This run only opens the level menu, so it shows exactly what the earlier runs left
        // saved.
        var solved = HostRun.Run("game", LevelMenu, folder);
        Assert.Contains("wordsFoundLabel (0, 0) \"2 words found\"", solved);
        Assert.Contains("completeIcon", solved);
        Assert.Contains("progressLabel (0, 0) \"2/7\"", HostRun.Run("game", "wait 15; tap GameRoot/GameView/mainMenuView/playButton; wait 3; show " + Pack + "/progressLabel", folder));
    }
}
