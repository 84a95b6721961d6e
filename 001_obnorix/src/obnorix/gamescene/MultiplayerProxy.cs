/*
 * Declares the in-memory holder for multiplayer play, plus the plain data shapes for games,
 * players, results, game history and errors. Apart from MultiplayerData, every class is marked
 * [Serializable] and has only public fields, the form that Unity's serializer reads and writes.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Networking;

namespace obnorix.gamescene
{
    public class MultiplayerData
    {
        public List<MultiplayerGame> gameHistory;
        public MultiplayerGame currentGame;
        public List<MultiplayerGameState> multiplayerLevels;
        public MultiplayerGameState multiplayerGameState;

        /// <summary>
        /// Only the two lists are created here. currentGame and multiplayerGameState stay null
        /// until assigned, and LevelData checks the game state for null in only some of its
        /// properties.
        /// </summary>
        public MultiplayerData()
        {
            this.gameHistory = new List<MultiplayerGame>();
            multiplayerLevels = new List<MultiplayerGameState>();
        }
    }

    [Serializable]
    public class MultiplayerError
    {
        public int code;
        /// <summary>
        /// A new instance starts with the message "error".
        /// </summary>
        public string message = "error";
    }

    [Serializable]
    public class GameHistory
    {
        public MultiplayerGame[] games;
    }

    [Serializable]
    public class GameResult
    {
        public int score;
        public int wordsMade;
    }

    [Serializable]
    public class PlayerData
    {
        public string id;
        public bool played;
        public GameResult result;
    }

    [Serializable]
    public class MultiplayerGame
    {
        public int type;
        public string id;
        public string playUrl;
        public string grid;
        public string[] commonWords;
        public string[] otherWords;
        public bool isComplete;
        public string createdAt;
        public PlayerData owner;
        public PlayerData challenger;
    }
}
