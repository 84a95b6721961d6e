/*
 * Renders one pack entry in a scrolling pack menu from a PackMenuItemVO: its cover sprite, colour
 * scheme, price tag, progress bar and completion badge. SetData must run first, because it stores
 * the owning PackMenuView that a press reports back to. It then applies SetPurchased, SetLocked
 * and SetProgress in that order. Each of these toggles the same price and progress objects, so
 * later steps override earlier ones. Unlock, ShowUnwrap and ShowComplete play later state changes
 * with sounds and animator triggers, and a press shrinks and restores the item before forwarding
 * packIndex to the menu.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

namespace obnorix.gamescene {
	public class PackMenuItemView : MonoBehaviour {
		public GameObject price;
		public GameObject progress;
		public GameObject completeIcon;
		public Image bookCover;
		public Image progressBar;
		public Image priceBg;
		public Image headerBg;
		public Image itemBg;
		public Animator bookCoverAnimator;
		public Animator completeIconAnimator;
		public Text priceLabel;
		public Text progressLabel;
		public Text description;
		public Text title;
		public Sprite lockedBook;
		public Sprite lockedBuyBook;
		public Sprite priceUnlocked;
		public Sprite priceLocked;

		[HideInInspector]
		public int packIndex;
		[HideInInspector]
		public bool completed;

		PackMenuView menuView;
		PackMenuItemVO data;

		static Color lockedHeaderColor = new Color32(55,67,139,255);
		static Color lockedBgColor = new Color32(126,124,149,255);
		static Color lockedTitleColor = new Color32(126,124,149,255);
		static Color priceInactiveColor = new Color32(64, 76, 148, 255);
		static Color priceColor = new Color32( 72, 72,  72, 255);
		static Color descriptionColor = new Color32(51, 51, 51, 255);
		static Color descriptionInactiveColor = new Color32(30, 41, 113, 255);

		/// <summary>
		/// Replaces the stored data without touching any visuals; a redraw needs SetData or one of
		/// the Show methods.
		/// </summary>
		public void UpdateData(PackMenuItemVO data) {
			this.data = data;
		}

		public void SetData(PackMenuView menu, PackMenuItemVO data) {
			completeIcon.SetActive(false);
			packIndex = data.index;
			menuView = menu;
			this.data = data;
			bookCover.sprite = data.locked ? lockedBook : data.bookCover;
			price.SetActive(false);
			ShowColors();
			progress.SetActive(false);
			// Also recomputed in SetProgress; a pack with 10 of 10 levels solved counts as
			// completed.
			completed = data.solvedLevels == data.totalLevels;
			priceLabel.text = "Get";
			description.text = data.description;
			title.text = data.title.ToUpper();
			SetPurchased();
			SetLocked();
			SetProgress();
			if(data.showCompleted) {
				completeIcon.SetActive(true);
				ShowComplete();
			}
			if(data.showUnlock) {
				Unlock();
			}
			// A completed pack shows its real cover and unlocked colours, overriding whatever the
			// earlier steps chose.
			if(completed) {
				bookCover.sprite = data.bookCover;
				ShowColors();
			}
		}

		/// <summary>
		/// The animator may not be ready on the item's first frame, so this reschedules itself
		/// every 0.1 seconds until it is, then fires the trigger and the sound once.
		/// </summary>
		public void ShowComplete() {
			if(completeIconAnimator.isInitialized) {
				completeIconAnimator.SetTrigger("AnimateShow");
				SoundsManagerView.Instance.PlayPackComplete();
			}
			else {
				GameRoot.DelayAndCall(0.1f, () => { ShowComplete(); } );
			}
		}

		public void ShowUnwrap() {
			SoundsManagerView.Instance.BuyPack();
			ShowColors();
			bookCover.sprite = data.bookCover;
			if(bookCoverAnimator.isInitialized) {
				bookCoverAnimator.SetTrigger ("Unwrap");
			}
			progress.SetActive(true);
			price.SetActive(false);
		}

		public void Unlock() {
			SoundsManagerView.Instance.UnlockPack();
			ShowColors();
			if(bookCoverAnimator.isInitialized)
				bookCoverAnimator.SetTrigger ("Unlock");
			if(!data.purchased)
				price.SetActive(true);
		}

		public void SetPurchased() {
			price.SetActive(false);
			if(!data.purchased) {
				if(data.locked) {
					bookCover.sprite = lockedBook;
				}
				else {
					progress.SetActive(false);
					bookCover.sprite = lockedBuyBook;
					priceLabel.text = data.priceString;
					price.SetActive(true);
				}
			}
		}

		public void SetLocked() {
			if(data.locked) {
				ShowLockedColors();
			}
			else {
				ShowColors();
				price.SetActive(false);
				if(!data.purchased) {
					progress.SetActive(false);
					bookCover.sprite = lockedBuyBook;
					price.SetActive(true);
					priceLabel.text = data.priceString;
				}
			}
		}

		void SetProgress() {
			completed = data.totalLevels == data.solvedLevels;
			progressLabel.text = data.solvedLevels +"/"+ data.totalLevels;
			progressBar.fillAmount = ((float)data.solvedLevels / (float)data.totalLevels);
			// The first pack shows progress whenever it is unfinished, whatever its purchase or
			// lock state, and skips the checks below.
			if(data.index == 0 && !completed) {
				progress.SetActive(true);
				price.SetActive(false);
				return;
			}
			else if(completed || data.solvedLevels != 0) {
				price.SetActive(false);
			}

			// Parsed as (not purchased and priced) or locked, so a free unpurchased pack can still
			// show progress.
			if(!data.purchased && data.price > 0 || data.locked) {
				progress.SetActive(false);
			}
			else if(completed) {
				progress.SetActive(false);
			}
			else if(data.totalLevels > 0 || data.index == 0) {
				progress.SetActive(true);
				price.SetActive(false);
			}
			else {
				progress.SetActive(false);
			}
		}
		
		public void SelectPack() {
			if(data.locked && !PuzzleData.UNLOCK_ALL) {
				return;
			}
			// A press still animating is finished first, so each press scales from the full size.
			transform.DOComplete();
			var localScale = transform.localScale;
			localScale = localScale*0.9f;
			// Scales to 90 percent over 0.05 seconds and back, two yoyo loops making a 0.1 second
			// press, and only then reports the selection.
			transform.DOScale(localScale, 0.05f).SetLoops(2, LoopType.Yoyo).OnComplete( FinishPress );
		}

		/// <summary>
		/// Forwards to PackMenuView.SelectPack, which dispatches sigSelectPack with this index.
		/// </summary>
		void FinishPress() {
			menuView.SelectPack(packIndex);
			SoundsManagerView.Instance.PlayButton();
		}

		/// <summary>
		/// Linear search by sprite name; returns the first match, or null when none matches.
		/// </summary>
		Sprite GetSpriteForElement(string element, Sprite[] textures)
		{
			foreach(Sprite thisTexture in textures)
			{
				if(thisTexture.name == element)
				{
					return thisTexture;
				}
			}
			return null;
		}

		/// <summary>
		/// Unlocked palette; the header takes the pack's own colour from the data.
		/// </summary>
		void ShowColors() {
			priceBg.sprite = priceUnlocked;
			headerBg.color = data.packColor;
			itemBg.color = Color.white;
			title.color = Color.white;
			priceLabel.color = priceColor;
			description.color = descriptionColor;
		}

		void ShowLockedColors() {
			priceBg.sprite = priceLocked;
			headerBg.color = lockedHeaderColor;
			itemBg.color = lockedBgColor;
			title.color = lockedTitleColor;
			priceLabel.color = priceInactiveColor;
			description.color = descriptionInactiveColor;
		}
	}
}
