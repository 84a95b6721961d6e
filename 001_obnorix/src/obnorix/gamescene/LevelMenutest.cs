/*
 * Builds a sample level menu: one second after Start it creates twenty level items under
 * menuContainer, fills each with the same grid data and then sets a fixed container height.
 * RefreshMenu scrolls the list so that a chosen level is in view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
namespace obnorix.gamescene
{
	public class LevelMenutest : MonoBehaviour {
		public GameObject viewGameObject;
		public GameObject levelItemPrefab;
		public VerticalLayoutGroup menuContainer;
		public ScrollRect scrollRect;
		
		public Text packTitle;
		
		
		private List<GameObject> items = new List<GameObject>();

		IEnumerator Start() {
			yield return new WaitForSeconds(1f);
			
			for(int i=0 ; i<20 ; i++)
			{
				GameObject item = AddLevelItem(menuContainer.gameObject);
				LevelMenuGridItemView lItem = item.GetComponent<LevelMenuGridItemView>();
				
				LevelGridItemVO data = new LevelGridItemVO();				
				data.grid = "btlc---toresd-piosit-tvciseserescofdnoipon";
				data.columns = 6;
				data.rows = 7;
				// These lines overwrite the 6×7 values above. The 9-character grid string equals
				// columns × rows for 3×3.
				data.grid = "talneg-dn";
				data.columns = 3;
				data.rows = 3;
				data.clues = 20;
				data.dataIndex= 0;
				data.starsCnt = 2;
				
				data.locked = false;
				data.completed = false;
								
				lItem.BuildGridItem(data);
			}
			
			RectTransform rect = menuContainer.GetComponent<RectTransform>();
			Vector2 size = rect.sizeDelta;
			size.y = 5040f;
			rect.sizeDelta = size;
		}
		
		public void RefreshMenu(int total, int level) {
			Canvas.ForceUpdateCanvases();
			if (level >= total - 1) { level = 0; }
			// A value of 1 is the top of the list. With total 20 and level 5 the result is 0.75,
			// and a level at or past the last one is reset to 0, which gives 1.
			scrollRect.verticalNormalizedPosition = 1f - ((level * 1f) / total);
			Canvas.ForceUpdateCanvases();
		}

		public GameObject AddLevelItem(GameObject container) {
			GameObject item = (GameObject)GameObject.Instantiate(levelItemPrefab);
			
			item.transform.SetParent(container.transform, false);
			items.Add(item);
			
			return item;
		}
	}

}
