/*
 * Runs the game scene's end-of-level and start-of-level sequences through the event dispatcher. On
 * the level-end event, a coroutine blocks the game, moves each active non-detective grid tile onto
 * a clue tile position, lifts the detective tile and then shows the stars and words-found popup.
 * Closing that popup plays the end-level overlay, then either returns to the main menu or loads
 * the next level. Loading a level detaches the popup-closed listener and resets the view.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

namespace obnorix.gamescene
{
	public class EndLevelStatusMediator : EventMediator
	{
		private bool killRoutine;

		public EndLevelStatusMediator()
		{

		}

		[Inject]
		public WordCountPopupView view { get; set; }

		[Inject]
		public PuzzleData puzzleData { get; set; }

        [Inject]
        public GameData gameData { get; set; }

        [Inject]
        public GridData gridData { get; set; }

        public override void OnRegister()
		{
			Debug.Log("Creating EndLevelStatus Mediator");
			dispatcher.AddListener(GameEvents.SHOW_LEVEL_END_STATUS, HandleShowLevelEndStatus);
			dispatcher.AddListener(CommandEvents.LOAD_LEVEL_COMMAND, HandleNewLevel);
			dispatcher.AddListener(TransitionEvents.SHOW_START_PUZZLE_OVERLAY, HandleStartPuzzle);
			view.viewGameObject.SetActive(false);

        }

		private void HandleShowLevelEndStatus(IEvent evt)
		{
			StartCoroutine("DelayAndStartNew");
			
			// The close listener is attached on each level-end event and detached both by
			// HandleNewLevel and inside the close callback.
			view.sigWordCountPopupClosed.AddListener(HandleNewPuzzle);
		}

		private void HandleNewLevel()
		{
			view.sigWordCountPopupClosed.RemoveListener(HandleNewPuzzle);
			killRoutine = false;
			view.Reset();
		}

		private void HandleStartPuzzle()
		{
			// The shown level is levelNumber plus one, so levelNumber 4 displays as 5. The grid
			// animates in only after the overlay finishes, and in word hunt mode START_WORD_HUNT
			// is dispatched first.
			view.puzzleOverlay.ShowStartLevel(puzzleData.gamePuzzleData.packTitles[puzzleData.GetPackId()], puzzleData.levelNumber+1, () => {
				if(gameData.gameMode == GameMode.GAME_MODE_WORD_HUNT)
				{ 
					dispatcher.Dispatch(GameEvents.START_WORD_HUNT);
				}
				dispatcher.Dispatch(TransitionEvents.ANIMATE_GRID_IN);
			});
		}

		private IEnumerator DelayAndStartNew()
		{
			// The game is flagged as blocked before the one-second pause.
			GameData.GAME_BLOCKED = true;
			yield return new WaitForSeconds(1.0f);
            int index = 0;
            GridTileView detective = null;
            // Picks the first active tile that is showing or marked as the detective. Inactive
            // tiles are skipped.
            foreach (GridTileView tile in gridData.gridTiles)
            {
                if (!tile.gameObject.activeSelf)
                {
                    continue;
                }

                if (tile.IsTileShowingDetective() || tile.isDetective)
                {
                    detective = tile;
                    break;
                }
            }

            if (detective == null)
            {
                // With no detective on the grid, the last entry in detectives is used, so that
                // list must not be empty here.
                detective = gridData.detectives[gridData.detectives.Count - 1];
                detective.ShowAsDetective();
            }

            foreach (GridTileView tile in gridData.gridTiles)
            {
                if (!tile.gameObject.activeSelf)
                {
                    continue;
                }

                if (tile == detective)
                {
                    continue;
                }

                // Each later tile moves more slowly: index 0 gives 0.15, index 1 gives 0.30, and
                // index 5 would give 0.9, which is capped at 0.85.
                float speed = Mathf.Min(0.15f + (index * 0.15f), 0.85f);
                tile.MoveTo(gridData.clueTiles[index].transform.position, speed);
                tile.HandleAnimationDone();
                index++;
                // Targets wrap around the clue tiles: with three clue tiles, the fourth moved tile
                // goes back to clueTiles[0] at speed 0.15.
                if (index >= gridData.clueTiles.Count)
                {
                    index = 0;
                }
            }

            if (detective != null)
            {
                detective.MoveMurderer(new Vector2(0, 2.0f), 0.7f);
                // Passing true keeps the detective's world position when it is moved under the
                // grid parent.
                detective.transform.SetParent(view.gridParent.transform, true);
                detective.SortMurderer();
            }


            yield return new WaitForSeconds(0.2f);
			int stars = puzzleData.GetStarsCount();
			bool diamond = puzzleData.HasDiamond();

			view.ShowData(stars, puzzleData.level.wordsFound.Count, true, diamond, true);
		}

		private void HandleNewPuzzle()
		{
			view.puzzleOverlay.ShowEndLevel(() => {
				view.sigWordCountPopupClosed.RemoveListener(HandleNewPuzzle);
                // A daily puzzle or a negative pack number returns to the main menu instead of
                // loading the next level.
                if (GameData.PLAYING_DAILY_PUZZLE || puzzleData.packNumber < 0)
                {
                    // Below level 24, the "new puzzle tomorrow" prompt is dispatched 1.5 seconds
                    // later, after the menu transition.
                    if (puzzleData.levelNumber < 24)
                    {
                        GameRoot.DelayAndCall(1.5f, () => {
                            PromptVO promptData = new PromptVO();
                            promptData.button1Label = "Ok";
                            promptData.button2Label = null;
                            promptData.title = "We'll have a new puzzle tomorrow";
                            promptData.message = "Play each day to enjoy all the Christmas puzzles";
                            promptData.type = OverlayView.PromptType.REQUEST;
                            dispatcher.Dispatch(OverlayEvents.SHOW_PROMPT, promptData);
                        });
                    }

                    dispatcher.Dispatch(TransitionEvents.SHOW_MAIN_MENU_FROM_GAME);

					GameData.PLAYING_DAILY_PUZZLE = false;
                }
                else
                {
                    dispatcher.Dispatch(GameEvents.CHECK_MOTD_DISPLAY_CONDITION);
                    dispatcher.Dispatch(CommandEvents.LOAD_NEXT_LEVEL_COMMAND);
                }
            });
			// The talk trigger fires at once, while the overlay's callback runs only when the
			// end-level overlay completes.
			view.puzzleOverlay.detectiveAnimator.SetTrigger("ShowTalk");
        }

		public override void OnRemove()
		{
			dispatcher.RemoveListener(GameEvents.SHOW_LEVEL_END_STATUS, HandleShowLevelEndStatus);
			dispatcher.RemoveListener(CommandEvents.LOAD_LEVEL_COMMAND, HandleNewLevel);
			dispatcher.RemoveListener(TransitionEvents.SHOW_START_PUZZLE_OVERLAY, HandleStartPuzzle);
			Debug.Log("EndLevelStatus Mediator OnRemove");
		}
	}
}
