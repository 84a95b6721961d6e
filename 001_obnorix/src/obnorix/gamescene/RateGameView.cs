/*
 * Holds references to three buttons and the root object of a rating panel.
 */
using UnityEngine;

namespace obnorix.gamescene {
	public class RateGameView : MonoBehaviour {
		public ButtonView rateButton;
		public ButtonView laterButton;
		public ButtonView neverButton;
		public GameObject viewGameObject;
	}
}
