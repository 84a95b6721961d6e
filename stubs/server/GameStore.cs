// Stand-in for the game's server (in memory, loopback only).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace GameServer
{
    /// <summary>
    /// The challenges, in memory. Each new game takes the next 4x4 level of the shipped packs.
    /// </summary>
    public class GameStore
    {
        public const string PLAY_URL = "https://playwf.example/c/";

        readonly List<Level> levels;
        readonly List<Game> games = new List<Game>();
        readonly Dictionary<string, string> ownerTokens = new Dictionary<string, string>();
        readonly Dictionary<string, List<Dictionary<string, string>>> pushes = new Dictionary<string, List<Dictionary<string, string>>>();
        int nextLevel;

        public GameStore(List<Level> levels)
        {
            this.levels = levels;
        }

        public object Create(string userId, string pushToken)
        {
            if (string.IsNullOrEmpty(userId)) return new ErrorReply(400, "userId is required");
            if (levels.Count == 0) return new ErrorReply(503, "no 4x4 level in the shipped data");

            Level level = levels[nextLevel++ % levels.Count];
            string id = RandomNumberGenerator.GetHexString(24, true);
            var game = new Game
            {
                id = id,
                // MultiplayerView.GetMultiplayerData reads a last segment over 16 characters as Base64.
                playUrl = PLAY_URL + Convert.ToBase64String(Encoding.UTF8.GetBytes(id)),
                grid = string.Join(",", level.ColumnOrder()),
                commonWords = level.targetWords,
                otherWords = level.extraWords,
                words = level.targetWords.Union(level.extraWords).ToArray(),
                createdAt = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffZ"),
            };
            game.owner.id = userId;
            games.Add(game);
            if (!string.IsNullOrEmpty(pushToken)) ownerTokens[id] = pushToken;
            return game;
        }

        public object Get(string id)
        {
            return (object)games.Find(g => g.id == id) ?? new ErrorReply(404, "game not found");
        }

        /// <summary>
        /// The owner's result goes to the owner; anyone else becomes the challenger, unless another
        /// user already is.
        /// </summary>
        public object Record(string id, string userId, GameResult result)
        {
            Game game = games.Find(g => g.id == id);
            if (game == null) return new ErrorReply(404, "game not found");
            if (string.IsNullOrEmpty(userId) || result == null) return new ErrorReply(400, "userId and result are required");

            PlayerData player;
            if (userId == game.owner.id) player = game.owner;
            else if (game.challenger.id == "" || game.challenger.id == userId) player = game.challenger;
            else return new ErrorReply(409, "game already has a challenger");

            player.id = userId;
            player.played = true;
            player.result = result;
            game.isComplete = game.owner.played && game.challenger.played;
            if (game.isComplete && player == game.challenger && ownerTokens.TryGetValue(id, out string token))
            {
                if (!pushes.ContainsKey(token)) pushes[token] = new List<Dictionary<string, string>>();
                pushes[token].Add(new Dictionary<string, string> { ["You"] = Result(game.owner), ["Them"] = Result(game.challenger) });
            }
            return game;
        }

        /// <summary>
        /// The push messages waiting for a device token (the owner's, once the challenger has
        /// played), in the form NotificationsMediator reads; taking them clears them.
        /// </summary>
        public List<Dictionary<string, string>> TakePushes(string token)
        {
            pushes.Remove(token, out List<Dictionary<string, string>> waiting);
            return waiting ?? new List<Dictionary<string, string>>();
        }

        static string Result(PlayerData player)
        {
            return "{\"Score\":" + player.result.score + ",\"Words\":" + player.result.wordsMade + "}";
        }

        public GameHistory ForUser(string userId)
        {
            return new GameHistory { games = games.Where(g => g.owner.id == userId || g.challenger.id == userId).ToArray() };
        }
    }
}
