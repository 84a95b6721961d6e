/*
 * Sets sprite sorting orders so that tiles in a grid draw in row-major order, and moves a tile's
 * sprites between named sorting layers. CollectRenderers records each renderer's starting
 * sortingOrder on the first call. SortInGrid always adds its offset to that record, so calling it
 * again does not stack offsets. The layer-switching methods return early until SortInGrid has
 * filled the collected list.
 */
using UnityEngine;
using System.Collections.Generic;

namespace obnorix.gamescene
{
	public class TileSorter : MonoBehaviour
	{
		public SpriteRenderer[] renderers;
		public int baseLayerSorting;
		public SpriteRenderer label;

		/// <summary>
		/// Each step in cell index raises orders by gap + 1 = 11, so starting orders from 0 to 10
		/// on one tile stay below the next cell's.
		/// </summary>
		static int gap = 10;

		private List<SpriteRenderer> collectedRenderers;
		private Dictionary<SpriteRenderer, int> layers;
		
		public void SortInGrid(int column, int row, int columns)
		{

			CollectRenderers();

			// Row-major cell index: column 2, row 1 in a 5-column grid gives 7.
			baseLayerSorting = row * columns + column;

			var max = 0;

			foreach (var r in collectedRenderers)
			{
				// The offset is base × 11: with base 7, a renderer that started at order 3 gets
				// 80.
				var s = layers[r] + baseLayerSorting + (baseLayerSorting * gap);
				r.sortingOrder = s;
				if (s > max)
				{
					max = s;
				}
			}
		}

		public void ResetSort()
		{
			if (collectedRenderers == null || collectedRenderers.Count == 0 || label == null)
			{
				return;
			}

			foreach (var r in collectedRenderers)
			{
				r.sortingLayerName = "Tile";
			}
			label.sortingLayerName = "TileLabel";
		}

		public void SortForOverlay()
		{
			if (collectedRenderers == null || collectedRenderers.Count == 0 || label == null)
			{
				return;
			}

			foreach (var r in collectedRenderers)
			{
				r.sortingLayerName = "TileOverlay";
			}
			label.sortingLayerName = "TileLabel";
		}

		public void SortForMurder()
		{
			if (collectedRenderers == null || collectedRenderers.Count == 0 || label == null)
			{
				return;
			}
			
			foreach (var r in collectedRenderers)
			{
				r.sortingLayerName = "TileMurder";
			}
			// Unlike the other two modes, the label goes onto the same layer as the tile sprites.
			label.sortingLayerName = "TileMurder";
		}

		void CollectRenderers ()
		{
			// Only the first call builds the record; later calls reuse it.
			if (layers == null)
			{
				collectedRenderers = new List<SpriteRenderer>();
				layers = new Dictionary<SpriteRenderer, int>();


				foreach(var f in renderers)
				{
					var activeState = f.gameObject.activeSelf;
					// Each GameObject is made active for the check, then its earlier active state
					// is restored.
					f.gameObject.SetActive(true);
					// A renderer listed twice in renderers is collected once.
					if (!collectedRenderers.Contains(f)){
						collectedRenderers.Add(f);
					}
					f.gameObject.SetActive(activeState);
				}

				foreach (var r in collectedRenderers)
				{
					if (!layers.ContainsKey(r)){
						layers.Add(r, r.sortingOrder);
					}
				}
			}
		}
		
	}
}
