/*
 * Fills a scrolling list with pooled text items, one per word, and colours any word found in
 * targetWords differently. Each call returns the previous items to the pool before it builds new
 * ones. A coroutine scrolls the list back to the top after layout. Close only dispatches sigHide
 * for a listener to handle.
 */
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.mediation.impl;
using UnityEngine.UI;
using strange.extensions.signal.impl;
using System.Collections;
using obnorix.qatool;

namespace obnorix.gamescene
{
    public class WordListView : EventView {

        public GameObject viewGameObject;
        public GameObject listItemPrefab;
        public GameObject listContainer;
        public RectTransform grid;
        public ScrollRect scroller;
        public OverlayBg overlayBg;
        public Signal sigHide = new Signal();
        private List<GameObject> items = new List<GameObject>();
        private static Color normalColor = new Color32(67,78,124, 255);
        private static Color targetColor = new Color32(251,182,91, 255);

        public void Close()
        {
            sigHide.Dispatch();
        }

        public void ShowList(List<string> list, List<string> targetWords)
        {
            if(grid == null)
            {
                return;
            }

            if(items.Count > 0)
            {
                foreach(GameObject c in items)
                {
                    GamePoolManager.instance.Store(c);
                }
                items.Clear();
            }

            int index = 0;
            // Grid height allows 50 units per three words, using integer division. Past 800 the
            // height drops by 800 and scrolling turns on: 60 words gives 1000, then 200 with
            // scrolling; 30 words gives 500 without scrolling.
            int maxW = 50 * (list.Count/3);
            if(maxW > 800)
            {
                maxW -= 800;
                scroller.enabled = true;
            }
            else
            {
             	scroller.enabled = false;   
            }

            grid.sizeDelta = new Vector2(780, maxW);

            while(index < list.Count)
            {
                GameObject go = GetItem();
                go.transform.SetParent(listContainer.transform, false);
                Text txt = go.GetComponent<Text>();
                txt.color = normalColor;
                txt.text = list[index];
                // List.Contains uses exact, case-sensitive string equality.
                if(targetWords.Contains(list[index]))
                {
                    txt.color = targetColor;
                }
                index++;
                items.Add(go);
            }
            StartCoroutine("RefreshScroller");

        }

        /// <summary>
        /// Waits 0.1 s and forces a canvas update so the new items are laid out, then sets the
        /// position to 1, which is the top.
        /// </summary>
        private IEnumerator RefreshScroller()
        {
            yield return new WaitForSeconds(0.100f);
            Canvas.ForceUpdateCanvases();
            scroller.verticalNormalizedPosition = 1f;
        }

        /// <summary>
        /// Takes an item from the pool when one is available, clearing its scale, text and inactive
        /// state; otherwise it instantiates the prefab.
        /// </summary>
        private GameObject GetItem()
        {
            GameObject temp = GamePoolManager.instance.GetGO(GamePoolManager.PoolType.WORD_LIST_ITEM);
            if (temp == null)
            {
                temp = Instantiate(listItemPrefab) as GameObject;
            }
            else
            {
                temp.SetActive(true);
                temp.transform.localScale = new Vector3(1, 1, 1);
                temp.GetComponent<Text>().text = string.Empty;
            }
            temp.transform.SetParent(listContainer.transform, false);
            return temp;
        }
    }
}
