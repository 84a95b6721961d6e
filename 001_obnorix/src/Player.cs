/*
 * Per-player score, word and clue counters; the name comes from a zero-based index, so index 0
 * yields Player 1.
 */
using System.Collections.Generic;

public class Player
{
	public string playerName;
	public int index;
	public int score;
	public int round;
	public List<string> wordsFound;
	public int wordsFoundCount;
	public int wordsForClueFoundCount;
	public int clueCost;
	public int clues;
	public int cluesUsed;

    public Player(int index, int startClueCost)
    {
	    this.index = index;
		this.playerName = "Player " + (index + 1);
		this.score = 0;
		this.wordsFound = new List<string>();
		this.clueCost = startClueCost;
    }

	public void UpdateScore(int v)
	{
		// Adds v with no clamp; a negative v lowers the score.
		score += v;
	}

	public int GetScore()
	{
		return score;
	}
}
