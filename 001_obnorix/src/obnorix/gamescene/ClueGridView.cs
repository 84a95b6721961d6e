using System.Collections.Generic;
using UnityEngine;
using strange.extensions.mediation.impl;

namespace obnorix.gamescene
{
    /// <summary>
    /// The row of blanks for the words to find, above the letter grid, and the spelling panel
    /// that shows the word being traced.
    /// </summary>
    public class ClueGridView : EventView
    {
        public GameObject viewGameObject;
        public SpellingPanelView spellingView;
        public float offsetY = 3.2f;
        public float maxWidth = 5f;
        public float maxTileSize = 0.6f;

        /// <summary>
        /// Gap between two words, in tile widths.
        /// </summary>
        private const float WORD_GAP = 0.4f;

        public void AnimateViewIn()
        {
            viewGameObject.SetActive(true);
            ClueTileView[] tiles = viewGameObject.GetComponentsInChildren<ClueTileView>();
            for (int i = 0; i < tiles.Length; i++)
            {
                tiles[i].Jump(i * 0.03f);
            }
        }

        /// <summary>
        /// Puts back every tile still under the view, also those whose list was emptied without
        /// putting them back (the level menu clears GridData.clueTiles when it builds).
        /// </summary>
        public void Reset()
        {
            foreach (ClueTileView tile in viewGameObject.GetComponentsInChildren<ClueTileView>(true))
            {
                tile.Destroy();
            }
            if (spellingView != null && spellingView.spellingLabel != null)
            {
                spellingView.Hide();
                spellingView.Reset();
            }
        }

        /// <summary>
        /// One tile per letter, in word order, so GridData can hand them out word by word. Words
        /// that do not fit the width wrap to a new line; each line is centred and shrinks to fit.
        /// </summary>
        public List<ClueTileView> BuildGrid(List<string> words)
        {
            List<List<string>> lines = new List<List<string>>();
            List<string> line = null;
            float lineUnits = 0;
            foreach (string word in words)
            {
                float units = word.Length + (line != null && line.Count > 0 ? WORD_GAP : 0);
                if (line == null || (line.Count > 0 && (lineUnits + units) * maxTileSize > maxWidth))
                {
                    line = new List<string>();
                    lines.Add(line);
                    lineUnits = 0;
                    units = word.Length;
                }
                line.Add(word);
                lineUnits += units;
            }

            List<ClueTileView> tiles = new List<ClueTileView>();
            Vector3 centre = viewGameObject.transform.position;
            for (int l = 0; l < lines.Count; l++)
            {
                float units = -WORD_GAP;
                foreach (string word in lines[l])
                {
                    units += word.Length + WORD_GAP;
                }
                float size = Mathf.Min(maxTileSize, maxWidth / units);
                float x = centre.x - (units - 1) * size * 0.5f;
                float y = centre.y + offsetY - l * maxTileSize * 1.2f;
                foreach (string word in lines[l])
                {
                    foreach (char letter in word)
                    {
                        ClueTileView tile = GetTile();
                        tile.transform.SetParent(viewGameObject.transform, false);
                        tile.transform.position = new Vector3(x, y, centre.z);
                        tile.transform.localScale = new Vector3(size, size, 1f);
                        tile.Setup(letter);
                        tiles.Add(tile);
                        x += size;
                    }
                    x += WORD_GAP * size;
                }
            }
            return tiles;
        }

        private ClueTileView GetTile()
        {
            GameObject go = GamePoolManager.instance != null ? GamePoolManager.instance.GetGO(GamePoolManager.PoolType.CLUE_TILE) : null;
            if (go == null)
            {
                go = new GameObject("ClueTile");
            }
            go.tag = "ClueTile";
            go.SetActive(true);
            ClueTileView tile = go.GetComponent<ClueTileView>();
            return tile != null ? tile : go.AddComponent<ClueTileView>();
        }
    }
}
