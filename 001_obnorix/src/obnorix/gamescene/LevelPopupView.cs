/*
 * Shows a popup and hides it three seconds later; each call to Show stops the pending close and
 * restarts it, so the popup stays three seconds after the latest call.
 */
using UnityEngine;

using System.Collections;

using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

namespace obnorix.gamescene
{
	public class LevelPopupView : MonoBehaviour
	{
		public GameObject bookCoverContainer;
		public Text packTitle;
		public Text levelNumber;

		public void Show ()
		{
			gameObject.SetActive (true);
			StopCoroutine ("DelayAndClose");
			StartCoroutine ("DelayAndClose");
		}

		IEnumerator DelayAndClose ()
		{
			yield return new WaitForSeconds (3);
			gameObject.SetActive (false);
		}
	}
}
