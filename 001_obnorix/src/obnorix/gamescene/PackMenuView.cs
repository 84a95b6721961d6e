/*
 * Owns the list of pack item views and the scroll rect they sit in. AddItem instantiates the item
 * prefab under the layout container and appends it to packItems, so list order is creation order.
 * Item presses come back through SelectPack and are broadcast on sigSelectPack. ShowBookIndex and
 * RefreshMenu place the scroll, where a normalized position of 1 is the top and 0 the bottom.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;
using strange.extensions.injector.api;
using strange.extensions.signal.impl;

namespace obnorix.gamescene {
	public class PackMenuView : EventView {
		
		public ScrollRect scrollRect;
		public GameObject viewGameObject;
		public VerticalLayoutGroup menuContainer;
		public GameObject menuItemPrefab;
		public ButtonView backButton;
		public GameObject menuTop;
		public Text menuTopTitle;
		public static bool UPSIDE_DOWN = false;
		public MenuTransitions transitions;
		public ParticleSystem confetti;

		[HideInInspector]
		public List<PackMenuItemView> packItems = new List<PackMenuItemView>();

		public Signal<int> sigSelectPack = new Signal<int>();
		public Signal sigRefresh = new Signal();

		Dictionary<int, Sprite[]> textureMaps;

		/// <summary>
		/// With 10 items and index 3 the position is 1 - 3/10 = 0.7, or 1/3 when UPSIDE_DOWN; index
		/// 0 or -1 stays at the top.
		/// </summary>
		public void ShowBookIndex(int bookIndex) {
			var total = packItems.Count;
			var last  = bookIndex;
			scrollRect.verticalNormalizedPosition = 1;
			if(last != -1 && last != 0) {
				if(UPSIDE_DOWN) {
					scrollRect.verticalNormalizedPosition = (1f/last);
				}
				else {
					scrollRect.verticalNormalizedPosition = 1 - ((last)*(1f/total));
				}
			}
		}

		/// <summary>
		/// Shifts to a zero-based index and clamps it, and within the last three items jumps to
		/// total, pinning the scroll to 0. With 10 items, 3 gives 1 - 2/10 = 0.8, while 8 gives 0.
		/// </summary>
		public void RefreshMenu(int total, int lastUnlocked) {
			lastUnlocked-=1;
			if(lastUnlocked < 0) lastUnlocked = 0;
			if(lastUnlocked > total-1) lastUnlocked = total-1;
			if(lastUnlocked > total-4) lastUnlocked = total;
			var normalize = 1f - ((float)lastUnlocked*1f/(float)total);
			scrollRect.verticalNormalizedPosition = normalize;
			// Rebuilds canvas layout immediately instead of waiting for the end of the frame.
			Canvas.ForceUpdateCanvases();
		}

		public void Clear() {
			
		}

		public PackMenuItemView AddItem() {
			var go = GameObject.Instantiate(menuItemPrefab);
			var item = go.GetComponent<PackMenuItemView>();
			// Passing false keeps the prefab's local values, leaving placement to the layout
			// group.
			item.transform.SetParent(menuContainer.transform, false);
			packItems.Add(item);
			return item;
		}

		public void SelectPack(int packIndex) {
			sigSelectPack.Dispatch(packIndex);
		}

	}


}
