/*
 * Hides the overlay by firing its Animator's ShowOut trigger, or by deactivating it at once when
 * there is no Animator or it is not initialized.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace obnorix.gamescene
{
	public class OverlayBg : MonoBehaviour
	{
		public void Hide ()
		{
			Animator animator = GetComponent<Animator>();
			if(animator == null){
				gameObject.SetActive(false);
				return;
			}
			
			if (animator.isInitialized) {
				animator.SetTrigger ("ShowOut");
			} else {
				gameObject.SetActive(false);
			}
		}
	}
}
