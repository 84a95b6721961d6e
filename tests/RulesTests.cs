/*
 * Checks PuzzleData's rules in memory, without running the engine. Make writes packs straight into
 * GamePacksData and GamePacksState, and Level builds levels whose target words also start their
 * extraWordsToFind list. Each test then sets found words or completed counts and reads stars,
 * locks, clue meter values, head-to-head scores, shop ids or hidden targets from PuzzleData.
 */
using System.Collections.Generic;
using System.Linq;
using obnorix;
using obnorix.gamescene;
using UnityEngine;
using Xunit;

/// <summary>The PuzzleData rules the puzzle, menu, clue, challenge and shop jobs rest on.</summary>
public class RulesTests
{
    /// <summary>
    /// xUnit creates a new instance for every test, so each test starts in mystery mode, which
    /// GameData holds statically.
    /// </summary>
    public RulesTests()
    {
        GameData.GAME_MODE = GameMode.GAME_MODE_MYSTERY;
    }

    /// <summary>
    /// Targets come first in extraWordsToFind, followed by extra0, extra1 and so on, so taking the
    /// first n words takes targets before extras.
    /// </summary>
    static LevelPuzzleData Level(int extras, params string[] targets)
    {
        var level = new LevelPuzzleData();
        level.targetWords.AddRange(targets);
        level.extraWordsToFind.AddRange(targets);
        level.extraWordsToFind.AddRange(Enumerable.Range(0, extras).Select(i => "extra" + i));
        return level;
    }

    /// <summary>Packs pack0, pack1... (shop ids shop0, shop1...) holding the given levels, nothing done; pack 0 level 0 selected.</summary>
    static PuzzleData Make(int packs, params LevelPuzzleData[] levels)
    {
        var data = new PuzzleData { gamePuzzleData = new GamePacksData(), gamePuzzleState = new GamePacksState() };
        for (int p = 0; p < packs; p++)
        {
            // Pack index p maps to id "pack" + p, and its shop id "shop" + p maps back to it. No
            // level of it is completed.
            data.gamePuzzleData.packIDs[p] = "pack" + p;
            data.gamePuzzleData.totalLevels["pack" + p] = levels.Length;
            data.gamePuzzleData.packShopIds["shop" + p] = "pack" + p;
            data.gamePuzzleState.completedLevelsById["pack" + p] = 0;
        }
        // Runs once the ids are set and before any levels are added to the packs.
        data.InitGamePuzzleData();
        foreach (string id in data.gamePuzzleData.packIDs.Values)
        {
            // Every pack shares the same level objects, but each gets its own fresh LevelStateData
            // per level.
            data.packsPuzzle[id].levels.AddRange(levels);
            data.packsState[id].levels.AddRange(levels.Select(l => new LevelStateData()));
        }
        // Selecting here makes data.pack, packState, levelPuzzle and levelState, as the tests read
        // them, refer to pack 0 level 0.
        data.SelectPack(0);
        data.SelectLevel(0);
        return data;
    }

    [Fact]
    public void StarsFollowTheShareOfExtraWordsFound()
    {
        // 130 words of which 5 are targets: maxWords = ceil(125 * 0.8) = 100, and only the words past
        // the 5 targets count. The second level has ceil(3 * 0.8) = 3 words past its 3 targets, too
        // few: any word found gives three stars.
        var data = Make(1, Level(125, "a", "b", "c", "d", "e"), Level(3, "cat", "dog", "owl"));
        // Replaces the level's found words with the first n of its list, targets first, then reads
        // its stars.
        int Stars(int level, int found)
        {
            data.packState.levels[level].wordsFound = data.pack.levels[level].extraWordsToFind.Take(found).ToList();
            return data.GetStarsCount(level);
        }
        // Past its five targets, level 0 needs 10, 25 and 50 extra words for one, two and three
        // stars. For example, 15 found is 10 extras and one star; 55 found is 50 extras and three
        // stars.
        Assert.Equal(new[] { 0, 0, 0, 1, 1, 2, 2, 3 }, new[] { 0, 5, 14, 15, 29, 30, 54, 55 }.Select(n => Stars(0, n)));
        Assert.Equal(new[] { 0, 3 }, new[] { 0, 1 }.Select(n => Stars(1, n)));
        Stars(0, 15);
        // With 10 extras found, the next star is at 25, so 15 more are needed.
        Assert.Equal(25 - 10, data.GetWordsForNextStar());
    }

    [Fact]
    public void APackOpensOnceThePackBeforeIsCompleteAndCountsCompleteOnceTheNextIsStarted()
    {
        var data = Make(3, Level(0, "cat"), Level(0, "dog"));
        var done = data.gamePuzzleState.completedLevelsById;
        // Pack 0 has two levels, so with one done pack 1 stays locked.
        done["pack0"] = 1;
        Assert.False(data.IsPackLocked(0));
        Assert.True(data.IsPackLocked(1));
        Assert.False(data.IsPackCompleted(0));
        Assert.Equal(1, data.GetSolvedLevels(0));

        done["pack0"] = 2;
        Assert.False(data.IsPackLocked(1));
        Assert.True(data.IsPackLocked(2));
        Assert.True(data.IsPackCompleted(0));

        // Starting pack 2 makes pack 1 count as complete with both levels solved, though its own
        // completed count is still 0.
        done["pack2"] = 1;
        Assert.True(data.IsPackCompleted(1));
        Assert.Equal(2, data.GetSolvedLevels(1));
        Assert.False(data.IsPackCompleted(2));
    }

    [Fact]
    public void ALevelOpensOnceEveryTargetWordOfTheLevelBeforeIsFound()
    {
        var data = Make(1, Level(2, "cat", "dog"), Level(0, "owl"), Level(0, "emu"));
        Assert.False(data.IsLevelLocked(0, 0));
        // Only cat of the two targets is found, and extras do not open the next level.
        data.levelState.wordsFound.AddRange(new[] { "cat", "extra0", "extra1" });
        Assert.True(data.IsLevelLocked(0, 1));

        // EndLevel opens the next level, raises the pack's completed count and marks the pack
        // purchased.
        data.EndLevel();
        Assert.False(data.IsLevelLocked(0, 1));
        Assert.True(data.IsLevelLocked(0, 2));
        Assert.Equal(1, data.gamePuzzleState.completedLevelsById["pack0"]);
        Assert.True(data.gamePuzzleState.purchasedPacks["pack0"]);
        Assert.Equal(1, data.LastUnlockedLevel());

        // Finishing an earlier level keeps the count; a level with no saved state gets a fresh one.
        data.SelectLevel(2);
        data.EndLevel();
        data.SelectLevel(0);
        data.EndLevel();
        Assert.Equal(3, data.gamePuzzleState.completedLevelsById["pack0"]);
        data.packState.levels.RemoveRange(1, 2);
        data.SelectLevel(2);
        Assert.Equal(new[] { false, false, false }, data.levelState.lettersRevealed);
    }

    [Fact]
    public void WordsFillTheClueMeterByLengthShortWordsLessAfterTheFirstPackAndTheClueCostStopsAtItsCap()
    {
        var data = Make(2, Level(0, "cat"));
        // In pack 0 a word adds its full length: 3 for cat, 5 for house.
        data.AddClueForWord("cat");
        data.AddClueForWord("house");
        Assert.Equal(3 + 5, data.levelState.wordsForClueFoundCount);

        data.SelectPack(1);
        data.SelectLevel(0);
        // In pack 1 the three-letter cat adds only 1, while house still adds 5.
        data.AddClueForWord("cat");
        data.AddClueForWord("house");
        Assert.Equal(1 + 5, data.levelState.wordsForClueFoundCount);

        var costs = new List<int>();
        for (int i = 0; i < 4; i++)
        {
            // Each update raises the cost by 4 until it reaches 15, where it stays.
            data.UpdateClueCostForLevel();
            costs.Add(data.levelState.clueCost);
        }
        Assert.Equal(new[] { 7, 11, 15, 15 }, costs);
    }

    static GridTileView Tile(bool detective, bool revealed)
    {
        var tile = new GameObject("tile").AddComponent<GridTileView>();
        tile.isDetective = detective;
        tile.revealed = revealed;
        return tile;
    }

    [Fact]
    public void AHeadToHeadWordScoresByLengthTripledForTheSecretWordPlusOneTileBonus()
    {
        var data = Make(1, Level(0, "cat"));
        var player = new Player(0, 3);
        var plain = new List<GridTileView> { Tile(false, false), Tile(false, false), Tile(false, false) };
        var detectives = new List<GridTileView> { Tile(true, false), Tile(true, true), Tile(false, true) };
        var revealed = new List<GridTileView> { Tile(false, true), Tile(false, true), Tile(false, false) };
        int Score(string word, List<GridTileView> tiles, string secret = "none")
        {
            return data.AddClueForMultiplayerWord(new SubmitWordVO(tiles, word, Vector2.zero, 0), player, secret).totalScore;
        }

        // On plain tiles "at" scores 0, and scores grow with length from cat's 9 to rabbit's 36.
        Assert.Equal(new[] { 0, 9, 15, 24, 36 }, new[] { "at", "cat", "bear", "horse", "rabbit" }.Select(w => Score(w, plain)));
        // As the secret word, cat scores triple, 27. With detective or revealed tiles in the word
        // it scores 18, and with both the secret word and those tiles it scores 36.
        Assert.Equal(27, Score("cat", plain, "cat"));
        Assert.Equal(18, Score("cat", detectives));
        Assert.Equal(18, Score("cat", revealed));
        Assert.Equal(36, Score("cat", detectives, "cat"));
        // The player's score adds up every call above.
        Assert.Equal(0 + 9 + 15 + 24 + 36 + 27 + 18 + 18 + 36, player.score);
        // The clue meter gets 1 for "at", rising to 5 for rabbit, then 2 for each of the four
        // later cat words.
        Assert.Equal(1 + 2 + 3 + 4 + 5 + 2 * 4, data.levelState.wordsForClueFoundCount);
    }

    [Fact]
    public void ShopIdsMapToPacksWhateverThePriceSuffix()
    {
        var data = Make(2, Level(0, "cat"));
        // A pack id with no shop id gives an empty string.
        Assert.Equal("shop1", data.GetIAPIdForPack("pack1"));
        Assert.Equal("", data.GetIAPIdForPack("pack9"));
        // A price suffix after an underscore is ignored, and an unknown shop id gives an empty
        // string.
        Assert.Equal(new[] { "pack1", "pack1", "" }, new[] { "shop1_3", "shop1", "shop9_1" }.Select(data.GetPackIdForIAPId));
    }

    [Fact]
    public void HiddenTargetWordsAreTheTargetsNotYetFound()
    {
        var data = Make(1, Level(1, "cat", "dog", "owl"), Level(0, "emu", "dog"));
        data.levelState.wordsFound.AddRange(new[] { "dog", "extra0" });
        // Found extras play no part, and the hidden targets keep the level's target order.
        Assert.Equal(new[] { "cat", "owl" }, data.GetHiddenTargetWords(data.level));
        Assert.Equal(new[] { "cat", "owl" }, data.GetHiddenTargetWords(data.levelPuzzle, data.levelState));
        // Level 1's state has no words found, so both of its targets are hidden.
        Assert.Equal(new[] { "emu", "dog" }, data.GetHiddenTargetWords(data.pack.levels[1], data.packState.levels[1]));
        Assert.False(data.IsTargetWordRevealed("cat"));
        Assert.True(data.IsTargetWordRevealed("dog"));
    }
}
