 /*
  * Shows one popup at a time from the popups array and reports closing through sigClosePopup.
  * activePopup remembers the last one shown, and ViewBlocked is true only while it is still
  * active.
  */
 using strange.extensions.mediation.impl; using UnityEngine; using System.Collections; 
 using UnityEngine.UI;
 using strange.extensions.signal.impl;

 namespace obnorix.gamescene {

     public class OverlayView:EventView { 
         public enum PromptType { NOTIFY_NEW_CONTENT_PROMPT = 0, REQUEST = 1, ERROR = 2 } 
       public GameObject[] popups;
        public RateGameView rateView;
        public GenericOverlayPromptView promptView;
        public GenericOverlayPromptView notificationView;
        public GenericOverlayWarnView warnView;
        public GameObject getReadyOverlay;
        public GameObject shareGameOverlay;
        public GameObject timesUpOverlay;
        public GameObject goOverlay;
        public OverlayBg overlayBg;

        public Text multiplayerScore;
        public Text multiplayerWords;

        public Animator getReadyOverlayAnimator;
        public Animator goOverlayAnimator;
        public Animator timesUpOverlayAnimator;
        public Signal sigClosePopup = new Signal();
        
        private GameObject activePopup;

        public void HideOverlays(){
            // Skips null entries and leaves activePopup set, so afterwards ViewBlocked turns false
            // because that popup is inactive.
            foreach (GameObject popup in popups) {
                if (popup != null) {
                    popup.SetActive(false);
                }
            }
        }

        public bool ViewBlocked(){
            bool v = true;
            return activePopup != null && activePopup.activeSelf == v;
        }

        public void ShowPopup(int index){
            // index must lie within popups, and every entry must be non-null here, unlike in
            // HideOverlays.
            foreach (GameObject popup in popups) {
                popup.SetActive(false);
            }
            activePopup = popups[index];
            activePopup.SetActive(true);
        }

        public void ClosePopup(){
            // Needs a prior ShowPopup, since activePopup starts null.
            activePopup.SetActive(false);
            sigClosePopup.Dispatch();
        }
    }
 }
