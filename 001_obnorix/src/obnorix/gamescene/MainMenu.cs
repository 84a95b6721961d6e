/*
 * Drives the main menu's animators together with the shared GAME_BLOCKED flag. Showing the menu or
 * hiding the preloader clears the flag, and hiding the menu sets it, each paired with an animator
 * trigger. The logo methods switch between animated and static display. Triggers are sent only
 * when their Animator is initialized, while the flag changes regardless.
 */
using UnityEngine;

using UnityEngine.UI;
using DG.Tweening;

namespace obnorix.gamescene {
	public class MainMenu : MonoBehaviour {
	    public Animator menuAnimator;
	    public Animator logoAnimator;
		public GameObject viewGameObject;
		public GameObject preloaderContainer;
		public Text preloaderMessage;
		public RectTransform preloaderBar;
		public GameObject buttonsContainer;
		public ButtonView playButton;
		public ButtonView challengeButton;
		public ButtonView shareButton;
        public ButtonView dailyPuzzleButton;
        public ButtonView settingsButton;
        public GameObject santaHat;
        public GameObject snowBG;
        public GameObject multiplayerCTA;
        public Image challengeButtonBG;
        public Image challengeButtonIcon;
        public Text challengeButtonLabel;
        public Sprite challengeButtonBGDisabled;
        public Sprite challengeButtonIconDisabled;

	    public void HidePreloader() {
			GameData.GAME_BLOCKED = false;
	        if (menuAnimator.isInitialized) {
	            menuAnimator.SetTrigger("HideLoading");
	        }
	    }

	    public void HideMainMenu() {
			GameData.GAME_BLOCKED = true;
	        if (menuAnimator.isInitialized) {
	            menuAnimator.SetTrigger("Hide");
	        }
	    }

	    public void StopLogoAnimator() {
	        if (logoAnimator.isInitialized) {
	            logoAnimator.SetTrigger("ShowStatic");
	        }
	    }


	    public void StartLogoAnimator() {
	        if (logoAnimator.isInitialized) {
	            logoAnimator.SetTrigger("ShowAnimation");
	        }
	    }

	    public void ShowMainMenu() {
			GameData.GAME_BLOCKED = false;
	        if (menuAnimator.isInitialized) {
	            menuAnimator.SetTrigger("Show");
	        }
	    }
		
        public void DisableChallenge() {
            // Marks the challenge button unavailable by relabelling it and swapping in the
            // disabled sprites assigned in the Inspector.
            challengeButtonLabel.text = "COMING SOON";
            challengeButtonBG.sprite = challengeButtonBGDisabled;
            challengeButtonIcon.sprite = challengeButtonIconDisabled;
        }

	}
}
