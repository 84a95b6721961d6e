using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;

namespace obnorix.gamescene
{
    /// <summary>
    /// The game screen's root view: the main menu with its preloader, the game's back button,
    /// pack title and puzzle number, the menus' background panel and the touch thumb.
    /// </summary>
    public class GameView : EventView
    {
        public MainMenu mainMenuView;
        public ButtonView backButton;
        public Text packTitle;
        public Text levelNumber;
        public GameObject backgroundPanel;
        public GameObject thumb;

        /// <summary>
        /// Tiles made ahead of the first level, so building a grid takes them from the pool.
        /// </summary>
        public GameObject gridTilePrefab;
        public GameObject clueTilePrefab;
        public int gridTilePoolSize = 49;
        public int clueTilePoolSize = 30;

        private bool poolReady;

        /// <summary>
        /// A value of 0..1 maps to a preloader bar width of 0..512 at a height of 8.
        /// </summary>
        public void ShowPreloadValue(float value)
        {
            mainMenuView.preloaderBar.sizeDelta = new Vector2(value * 512, 8);
        }

        /// <summary>
        /// Fills GamePoolManager's tile pools once; later calls do nothing.
        /// </summary>
        public void InitPool()
        {
            if (poolReady || GamePoolManager.instance == null)
            {
                return;
            }
            poolReady = true;
            FillPool(gridTilePrefab, gridTilePoolSize);
            FillPool(clueTilePrefab, clueTilePoolSize);
        }

        private void FillPool(GameObject prefab, int count)
        {
            if (prefab == null)
            {
                return;
            }
            for (int i = 0; i < count; i++)
            {
                GamePoolManager.instance.Store((GameObject)Instantiate(prefab));
            }
        }
    }
}
