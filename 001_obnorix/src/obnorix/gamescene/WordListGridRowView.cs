/*
 * Places the clue tiles of one or more words in a single horizontal row, with a gap of 0.4 tile
 * widths between words. The row is centred on its own origin. BuildRow also records the row's
 * height, width and centring offset for the caller.
 */
using System.Collections.Generic;
using UnityEngine;

namespace obnorix.gamescene
{
	public class WordListGridRowView : MonoBehaviour {

		public GameObject tileGO;
		[HideInInspector]
		public List<ClueTileView> clueTiles;
		[HideInInspector]
		public float xOffset, rowHeight, rowWidth;
        private float spacer = 0.4f;

        /// <summary>
        /// Destroys the tiles listed in clueTiles and any ClueTileView found among the children,
        /// then the row's own GameObject.
        /// </summary>
        public void Destroy()
            {
                if(gameObject != null)
                {
                    foreach(ClueTileView clueTile in clueTiles)
                    {
                        clueTile.Destroy();
                    }
                }

                ClueTileView[] clueTiles2 = GetComponentsInChildren<ClueTileView>();
                foreach (ClueTileView clueTile in clueTiles2)
                {
                    clueTile.Destroy();
                }

                Destroy(gameObject);
            }

		public void BuildRow(Transform panel, List<List<ClueTileView>> words, int line)
		{
            // Tile width is the sprite's width times the prefab's scale; w is overwritten with
            // this scaled value, so w and w2 end up equal.
            float w = tileGO.GetComponent<ClueTileView>().tileBg.GetComponent<SpriteRenderer>().sprite.bounds.size.x;
			float w2 = tileGO.GetComponent<ClueTileView>().tileBg.GetComponent<SpriteRenderer>().sprite.bounds.size.x * tileGO.transform.localScale.x;
            float myTotalWidth = 0;
            w = w2;
			float totalWidthSmaller = 0;
			float lastX = 0;
			rowHeight = tileGO.GetComponent<ClueTileView>().tileBg.GetComponent<SpriteRenderer>().sprite.bounds.size.y * tileGO.transform.localScale.y;
			List<ClueTileView> clueTilesTmp = new List<ClueTileView>();
			for(int i = 0; i < words.Count; i++)
			{
				List<ClueTileView> word = words[i];

				for (int j = 0; j < word.Count; j++)
				{
					ClueTileView tileView = word[j];
					tileView.Sort(j, line, 20);
					tileView.transform.SetParent(transform, false);
					Vector3 tmpS = tileView.transform.localScale;
					tileView.transform.localScale = tmpS;
					// Each tile after the first goes 0.01 less than one width past the previous
					// tile, so neighbours overlap slightly. For example, with two two-letter words
					// and w = 1, the x values are 0, 0.99, 2.38 and 3.37.
					tileView.transform.localPosition = new Vector2((j == 0 && i == 0) ? 0 : lastX + w2 - 0.01f, 0);
					myTotalWidth += w2;
					totalWidthSmaller += w;
                    lastX = tileView.transform.localPosition.x;
					clueTilesTmp.Add(tileView);
				}
				lastX += ((w *spacer));
				if(i < words.Count - 1)
				{
					myTotalWidth += (w * spacer);
					totalWidthSmaller += (w * spacer);
				}
			}
	
			// Subtracting one tile makes the width span from the first tile's centre to the last.
			// In the example, 4.4 − 1 = 3.4, so xOffset is 1.7 and the x values shift to −1.7 …
			// 1.67.
			myTotalWidth -= w2;

			xOffset = myTotalWidth * 0.5f;
			for(int i = 0; i < clueTilesTmp.Count; i++)
			{
				ClueTileView clueTile = clueTilesTmp[i];
				Vector3 pos = clueTile.transform.localPosition;
				pos.x -= xOffset;
				clueTile.transform.localPosition = pos;
			}
			rowWidth = myTotalWidth;

		}

		private int NumLetters(List<List<ClueTileView>> words)
		{
			var totalLetters = 0;
			foreach(List<ClueTileView> word in words) {
				totalLetters += word.Count;
			}

			return totalLetters;
		}
	}
}
