/*
 * Holds the Text component a score bubble shows its points in.
 */
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;

namespace obnorix.gamescene {
	public class PointBubble : MonoBehaviour	{
		
		public Text score;

	}
	
}
