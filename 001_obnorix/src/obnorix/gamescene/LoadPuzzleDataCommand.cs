/*
 * Loads the encrypted puzzle pack data and the player's saved pack state, then prepares the pack
 * menu. Execute retains the command and starts LoadLocalData on the MonoBehaviour from the event
 * data. That coroutine decrypts and deserializes GamePacksData, then yields to LoadStateData,
 * which either restores GamePacksState from the state file or builds a new one with
 * CreateStateData. Pack data has to load first because both state paths iterate its packIDs.
 * InitGamePuzzleData runs only after state exists, and then the preloader moves to 65 percent and
 * the command is released.
 */
using System.Collections.Generic;
using System.IO;
using System.Collections;
using ProtoBuf;
using UnityEngine;

namespace obnorix.gamescene
{
    using strange.extensions.command.impl;

    public class LoadPuzzleDataCommand : EventCommand
    {
        private MonoBehaviour gameView;

        [Inject]
        public PuzzleData puzzleData { get; set; }

        [Inject]
        public MultiplayerData multiplayerData { get; set; }

        [Inject]
        public GameData gameData { get; set; }

        public override void Execute()
        {
            Retain();
            
            gameView = evt.data as MonoBehaviour;
            dispatcher.Dispatch(PreloadEvents.INIT_PRELOAD, "Have you got 3 stars?");
            dispatcher.Dispatch(PreloadEvents.UPDATE_PRELOAD_PROGRESS, 0.4f);
            gameView.StartCoroutine(LoadLocalData());

            // This is set on the level in the same call that starts loading, outside the coroutine
            // chain.
            puzzleData.level.multiplayerData = multiplayerData;
        }

        private IEnumerator LoadLocalData()
        {
            string dataPath = Path.Combine(Application.streamingAssetsPath, "data/" + GameData.GAME_PACKS_DATA_FILE_NAME);
            byte[] result = null;
            if (dataPath.Contains("://"))
            {
                WWW www = new WWW(dataPath);
                yield return www;
                result = www.bytes;
            }
            else
            {
                result = File.ReadAllBytes(dataPath);
            }

            byte[] data = Encryption.Decrypt(result);
            puzzleData.gamePuzzleData = ProtoLoader.deserializeProtoObject<GamePacksData>(data);

            // Yielding the state coroutine suspends this one until state loading finishes, and
            // gamePuzzleData is already assigned before LoadStateData reads its packIDs.
            yield return LoadStateData();
        }

        private IEnumerator LoadStateData()
        {
            string statePath = Path.Combine(GameData.DATA_STATE_DIRECTORY, GameData.GAME_PACKS_STATE_FILE_NAME);
            byte[] result = null;
            // If there is no state file, or the file is empty (checked below), the player starts
            // from new state built by CreateStateData.
            if (File.Exists(statePath))
            {
                if (statePath.Contains("://"))
                {
                    WWW www = new WWW(statePath);
                    yield return www;
                    result = www.bytes;
                }
                else
                {
                    result = File.ReadAllBytes(statePath);
                }

                if (result.Length > 0)
                {
                    byte[] data = Encryption.Decrypt(result);
                    puzzleData.gamePuzzleState = ProtoLoader.deserializeProtoObject<GamePacksState>(data);

                    // The clue cost settings are overwritten from the GameData constants on every
                    // load, so values in the saved file never survive a restart.
                    puzzleData.gamePuzzleState.startClueCost = GameData.START_CLUE_COST;
                    puzzleData.gamePuzzleState.clueCostIncrement = GameData.CLUE_COST_INCREMENT;
                    puzzleData.gamePuzzleState.clueCostCap = GameData.CLUE_COST_CAP;

                    //FOR SOME STRANGE REASON THIS IS NULL SOMTIMES
                    if (puzzleData.gamePuzzleState.completedLevelsById == null || puzzleData.gamePuzzleState.completedLevelsById.Count == 0)
                    {
                        // Rebuilds the keyed completion map from the positional completedLevels
                        // list, pairing entry i with packIDs[i]. For example, completedLevels [3,
                        // 0] becomes {packIDs[0]: 3, packIDs[1]: 0}.
                        puzzleData.gamePuzzleState.completedLevelsById = new Dictionary<string, int>();

                        if (puzzleData.gamePuzzleState.completedLevels != null && puzzleData.gamePuzzleState.completedLevels.Count > 0)
                        {
                            for(int i=0; i<puzzleData.gamePuzzleState.completedLevels.Count; i++)
                            {
                                puzzleData.gamePuzzleState.completedLevelsById.Add(puzzleData.gamePuzzleData.packIDs[i], puzzleData.gamePuzzleState.completedLevels[i]);
                            }
                        }
                    }

                    // Packs that are in the data but missing from the save get zero completed
                    // levels here and are marked not purchased in the next loop, so later lookups
                    // by pack id find an entry.
                    foreach (string id in puzzleData.gamePuzzleData.packIDs.Values)
                    {
						if (!puzzleData.gamePuzzleState.completedLevelsById.ContainsKey(id))
							puzzleData.gamePuzzleState.completedLevelsById.Add(id, 0);
                    }

                    foreach (string id in puzzleData.gamePuzzleData.packIDs.Values)
                    {
						if (!puzzleData.gamePuzzleState.purchasedPacks.ContainsKey(id))
							puzzleData.gamePuzzleState.purchasedPacks.Add(id, false);
                    }

                }
                else
                {
                    CreateStateData();
                }
            }
            else
            {
                CreateStateData();   
            }

            //Initiate extra gamePuzzleData (step3 - after gamePuzzleState is loaded)
            puzzleData.InitGamePuzzleData();
            
            dispatcher.Dispatch(PreloadEvents.INIT_PRELOAD, "Have Fun");
            dispatcher.Dispatch(PreloadEvents.UPDATE_PRELOAD_PROGRESS, 0.65f);
            dispatcher.Dispatch(GameEvents.PREBUILD_PACK_MENU);
            Release();
        }

        /// <summary>
        /// Builds a new state where every pack has zero completed levels and is not purchased,
        /// using the current clue cost constants, and then dispatches CLEAR_PLAYER_STATE_COMMAND.
        /// </summary>
        private void CreateStateData()
        {
            puzzleData.gamePuzzleState = new GamePacksState();
            puzzleData.gamePuzzleState.purchasedAll = false;

            puzzleData.gamePuzzleState.startClueCost = GameData.START_CLUE_COST;
            puzzleData.gamePuzzleState.clueCostIncrement = GameData.CLUE_COST_INCREMENT;
            puzzleData.gamePuzzleState.clueCostCap = GameData.CLUE_COST_CAP;

            //pack completion
            foreach (string id in puzzleData.gamePuzzleData.packIDs.Values)
            {
                puzzleData.gamePuzzleState.completedLevelsById.Add(id, 0);
                puzzleData.gamePuzzleState.purchasedPacks.Add(id, false);
            }    

            dispatcher.Dispatch(CommandEvents.CLEAR_PLAYER_STATE_COMMAND);
        }
    }
}
