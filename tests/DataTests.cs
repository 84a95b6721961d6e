using System.IO;
using System.Linq;
using System.Text;
using obnorix;
using obnorix.gamescene;
using strange.extensions.context.impl;
using UnityEngine;
using Xunit;

/// <summary>The shipped data files, the LZF packing of the dictionary, and progress saved and loaded as the game does it.</summary>
public class DataTests
{
    static string DataFile(string name)
    {
        return Path.Combine(Application.streamingAssetsPath, "data", name);
    }

    [Fact]
    public void ShippedDataDecodesAsTheLoadersReadItAndEachTargetWordLiesAlongItsGrid()
    {
        var dictionary = ProtoLoader.deserializeProtoObject<WordsDictionary>(CLZF2.Decompress(File.ReadAllBytes(DataFile(GameData.GAME_DICTIONARY_FILE_NAME))));
        Assert.True(dictionary.words.Count > 100);
        var packs = ProtoLoader.deserializeProtoObject<GamePacksData>(Encryption.Decrypt(File.ReadAllBytes(DataFile(GameData.GAME_PACKS_DATA_FILE_NAME))));
        Assert.True(packs.packIDs.Keys.Count(k => k >= 0) >= 13);
        Assert.Contains(-1, packs.packIDs.Keys);
        foreach (string id in packs.packIDs.Values)
        {
            var pack = ProtoLoader.deserializeProtoObject<PackPuzzleData>(Encryption.Decrypt(File.ReadAllBytes(DataFile(id + ".bytes"))));
            Assert.Equal(packs.totalLevels[id], pack.levels.Count);
            foreach (var level in pack.levels)
            {
                Assert.Equal(level.columns * level.rows, level.grid.Length);
                Assert.Equal(level.targetWords.Count, level.targetWordsPositions.Count);
                for (int w = 0; w < level.targetWords.Count; w++)
                {
                    int[] at = level.targetWordsPositions[w].indexes;
                    Assert.Equal(level.targetWords[w], new string(at.Select(i => level.grid[i]).ToArray()), ignoreCase: true);
                    Assert.Equal(at.Length, at.Distinct().Count());
                    for (int i = 1; i < at.Length; i++)
                    {
                        Assert.True(System.Math.Abs(at[i] / level.rows - at[i - 1] / level.rows) <= 1 && System.Math.Abs(at[i] % level.rows - at[i - 1] % level.rows) <= 1, level.levelID + " " + level.targetWords[w]);
                    }
                }
            }
        }
    }

    [Fact]
    public void LzfRoundTripsAWordList()
    {
        byte[] words = Encoding.UTF8.GetBytes(string.Join("\n", Enumerable.Range(0, 2000).Select(i => "word" + (i % 37) + "clue" + i)));
        byte[] packed = CLZF2.Compress(words);
        Assert.True(packed.Length < words.Length / 2);
        Assert.Equal(words, CLZF2.Decompress(packed));
        Assert.Empty(CLZF2.Decompress(CLZF2.Compress(new byte[0])));
    }

    /// <summary>A scene root that holds the game's loading and saving commands and nothing else.</summary>
    class SaveRoot : GameRoot
    {
        public MVCSContext game;

        void Start()
        {
            context = game = new SaveContext(this);
        }
    }

    class SaveContext : MVCSContext
    {
        public SaveContext(MonoBehaviour view) : base(view) { }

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
        var r = root;
        Engine.RunOnLoop(() => r.game.dispatcher.Dispatch("load", r));
        Engine.RunFor(0.2f);
        Engine.RunOnLoop(() => r.game.dispatcher.Dispatch("pack", new LoadPackVO(0, null, 0)));
        Engine.RunFor(0.2f);
        return root.game.injectionBinder.GetInstance<PuzzleData>();
    }

    [Fact]
    public void ProgressSavedByTheGameLoadsBackInANewSession()
    {
        GameData.GAME_MODE = GameMode.GAME_MODE_MYSTERY;
        GameData.DATA_STATE_DIRECTORY = HostRun.NewFolder();
        var data = Load(out var first);
        string id = data.GetPackId();
        data.SelectLevel(0);
        var level0 = data.levelPuzzle;
        data.levelState.wordsFound.Add(level0.extraWordsToFind.Except(level0.targetWords).First());
        data.levelState.clues = 2;
        data.EndLevel();
        Engine.RunOnLoop(() => first.game.dispatcher.Dispatch("save"));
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
        Object.Destroy(second.gameObject);
        Engine.Frame();
    }

    /// <summary>A new player's training pack, through the host: "bit" (it earns a clue) in the unfinished
    /// puzzle 2 outlasts a restart, and so does puzzle 2 solved as the game closes mid level end.</summary>
    [Fact]
    public void UnfinishedLevelAndOneSolvedAsTheGameClosesKeepTheirProgress()
    {
        const string Tap = "touch down 3 3; touch up 3 3; wait 1; ";
        const string Taps = Tap + Tap + Tap + "wait 2; " + Tap + Tap;
        const string Pack = "GameRoot/PackMenuView/menuContainer/menuItemPrefab(Clone)";
        const string Puzzle2 = "GameRoot/LevelMenuView/menuContainer/levelItemPrefab(Clone)#1";
        const string LevelMenu = "wait 15; tap GameRoot/GameView/mainMenuView/playButton; wait 3; call " + Pack + " SelectPack; wait 3; show " + Puzzle2 + "; ";
        var folder = HostRun.NewFolder();
        HostRun.Run("game", "wait 15; tap GameRoot/GameView/mainMenuView/playButton; wait 5; " + Taps + "drag 0 0 1 1 0 1; wait 15; " + Taps + "drag -1 -1 0 0 1 0; wait 3", folder);
        var unfinished = HostRun.Run("game", LevelMenu + "tap " + Puzzle2 + "/itemButton; wait 6; " + Taps + "drag 1 -1 0 -1 1 0; wait 1", folder);
        Assert.Contains("numCluesLabel (0, 0) \"1\"", unfinished);
        Assert.Contains("word=cat", unfinished);
        Assert.DoesNotContain("puzzle_id=training-3", unfinished);
        var solved = HostRun.Run("game", LevelMenu, folder);
        Assert.Contains("wordsFoundLabel (0, 0) \"2 words found\"", solved);
        Assert.Contains("completeIcon", solved);
        Assert.Contains("progressLabel (0, 0) \"2/7\"", HostRun.Run("game", "wait 15; tap GameRoot/GameView/mainMenuView/playButton; wait 3; show " + Pack + "/progressLabel", folder));
    }
}
