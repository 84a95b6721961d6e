/*
 * On Start, places each tile in a three-wide grid, with index i taking column i % 3 and row i / 3.
 * tiles may hold at most nine entries, the length of the tables.
 */
using UnityEngine;

public class SorterTest : MonoBehaviour {
	public obnorix.gamescene.GridTileView[] tiles;
	
	// Use this for initialization
	void Start () {
		int[] col = new int[] {0, 1, 2, 0, 1, 2, 0, 1, 2 };
		int[] row = new int[] {0, 0, 0, 1, 1, 1, 2, 2, 2 };
		
		for(int i = 0; i < tiles.Length; i++) {
			obnorix.gamescene.GridTileView g = tiles[i];
			g.GetComponent<obnorix.gamescene.TileSorter>().SortInGrid(col[i], row[i], 3);
		}
	}
}
