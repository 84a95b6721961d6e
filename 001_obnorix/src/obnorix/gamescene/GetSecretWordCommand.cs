/*
 * Chooses or restores the hidden word for the word-hunt and multiplayer modes, records where its
 * letters sit in the grid and tells the rest of the game to show it. Execute keeps a word that is
 * set, not yet found and still has unrevealed letters. Otherwise it draws a new word at random
 * from PuzzleData's list of candidates, and when that list is empty it ends the hunt. The command
 * retains itself while it works and releases itself before it returns.
 */
using strange.extensions.command.impl;
using obnorix.core;
using obnorix.constants;

namespace obnorix.gamescene {
	public class GetSecretWordCommand : EventCommand {
		[Inject]
		public GameData gameData { get; set; }
		[Inject]
		public GridData gridData { get; set; }
		[Inject]
		public PuzzleData puzzleData { get; set; }
		[Inject]
		public MultiplayerData multiplayerData { get; set; }

		public GetSecretWordCommand() {
		}

		public override void Execute () {
			Retain ();
			// Any other mode has no secret word, so a stale one is cleared and nothing is
			// dispatched.
			if(gameData.gameMode != GameMode.GAME_MODE_WORD_HUNT && gameData.gameMode != GameMode.GAME_MODE_MULTIPLAYER) {
				puzzleData.level.secretWord = null;
				Release();
				return;
			}
			if(HaveSecretWord()) {
				if(gameData.gameMode != GameMode.GAME_MODE_MULTIPLAYER) {
					dispatcher.Dispatch(GameEvents.HUNT_SECRET_WORD, puzzleData.level.secretWord);
					gridData.extraWordPositions = puzzleData.GetWordPositionInGrid(puzzleData.level.secretWord, gridData);
					puzzleData.level.detectivesInSecretWord = 0;
					// The word's first grid position is where the detective marker starts, with
					// none of its letters counted yet.
					puzzleData.level.detectivesInSecretGrid = gridData.extraWordPositions[0];
				} else {
					// Multiplayer looks the word up in the level's own grid and size, using the
					// word held in the multiplayer game state rather than the level's copy.
					gridData.extraWordPositions = GridUtils.FindWord(multiplayerData.multiplayerGameState.secretWord, puzzleData.level.grid, puzzleData.level.columns, puzzleData.level.rows).ToArray();
					puzzleData.level.detectivesInSecretWord = 0;
					puzzleData.level.detectivesInSecretGrid = gridData.extraWordPositions[0];
					dispatcher.Dispatch(GameEvents.BUILD_CLUE_GRID, multiplayerData.multiplayerGameState.secretWord);
				}
				UnityEngine.Debug.Log("SECRET WORD: " + puzzleData.level.secretWord);
			} else {
				if(puzzleData.level.lettersRevealed == null) {
					Release();
					return;
				}
				puzzleData.level.lettersRevealed.Clear();
				System.Collections.Generic.List<string> secretWords = puzzleData.GetListOfSecretWord(this.multiplayerData);
				if(secretWords.Count > 0) {
					gameData.wordsFoundInBetweenSecretWords = 0;
					// Random.Range with int bounds excludes the upper bound, so with 3 candidates
					// the index is 0, 1 or 2.
					string secretWord = secretWords[UnityEngine.Random.Range(0,secretWords.Count)];
					puzzleData.level.secretWord = secretWord;
					UnityEngine.Debug.Log("SECRET WORD: " + puzzleData.level.secretWord);
					if(gameData.gameMode != GameMode.GAME_MODE_MULTIPLAYER) {
						gridData.extraWordPositions = puzzleData.GetWordPositionInGrid(secretWord, gridData);
					} else {
						// Multiplayer grids are treated here as a fixed 4 by 4 grid; when the word
						// is not found, the command throws instead of storing positions.
						System.Collections.Generic.List<int> positions = GridUtils.FindWord(secretWord, puzzleData.level.grid, 4, 4);
						if(positions != null) {
							gridData.extraWordPositions = GridUtils.FindWord(secretWord, puzzleData.level.grid, 4, 4).ToArray();
						} else {
							throw new UnityEngine.UnityException("Error finding word in the grid");
						}
					}
					puzzleData.level.detectivesInSecretWord = 0;
					puzzleData.level.detectivesInSecretGrid = gridData.extraWordPositions[0];
					if(puzzleData.level.lettersRevealed != null) {
						// The code adds one false flag per letter, so a new word "CAT" gives three
						// unrevealed letters, which HaveSecretWord reads on the next run.
						for(int i = 0; i < secretWord.Length; i++) {
							puzzleData.level.lettersRevealed.Add(false);
						}
					}
					if(gameData.gameMode != GameMode.GAME_MODE_MULTIPLAYER) {
						dispatcher.Dispatch(GameEvents.HUNT_SECRET_WORD, secretWord);
					} else {
						dispatcher.Dispatch(GameEvents.BUILD_CLUE_GRID, multiplayerData.multiplayerGameState.secretWord);
					}
				} else {
					// With no words left, detective markers are hidden on the visible tiles and
					// the hunt is marked complete before both done events go out.
					foreach(GridTileView t in gridData.gridTiles) {
						if(!t.gameObject.activeSelf) {
							continue;
						}
						t.HideDetective();
					}
					gameData.gameMode = GameMode.GAME_MODE_WORD_HUNT_COMPLETE;
					dispatcher.Dispatch(GameEvents.WORD_HUNT_MODE_DONE);
					dispatcher.Dispatch(evt.type + DONE);
				}
			}
			Release();
		}

		/// <summary>
		/// A word counts as current only if it is set, non-empty, absent from wordsFound and has at
		/// least one letter still unrevealed; an empty flag list gives false.
		/// </summary>
		private bool HaveSecretWord() {
			if(puzzleData.level.secretWord == null) {
				return false;
			}
			if(puzzleData.level.secretWord == string.Empty) {
				return false;
			}
			if(puzzleData.level.wordsFound.Contains(puzzleData.level.secretWord)) {
				return false;
			}
			foreach(bool l in puzzleData.level.lettersRevealed) {
				if(l == false) {
					return true;
				}
			}
			return false;
		}
	}
}
