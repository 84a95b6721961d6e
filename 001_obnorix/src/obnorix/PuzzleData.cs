/*
 * Holds the loaded puzzle definitions and the player's progress for word-puzzle packs. Integer
 * pack indexes are mapped to string pack ids through gamePuzzleData.packIDs, and those ids key the
 * puzzle and state dictionaries. SelectPack and then SelectLevel set the current pack, level
 * puzzle and level state, which most per-level methods (stars, extra words, clues, detective type)
 * read. Progress is judged in two ways: per-pack completed-level counts in gamePuzzleState, and
 * per-level found-word lists in packsState. Methods that rewrite a level's state record the pack
 * index in dirtyPacks. Multiplayer scoring and secret-word selection work on the shared LevelData
 * instance held in level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using obnorix;
using DG.Tweening;
using obnorix.gamescene;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.Advertisements;
using strange.extensions.mediation.api;
using UnityEngine.Networking;
using System.Linq;
using strange.extensions.signal.impl;

namespace obnorix
{
    public class PuzzleData 
    {
		public MultiplayerChallengeData multiplayerChallenge;
        //puzzle data
        public GamePacksData gamePuzzleData;
        //state data
        public GamePacksState gamePuzzleState;

        /// <summary>
        /// Puzzle definitions and player state per pack, keyed by the pack id string that
        /// gamePuzzleData.packIDs maps each integer pack index to; most index-based methods go
        /// through that map first.
        /// </summary>
        public Dictionary<string, PackPuzzleData> packsPuzzle;
        public Dictionary<string, PackStateData> packsState;
        public Dictionary<string, Sprite> bookCovers;

        /// <summary>
        /// Current selection written by SelectPack and SelectLevel. GetStarsCount,
        /// GetExtraWordsFound and GetWordsForNextStar read these fields, so SelectPack must run
        /// before SelectLevel, and both must run before those calls.
        /// </summary>
        public PackPuzzleData pack;
        public PackStateData packState;

        /// <summary>
        /// Shared LevelData, created once in the constructor and given this instance; clue
        /// counters, revealed-target flags and the multiplayer word lists are read from it rather
        /// than from levelPuzzle.
        /// </summary>
        public LevelData level;
        public LevelPuzzleData levelPuzzle;
        public LevelStateData levelState;

        public int levelNumber;
		public int packNumber;        

        /// <summary>
        /// Indexes of packs whose level state was rewritten by ResetLevel or MakeLevelComplete,
        /// kept free of duplicates by PackIsDirty.
        /// </summary>
        public List<int> dirtyPacks;

        public static bool UNLOCK_ALL = false;

        public static Color PACK_COLOR = new Color32(43, 99, 217, 255);
        public static Color PACK_TITLE_COLOR = new Color32(255, 255, 255, 255);

		/// <summary>
		/// Star thresholds are fractions of a word budget: the level's extra-word count minus its
		/// target-word count, times TOTAL_WORD_STAR_RATIO, rounded up. One star needs strictly more
		/// than ONE_STAR_RATIO of that budget; two and three stars need at least their ratio.
		/// </summary>
		private float TOTAL_WORD_STAR_RATIO = 0.8f;
		private float ONE_STAR_RATIO = 0.09f;
		private float TWO_STAR_RATIO = 0.25f;
		private float THREE_STAR_RATIO = 0.5f;

        /// <summary>
        /// Only the dictionaries, the shared LevelData and the dirty list are created here;
        /// gamePuzzleData and gamePuzzleState must be assigned before InitGamePuzzleData or any
        /// lookup by pack index.
        /// </summary>
        public PuzzleData()
        {            
            packsPuzzle = new Dictionary<string, PackPuzzleData>();
            packsState = new Dictionary<string, PackStateData>();
            level = new LevelData(this);
            dirtyPacks = new List<int>();
        }

		/// <summary>
		/// Must run after gamePuzzleData is loaded; packs already loaded are kept, and Add throws
		/// if two indexes map to the same pack id or if packsState was not emptied first.
		/// </summary>
		public void InitGamePuzzleData()
		{
            foreach (string key in gamePuzzleData.packIDs.Values)
            {
                packsPuzzle.TryAdd(key, new PackPuzzleData());
                packsState.Add(key, new PackStateData());
            }
		}

        /// <summary>
        /// Returns the first non-negative pack index, in packIDs key enumeration order, whose
        /// completed-level count differs from its total; if every such pack is finished it returns
        /// 0. Negative indexes are skipped, as in GetVisiblePacks.
        /// </summary>
        public int LastUnlockedPack()
        {
            foreach (int pack in gamePuzzleData.packIDs.Keys)
            {
                if (pack >= 0)
                {
                    string packId = gamePuzzleData.packIDs[pack];
                    if (gamePuzzleState.completedLevelsById[packId] != gamePuzzleData.totalLevels[packId])
                    {
                        return pack;
                    }
                }
            }

            return 0;
        }

		/// <summary>
		/// The default 100000 is a sentinel meaning "use packNumber". Scanning from the last level
		/// down, this returns the highest index above 0 whose previous level is complete and which
		/// still has unfound target words. Example: five levels with 0–2 done and 3 not: i=4 fails
		/// on level 3, i=3 passes, result 3. With no match, or no saved level states, the result is
		/// 0.
		/// </summary>
		public int LastUnlockedLevel(int pack = 100000)
        {
            int searchPack = packNumber;
			if (pack != 100000)
            {
                searchPack = pack;
            }
            
			string packId = gamePuzzleData.packIDs[searchPack];
			PackPuzzleData packPuzzle = packsPuzzle[packId];
            PackStateData packState = packsState[packId];
            
            if (packState == null || packState.levels.Count == 0)
            {
                return 0;
            }

			for (int i = packPuzzle.levels.Count - 1; i >= 0; i--)
			{
                if (i != 0 && IsLevelCompleted(searchPack, i - 1) && HasWordsToBeSolved(searchPack, i))
                {
                    return i;
                }
			}

			return 0;            
        }
        
        /// <summary>
        /// Missing or null state at any step counts as unsolved (true); otherwise the level stays
        /// unsolved while any target word is absent from wordsFound. IsLevelCompleted and therefore
        /// IsLevelLocked and LastUnlockedLevel rest on this.
        /// </summary>
        public bool HasWordsToBeSolved(int pack, int level)
        {
            string packId = gamePuzzleData.packIDs[pack];

            if (!packsState.ContainsKey(packId) || packsState[packId] == null || packsState[packId].levels == null || packsState[packId].levels[level] == null || packsState[packId].levels[level].lettersRevealed == null)
            {
                return true;
            }
            
            foreach (string word in packsPuzzle[packId].levels[level].targetWords)
            {
                if (!packsState[packId].levels[level].wordsFound.Contains(word))
                {
                    return true;
                }
            }

            return false;
        }

		/// <summary>
		/// Creates an empty state for a pack id that has none, so packState always points at a
		/// stored entry after selection.
		/// </summary>
		public void SelectPack(int index)
		{            
            packNumber = index;
			string packId = gamePuzzleData.packIDs[index];            
			pack = packsPuzzle[packId];

			if (!packsState.ContainsKey(packId))
			{
				packsState.Add(packId, new PackStateData());
			}
			packState = packsState[packId];
		}

		/// <summary>
		/// Saved state is reused when present; otherwise a state is built with one unrevealed flag
		/// per letter across the target words, e.g. targets CAT and DOGS give seven false flags.
		/// </summary>
		public void SelectLevel(int levelIndex)
		{
            levelNumber = levelIndex;
            levelPuzzle = pack.levels[levelIndex];

            if (packState.levels == null || packState.levels.Count <= levelIndex || packState.levels[levelIndex] == null)
            {
                LevelStateData state = new LevelStateData();

                int numLetters = NumLettersInLevel(levelPuzzle);
                for (int i = 0; i < numLetters; i++)
                {
                    state.lettersRevealed.Add(false);
                }

                // A missing or short list is filled with blank states up to this level first.
                if (packState.levels == null)
                {
                    packState.levels = new List<LevelStateData>();
                }
                while (packState.levels.Count <= levelIndex)
                {
                    packState.levels.Add(new LevelStateData());
                }
                packState.levels[levelIndex] = state;
            }

            levelState = packState.levels[levelIndex];
		}        

        /// <summary>
        /// When IsPackCompleted is true (including when the next pack already has progress) the
        /// full level total is reported even if this pack's stored count is lower.
        /// </summary>
        public int GetSolvedLevels(int packIndex)
        {
            if (IsPackCompleted(packIndex))
            {
                return gamePuzzleData.totalLevels[gamePuzzleData.packIDs[packIndex]];
            }
            else
            {
                return gamePuzzleState.completedLevelsById[gamePuzzleData.packIDs[packIndex]];
            }
        }

        /// <summary>
        /// Pack 0 is always open. Any other pack opens only when the previous pack's completed
        /// count equals its total and this pack's count does not exceed its own total, so a partly
        /// done previous pack keeps it locked.
        /// </summary>
        public bool IsPackLocked(int packIndex)
        {
            if (packIndex == 0)
            {
                return false;
            }

            string packId = gamePuzzleData.packIDs[packIndex];
            string prevPackId = gamePuzzleData.packIDs[packIndex - 1];

			if (gamePuzzleState.completedLevelsById[prevPackId] == gamePuzzleData.totalLevels[prevPackId] && gamePuzzleState.completedLevelsById[packId] <= gamePuzzleData.totalLevels[packId])
            {
                return false;
            }

            return true;
        }

		/// <summary>
		/// The stored completion count is raised to this level's number plus one, the highest
		/// completed level; finishing an earlier level never lowers it.
		/// </summary>
		public void EndLevel()
		{
            MakeLevelComplete(packNumber, levelNumber);
			gamePuzzleState.completedLevelsById[GetPackId()] = Math.Max(gamePuzzleState.completedLevelsById[GetPackId()], levelNumber + 1);              
		}

		//Level data//////////////////////////////////////////		
  
   		public int GetExtraWordsFound(int levelIndex)
   		{
   			LevelStateData state = packState.levels[levelIndex];
   
   			int count = 0;
   			foreach (string word in state.wordsFound)
   			{
   				if (pack.levels[levelIndex].extraWordsToFind.Contains(word))
   				{
   					count++;
   				}
   			}
   
   			return count;   
   		}

		/// <summary>
		/// Uses the LevelData fields and counts the words of levelState.wordsFound that are not
		/// target words. Example: maxWords 20, one star, 3 extra words found gives ceil(0.25 * 20)
		/// - 3 = 2.
		/// </summary>
		public int GetWordsForNextStar()
		{
			int stars = GetStarsCount();
			if (stars == 3)
			{
				return 0;
			}

			// A budget of zero or less makes every needed count zero or negative, so the result
			// clamps to 0.
			int maxWords = level.extraWordsToFind.Count - level.targetWords.Count;
			maxWords = Mathf.CeilToInt(maxWords * TOTAL_WORD_STAR_RATIO);

			int needed = 0;
			if (stars == 0)
			{
				needed = Mathf.CeilToInt(ONE_STAR_RATIO * maxWords);
			}
			else if (stars == 1)
			{			
				needed = Mathf.CeilToInt(TWO_STAR_RATIO * maxWords);
			}
			else if (stars == 2)
			{
				needed = Mathf.CeilToInt(THREE_STAR_RATIO * maxWords);
			}

			int leftToEarn = needed - levelState.wordsFound.Count(w => !level.targetWords.Contains(w));
			// Finding more non-target words than needed would give a negative count; it is
			// reported as 0.
			if (leftToEarn < 0)
			{
				leftToEarn = 0;
			}

			return leftToEarn;
		}            
        
        /// <summary>
        /// Without an argument this rates levelNumber, clamped to the selected pack's last level; a
        /// non-negative index rates that level instead. Example: 30 extra words and 5 targets give
        /// a budget of ceil(25 × 0.8) = 20. Two non-target finds give 0.1 (one star), five give
        /// 0.25 (two stars), and ten give 0.5 (three stars).
        /// </summary>
        public int GetStarsCount(int levelIndex = -1)
		{

            int pLevel = levelNumber;
            if (pLevel >= pack.levels.Count)
            {
                pLevel = pack.levels.Count - 1;
            }

            LevelPuzzleData puzzleData = pack.levels[pLevel];
            LevelStateData stateData = packState.levels[pLevel];

            if (levelIndex != -1)
            {
                pLevel = levelIndex;
                puzzleData = pack.levels[levelIndex];
                stateData = packState.levels[levelIndex];
            }
			// Counts the found words that are not target words against maxWords.
			int extraWordsFound = stateData.wordsFound.Count(w => !puzzleData.targetWords.Contains(w));
            // A level with no found words scores 0 before any ratio is taken.
            if (stateData.wordsFound.Count == 0)
            {
                return 0;
            }            

			int maxWords = puzzleData.extraWordsToFind.Count;
			maxWords -= puzzleData.targetWords.Count;
            maxWords = Mathf.CeilToInt(maxWords * TOTAL_WORD_STAR_RATIO);            
			float percentage = (float)extraWordsFound / maxWords;

            int stars = 0;
			if (percentage > ONE_STAR_RATIO)
            {
                stars = 1;
            }
            if (percentage >= TWO_STAR_RATIO)
            {
                stars = 2;
            }
			if (percentage >= THREE_STAR_RATIO)
            {
                stars = 3;
            }            			

			// A budget of zero or less, or one that does not exceed the target-word count, always
			// gives three stars and overrides the ratio computed above. Example: 10 extra words
			// and 8 targets give a budget of ceil(2 × 0.8) = 2, and 2 − 8 ≤ 0 gives three stars.
			if ((maxWords <= 0) || (maxWords - puzzleData.targetWords.Count) <= 0)
			{
				stars = 3;
			}

            return stars;
		}			

		/// <summary>
		/// Progress recorded in the next pack (a non-zero completed count) marks this pack complete
		/// whatever its own count; otherwise its count must reach its level total. The last pack
		/// has no next entry and is judged by its own count only.
		/// </summary>
		public bool IsPackCompleted(int packIndex)
		{
            if (gamePuzzleData.packIDs.ContainsKey(packIndex + 1))
            {
                string nextPackId = gamePuzzleData.packIDs[packIndex + 1];
                if (gamePuzzleState.completedLevelsById[nextPackId] != 0)
                {
                    return true;
                }
			}
			
			return gamePuzzleState.completedLevelsById[gamePuzzleData.packIDs[packIndex]] >= gamePuzzleData.totalLevels[gamePuzzleData.packIDs[packIndex]];
		}	

		/// <summary>
		/// Sums the lengths of target words only; this sizes the lettersRevealed lists built in
		/// SelectLevel, ResetLevel and MakeLevelComplete.
		/// </summary>
		public int NumLettersInLevel(LevelPuzzleData level)
		{
            int numLetters = 0;
            foreach (string word in level.targetWords)
            {
                numLetters += word.Length;
            }
            return numLetters;
		}

		/// <summary>
		/// Adds 1 per word plus a length bonus to level.wordsForClueFoundCount. In pack 0 every
		/// word adds length − 1; elsewhere only words longer than three letters do. Example: a
		/// five-letter word adds 5 in any pack, while a three-letter word adds 3 in pack 0 and 1
		/// elsewhere.
		/// </summary>
		public void AddClueForWord(string word)
		{			
			level.wordsForClueFoundCount++;

            int amount = 0;
            //First pack
            if (packNumber == 0)
            {
                amount = word.Length - 1;
            }
            else
            {
                amount = word.Length > 3 ? word.Length - 1 : 0;
            }
			level.wordsForClueFoundCount += amount;			
		}

		/// <summary>
		/// Clue progress rises by length − 1 (1 plus length − 2). The score starts at the base, the
		/// secret word adds twice the base, and one more base is added once if any tile is a
		/// detective or revealed tile. Example: a five-letter secret word over a revealed tile
		/// scores 24 + 48 + 24 = 96, which also goes to player.UpdateScore.
		/// </summary>
		public WordScoreVO AddClueForMultiplayerWord(SubmitWordVO wordVO, Player player, string multiplayerSecretWord)
		{
			string word = wordVO.word;			
			level.wordsForClueFoundCount++;

			int amount = word.Length - 2;
			level.wordsForClueFoundCount += amount;

			WordScoreVO wordScore = GetBaseScoreForWord(word);

			int score = wordScore.baseScore;

			if (word == multiplayerSecretWord){
				score += 2 * wordScore.baseScore;
			}

			foreach (GridTileView tile in wordVO.tiles) {
				if (tile.isDetective){
					score += wordScore.baseScore;
					break;
				} else if (tile.revealed) {
					score += wordScore.baseScore;
					break;
				}
			}

			wordScore.totalScore = score;
			player.UpdateScore (wordScore.totalScore);

			return wordScore;
		}

		/// <summary>
		/// Words under three letters return the object without setting baseScore. Three letters
		/// give 9, and each further letter adds 6, 9, 12 and so on in turn: four letters give 15,
		/// five give 24, six give 36.
		/// </summary>
		private WordScoreVO GetBaseScoreForWord(string word)
		{
			WordScoreVO wordScoreVO = new WordScoreVO();

			if (word.Length < 3){
				return wordScoreVO;
			}

			int baseScore = 11 - 2;

			for (int i = 0; i < word.Length -3; i++)
			{
				baseScore += 3 + (i + 1) * 3;
			}

			wordScoreVO.baseScore = baseScore;
			return wordScoreVO;
		}

        /// <summary>
        /// Raises the current level's clue cost by GameData.CLUE_COST_INCREMENT, never above
        /// GameData.CLUE_COST_CAP.
        /// </summary>
        public void UpdateClueCostForLevel()
        {
            level.clueCost += GameData.CLUE_COST_INCREMENT;

            if (level.clueCost > GameData.CLUE_COST_CAP)
            {
                level.clueCost = GameData.CLUE_COST_CAP;
            }
        }

        /// <summary>
        /// targetWords and targetWordsRevealed are parallel lists matched by index; a word that is
        /// not a target returns false here and is ignored by RevealWord.
        /// </summary>
        public bool IsTargetWordRevealed(string word)
        {
            int index = level.targetWords.IndexOf(word);
            if (index != -1)
            {
                return level.targetWordsRevealed[index];
            }
            return false;
        }

        public void RevealWord(string word)
        {
            int index = level.targetWords.IndexOf(word);
            if (index != -1)
            {
                level.targetWordsRevealed[index] = true;
            }
        }

        /// <summary>
        /// This overload judges a word hidden by its revealed flag, while the overload below judges
        /// by wordsFound, so they can differ for a word flagged revealed but not found.
        /// </summary>
        public List<string> GetHiddenTargetWords(LevelData level)
        {
            List<string> hidden = new List<string>();

            for (int i = 0; i < level.targetWordsRevealed.Count; i++)
            {
                if (level.targetWordsRevealed[i] == false)
                {
                    hidden.Add(level.targetWords[i]);
                }
            }

            return hidden;
        }

        public List<string> GetHiddenTargetWords(LevelPuzzleData levelPuzzle, LevelStateData levelState)
        {
            List<string> hidden = new List<string>();

            for (int i = 0; i < levelPuzzle.targetWords.Count; i++)
            {
                if (levelState.wordsFound.Contains(levelPuzzle.targetWords[i]) == false)
                {
                    hidden.Add(levelPuzzle.targetWords[i]);
                }
            }

            return hidden;
        }
        
		/// <summary>
		/// With a level state selected, positions come from level.extraWordPositions at the word's
		/// index in level.extraWordsToFind, so the word must be in that list. Without one, the
		/// grid's own extraWordPositions is returned and the word is not used.
		/// </summary>
		public int[] GetWordPositionInGrid(string word, GridData gridData)
		{
			if (levelState != null)
			{
				int index = level.extraWordsToFind.IndexOf(word);
                return level.extraWordPositions[index];
			}

			return gridData.extraWordPositions;
		}        

        //Data manipulation

        public void PackIsDirty(int index)
        {
            if (dirtyPacks.Contains(index) == false)
            {
                dirtyPacks.Add(index);
            }
        }

        public bool IsLevelCompleted(int packIndex, int levelIndex)
        {
            return !HasWordsToBeSolved(packIndex, levelIndex);
        }

        /// <summary>
        /// Clears found words and clues, restores the starting clue cost and rebuilds every letter
        /// flag as unrevealed; the level state must already exist, since it is indexed directly.
        /// </summary>
        public void ResetLevel(int packIndex, int levelIndex)
        {
            string packId = gamePuzzleData.packIDs[packIndex];
            LevelPuzzleData levelPuzzleData = packsPuzzle[packId].levels[levelIndex];
            LevelStateData levelState = packsState[packId].levels[levelIndex];

            int numLetters = NumLettersInLevel(levelPuzzleData);
            levelState.lettersRevealed = new List<bool>();
            levelState.wordsFound = new List<string>();
            levelState.clues = 0;
            levelState.clueCost = GameData.START_CLUE_COST;
            levelState.wordsForClueFoundCount = 0;

            for (int k = 0; k < numLetters; k++)
            {
                levelState.lettersRevealed.Add(false);
            }

            PackIsDirty(packIndex);
        }

        /// <summary>
        /// Also records the pack as purchased, adds any missing target words to wordsFound so
        /// IsLevelCompleted becomes true, and rebuilds the letter flags all revealed.
        /// completedLevelsById is not touched here; EndLevel updates it for the current level.
        /// </summary>
        public void MakeLevelComplete(int packIndex, int levelIndex)
        {
            string packId = gamePuzzleData.packIDs[packIndex];

            if (!gamePuzzleState.purchasedPacks.ContainsKey(packId))
            {
                gamePuzzleState.purchasedPacks.Add(packId, true);
            }
            else
            {
                gamePuzzleState.purchasedPacks[packId] = true;
            }

            LevelPuzzleData levelPuzzleData = packsPuzzle[packId].levels[levelIndex];
            LevelStateData levelState = packsState[packId].levels[levelIndex];

            foreach (string word in levelPuzzleData.targetWords)
            {
                if (levelState.wordsFound.Contains(word) == false)
                {
                    levelState.wordsFound.Add(word);
                }
            }

            int numLetters = NumLettersInLevel(levelPuzzleData);
            levelState.lettersRevealed = new List<bool>();
            for (int k = 0; k < numLetters; k++)
            {
                levelState.lettersRevealed.Add(true);
            }

            PackIsDirty(packIndex);
        }

        /// <summary>
        /// Negative pack indexes are ignored; otherwise every level of the pack is completed in
        /// order through MakeLevelComplete.
        /// </summary>
        public void MakePackComplete(int packIndex)
        {
            if (packIndex < 0)
            {
                return;
            }

            for (int i = 0; i < packsPuzzle[gamePuzzleData.packIDs[packIndex]].levels.Count; i++)
            {
                MakeLevelComplete(packIndex, i);
            }
        }

        //Level lock

        public bool IsLevelLocked(int packIndex, int levelIndex)
        {
            if (levelIndex == 0)
            {
                return false;
            }

            if (IsLevelCompleted(packIndex, levelIndex - 1))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// True once the found words listed among the selected pack's extra words for levelNumber
        /// number at least as many as the shared LevelData's extra list.
        /// </summary>
        public bool HasDiamond()
        {
            return GetExtraWordsFound(levelNumber) >= level.extraWordsToFind.Count;
        }

        //IAP
        public string GetIAPIdForPack(string packId)
        {
            foreach (var item in gamePuzzleData.packShopIds)
            {
                if (item.Value == packId)
                {
                    return item.Key;
                }
            }

            return String.Empty;
        }
        /// <summary>
        /// Only the part before the first underscore is matched, so "bookA_x" and "bookA" find the
        /// same pack; no match gives an empty string.
        /// </summary>
        public string GetPackIdForIAPId(string iapId)
        {
            if (iapId.IndexOf('_') != -1)
            {
                string[] tokens = iapId.Split('_');
                iapId = tokens[0];
            }

            foreach (var item in gamePuzzleData.packShopIds)
            {
                if (item.Key == iapId)
                {
                    return item.Value;
                }
            }

            return String.Empty;
        }
        
        /// <summary>
        /// When a level state exists this returns extra words that are neither target nor already
        /// found. Otherwise it returns unfound target words, walking backwards so Remove can drop
        /// found ones from level.targetWords during the loop. If no unfound target word is left it
        /// falls back to unfound extra words.
        /// </summary>
        public List<string> GetListOfSecretWord(MultiplayerData multiplayerData)
        {
            List<string> strings = new List<string>();
            
            if (levelState != null)
            {
                foreach (string word in level.extraWordsToFind)
                {                    
                    if (level.targetWords.Contains(word) == false && level.wordsFound.Contains(word) == false)
                    {
                        strings.Add(word);
                    }
                }
            }
            else if (level.targetWords != null && level.targetWords.Count > 0)
            {
                for (int i = level.targetWords.Count - 1; i >= 0; i--)
                {
                    string word = level.targetWords[i];

                    if (!multiplayerData.multiplayerGameState.HasFoundWord(word))
                    {
                        strings.Add(word);
                    }
                    else
                    {
                        level.targetWords.Remove(word);
                    }
                }
            }
            if (levelState == null && strings.Count == 0)
            {
                foreach (string word in level.extraWordsToFind)
                {
                    if (!multiplayerData.multiplayerGameState.HasFoundWord(word))
                    {
                        strings.Add(word);
                    }
                }
            }

            return strings;
        }

        /// <summary>
        /// Counts non-negative pack indexes only; LastUnlockedPack also skips negative ones, and
        /// GetDetectiveType treats a negative selected pack as Adventure.
        /// </summary>
        public int GetVisiblePacks()
        {
            int visiblePacks = 0;

            foreach (var pack in gamePuzzleData.packIDs.Keys)
            {
                if (pack >= 0)
                {
                    visiblePacks++;
                }
            }            
            return visiblePacks;
        }

        /// <summary>
        /// Builds columns, rows, comma-joined targets and the grid separated by "|", e.g.
        /// "5|6|CAT,DOG|" followed by the grid, and returns Utils.Md5Sum of it; GetPuzzleVersion
        /// returns the same string unhashed, so the two builders must stay in step.
        /// </summary>
        public string GetPuzzleHash(int pNumber, int lNumber)
        {
            if (packsPuzzle == null)
            {
                return null;
            }
            string packId = gamePuzzleData.packIDs[pNumber];
            PackPuzzleData pack = packsPuzzle[packId];
            LevelPuzzleData level = pack.levels[lNumber];
            
            string source = level.columns + "|" + level.rows + "|" + string.Join(",", level.targetWords.ToArray()) + "|" + level.grid;
            
            return Utils.Md5Sum(source);
        }

        public string GetPuzzleVersion(int pNumber, int lNumber)
        {
            if (packsPuzzle == null)
            {
                return null;
            }
            string packId = gamePuzzleData.packIDs[pNumber];
            PackPuzzleData pack = packsPuzzle[packId];
            LevelPuzzleData level = pack.levels[lNumber];
            
            string source = level.columns + "|" + level.rows + "|" + string.Join(",", level.targetWords.ToArray()) + "|" + level.grid;
            
            return source;
        }

		/// <summary>
		/// Returns null rather than throwing when packNumber has no packIDs entry; EndLevel uses
		/// this id as the completedLevelsById key.
		/// </summary>
		public string GetPackId()
		{
            if (gamePuzzleData.packIDs.ContainsKey(packNumber) == true) {
                return gamePuzzleData.packIDs[packNumber];
            }
            return null;
		}

        /// <summary>
        /// Prefixes the 1-based pack number, e.g. index 0 with id "p" gives "1_p".
        /// </summary>
        public string GetPackIdForAnalytics(int pNumber)
        {
            return (pNumber + 1) + "_" + gamePuzzleData.packIDs[pNumber];
        }

        public string GetLevelId(int pNumber, int lNumber)
        {
            string packId = gamePuzzleData.packIDs[pNumber];
            PackPuzzleData pack = packsPuzzle[packId];
            LevelPuzzleData level = pack.levels[lNumber];

            return level.levelID;
        }

		/// <summary>
		/// No selected pack gives Standard, and a negative pack index gives Adventure. Packs set to
		/// WFC or WFH alternate between the two: a single-target level goes by even or odd
		/// levelNumber, otherwise by the parity of the first unrevealed target's index. Example:
		/// targets 0 and 1 revealed and 2 hidden give index 2, so WFC; if all are revealed the
		/// index stays 0, also WFC.
		/// </summary>
		public DetectiveType GetDetectiveType()
		{
			if (pack == null)
			{
				return DetectiveType.Standard;
			}

			if (packNumber < 0)
			{
				return DetectiveType.Adventure;
			}

			if (pack.detectiveType == DetectiveType.WFC || pack.detectiveType == DetectiveType.WFH)
			{
				if (level.targetWords.Count == 1)
				{
					if (levelNumber % 2 == 0)
					{
						return DetectiveType.WFC;
					}
					else
					{
						return DetectiveType.WFH;
					}
				}

				int index = 0;
				for (int i = 0; i < level.targetWordsRevealed.Count; i++)
				{
					if (level.targetWordsRevealed[i] == false)
					{
						index = i;
						break;
					}
				}

				if (index % 2 == 0)
				{
					return DetectiveType.WFC;
				}
				else
				{
					return DetectiveType.WFH;
				}
			}

			return pack.detectiveType;
		}
    }
}
