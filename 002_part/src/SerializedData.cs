/*
 * Defines protobuf-net message contracts for pack metadata, player progress across packs, each
 * level's grid and word layout, and each level's in-play state. The types are plain data holders
 * with no shared state; constructors create every collection empty so callers and the deserializer
 * never start from null. LevelPuzzleData turns lists of grid positions into WordPositionIndexes
 * messages and back, because protobuf has no field that is directly a list of arrays. The
 * ProtoMember tag numbers fix the wire format, so renumbering one makes existing encoded data
 * decode into the wrong field.
 */
using ProtoBuf;
using System.Collections.Generic;

[ProtoContract]
public class GamePacksData
{
	public GamePacksData()
	{
		// OverwriteList = true on these members makes a decoded collection replace the empty one
		// made here instead of adding entries to it.
		this.packIDs = new Dictionary<int, string>();
		this.packTitles = new Dictionary<string, string>();
		this.totalLevels = new Dictionary<string, int>();
		this.packDescriptions = new Dictionary<string, string>();
		this.packColors = new Dictionary<string, string>();
		this.packShopIds = new Dictionary<string, string>();
	}

	// we use as keys both the enums as ints and the packNames as strings
	[ProtoMember(1, OverwriteList = true)]
	public Dictionary<int, string> packIDs;

	/// <summary>
	/// Keyed by pack name strings, unlike packIDs, which is keyed by the integer enum value.
	/// </summary>
	[ProtoMember(2, OverwriteList = true)]
	public Dictionary<string, string> packTitles;

	[ProtoMember(3, OverwriteList = true)]
	public Dictionary<string, int> totalLevels;

	[ProtoMember(4, OverwriteList = true)]
	public Dictionary<string, string> packDescriptions;

	[ProtoMember(5, OverwriteList = true)]
	public Dictionary<string, string> packColors;
	
	[ProtoMember(6, OverwriteList = true)]
	public Dictionary<string, string> packShopIds;
}

[ProtoContract]
public class GamePacksState
{
	public GamePacksState()
	{
		this.completedLevels = new List<int>();
		this.purchasedPacks = new Dictionary<string, bool>();
		// Keyed by a string id, alongside the integer list completedLevels; both hold progress
		// data.
		this.completedLevelsById = new Dictionary<string, int>();
	}

	[ProtoMember(1, OverwriteList = true)]
	public List<int> completedLevels;

	[ProtoMember(2)]
	public bool purchasedAll = false;

	[ProtoMember(3, OverwriteList=true)]
	public Dictionary<string, bool> purchasedPacks;

	[ProtoMember(4)]
	public int startClueCost;

	[ProtoMember(5)]
	public int clueCostIncrement;

	[ProtoMember(6)]
	public int clueCostCap;
	
	[ProtoMember(7, OverwriteList=true)]
	public Dictionary<string, int> completedLevelsById;
}

[ProtoContract]
public class PackPuzzleData
{
	public PackPuzzleData()
	{
		this.levels = new List<LevelPuzzleData>();
	}

	[ProtoMember(1)]
	public string packTitle;

	[ProtoMember(2)]
	public string packID;

	/// <summary>
	/// This member has no OverwriteList, so decoded levels are added to the list the constructor
	/// creates, which starts empty.
	/// </summary>
	[ProtoMember(3)]
	public List<LevelPuzzleData> levels;
	
	[ProtoMember(4)]
	public DetectiveType detectiveType;
}

[ProtoContract]
public class PackStateData
{
	public PackStateData()
	{
		this.levels = new List<LevelStateData>();
	}

	[ProtoMember(1)]
	public List<LevelStateData> levels;

	[ProtoMember(2)]
	public string dataVersion;
}

[ProtoContract]
public class LevelPuzzleData
{
	public LevelPuzzleData()
	{	
		this.targetWords = new List<string>();
		this.targetWordsPositions = new List<WordPositionIndexes>();
		this.extraWordsToFind = new List<string>();
		this.extraWordPositions = new List<WordPositionIndexes>();
	}

	[ProtoMember(1)]
	public int columns;

	[ProtoMember(2)]
	public int rows;
		
	[ProtoMember(3)]
	public string grid;

	[ProtoMember(4, OverwriteList = true)]
	public int[] detectivesInWords;

	[ProtoMember(5, OverwriteList = true)]
	public int[] detectivesInGrid;

	[ProtoMember(6, OverwriteList = true)]
	public int[] murderersInGrid;
		
	[ProtoMember(7, OverwriteList = true)]
	public List<string> targetWords;
	
	[ProtoMember(8, OverwriteList = true)]
	public List<WordPositionIndexes> targetWordsPositions;
		
	[ProtoMember(9, OverwriteList = true)]
	public List<string> extraWordsToFind;
	
	[ProtoMember(10, OverwriteList = true)]
	public List<WordPositionIndexes> extraWordPositions;
	
	[ProtoMember(11)]
	public string levelID;

	/// <summary>
	/// Copies the list into a new array, so later changes to the caller's list do not alter the
	/// stored entry; for example [12, 13, 14] adds one entry with indexes {12, 13, 14}, and an
	/// empty list adds an entry with a zero-length array.
	/// </summary>
	public void AddTargetWordPositions(List<int> positions)
	{
		WordPositionIndexes wp = new WordPositionIndexes();
		wp.indexes = new int[positions.Count];
		for (int i = 0; i < positions.Count; i++)
		{
			wp.indexes[i] = positions[i];
		}
		this.targetWordsPositions.Add(wp);
	}

	/// <summary>
	/// Returns the stored arrays themselves, not copies, so writing into a returned array changes
	/// this level's saved positions.
	/// </summary>
	public List<int[]> GetTargetWordPositions()
	{
		List<int[]> result = new List<int[]>();
		for(int i = 0; i < this.targetWordsPositions.Count; i++)
		{
			result.Add(this.targetWordsPositions[i].indexes);
		}
		return result;
	}

	/// <summary>
	/// Works like AddTargetWordPositions but appends to extraWordPositions.
	/// </summary>
	public void AddExtraWordPositions(List<int> positions)
	{
		WordPositionIndexes wp = new WordPositionIndexes();
		wp.indexes = new int[positions.Count];
		for (int i = 0; i < positions.Count; i++)
		{
			wp.indexes[i] = positions[i];
		}
		this.extraWordPositions.Add(wp);
	}

	public List<int[]> GetExtraWordPositions()
	{
		List<int[]> result = new List<int[]>();
		for (int i = 0; i < this.extraWordPositions.Count; i++)
		{
			result.Add(this.extraWordPositions[i].indexes);
		}
		return result;
	}
}

[ProtoContract]
public class LevelStateData
{
	/// <summary>
	/// These defaults apply to a newly built level state and stay in place for any field the
	/// decoded data does not set.
	/// </summary>
	public LevelStateData()
	{
		this.lettersRevealed = new List<bool>();
		this.wordsFound = new List<string>();
		this.wordsForClueFoundCount = 0;
		this.dataVersion = "0";
		this.clueCost = 3;
	}

	[ProtoMember(1)]
	public string secretWord;

	[ProtoMember(2)]
	public int detectivesInSecretWord;

	[ProtoMember(3)]
	public int detectivesInSecretGrid;

	[ProtoMember(4)]
	public int cluesUsed;

	[ProtoMember(5)]
	public int clues;

	[ProtoMember(6, OverwriteList = true)]
	public List<bool> lettersRevealed;
	
	[ProtoMember(7, OverwriteList = true)]
	public List<string> wordsFound;

	[ProtoMember(8)]
	public int wordsForClueFoundCount;

	[ProtoMember(9)]
	public int clueCost;
	
	[ProtoMember(10)]
	public string dataVersion;
}

[ProtoContract]
public class WordPositionIndexes
{
    /// <summary>
    /// Wraps one index array so a list of them can be encoded as repeated messages.
    /// </summary>
    [ProtoMember(1, OverwriteList = true)]
    public int[] indexes;
}

[ProtoContract]
public class WordsDictionary
{
    public WordsDictionary()
    {
        this.words = new List<string>();
    }

    [ProtoMember(1, OverwriteList = true)]
    public List<string> words;
}

[ProtoContract]
public enum DetectiveType
{
	[ProtoEnum(Name = "Default", Value = 0)]
	DEFAULT = 0,
	/// <summary>
	/// Aliases share the numeric value of a named member, and C# allows the forward references
	/// below; since the value is what gets encoded, OLD_WOMEN (2) decodes back as a value equal to
	/// MARPLE, and Standard and DIGITAL decode as DEFAULT (0).
	/// </summary>
	Standard = DEFAULT,
	DIGITAL = DEFAULT,
	GENTLEMAN = POIROT,
	OLD_WOMEN = MARPLE,
	WFC = TOMMY,
	WFH = TUPPENCE,
	Adventure = RACE,
	[ProtoEnum(Name = "Poirot", Value = 1)]
	POIROT = 1,
	[ProtoEnum(Name = "Marple", Value = 2)]
	MARPLE = 2,
	[ProtoEnum(Name = "Tommy", Value = 3)]
	TOMMY = 3,
	[ProtoEnum(Name = "Tuppence", Value = 4)]
	TUPPENCE = 4,
	[ProtoEnum(Name = "Race", Value = 5)]
	RACE = 5,
	[ProtoEnum(Name = "Battle", Value = 6)]
	BATTLE = 6
}
