/*
 * While this trigger collider overlaps an object tagged "Tile", that object's GridTileView is
 * marked touched, and leaving clears it; tagged objects need that component.
 */
using UnityEngine;
using DG.Tweening;

namespace obnorix.gamescene {
	public class SelectorView : MonoBehaviour
	{
		void OnTriggerEnter2D (Collider2D other)
		{
			if(other.gameObject.tag == "Tile")
			{
				var tileView = other.gameObject.GetComponent<GridTileView>();
				tileView.touched = true;
			}
		}

		void OnTriggerExit2D (Collider2D other)
		{
			if(other.gameObject.tag == "Tile")
			{
				var tileView = other.gameObject.GetComponent<GridTileView>();
				tileView.touched = false;
			}
		}
	}
}
