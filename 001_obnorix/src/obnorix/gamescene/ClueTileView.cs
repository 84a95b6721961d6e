/*
 * Holds one clue letter and shows an underscore until Show or ShowHint is called, then its letter
 * in uppercase, coloured by the hint and detective flags; Setup clears those flags and records the
 * current scale as the base that Jump and Destroy return to.
 */
using UnityEngine;
using DG.Tweening;

namespace obnorix.gamescene
{
    /// <summary>
    /// One letter slot of the clue grid: a blank until shown, then its letter, tinted when a clue
    /// revealed it or when it is the word's detective letter. Pooled like GridTileView.
    /// </summary>
    public class ClueTileView : MonoBehaviour
    {
        public TextMesh label;
        public GameObject tileBg;

        [HideInInspector] public bool showing;
        /// <summary>
        /// Setting this flag or hint directly repaints nothing until Show runs.
        /// </summary>
        [HideInInspector] public bool detective;
        [HideInInspector] public bool hint;

        static Color COLOR_HIDDEN = new Color32(189, 204, 212, 255);
        static Color COLOR_SHOWN = new Color32(255, 255, 255, 255);
        static Color COLOR_HINT = new Color32(132, 204, 31, 255);
        static Color COLOR_DETECTIVE = new Color32(255, 173, 12, 255);

        private char letter;
        private Vector3 baseScale = Vector3.one;

        public void Setup(char letter)
        {
            // Stored lowercase, displayed uppercase.
            this.letter = char.ToLowerInvariant(letter);
            showing = false;
            detective = false;
            hint = false;
            // ClueGridView sets the scale before calling Setup, so the sized scale becomes the
            // base.
            baseScale = transform.localScale;
            if (label == null)
            {
                // Creates a text label when the tile has none.
                GameObject go = new GameObject("label");
                go.transform.SetParent(transform, false);
                label = go.AddComponent<TextMesh>();
            }
            UpdateLabel();
        }

        public void Show()
        {
            showing = true;
            UpdateLabel();
        }

        /// <summary>
        /// Shows the letter as revealed by a clue.
        /// </summary>
        public void ShowHint()
        {
            hint = true;
            Show();
        }

        public void Jump(float delay)
        {
            transform.localScale = baseScale;
            // Grows to 1.3 times its base over 0.15 seconds and back, after the given delay.
            transform.DOScale(baseScale * 1.3f, 0.15f).SetDelay(delay).SetLoops(2, LoopType.Yoyo);
        }

        public void Sort(int column, int row, int columns)
        {
            TileSorter sorter = GetComponent<TileSorter>();
            if (sorter != null)
            {
                sorter.SortInGrid(column, row, columns);
            }
        }

        public void Destroy()
        {
            // Restores the base scale before pooling, so a reused tile is not left mid-jump.
            transform.localScale = baseScale;
            if (GamePoolManager.instance != null)
            {
                GamePoolManager.instance.Store(gameObject);
            }
            else
            {
                Destroy(gameObject);
            }
        }

        private void UpdateLabel()
        {
            if (label == null)
            {
                return;
            }
            label.text = showing ? char.ToUpperInvariant(letter).ToString() : "_";
            // Hint colour takes precedence over detective colour, and detective colour over plain
            // shown.
            label.color = !showing ? COLOR_HIDDEN : (hint ? COLOR_HINT : (detective ? COLOR_DETECTIVE : COLOR_SHOWN));
        }
    }
}
