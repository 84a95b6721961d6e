/*
 * Working state for one multiplayer round: it keeps the game, the puzzle and the shared GameData,
 * plus a buffer of secret words and revealed-letter flags. Word lists and clue counters are not
 * stored here; each accessor looks up gameData.players[gameData.currentPlayer] on every call, so
 * changing currentPlayer in GameData redirects all of them to another player. Secret words collect
 * in secretWordsFound until UpdateSecretWords copies them into every player's list.
 */
using obnorix;
using System;
using System.Collections.Generic;

public class MultiplayerGameState
{
    public obnorix.gamescene.MultiplayerGame game;
    public LevelPuzzleData puzzle;
    public List<string> secretWordsFound;
    public List<bool> lettersRevealed;
    public string secretWord;

    public int detectivesInSecretWord;
    public int detectivesInSecretGrid;

    /// <summary>
    /// Shared by reference with other code; players and currentPlayer must be set before any
    /// accessor runs, or the index lookup fails.
    /// </summary>
    private GameData gameData;

    public MultiplayerGameState(obnorix.gamescene.MultiplayerGame challengeData, LevelPuzzleData puzzle, GameData gameData)
    {
        game = challengeData;
        this.puzzle = puzzle;
        this.gameData = gameData;

        secretWordsFound = new List<string>();
        lettersRevealed = new List<bool>();
        secretWord = String.Empty;
    }

    public void UpdateSecretWords()
    {
        foreach (Player player in gameData.players)
        {
            // The loop variable secretWord is a local string, not the secretWord field.
            foreach (string secretWord in secretWordsFound)
            {
                if (!player.wordsFound.Contains(secretWord))
                {
                    player.wordsFound.Add(secretWord);
                }
            }
        }
        
        // The buffer is emptied even when there are no players, so those words reach no list.
        secretWordsFound.Clear();
    }

    public bool HasFoundWord(String word)
    {
        Player player = gameData.players[gameData.currentPlayer];
        return player.wordsFound.Contains(word);
    }

    public void AddWordFound(String word)
    {
        Player player = gameData.players[gameData.currentPlayer];
        // Adds without a duplicate check, unlike UpdateSecretWords, so a repeated word appears
        // twice.
        player.wordsFound.Add(word);
    }

    public List<string> WordsFound()
    {
        Player player = gameData.players[gameData.currentPlayer];
        // Returns the player's live list, so edits by the caller change the player's state.
        return player.wordsFound;
    }

    public void SetWordsFound(List<string> value)
    {
        Player player = gameData.players[gameData.currentPlayer];
        player.wordsFound = value;
    }

    public int wordsForClueFoundCount
    {
        get
        {
            Player player = gameData.players[gameData.currentPlayer];
            return player.wordsForClueFoundCount;
        }
        set
        {
            Player player = gameData.players[gameData.currentPlayer];
            player.wordsForClueFoundCount = value;
        }
    }

    public int clueCost
    {
        get
        {
            Player player = gameData.players[gameData.currentPlayer];
            return player.clueCost;
        }
        set
        {
            Player player = gameData.players[gameData.currentPlayer];
            player.clueCost = value;
        }
    }

    public int clues
    {
        get
        {
            Player player = gameData.players[gameData.currentPlayer];
            return player.clues;
        }
        set
        {
            Player player = gameData.players[gameData.currentPlayer];
            player.clues = value;
        }
    }

    public int cluesUsed
    {
        get
        {
            Player player = gameData.players[gameData.currentPlayer];
            return player.cluesUsed;
        }
        set
        {
            Player player = gameData.players[gameData.currentPlayer];
            player.cluesUsed = value;
        }
    }
}
