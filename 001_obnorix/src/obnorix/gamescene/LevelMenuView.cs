/*
 * Holds the scrolling list of level entries and sets its scroll position. AddLevelItem takes an
 * entry from GamePoolManager, resetting it, or instantiates levelItemPrefab; it then parents the
 * entry in menuContainer and records it in items. Clear hands every recorded entry back through
 * its Destroy, and entries report taps through sigSelectLevel.
 */
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.signal.impl;
using System.Collections;
using System.Collections.Generic;

namespace obnorix.gamescene
{

	public class LevelMenuView : EventView
	{
		public Button goBackButton;
		public GameObject viewGameObject;
		public GameObject levelItemPrefab;
		public VerticalLayoutGroup menuContainer;
		public ScrollRect scrollRect;
		public Text packTitle;
		public ButtonView backButton;
		public GameObject menuTop;
		public MenuTransitions transitions;

		public Signal<int> sigSelectLevel = new Signal<int>();
		public Signal sigRefresh = new Signal();

		public List<GameObject> items = new List<GameObject> ();

		public void Reset()
		{

        }
		
		public void RefreshMenu(int total, int level, int lastLevel) {

			Canvas.ForceUpdateCanvases ();

			// level is clamped, moved up one row and snapped to the end near the bottom, unless
			// lastLevel overrides it; the position is then 1 - level/total, with 1 the top.
			// Example: total 20 and level 3 give level 2 and 0.9. Level 17 becomes 16, which is
			// past 15, so level 20 and 0.
			if (level > total - 1) {
				level = 0;
			}
			if (level - 1 > 0) {
				level --;
			}
			if(level > total-5){
				level = total;
			}
			if (lastLevel != -1) {
				level = lastLevel;
			}
			float norm = 1f - level * 1f/total;
			scrollRect.verticalNormalizedPosition = norm;
		
			Canvas.ForceUpdateCanvases();
		}

		public void Clear ()
		{
			if (items != null && items.Count > 0) {
				foreach (GameObject item in items) {
					LevelMenuGridItemView gridItem = item.GetComponent<LevelMenuGridItemView> ();
					gridItem.Destroy ();
				}
			}
			items.Clear ();
		}

		public void ShowLevelIndex (int levelIndex)
		{
			scrollRect.verticalNormalizedPosition = 1;
			if (levelIndex != -1 && levelIndex != 0) {
				scrollRect.verticalNormalizedPosition = 1 - levelIndex * .05f;
			}
		}

		IEnumerator WaitAndRefresh (int rowIndex)
		{
			Canvas.ForceUpdateCanvases ();
			// Waits 0.2 s, then scrolls with total fixed at 20 and invisibleItems at 17. Row 5
			// gives 1 - 5/17 ≈ 0.71, and any row above 17 is clamped to the bottom.
			yield return new WaitForSeconds (0.2f);
			int total = 20;
			int invisibleItems = total - 3;
			scrollRect.verticalNormalizedPosition = 1;
			if (rowIndex != -1 && rowIndex != 0) {
				if (rowIndex > invisibleItems) {
					rowIndex = invisibleItems;
				}
				scrollRect.verticalNormalizedPosition = 1 - rowIndex * (1f / invisibleItems);
			}
		}

		public void ShowRowIndex (int rowIndex)
		{
			StartCoroutine (WaitAndRefresh (rowIndex));
		}

		public GameObject AddLevelItem ()
		{
			GameObject item = GetItem ();
			item.transform.SetParent (menuContainer.transform, false); 
			items.Add (item);
			return item;
		}
		
		private GameObject GetItem ()
		{
			GameObject item = GamePoolManager.instance.GetGO (GamePoolManager.PoolType.LEVEL_ITEM);
			if (item == null) {
				item = (GameObject)Instantiate (levelItemPrefab);
			} else {
				LevelMenuGridItemView levelItem = item.GetComponent<LevelMenuGridItemView> (); 
				levelItem.Reset ();
				item.SetActive (true);
				item.transform.localScale = new Vector3 (1f, 1f, 1f);
			}
			return item;
		}
	}
}
