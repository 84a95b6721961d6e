/*
 * Draws one puzzle entry in the level menu, with a miniature of its letter grid, number,
 * found-word and clue counts, stars and state colours, and turns a tap into a level selection. The
 * two-argument BuildGridItem resets every visual to its default. It then applies the
 * LevelGridItemVO through helpers whose order matters, builds the miniature from pooled tiles and
 * only then shows the container. Tiles and the item itself are taken from and returned to
 * GamePoolManager, so Reset must bring a reused item back to a clean state.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

namespace obnorix.gamescene
{
	public class LevelMenuGridItemView : MonoBehaviour
	{
		public GameObject tilePrefab;
		public GameObject gridContainer;
		public GameObject cluesIcon;
		public Image gridBg;
		public Image headerBg;
		public Image itemBg;
		public GameObject detective;
		public GameObject starsContainer;
		public GameObject diamonds;
		public GameObject bubble;
		public GameObject container;
		public Animator detectiveAnimator;
		public Text numLabel;
		public Text numCluesLabel;
		public Text wordsFoundLabel;
		public GameObject[] stars;
		public Image completeIcon;
		public Button itemButton;

		[HideInInspector]
		public int dataIndex;
		
		private LevelMenuView view;
		
		private List<GameObject> grid = new List<GameObject> ();

		/// <summary>
		/// Position of gridContainer captured in Awake. BuildLevelGridIcon shifts the container
		/// sideways from wherever it is, and Reset puts it back here, so full rebuilds do not add
		/// up the shifts.
		/// </summary>
		private Vector2 gridContainerPosition;
		
		private static Color currentBgColor = new Color32 (255, 223, 77, 255);
		private static Color currentHeaderColor = new Color32 (255, 173, 12, 255);
		private static Color darkBlueColor = new Color32 (40, 38, 79, 255);
		private static Color darkBlueColorAlpha = new Color32 (189, 204, 212, 125);
		
		void Awake ()
		{
			gridContainerPosition = gridContainer.transform.localPosition;
			itemButton.onClick.AddListener (() => HandleButtonSelect ());
		}
		
		public void Destroy ()
		{
			if (gameObject != null) {
				foreach (GameObject tile in grid) {
					GamePoolManager.instance.Store (tile);
				}
				grid.Clear ();
				GamePoolManager.instance.Store (gameObject);
			}
		}
		
		public void Reset ()
		{
			gridContainer.transform.localPosition = gridContainerPosition;
			gridBg.color = darkBlueColorAlpha;
			headerBg.color = darkBlueColorAlpha;
			cluesIcon.SetActive (true);
			gridBg.gameObject.SetActive (true);
			detective.SetActive (false);
			bubble.SetActive (false);
			diamonds.SetActive (false);
			starsContainer.SetActive (false);
			completeIcon.gameObject.SetActive (false);
			numLabel.text = string.Empty; 
			numCluesLabel.text = string.Empty; 
			itemBg.color = Color.white;
			dataIndex = 0;
			
			foreach (GameObject star in stars) {
				star.SetActive (true);
			}
			container.SetActive (false);
			
		}
		
		public void BuildGridItem (LevelMenuView view, LevelGridItemVO data)
		{
			Reset ();
			
			this.view = view;
			
			dataIndex = data.dataIndex;
			numLabel.text = "Puzzle " + (dataIndex + 1);
			
			// The found-words text is settled before the helpers run because ShowClues and
			// ShowLocked read an empty label as nothing played. For example, wordsFound 0 without
			// a diamond gives an empty label, which hides the clue icon and, when locked, keeps
			// the translucent grid background.
			if (data.diamond) {
				wordsFoundLabel.text = "All " + data.wordsFound + " words found";
				diamonds.SetActive (true);
			} else {
				if (data.wordsFound == 1) {
					wordsFoundLabel.text = "1 word found";
				} else {
					wordsFoundLabel.text = data.wordsFound > 0 ? data.wordsFound + " words found" : string.Empty;
				}
			}
			
			ShowClues (data);
			ShowLocked (data);
			// Locked items keep the default look. An unlocked one is either completed or the one
			// in play, and ShowActive then clears the found-words text and hides the clue icon
			// again.
			if (!data.locked) {
				if (data.completed) {
					ShowCompleted ();
				} else {
					ShowActive ();  
				}
			}
			ShowStars (data);
			BuildLevelGridIcon (data);
			container.SetActive (true);
		}
		
		/// <summary>
		/// Rebuilds only the miniature. It neither resets the item nor sets view, so the offset is
		/// applied on top of the current position and a tap dispatches nothing.
		/// </summary>
		public void BuildGridItem (LevelGridItemVO data)
		{
			BuildLevelGridIcon (data);
		}
		
		private void ShowClues (LevelGridItemVO data)
		{ 
			numCluesLabel.text = data.clues + string.Empty;
			if (data.clues == 0 || wordsFoundLabel.text == string.Empty) {
				cluesIcon.SetActive (false);
			}
		}
		
		private void ShowLocked (LevelGridItemVO data)
		{ 
			if (data.locked && wordsFoundLabel.text == string.Empty) {
				gridBg.color = darkBlueColorAlpha;
			} else {
				gridBg.color = darkBlueColor;
			}
		}
		
		private void ShowCompleted ()
		{ 
			// diamonds was switched on in BuildGridItem for diamond items, so stars appear only
			// for completed items without one.
			if (!diamonds.activeSelf) {
				starsContainer.SetActive (true);
			}
			completeIcon.gameObject.SetActive (true);
			headerBg.color = PuzzleData.PACK_COLOR;
		}
		
		private void ShowActive ()
		{ 
			gridBg.color = darkBlueColor;
			detective.SetActive (true);
			cluesIcon.SetActive (false);
			wordsFoundLabel.text = string.Empty;
			itemBg.color = currentBgColor;
			headerBg.color = currentHeaderColor;
			bubble.SetActive (true);
		}

		private void ShowStars (LevelGridItemVO data)
		{
			// Every star starts hidden and stays hidden when starsCnt is 0 or the item is locked
			// with UNLOCK_ALL off. Otherwise the first starsCnt stars show, so starsCnt must not
			// exceed the length of stars.
			foreach (GameObject star in stars) {
				star.SetActive (false);
			}
			if (data.starsCnt == 0)
				return;

			if (data.locked && !PuzzleData.UNLOCK_ALL) {
				if (!data.completed) {
					foreach (GameObject star in stars) {
						star.SetActive (false);
					}
				}
			} else {
				for (int i = 0; i < data.starsCnt; ++i) {
					stars [i].SetActive (true);
				}
			}
		}

		
		private GameObject GetTile ()
		{
			GameObject tile = GamePoolManager.instance.GetGO (GamePoolManager.PoolType.LEVEL_GRID_ITEM);
			if (tile == null) {
				tile = (GameObject)Instantiate (tilePrefab);
			} else {
				tile.SetActive (true);
				tile.transform.localScale = new Vector3 (1f, 1f, 1f);
			}
			return tile;
		}
		
		private void BuildLevelGridIcon (LevelGridItemVO data)
		{
			foreach (GameObject tile in grid) {
				GamePoolManager.instance.Store (tile);
			}
			grid = new List<GameObject> ();
			GameObject currentTile;
			int index = 0;
			
			// data.grid is read column by column, so column i, row j is character i * rows + j. A
			// '-' gets no tile but still advances index, keeping later cells aligned; tiles sit 80
			// units apart, rightwards per column and downwards per row.
			for (int i = 0; i < data.columns; i++) {
				for (int j = 0; j < data.rows; j++) {
					char letter = data.grid [index];
					if (letter != '-') { 
						currentTile = GetTile ();
						currentTile.transform.SetParent (gridContainer.transform, false);
						currentTile.transform.localPosition = new Vector2 (i * 80, -j * 80);
						grid.Add (currentTile);
					}
					index++;
				}
			}

			//adjust scale
			float maxWidth = 126, maxHeight = 126, width = data.columns * 64 + (data.columns - 1) * 12, height = data.rows * 80 + (data.rows - 1) * 12;
			// Scales the miniature to fit 126 by 126 by the side that overflows more. Example: 3
			// columns and 2 rows give width 3*64+2*12 = 216 and height 2*80+12 = 172, both over
			// 126, and width overflows more (90 against 46), so scale = 126/216 ≈ 0.583. A grid
			// that fits keeps scale 1.
			float scaleFactor = 1;
			int xdirection = -1;
			if (width > maxWidth && height > maxHeight) {
				if (width - maxWidth > height - maxHeight) {
					scaleFactor = maxWidth / width;
				} else {
					scaleFactor = maxHeight / height;
				}
			} else if (width > maxWidth) {
				scaleFactor = maxWidth / width;
			} else if (height > maxHeight) {
				scaleFactor = maxHeight / height;
			}
			gridContainer.GetComponent<RectTransform> ().localScale = new Vector2 (scaleFactor, scaleFactor);
			// Moves the container left by half the scaled width, 63 units in the example, so the
			// grid, which grows rightwards from the container origin, straddles its original
			// position.
			gridContainer.transform.localPosition = new Vector2 (gridContainer.transform.localPosition.x + width * scaleFactor * xdirection * .5f, gridContainer.transform.localPosition.y);
		}
		
		private void HandleButtonSelect ()
		{
			// A press still animating is finished first, so each press scales from the full size.
			container.transform.DOComplete ();
			Vector3 vector = container.transform.localScale;
			vector *= 0.95f;
			// Shrinks to 95% over 0.1 s and, as a two-loop yoyo, grows back over another 0.1 s.
			// Only after that does SelectLevel dispatch dataIndex.
			container.transform.DOScale (vector, 0.1f).SetLoops (2, LoopType.Yoyo).OnComplete (SelectLevel);
		}
		
		private void SelectLevel ()
		{
			if (view != null) {
				view.sigSelectLevel.Dispatch (dataIndex);
			}
		}
	}
}
