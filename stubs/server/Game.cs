// Stand-in for the game's server (in memory, loopback only).
namespace GameServer
{
    /// <summary>
    /// A challenge as the client's MultiplayerGame reads it (JsonUtility: keys are the field names).
    /// `words` is read only by TestServerData.
    /// </summary>
    public class Game
    {
        public int type;
        public string id;
        public string playUrl;
        public string grid;
        public string[] commonWords;
        public string[] otherWords;
        public string[] words;
        public bool isComplete;
        public string createdAt;
        public PlayerData owner = new PlayerData();
        public PlayerData challenger = new PlayerData();
    }

    public class PlayerData
    {
        public string id = "";
        public bool played;
        public GameResult result = new GameResult();
    }

    public class GameResult
    {
        public int score;
        public int wordsMade;
    }

    public class GameHistory
    {
        public Game[] games;
    }

    /// <summary>
    /// The client finds `"errors":` in the body and reads code and message as a MultiplayerError.
    /// </summary>
    public class ErrorReply
    {
        public string[] errors;
        public int code;
        public string message;

        public ErrorReply(int code, string message)
        {
            this.code = code;
            this.message = message;
            errors = new[] { message };
        }
    }

    public class MOTD
    {
        public string clickAction;
        public string imageUrl;
    }
}
