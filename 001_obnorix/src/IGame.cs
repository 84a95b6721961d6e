/*
 * Declares value types and enums shared across the game: structs that carry quiz, score,
 * level-grid and pack-menu data, the game modes, and the InputHandler interface for touch, swipe
 * and back-button input. The VO types are structs, so assigning or passing one copies it, and
 * changes to the copy do not reach the source.
 */
using UnityEngine;

public struct QADataVO
{
	public int editedPack;
	public System.Collections.Generic.List<float> levelCompleted;
	public System.Collections.Generic.List<float> levelClues;
	public System.Collections.Generic.List<bool> oldData;
}

public struct WordScoreVO
{
	public int baseScore;
	public int totalScore;
	public Vector2 lastTilePosition;
}

public struct LevelGridItemVO
{
	public string grid;
	public int columns;
	public int rows;
	public int clues;
	public int dataIndex;
	public int wordsFound;
	public int totalWords;
	public bool diamond;
	public int starsCnt;
	
	public bool locked;
	public bool completed;
	public int detectiveIndex;
}

public struct PackMenuItemVO
{
	public int index;
	public Sprite bookCover;
	public float price;
	public string priceString;
	public string title;
	public string description;		
	public bool purchased;
	public bool locked;
	public int totalLevels;
	public int solvedLevels;
	public Color packColor;
	public bool showUnlock;
	public bool showCompleted;
}

public enum GameMode
{
	/// <summary>
	/// Four names share the value 0, so they compare equal, and a value of 0 cannot tell which of
	/// them was meant.
	/// </summary>
	GAME_MODE_MYSTERY = 0,
	GAME_MODE_SINGLE_PACK=GAME_MODE_MYSTERY,
	GAME_MODE_PLAY=GAME_MODE_MYSTERY,
	GAME_MODE_SINGLE_PLAYER=GAME_MODE_MYSTERY,
	GAME_MODE_WORD_HUNT=1,
	GAME_MODE_WORD_HUNT_COMPLETE=2,
	GAME_MODE_MULTIPLAYER=3
}

public enum MultiplayerGameMode
{
	/// <summary>
	/// Values do not follow declaration order: CHALLENGER is 1 and REAL_TIME is 2, while OWNER is
	/// an alias of 0.
	/// </summary>
	GAME_MODE_OWNER=0,
	OWNER=GAME_MODE_OWNER,
	REAL_TIME=2,
	GAME_MODE_CHALLENGER=1		
}
	
public interface InputHandler {
	void HandleTouchDown (Vector2 touch);
	void HandleTouchMove (Vector2 touch);
	void HandleTouchUp (Vector2 touch);
	void HandleSwipe (int x, int y);
    void HandleOSBackButton();
}
