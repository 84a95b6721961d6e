/*
 * Runs the QA tool screen. It builds the rows of DataManagerItem, steps through packs by index and
 * turns button presses into signals for other handlers. A pack's title is found in two steps, from
 * the index to an id through packIDS and from the id to a title through titles. BREAK_LEVEL is a
 * static flag that this class only ever sets to true.
 */
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.mediation.impl;
using UnityEngine.UI;
using strange.extensions.signal.impl;

namespace obnorix.qatool
{
    public class QAToolView : EventView {

        public GameObject levelItemPrefab;
        public GameObject overlay;
        public GameObject container;
        public VerticalLayoutGroup menuContainer;
        public ScrollRect scrollRect;
        public Signal<int> sigSetCurrentPack = new Signal<int>();
        public Signal sigSaveData = new Signal();
        public Signal sigClearData = new Signal();
		public Signal sigPlay = new Signal();
        public Text packNumber;
        public int packNumberIndex;
        public int totalLevels;
        [HideInInspector]
        public List<DataManagerItem> items;
		public Dictionary<string, string> titles;
        public Dictionary<int, string> packIDS;

        public static bool BREAK_LEVEL;

        /// <summary>
        /// The list is created here, and AddItem fills it in the order rows are added to
        /// menuContainer.
        /// </summary>
        protected override void Awake()
        {
            items = new List<DataManagerItem>();
        }

        public GameObject AddItem()
        {
            GameObject go = Instantiate(levelItemPrefab) as GameObject;
            DataManagerItem item = go.GetComponent<DataManagerItem>();
            item.transform.SetParent(menuContainer.transform, false);
            items.Add(item);
            return go;
        }

        public void SetPackNumber(int index)
        {
            packNumberIndex = index;
			// A missing key in either dictionary throws KeyNotFoundException.
			packNumber.text = titles[packIDS[index]];
        }

        public void EditLevels()
        {
            sigSetCurrentPack.Dispatch(packNumberIndex);
        }

        public void BreakLevel()
        {
            BREAK_LEVEL = true;
        }

        public void SaveData()
        {
            sigSaveData.Dispatch();
        }

        public void ClearData()
        {
            sigClearData.Dispatch();
        }

		public void Play() 
		{
			sigPlay.Dispatch ();
		}
        /// <summary>
        /// Wraps to 0 at totalLevels; with totalLevels 5, index 4 goes to 0.
        /// </summary>
        public void IncreasePack()
        {
            packNumberIndex++;
            if (packNumberIndex == totalLevels)
                packNumberIndex = 0;

            SetPackNumber(packNumberIndex);
        }

        /// <summary>
        /// Stops at 0 instead of wrapping to the last pack.
        /// </summary>
        public void DecreasePack()
        {
            packNumberIndex--;
            if (packNumberIndex < 0)
                packNumberIndex = 0;

            SetPackNumber(packNumberIndex);
        }

        public void UseOldData(int levelIndex, bool selected)
        {

        }

        /// <summary>
        /// Walks the rows from last to first. When the row is checked, it and every row below it
        /// become complete, and rows above stay as they are. When it is unchecked, every row above
        /// it is cleared. Scanning down, rows stay as they are until the first complete one, and
        /// every row below that becomes complete. For example, with five rows and row 2 unchecked,
        /// rows 3 and 4 turn off. If row 1 is on, row 0 turns on.
        /// </summary>
        public void CompleteLevel(int levelIndex, bool selected)
        {
            bool done = false;
            for(int i = items.Count-1; i >= 0; i--)
            {
                DataManagerItem it = items[i];
                if(i <= levelIndex)
                {
                    if (selected)
                    {
                        it.levelComplete.isOn = true;
                    }
                    else
                    {
                        if (done)
                        {
                            it.levelComplete.isOn = true;
                        }
                        else
                        {
                            if (it.levelComplete.isOn)
                            {
                                done = true;
                            }
                        }

                    }
                }
                else
                {
                    if (!selected)
                    {
                        it.levelComplete.isOn = false;
                    }
                }

            }
            
        }
    }
}
