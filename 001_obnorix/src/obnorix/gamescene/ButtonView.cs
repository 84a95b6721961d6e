using UnityEngine;
using strange.extensions.signal.impl;
using DG.Tweening;

namespace obnorix.gamescene
{
	public class ButtonView : MonoBehaviour {
		/// <summary>
		/// Fires after the press animation ends, not on the tap itself.
		/// </summary>
		public Signal sigPressed = new Signal {};

		public void Press() {
			Vector3 newScale = transform.localScale;
			newScale *= 0.9f;
			// Shrinks to 90% and back over 0.1 s in total. Repeated presses scale from the
			// current, possibly shrunk, size.
			transform.DOScale(newScale, 0.05f).SetLoops(2, LoopType.Yoyo).
			OnComplete(FinishPress);
			SoundsManagerView.Instance.PlayButton();
		}

		void FinishPress() {
			sigPressed.Dispatch();
		}
	}
}
