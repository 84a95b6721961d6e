using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace obnorix.gamescene
{
    /// <summary>
    /// Mediator for the letter grid: builds it from the level, turns touches into a chained
    /// selection that is submitted on release, and shows clue reveals and word feedback on the
    /// tiles.
    /// </summary>
    public class GridMediator : EventMediator
    {
        [Inject]
        public GridView view { get; set; }

        [Inject]
        public GridData gridData { get; set; }

        [Inject]
        public PuzzleData puzzleData { get; set; }

        [Inject]
        public GameData gameData { get; set; }

        /// <summary>
        /// Level the tiles were laid out for; REFRESH_GRID can arrive before BUILD_GRID for a new
        /// level, and then builds first.
        /// </summary>
        private LevelPuzzleData builtFor;
        private int columns;
        private int rows;
        private bool touching;

        public override void OnRegister()
        {
            Debug.Log("Creating Grid Mediator");
            gridData.selectedTiles = new List<GridTileView>();

            dispatcher.AddListener(GameEvents.BUILD_GRID, HandleBuildGrid);
            dispatcher.AddListener(GameEvents.REFRESH_GRID, HandleRefreshGrid);
            dispatcher.AddListener(GameEvents.SHOW_CLUE, HandleShowClue);
            dispatcher.AddListener(GameEvents.REVEAL_TARGET_WORD, HandleRevealTargetWord);
            dispatcher.AddListener(GameEvents.REPEAT_REVEAL_WORD, HandleRepeatWord);
            dispatcher.AddListener(GameEvents.SHOW_WRONG_WORD, HandleWrongWord);
            dispatcher.AddListener(GameEvents.SHOW_POINTS_BUBBLE, HandleShowPointsBubble);
            dispatcher.AddListener(GameEvents.CLEAR_GAME_SCREEN, HandleClearGameScreen);
            dispatcher.AddListener(TransitionEvents.ANIMATE_GRID_IN, HandleAnimateGridIn);
            dispatcher.AddListener(InputEvents.HANDLE_TOUCH_DOWN, HandleTouchDown);
            dispatcher.AddListener(InputEvents.HANDLE_TOUCH_MOVE, HandleTouchMove);
            dispatcher.AddListener(InputEvents.HANDLE_TOUCH_UP, HandleTouchUp);

            view.Reset();
            view.viewGameObject.SetActive(false);
        }

        private void HandleBuildGrid()
        {
            BuildGrid();
            RefreshGrid();
        }

        private void HandleRefreshGrid()
        {
            if (builtFor != puzzleData.levelPuzzle)
            {
                BuildGrid();
            }
            RefreshGrid();
        }

        /// <summary>
        /// Fills GridData's lists in place: gridTiles in the data's column-major order, grid as
        /// [column][row], and the detective and murderer tiles named by the level.
        /// </summary>
        private void BuildGrid()
        {
            touching = false;
            gridData.selectedTiles.Clear();
            gridData.selectedTile = null;
            gridData.currentDetective = null;
            gridData.ResetGameGrid();
            view.Reset();

            LevelData level = puzzleData.level;
            columns = level.columns;
            rows = level.rows;
            gridData.gridTiles.AddRange(view.BuildGrid(level.grid, columns, rows));
            for (int x = 0; x < columns; x++)
            {
                gridData.grid.Add(gridData.gridTiles.GetRange(x * rows, rows));
            }

            AddTiles(gridData.detectives, level.detectivesInGrid);
            AddTiles(gridData.murderers, level.murderersInGrid);

            List<int[]> positions = level.targetWordsPositions;
            int[] detectivesInWords = level.detectivesInWords;
            for (int i = 0; detectivesInWords != null && i < detectivesInWords.Length && i < positions.Count; i++)
            {
                if (detectivesInWords[i] >= 0 && detectivesInWords[i] < positions[i].Length)
                {
                    AddTiles(gridData.detectivesInWord, new int[] { positions[i][detectivesInWords[i]] });
                }
            }

            builtFor = puzzleData.levelPuzzle;
            view.viewGameObject.SetActive(true);
        }

        private void AddTiles(List<GridTileView> list, int[] positions)
        {
            if (positions == null)
            {
                return;
            }
            foreach (int position in positions)
            {
                if (position >= 0 && position < gridData.gridTiles.Count)
                {
                    list.Add(gridData.gridTiles[position]);
                }
            }
        }

        /// <summary>
        /// Matches the tiles to the clue grid: a letter a clue has shown is marked revealed on its
        /// tile, unless its word is already found or the clue tile shows only the detective letter.
        /// </summary>
        private void RefreshGrid()
        {
            foreach (GridTileView tile in gridData.gridTiles)
            {
                tile.ResetReveal();
            }

            List<string> wordsFound = puzzleData.level.wordsFound;
            foreach (KeyValuePair<string, List<ClueTileView>> entry in gridData.clueWordMap)
            {
                if (wordsFound != null && wordsFound.Contains(entry.Key))
                {
                    continue;
                }
                for (int i = 0; i < entry.Value.Count; i++)
                {
                    if (entry.Value[i].showing && (!entry.Value[i].detective || entry.Value[i].hint))
                    {
                        RevealLetter(entry.Key, i);
                    }
                }
            }
        }

        private void RevealLetter(string word, int charIndex)
        {
            int[] positions = PositionsForWord(word);
            if (positions != null && charIndex >= 0 && charIndex < positions.Length && positions[charIndex] >= 0 && positions[charIndex] < gridData.gridTiles.Count)
            {
                gridData.gridTiles[positions[charIndex]].Reveal();
            }
        }

        /// <summary>
        /// Mystery clues belong to target words; word hunt and multiplayer clues belong to the
        /// secret word, found among the extra words or in GridData.extraWordPositions.
        /// </summary>
        private int[] PositionsForWord(string word)
        {
            LevelData level = puzzleData.level;
            if (gameData.gameMode == GameMode.GAME_MODE_MYSTERY)
            {
                int index = level.targetWords.IndexOf(word);
                List<int[]> positions = level.targetWordsPositions;
                return index != -1 && index < positions.Count ? positions[index] : null;
            }
            if (gameData.gameMode != GameMode.GAME_MODE_MULTIPLAYER && level.extraWordsToFind != null)
            {
                int index = level.extraWordsToFind.IndexOf(word);
                List<int[]> positions = level.extraWordPositions;
                if (index != -1 && index < positions.Count)
                {
                    return positions[index];
                }
            }
            return gridData.extraWordPositions;
        }

        private void HandleShowClue(IEvent evt)
        {
            ShowClueVO vo = (ShowClueVO)evt.data;
            if (vo.clueTile != null && vo.word != null)
            {
                RevealLetter(vo.word, vo.charIndex);
            }
        }

        private void HandleRevealTargetWord()
        {
            SoundsManagerView.Instance.PlayDetectiveTargetWord(puzzleData.GetDetectiveType());
        }

        private void HandleRepeatWord(IEvent evt)
        {
            view.ShowRepeatWord(((SubmitWordVO)evt.data).tiles);
        }

        private void HandleWrongWord(IEvent evt)
        {
            view.ShowWrongWord((List<GridTileView>)evt.data);
        }

        private void HandleShowPointsBubble(IEvent evt)
        {
            WordScoreVO vo = (WordScoreVO)evt.data;
            view.ShowPointsBubble(vo.lastTilePosition, vo.totalScore);
        }

        private void HandleClearGameScreen()
        {
            StopAllCoroutines();
            touching = false;
            gridData.selectedTiles.Clear();
            gridData.selectedTile = null;
            view.Reset();
            view.viewGameObject.SetActive(false);
        }

        /// <summary>
        /// Every way into a level (next level, first puzzle, level menu, challenge) brings the grid
        /// in here, so this tells the views a level is in play. Once the tiles are in, the clue
        /// grid and meter follow and the level's first detective is shown; multiplayer shows its
        /// detective when the round timer starts instead.
        /// </summary>
        private void HandleAnimateGridIn()
        {
            StopAllCoroutines();
            dispatcher.Dispatch(CommandEvents.START_LEVEL_COMMAND);
            StartCoroutine(DelayAndStartLevel(view.AnimateIn(gridData.gridTiles)));
        }

        private IEnumerator DelayAndStartLevel(float delay)
        {
            yield return new WaitForSeconds(delay);
            dispatcher.Dispatch(TransitionEvents.ANIMATE_CLUE_METER_IN);
            if (gameData.gameMode != GameMode.GAME_MODE_MULTIPLAYER)
            {
                dispatcher.Dispatch(CommandEvents.SHOW_DETECTIVE_COMMAND, 0);
            }
        }

#region Touch
        private bool CanTouch()
        {
            return !GameData.GAME_BLOCKED && view.viewGameObject.activeSelf && gridData.gridTiles.Count > 0;
        }

        private void HandleTouchDown(IEvent evt)
        {
            ClearSelection(gridData.selectedTiles.Count > 0);
            touching = false;
            if (!CanTouch())
            {
                return;
            }

            GridTileView tile = gridData.GetTileAtTouch((Vector2)evt.data, columns, rows);
            if (tile != null)
            {
                touching = true;
                AddToSelection(tile);
            }
        }

        /// <summary>
        /// A move counts only near a tile's centre, so a diagonal drag passing a shared corner
        /// does not catch the side tiles. Moving back onto the previous tile undoes the last step.
        /// </summary>
        private void HandleTouchMove(IEvent evt)
        {
            if (!touching || GameData.GAME_BLOCKED)
            {
                return;
            }

            Vector2 touch = (Vector2)evt.data;
            GridTileView tile = gridData.GetTileAtTouch(touch, columns, rows);
            if (tile == null || tile == gridData.selectedTile)
            {
                return;
            }
            Vector3 centre = tile.transform.position;
            if (Mathf.Abs(touch.x - centre.x) > GridTileView.sizeX * 0.4f || Mathf.Abs(touch.y - centre.y) > GridTileView.sizeY * 0.4f)
            {
                return;
            }

            List<GridTileView> selection = gridData.selectedTiles;
            if (selection.Count > 1 && tile == selection[selection.Count - 2])
            {
                gridData.selectedTile.Select(false);
                selection.RemoveAt(selection.Count - 1);
                gridData.selectedTile = tile;
                dispatcher.Dispatch(GameEvents.SELECT_TILES, selection);
            }
            else if (!selection.Contains(tile) && gridData.ChainedTile(tile))
            {
                AddToSelection(tile);
            }
        }

        /// <summary>
        /// Submits selections of three or more tiles (or a shorter target word) with a copy of the
        /// tiles, since SubmitWordCommand empties the selection list; a selection the command left
        /// in place is cleared here.
        /// </summary>
        private void HandleTouchUp(IEvent evt)
        {
            if (!touching)
            {
                return;
            }
            touching = false;

            List<GridTileView> tiles = new List<GridTileView>(gridData.selectedTiles);
            char[] chars = new char[tiles.Count];
            for (int i = 0; i < tiles.Count; i++)
            {
                chars[i] = tiles[i].TypeChar;
            }
            string word = new string(chars);

            if (!GameData.GAME_BLOCKED && (tiles.Count >= 3 || puzzleData.level.targetWords.Contains(word)))
            {
                int remaining = gameData.gameMode == GameMode.GAME_MODE_MULTIPLAYER ? 0 : puzzleData.GetHiddenTargetWords(puzzleData.level).Count;
                dispatcher.Dispatch(CommandEvents.SUBMIT_WORD_COMMAND, new SubmitWordVO(tiles, word, (Vector2)evt.data, remaining));
            }

            if (gridData.selectedTiles.Count > 0)
            {
                ClearSelection(true);
            }
        }

        private void AddToSelection(GridTileView tile)
        {
            gridData.selectedTiles.Add(tile);
            gridData.selectedTile = tile;
            tile.Select(true);
            SoundsManagerView.Instance.tileSelectedIndex = gridData.selectedTiles.Count;
            SoundsManagerView.Instance.PlayTileSelection(gridData.selectedTiles.Count);
            dispatcher.Dispatch(GameEvents.SELECT_TILES, gridData.selectedTiles);
        }

        private void ClearSelection(bool notify)
        {
            foreach (GridTileView tile in gridData.selectedTiles)
            {
                tile.Select(false);
            }
            gridData.selectedTiles.Clear();
            gridData.selectedTile = null;
            if (notify)
            {
                dispatcher.Dispatch(GameEvents.SELECT_TILES, gridData.selectedTiles);
            }
        }
#endregion Touch

        public override void OnRemove()
        {
            dispatcher.RemoveListener(GameEvents.BUILD_GRID, HandleBuildGrid);
            dispatcher.RemoveListener(GameEvents.REFRESH_GRID, HandleRefreshGrid);
            dispatcher.RemoveListener(GameEvents.SHOW_CLUE, HandleShowClue);
            dispatcher.RemoveListener(GameEvents.REVEAL_TARGET_WORD, HandleRevealTargetWord);
            dispatcher.RemoveListener(GameEvents.REPEAT_REVEAL_WORD, HandleRepeatWord);
            dispatcher.RemoveListener(GameEvents.SHOW_WRONG_WORD, HandleWrongWord);
            dispatcher.RemoveListener(GameEvents.SHOW_POINTS_BUBBLE, HandleShowPointsBubble);
            dispatcher.RemoveListener(GameEvents.CLEAR_GAME_SCREEN, HandleClearGameScreen);
            dispatcher.RemoveListener(TransitionEvents.ANIMATE_GRID_IN, HandleAnimateGridIn);
            dispatcher.RemoveListener(InputEvents.HANDLE_TOUCH_DOWN, HandleTouchDown);
            dispatcher.RemoveListener(InputEvents.HANDLE_TOUCH_MOVE, HandleTouchMove);
            dispatcher.RemoveListener(InputEvents.HANDLE_TOUCH_UP, HandleTouchUp);
            Debug.Log("Grid Mediator OnRemove");
        }
    }
}
