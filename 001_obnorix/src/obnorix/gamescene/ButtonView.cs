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
			// A press still animating is finished first, so each press scales from the full size.
			transform.DOComplete();
			Vector3 newScale = transform.localScale;
			newScale *= 0.9f;
			// Shrinks to 90% and back over 0.1 s in total.
			transform.DOScale(newScale, 0.05f).SetLoops(2, LoopType.Yoyo).
			OnComplete(FinishPress);
			SoundsManagerView.Instance.PlayButton();
		}

		void FinishPress() {
			sigPressed.Dispatch();
		}
	}
}
