using System.Collections.Generic;
using UnityEngine;
using strange.extensions.mediation.impl;
using DG.Tweening;

namespace obnorix.gamescene
{
    /// <summary>
    /// The letter grid: lays pooled tiles out in world units, centred on viewGameObject, and plays
    /// the grid's feedback (wrong and repeated words, the multiplayer points bubble).
    /// </summary>
    public class GridView : EventView
    {
        public GameObject viewGameObject;
        public PointBubble pointBubble;
        public float maxGridWidth = 4.5f;
        public float maxGridHeight = 5f;
        public float maxTileSize = 1f;

        /// <summary>
        /// The grid string runs column by column, so cell (column x, row y) is letters[x * rows +
        /// y] and the returned list uses the same index; '-' cells get an inactive tile.
        /// </summary>
        public List<GridTileView> BuildGrid(string letters, int columns, int rows)
        {
            float size = Mathf.Min(maxTileSize, Mathf.Min(maxGridWidth / columns, maxGridHeight / rows));
            GridTileView.sizeX = size;
            GridTileView.sizeY = size;

            Vector3 centre = viewGameObject.transform.position;
            Vector3 origin = new Vector3(centre.x - (columns - 1) * size * 0.5f, centre.y + (rows - 1) * size * 0.5f, centre.z);

            List<GridTileView> tiles = new List<GridTileView>();
            for (int x = 0; x < columns; x++)
            {
                for (int y = 0; y < rows; y++)
                {
                    int index = x * rows + y;
                    char letter = letters != null && index < letters.Length ? letters[index] : '-';
                    GridTileView tile = GetTile();
                    tile.transform.SetParent(viewGameObject.transform, false);
                    tile.transform.position = new Vector3(origin.x + x * size, origin.y - y * size, origin.z);
                    tile.transform.localScale = new Vector3(size, size, 1f);
                    tile.Setup(letter, x, y);
                    tiles.Add(tile);
                }
            }
            return tiles;
        }

        /// <summary>
        /// Returns how long the tiles take to appear.
        /// </summary>
        public float AnimateIn(List<GridTileView> tiles)
        {
            viewGameObject.SetActive(true);
            float delay = 0;
            foreach (GridTileView tile in tiles)
            {
                if (tile.gameObject.activeSelf)
                {
                    tile.AnimateIn(delay);
                    delay += 0.02f;
                }
            }
            return delay + 0.2f;
        }

        public void ShowWrongWord(List<GridTileView> tiles)
        {
            foreach (GridTileView tile in tiles)
            {
                tile.ShowWrong();
            }
        }

        public void ShowRepeatWord(List<GridTileView> tiles)
        {
            foreach (GridTileView tile in tiles)
            {
                tile.ShowRepeat();
            }
        }

        /// <summary>
        /// Pops the bubble with the word's points at a world position, then hides it.
        /// </summary>
        public void ShowPointsBubble(Vector2 position, int points)
        {
            if (pointBubble == null)
            {
                return;
            }
            GameObject bubble = pointBubble.gameObject;
            bubble.SetActive(true);
            bubble.transform.position = new Vector3(position.x, position.y, bubble.transform.position.z);
            bubble.transform.localScale = Vector3.one;
            if (pointBubble.score != null)
            {
                pointBubble.score.text = "+" + points;
            }
            bubble.transform.DOScale(new Vector3(1.3f, 1.3f, 1f), 0.3f).SetLoops(2, LoopType.Yoyo).OnComplete(() => bubble.SetActive(false));
        }

        public void Reset()
        {
            if (pointBubble != null)
            {
                pointBubble.gameObject.SetActive(false);
            }
        }

        private GridTileView GetTile()
        {
            GameObject go = GamePoolManager.instance != null ? GamePoolManager.instance.GetGO(GamePoolManager.PoolType.GRID_TILE) : null;
            if (go == null)
            {
                go = new GameObject("GridTile");
            }
            go.tag = "Tile";
            go.SetActive(true);
            GridTileView tile = go.GetComponent<GridTileView>();
            return tile != null ? tile : go.AddComponent<GridTileView>();
        }
    }
}
