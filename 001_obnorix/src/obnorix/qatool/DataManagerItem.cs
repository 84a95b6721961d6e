/*
 * One row of the QA list. It shows a pack entry or a level entry, depending on whether a title is
 * given. Its toggle handlers pass the row's index and toggle state to QAToolView.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using UnityEngine.UI;
using obnorix.gamescene;

namespace obnorix.qatool
{
    public class DataManagerItem : MonoBehaviour
    {
        public GameObject packItem;
        public GameObject levelItem;
        public Text numberPackLabel;
        public Text numberLevelLabel;
        public Text packTitle;
        public Image packBg;
        public Image levelBg;
        public Toggle packComplete;
        public Toggle levelComplete;
        public Toggle oldData;

        [HideInInspector]
        public int index;
        private bool packCompleted;
        public Slider levelCompleted;
        public Slider levelClues;
        public QAToolView view;

        /// <summary>
        /// An empty title makes this a level row; any other title makes it a pack row. Both labels
        /// show the index counted from 1, so index 0 reads "1".
        /// </summary>
        public void SetData(QAToolView view, int index, string title = "")
        {
            packItem.SetActive(title != string.Empty);
            levelItem.SetActive(title == string.Empty);
            packTitle.text = title;
            numberPackLabel.text = string.Empty + (index + 1);
            numberLevelLabel.text = string.Empty + (index + 1);
            this.view = view;
            this.index = index;
        }

        /// <summary>
        /// The toggle has already changed when this runs, so isOn is the new state; the view then
        /// adjusts the other rows.
        /// </summary>
        public void CompleteLevel()
        {
            view.CompleteLevel(index, levelComplete.isOn);
        }

        public void UseOldData()
        {
            view.UseOldData(index, oldData.isOn);
        }
    }
}
