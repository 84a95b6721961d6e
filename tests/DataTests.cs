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
    static string DataFile(string name)
    {
        return Path.Combine(Application.streamingAssetsPath, "data", name);
    }

    [Fact]
    public void ShippedPacksPassTheFreeOnesAndHoldTheDecemberPack()
    {
        var packs = ProtoLoader.deserializeProtoObject<GamePacksData>(Encryption.Decrypt(File.ReadAllBytes(DataFile(GameData.GAME_PACKS_DATA_FILE_NAME))));
        Assert.True(packs.packIDs.Keys.Count(k => k >= 0) >= 13);
        Assert.Contains(-1, packs.packIDs.Keys);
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
}
