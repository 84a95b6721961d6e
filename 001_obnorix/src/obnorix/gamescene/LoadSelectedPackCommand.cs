/*
 * Prepares the pack picked in the event's LoadPackVO. It sets the static pack colour, then on the
 * GameRoot coroutine loads the pack's puzzle data and saved progress if PuzzleData does not hold
 * them yet. LoadLocalData reads and decrypts the puzzle file, then chains into LoadStateData,
 * which loads or creates the state, reconciles completed levels and stamps level versions. Finally
 * it either selects the pack and sends the done event, or fails the command for a pack that is not
 * owned, first offering that pack for purchase when the pack before it is complete.
 */
using System;
using strange.extensions.command.impl;
using obnorix.core;
using System.Collections;
using UnityEngine;
using System.IO;
using System.Globalization;
using UnityEngine.Networking;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace obnorix.gamescene {
	public class LoadSelectedPackCommand : EventCommand {
		[Inject(ContextKeys.CONTEXT_VIEW)]
		public UnityEngine.GameObject contextView { get ; set; }
		[Inject]
		public GameData gameData { get; set; }
		[Inject]
		public PuzzleData puzzleData { get; set; }

		private int selectedIndex;
		private string lastStateHash;

		public LoadSelectedPackCommand() {
		}

		public override void Execute() {
			Retain();
			LoadPackVO value = (LoadPackVO)evt.data;	
			
			selectedIndex = value.packIndex;

			// The colour is stored as "r,g,b" floats parsed with the invariant culture, so
			// "0.5,0.2,1" gives Color(0.5, 0.2, 1, 1) on any locale.
			string[] colors = puzzleData.gamePuzzleData.packColors[puzzleData.gamePuzzleData.packIDs[selectedIndex]].Split(',');
			PuzzleData.PACK_COLOR = new UnityEngine.Color(float.Parse(colors[0], CultureInfo.InvariantCulture),float.Parse(colors[1], CultureInfo.InvariantCulture),float.Parse(colors[2], CultureInfo.InvariantCulture),1);
			
			MonoBehaviour mono = contextView.GetComponent<GameRoot>();

			// Without a GameRoot no coroutine can run, so the command releases without loading
			// anything or sending done.
			if(mono != null) {
				mono.StartCoroutine(LoadLocalData());
			} else {
				Release();
			}
		}

		private IEnumerator LoadLocalData() {
			string packId = puzzleData.gamePuzzleData.packIDs[selectedIndex];
			// Puzzle data is read only when it is absent or has no levels; a pack that is already
			// loaded is reused.
			if(!puzzleData.packsPuzzle.ContainsKey(packId) || puzzleData.packsPuzzle[packId] == null || 
				puzzleData.packsPuzzle[packId].levels == null || puzzleData.packsPuzzle[packId].levels.Count == 0) {
				byte[] result = null;
			
				string puzzlePath = Path.Combine(Application.streamingAssetsPath,"data/"+puzzleData.gamePuzzleData.packIDs[selectedIndex]+".bytes");
				// A path with a scheme, as streaming assets have on some platforms, is read
				// through WWW; a plain file path is read directly.
				if(puzzlePath.Contains("://")) {
					WWW www = new WWW(puzzlePath);
					yield return www;
					result = www.bytes;
				} else {
					result = File.ReadAllBytes(puzzlePath);
				}
				byte[] data = Encryption.Decrypt(result);
				
				if(!puzzleData.packsPuzzle.ContainsKey(packId)) {
					puzzleData.packsPuzzle.Add(packId,GridEncrypt.ProtoLoader.deserializeProtoObject <PackPuzzleData>(data));
				} else {
					puzzleData.packsPuzzle[packId] = GridEncrypt.ProtoLoader.deserializeProtoObject<PackPuzzleData>(data);
				}
			}

			yield return LoadStateData();
		}

		private IEnumerator LoadStateData() {
				string packId = puzzleData.gamePuzzleData.packIDs[selectedIndex];
			// State is loaded again whenever it is missing or has no levels.
			if(!puzzleData.packsState.ContainsKey(packId) || puzzleData.packsState == null || puzzleData.packsState.Count <= selectedIndex || puzzleData.packsState[packId] == null || 
				puzzleData.packsState[packId].levels == null || puzzleData.packsState[packId].levels.Count == 0) {
				byte[] result = null;
				string statePath = Path.Combine(GameData.DATA_STATE_DIRECTORY,"pack_state_"+puzzleData.gamePuzzleData.packIDs[selectedIndex]+".bytes");
				if(File.Exists(statePath)) {
					if(statePath.Contains("://")) {
						WWW www = new WWW(statePath);
						yield return www;
						result = www.bytes;
					} else {
						result = File.ReadAllBytes(statePath);
					}
					if(result.Length > 0) {
						byte[] data = Encryption.Decrypt(result);
						if(!puzzleData.packsState.ContainsKey(packId)) {
							puzzleData.packsState.Add(packId,GridEncrypt.ProtoLoader.deserializeProtoObject <PackStateData>(data));
						} else {
							puzzleData.packsState[packId] = GridEncrypt.ProtoLoader.deserializeProtoObject<PackStateData>(data);
						}
						// A saved state with no level entries is padded to one blank entry per
						// level in the pack.
						if(puzzleData.packsState[packId].levels.Count == 0) {
							int totalLevels = puzzleData.gamePuzzleData.totalLevels[puzzleData.gamePuzzleData.packIDs[selectedIndex]];
							for(int i = 0; i < totalLevels; i++) {
								puzzleData.packsState[packId].levels.Add(new LevelStateData());
							}
						}
						// Saved secret words are dropped and completed levels are reconciled
						// before versions are stamped, so CheckCompletedLevels compares against
						// the versions saved on the previous run.
						RemoveSecretWord();
						CheckCompletedLevels();
						SaveLevelHashes();
						
					} else {
						// An empty state file is rewritten as empty and replaced by fresh state.
						File.WriteAllBytes(statePath,new byte[0]);
						CreateStateData();
					}
				} else {
					CreateStateData();
				}
			}
			if(IsPurchased()) {
				puzzleData.SelectPack(selectedIndex);
				dispatcher.Dispatch(evt.type + DONE);
			} else {
				int previousPackIndex = selectedIndex-1;
				// A locked pack whose previous pack is unfinished fails without any purchase
				// offer.
				if(previousPackIndex >= 0 && !puzzleData.IsPackCompleted(previousPackIndex)) {
					// The locked path fails the command, which releases it and stops the sequence.
					Fail();
					yield break;
				}
				// Debug builds send a fake purchase for the pack's IAP id, while release builds
				// open the shop item, whose id adds ShopService.IAP_SUFFIX after an underscore.
				if(UnityEngine.Debug.isDebugBuild) {
					dispatcher.Dispatch(CommandEvents.FAKE_PURCHASE_PACK_COMMAND,puzzleData.GetIAPIdForPack(puzzleData.gamePuzzleData.packIDs[selectedIndex]));
				} else {
					PurchaseItemVO itemVO = new PurchaseItemVO();
					itemVO.packIndex = selectedIndex;
					itemVO.packId = puzzleData.gamePuzzleData.packIDs[selectedIndex];
					itemVO.item_iap_id = puzzleData.GetIAPIdForPack(puzzleData.gamePuzzleData.packIDs[selectedIndex]) + "_" + ShopService.IAP_SUFFIX;
					dispatcher.Dispatch(CommandEvents.SHOW_SHOP_ITEM_COMMAND, itemVO);
				}
				Fail();
				yield break;
			}
			Release();
		}

		/// <summary>
		/// Indices of 0 or below and indices under ShopService.FREE_PACKS are free; any other pack
		/// must have a true purchasedPacks entry under its id.
		/// </summary>
		private bool IsPurchased() {
			if(selectedIndex <= 0) {
				return true;
			}
			if(selectedIndex < ShopService.FREE_PACKS) {
				return true;
			}
			if(puzzleData.gamePuzzleState.purchasedPacks != null && puzzleData.gamePuzzleState.purchasedPacks.ContainsKey(puzzleData.gamePuzzleData.packIDs[selectedIndex]) && puzzleData.gamePuzzleState.purchasedPacks[puzzleData.gamePuzzleData.packIDs[selectedIndex]]) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Builds one blank LevelStateData per level from totalLevels, stores it under the pack id
		/// in place of any old state, and stamps the current versions.
		/// </summary>
		private void CreateStateData() {
				PackStateData state = new PackStateData();
				state.dataVersion = lastStateHash;
				string packId = puzzleData.gamePuzzleData.packIDs[selectedIndex];
				int totalLevels = puzzleData.gamePuzzleData.totalLevels[packId];
				for(int i = 0, j = totalLevels; i < j; i++) {
					state.levels.Add(new LevelStateData());
				}
				if(!puzzleData.packsState.ContainsKey(packId)) {
					puzzleData.packsState.Add(packId,state);
				} else {
					puzzleData.packsState[packId] = state;
				}
				SaveLevelHashes();
		}

		/// <summary>
		/// A secret word is never kept from a saved state; every level of the pack starts with
		/// none.
		/// </summary>
		private void RemoveSecretWord() {
			string packId = puzzleData.gamePuzzleData.packIDs[selectedIndex];
			PackStateData packStateData = puzzleData.packsState[packId];
			foreach(LevelStateData levelStateData in packStateData.levels) {
				levelStateData.secretWord = null;
			}
		}

		/// <summary>
		/// Decides how many levels of the selected pack count as completed and marks them. The
		/// whole pack counts as complete when its saved count reaches the level count, when the
		/// last pack played is a later one, or when the next pack has any completed levels.
		/// </summary>
		private void CheckCompletedLevels() {
			if(selectedIndex < 0) {
				return;
			}
			string packId = puzzleData.gamePuzzleData.packIDs[selectedIndex];
			PackStateData packStateData = puzzleData.packsState[packId];
			PackPuzzleData packPuzzleData = puzzleData.packsPuzzle[packId];
			bool complete =  puzzleData.gamePuzzleState.completedLevelsById[packId] >= packPuzzleData.levels.Count;
			int lastPackIndex = UserData.GetInt(UserData.LAST_PACK);
			int lastLevelIndex = UserData.GetInt(UserData.LAST_LEVEL);
			if(lastPackIndex != 0 && lastPackIndex > selectedIndex) {
				complete = true;
			}
			if(!complete) {
				if(puzzleData.gamePuzzleData.packIDs.ContainsKey(selectedIndex + 1)) {
					string p = puzzleData.gamePuzzleData.packIDs[selectedIndex + 1];
					if(puzzleData.gamePuzzleState.completedLevelsById[p] != 0) {
						complete = true;
					}
				}
			}
			if(!complete) {
				int completedFirstLevel = 0;
				int completedLevel = 0;
				for(int i = 0; i < packStateData.levels.Count; i++) {
					// A level counts when it lies below the saved count or when its first found
					// word is longer than 3 letters. With a saved count of 2 and a 5-letter word
					// first in level 4, the count is 3.
					if(puzzleData.gamePuzzleState.completedLevelsById[packId] > i || (packStateData.levels[i].wordsFound != null && packStateData.levels[i].wordsFound.Count > 0 && packStateData.levels[i].wordsFound[0].Length > 3)) {
						completedFirstLevel = i;
						completedLevel++;
					}
				}

				// When this pack was the last one played, the saved last level index replaces the
				// count, so LAST_LEVEL 5 marks levels 0 to 4 complete.
				if(lastPackIndex == selectedIndex && lastLevelIndex > 0) {
					completedLevel = lastLevelIndex;
				}
				for(int i = 0; i < completedLevel; i++) {
					puzzleData.MakeLevelComplete(selectedIndex, i);
				}
				// Checking starts at the first uncompleted level, so completed levels are never
				// reset here.
				completedFirstLevel = completedLevel;
				for(int i = completedFirstLevel; i < packPuzzleData.levels.Count; i++) {
					string currentLevelHash = puzzleData.GetPuzzleVersion(selectedIndex, i);
					int numLetters = puzzleData.NumLettersInLevel(packPuzzleData.levels[i]);
					string levelHash = currentLevelHash;
					// If the read throws, levelHash keeps the current version, so the version test
					// alone does not reset that level.
					try {
						levelHash = packStateData.levels[i].dataVersion;
					} catch(Exception) {
						// A level the saved state lacks gets a blank state.
						packStateData.levels.Add(new LevelStateData());
					}
					// Unfinished levels whose puzzle version or letter count changed are reset, so
					// saved progress never points at changed data; an empty letter list is one no
					// clue has filled yet.
					if(levelHash != currentLevelHash || (packStateData.levels[i].lettersRevealed.Count > 0 && numLetters != packStateData.levels[i].lettersRevealed.Count)) {						
						puzzleData.ResetLevel(selectedIndex, i);		
					}
				}
				// The reconciled count replaces the saved one.
				puzzleData.gamePuzzleState.completedLevelsById[packId] = completedLevel;
			} else {
				// A pack counted as whole saves its level count and marks every saved level
				// complete.
				puzzleData.gamePuzzleState.completedLevelsById[packId] = packPuzzleData.levels.Count;
				for(int i = 0; i < packStateData.levels.Count; i++) {
					puzzleData.MakeLevelComplete(selectedIndex, i);
				}
			}
		}

		/// <summary>
		/// Stamps every saved level with its current puzzle version, so on the next load the
		/// version test in CheckCompletedLevels passes for levels whose puzzle has not changed.
		/// </summary>
		private void SaveLevelHashes() {
			string packId = puzzleData.gamePuzzleData.packIDs[selectedIndex];
			PackStateData packStateData = puzzleData.packsState[packId];
			for(int i = 0; i < packStateData.levels.Count; i++) {
				string currentLevelHash = puzzleData.GetPuzzleVersion(selectedIndex,i);
				packStateData.levels[i].dataVersion = currentLevelHash;
			}
		}
	}
}
