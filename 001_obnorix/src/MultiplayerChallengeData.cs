/// <summary>
/// Wraps a single game ID string passed to the constructor.
/// </summary>
public class MultiplayerChallengeData
{
    public string gameId;
    public MultiplayerChallengeData(string gameId)
    {
        this.gameId = gameId;
    }
}
