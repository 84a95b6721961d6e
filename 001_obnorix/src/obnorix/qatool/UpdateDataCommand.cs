/*
 * Command in the QA tool that rewrites saved progress to match a QADataVO carried by the event. It
 * wipes and rebuilds the packs state, marks every pack before editedPack as fully complete and the
 * rest as zero, then sets each level of the edited pack: clue count, data version, completion
 * fraction and an optional halved letter list. If QAToolView.BREAK_LEVEL is set, the edited pack's
 * level list is doubled. Finally the GamePacksState and each dirty pack's state are serialized
 * with ProtoLoader, encrypted and written to disk, after all edits are done.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.command.impl;
using obnorix.gamescene;

namespace obnorix.qatool
{
    public class UpdateDataCommand : EventCommand
    {
        /// <summary>
        /// Set from evt.data at the top of Execute; the cast fails if the event carries another
        /// type.
        /// </summary>
        private QADataVO eventData;

        [Inject]
        public PuzzleData puzzleData { get; set; }

        public override void Execute()
        {
            eventData = (QADataVO)evt.data;

            int i = 0;
            string packId;

            // Create default game puzzle state
            CreateNewStateData();
            // Reboot game puzzle data
            puzzleData.InitGamePuzzleData();

            // Emptied so that only packs marked during this run are written at the end.
            puzzleData.dirtyPacks.Clear();

            UserData.SetValue(UserData.PLAYED_FIRST_PUZZLE, true);

            foreach (int packIndex in puzzleData.gamePuzzleData.packIDs.Keys)
            {
                if (packIndex >= 0)
                {
                    // Create default pack state
                    CreateStateData(packIndex);
                }
            }

            packId = string.Empty;
            // Update pack states to fake progress
            i = 0;
            foreach (int packIndex in puzzleData.gamePuzzleData.packIDs.Keys)
            {
                packId = puzzleData.gamePuzzleData.packIDs[packIndex];
                // With editedPack 3, packs 0 to 2 get their totalLevels count as completed, and
                // pack 3 and later get 0.
                if (packIndex < eventData.editedPack && packIndex >= 0)
                {
                    puzzleData.gamePuzzleState.completedLevelsById[packId] = puzzleData.gamePuzzleData.totalLevels[packId];
                }
                else
                {
                    puzzleData.gamePuzzleState.completedLevelsById[packId] = 0;
                }

                // Every pack is marked dirty, so all pack state files are rewritten below.
                puzzleData.dirtyPacks.Add(packIndex);
            }

            puzzleData.dirtyPacks.Add(eventData.editedPack);
            // editedPack must be a key of packIDs; its state was just recreated empty by
            // CreateStateData.
            packId = puzzleData.gamePuzzleData.packIDs[eventData.editedPack];
            // Update levels state
            PackStateData packState = puzzleData.packsState[packId];
            PackPuzzleData packData = puzzleData.packsPuzzle[packId];

            i = 0;
            int packProgress = 0;
            // Runs over the edited pack's totalLevels entries; packData.levels needs at least as
            // many.
            for (; i < packState.levels.Count; i++)
            {
                // Add clues to level
                if (eventData.levelClues.Count > i)
                {
                    // The clue value is multiplied by 99 and floored: 0.5 gives 49, since 49.5
                    // rounds down.
                    packState.levels[i].clues = Mathf.FloorToInt(eventData.levelClues[i] * 99);
                }

                packState.levels[i].dataVersion = puzzleData.GetPuzzleVersion(eventData.editedPack, i);

                // Mark letters as revealed
                if (eventData.levelCompleted.Count > i)
                {
                    // Only an exact 1 counts toward packProgress; a fraction reveals letters but
                    // does not complete the level.
                    CompleteLevel(packState.levels[i], packData.levels[i], eventData.levelCompleted[i], i);
                    if (eventData.levelCompleted[i] == 1)
                    {
                        packProgress++;
                    }
                }

                // Runs after CompleteLevel, so it trims the letter list that CompleteLevel just
                // built.
                if (eventData.oldData.Count > i && eventData.oldData[i])
                {
                    EmulateOldData(packState.levels[i], packData.levels[i]);
                }
            }

            // Replaces the 0 set earlier; levelCompleted [1, 0.5, 1] stores 2.
            puzzleData.gamePuzzleState.completedLevelsById[puzzleData.gamePuzzleData.packIDs[eventData.editedPack]] = packProgress;

            // Doubles the level list by cycling: levels A, B, C become A, B, C, A, B, C, and the
            // second half refers to the same LevelStateData objects.
            if (QAToolView.BREAK_LEVEL)
            {
                List<LevelStateData> levelsStateResized = new List<LevelStateData>();
                int levelsResizedCount = Mathf.FloorToInt(packState.levels.Count * 2);
                i = 0;
                int levelState = 0;
                for (; i < levelsResizedCount; i++)
                {
                    levelsStateResized.Add(packState.levels[levelState]);
                    levelState++;
                    if (levelState == packState.levels.Count)
                        levelState = 0;
                }

                packState.levels = levelsStateResized;
            }

            // Writing Game Pack State
            string filePath = Path.Combine(GameData.DATA_STATE_DIRECTORY, GameData.GAME_PACKS_STATE_FILE_NAME);
            // The bytes are serialized first and then encrypted; the file holds only the encrypted
            // form.
            byte[] bytes = ProtoLoader.serializeProtoObject<GamePacksState>(puzzleData.gamePuzzleState);
            byte[] encryptedBytes = Encryption.Encrypt(bytes);
            File.WriteAllBytes(filePath, encryptedBytes);

            // Write Pack State
            if (puzzleData.dirtyPacks.Count > 0)
            {
                foreach (int packIndex in puzzleData.dirtyPacks)
                {
                    // Each dirty index maps to its pack ID, which names both the file and the
                    // packsState entry.
                    filePath = Path.Combine(GameData.DATA_STATE_DIRECTORY, "pack_state_" + puzzleData.gamePuzzleData.packIDs[packIndex] + ".bytes");
                    bytes = ProtoLoader.serializeProtoObject<PackStateData>(puzzleData.packsState[puzzleData.gamePuzzleData.packIDs[packIndex]]);
                    encryptedBytes = Encryption.Encrypt(bytes);
                    File.WriteAllBytes(filePath, encryptedBytes);
                }
            }

            puzzleData.dirtyPacks.Clear();
        }

        /// <summary>
        /// Keeps the first half of lettersRevealed, rounding up: 5 entries give a limit of 2.5, so
        /// indexes 0 to 2 stay; an empty list is left alone and its dataVersion is kept.
        /// </summary>
        private void EmulateOldData(LevelStateData stateData, LevelPuzzleData levelData)
        {
            if (stateData.lettersRevealed.Count > 0)
            {
                List<bool> lettersRevealed = new List<bool>();
                for (int i = 0; i < stateData.lettersRevealed.Count * 0.5f; i++)
                {
                    lettersRevealed.Add(stateData.lettersRevealed[i]);
                }

                stateData.lettersRevealed = lettersRevealed;
                stateData.dataVersion = "newDataVersion";
            }
        }

        /// <summary>
        /// Fills a level's state from a completion fraction: 0 leaves it untouched, 1 adds every
        /// target word and reveals all letters, and any other value reveals the first floor(letters
        /// times fraction) letters and adds no words. For 10 letters and 0.35, 3 letters are
        /// revealed. Values above 1 are capped at the list length, and negative values reveal none.
        /// </summary>
        private void CompleteLevel(LevelStateData stateData, LevelPuzzleData levelData, float completed, int index)
        {
            if (completed == 0)
            {
                return;
            }

            if (completed == 1)
            {
                foreach (string word in levelData.targetWords)
                {
                    stateData.wordsFound.Add(word);
                }
            }

            int numLettersInLevel = puzzleData.NumLettersInLevel(levelData);

            // The list is rebuilt at the level's letter count, discarding whatever it held.
            stateData.lettersRevealed.Clear();
            for (int i = 0; i < numLettersInLevel; i++)
            {
                stateData.lettersRevealed.Add(false);
            }

            if (completed == 1)
            {
                for (int i = 0; i < stateData.lettersRevealed.Count; i++)
                {
                    stateData.lettersRevealed[i] = true;
                }
            }
            else
            {
                for (int i = 0; i < stateData.lettersRevealed.Count; i++)
                {
                    stateData.lettersRevealed[i] = false;
                }

                int numLettersRevealed = Mathf.FloorToInt(numLettersInLevel * completed);
                for (int i = 0; i < numLettersRevealed && i < stateData.lettersRevealed.Count; i++)
                {
                    stateData.lettersRevealed[i] = true;
                }
            }
        }

        /// <summary>
        /// Builds an empty PackStateData with one LevelStateData per level of the pack, then adds
        /// or replaces its packsState entry.
        /// </summary>
        private void CreateStateData(int packIndex)
        {
            PackStateData data = new PackStateData();
            string packId = puzzleData.gamePuzzleData.packIDs[packIndex];
            int levelSize = puzzleData.gamePuzzleData.totalLevels[packId];

            for (int i = 0; i < levelSize; i++)
            {
                data.levels.Add(new LevelStateData());
            }

            if (!puzzleData.packsState.ContainsKey(packId))
            {
                puzzleData.packsState.Add(packId, data);
            }
            else
            {
                puzzleData.packsState[packId] = data;
            }
        }

        /// <summary>
        /// Starts a new GamePacksState with zero completed levels for every pack ID, truncates or
        /// creates the state files as empty, and empties packsState if it has entries.
        /// </summary>
        private void CreateNewStateData()
        {
            puzzleData.gamePuzzleState = new GamePacksState();
            foreach (string packId in puzzleData.gamePuzzleData.packIDs.Values)
            {
                if (!puzzleData.gamePuzzleState.completedLevelsById.ContainsKey(packId))
                {
                    puzzleData.gamePuzzleState.completedLevelsById.Add(packId, 0);
                }
                else
                {
                    puzzleData.gamePuzzleState.completedLevelsById[packId] = 0;
                }
            }

            string filePath = Path.Combine(GameData.DATA_STATE_DIRECTORY, GameData.GAME_PACKS_STATE_FILE_NAME);
            File.WriteAllBytes(filePath, new byte[0]);

            // Pack State
            foreach (string packId in puzzleData.gamePuzzleData.packIDs.Values)
            {
                filePath = Path.Combine(GameData.DATA_STATE_DIRECTORY, "pack_state_" + packId + ".bytes");

                File.WriteAllBytes(filePath, new byte[0]);
            }

            if (puzzleData.packsState != null && puzzleData.packsState.Count > 0)
            {
                puzzleData.packsState.Clear();

                foreach (string packId in puzzleData.gamePuzzleData.packIDs.Values)
                {
                    if (!puzzleData.gamePuzzleState.completedLevelsById.ContainsKey(packId))
                    {
                        puzzleData.gamePuzzleState.completedLevelsById.Add(packId, 0);
                    }
                    else
                    {
                        puzzleData.gamePuzzleState.completedLevelsById[packId] = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the text of assetHash.bytes in the persistent data path, the same folder as
        /// DATA_STATE_DIRECTORY, or an empty string when the file is absent.
        /// </summary>
        private string GetLastHash()
        {
            string path = Path.Combine(Application.persistentDataPath, "assetHash.bytes");
            if (!File.Exists(path))
            {
                return string.Empty;
            }

            return File.ReadAllText(path);
        }
    }
}
