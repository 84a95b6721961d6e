/*
 * Shows a results popup that slides up from below, reveals earned stars or diamonds one at a time,
 * then slides back out. ShowData sets the headers, the label and the icons, puts the popup at outY
 * and calls TweenIn. The slide-in's completion handler starts the icon reveal and TweenOut. The
 * slide-out's completion handler hides the view and sends sigWordCountPopupClosed only when
 * endLevel is set. A diamond call also starts a coroutine that sends sigDiamondAchieved later. The
 * animating flag, the tween ids and endLevel are shared so that a new ShowData call can interrupt
 * or be refused by the running popup.
 */
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;
using DG.Tweening;
using DG.Tweening.Core;
using Prime31.GoKitLite;
using strange.extensions.signal.impl;
using System.Collections;
using DG.Tweening.Plugins.Options;

namespace obnorix.gamescene {

    public class WordCountPopupView : EventView {

        public GameObject gridParent;
        public Signal sigWordCountPopupClosed = new Signal();
        public Signal sigDiamondAchieved = new Signal();
        /// <summary>
        /// Off-screen Y that ShowData starts from and TweenOut returns to; ShowData's -900 check
        /// tells whether the running popup has risen above this position.
        /// </summary>
        private int outY = -970;
        private int levelResultInY = -70;
		private int starRatingInY = -295;

        public GameObject levelResultHeader;
        public GameObject starRatingHeader;
        public GameObject diamondRatingHeader;

        public GameObject viewGameObject;
        public GameObject[] stars;
		public GameObject[] diamonds;
		public GameObject[] topBarStars;
        public GameObject[] topBarDiamonds;
        public GameObject starsContainer;
        public GameObject diamondsContainer;

        public PuzzleOverlay puzzleOverlay;

        public Text wordCountLabel;
		private int totalStars;
        private bool diamondRating;
        /// <summary>
        /// Scales the pause before sliding out: 2.0 s for diamonds (2.5 × 0.8), 2.5 s with the
        /// level result header, 1.25 s for a star rating.
        /// </summary>
        public static float visibleTime = 2.5f;
        private bool animating;
        /// <summary>
        /// GoKitLite ids of the latest slides, kept so ShowData can stop them before starting over.
        /// </summary>
        private int tweenIn, tweenOut;
        private bool endLevel;

        /// <summary>
        /// Hides the popup, cancels any pending diamond signal and clears the flags that ShowData
        /// checks.
        /// </summary>
        public void Reset()
        {
            StopCoroutine("DelayAndSignalDiamond");
            viewGameObject.SetActive(false);
            diamondsContainer.SetActive(false);
            animating = false;
            endLevel = false;
        }

        /// <summary>
        /// Returns false and changes nothing when the popup is animating and visible above y -900
        /// and the new call is not end-level; for example, a popup resting at -295 refuses a second
        /// star rating. Otherwise it interrupts any running popup and starts a new one.
        /// </summary>
        public bool ShowData(int stars, int words, bool levelResult, bool diamond, bool endLevel = false)
        {
            // This runs before the rejection check, so a diamond signal is scheduled even when the
            // call returns false.
            if(diamond)
            {
                StopCoroutine("DelayAndSignalDiamond");
                StartCoroutine("DelayAndSignalDiamond");
            }
            if (animating && viewGameObject.activeSelf)
            {
                if (!endLevel)
                {
                    if (transform.localPosition.y > -900)
                        return false;
                }
                animating = false;
                // The running popup's slides are stopped, so their completion neither hides this
                // one nor sends its closed signal.
                GoKitLite.instance.stopTween(tweenIn, false);
                GoKitLite.instance.stopTween(tweenOut, false);
            }
            // Set after the rejection check, so a rejected call leaves the running popup's closed
            // signal as it was.
            this.endLevel = endLevel;

            // Only one header is active: the diamond header, the level result header or the star
            // rating header.
            levelResultHeader.SetActive(levelResult && !diamond);
            starRatingHeader.SetActive(!levelResult && !diamond);
            diamondRatingHeader.SetActive(diamond);
            starsContainer.SetActive(true);
            diamondsContainer.SetActive(false);

            wordCountLabel.text = string.Empty;
            diamondRating = diamond;
            // Zero or negative word counts leave the label empty.
            if(words > 0)
            {
                if(words == 1)
                    wordCountLabel.text = "1 word found";
                else
                    wordCountLabel.text = words + " words found";
            }

            foreach(GameObject go in this.stars)
            {
                go.SetActive(false);
                go.transform.localScale = Vector3.one;
            }

			foreach(GameObject go in diamonds)
			{
				go.SetActive(false);
				go.transform.localScale = Vector3.one;
			}

			totalStars = stars;

            // For a star rating, the first stars-1 icons are shown in advance, so AnimateStar
            // skips them and animates only the last. For example, stars = 3 turns on stars[0] and
            // stars[1], and only stars[2] pops.
            if (!levelResult && !diamondRating)
			{
				for (int i = 0; i < totalStars - 1; i++)
				{
					this.stars[i].SetActive(true);
				}
			}
			else if(diamondRating)
			{
                // Diamond mode shows all three stars and sets totalStars to 3, so AnimateDiamond
                // swaps each one for a diamond.
                totalStars = 3;
                wordCountLabel.text = "All " + words  + " words found";
				foreach (GameObject go in this.stars)
				{
					go.SetActive(true);
				}
                foreach (GameObject go in topBarStars)
                {
                    go.SetActive(true);
                }
                diamondsContainer.SetActive(true);
            }

            transform.localPosition = new Vector2(0, outY);
			TweenIn();

			return true;
        }

        private void TweenIn()
        {
            animating = true;
            viewGameObject.SetActive(true);
            // The rest height is -70 with the level result header and -295 otherwise, diamond
            // popups included. The sound is delayed by the same 0.5 s as the slide.
            int inY = 0;
            if(levelResultHeader.activeSelf)
            {
                inY = levelResultInY;
            }
            else
            {
                inY = starRatingInY;
            }
            tweenIn = GoKitLite.instance.localPositionTo(transform, 0.3f, new Vector2(0, inY), false).setEaseType(EaseType.BackOut).setDelay(0.5f).setCompletionHandler(OnTweenInDone).id;
            GameRoot.DelayAndCall(0.5f, () =>
            {
                SoundsManagerView.Instance.PlayRatingPopupIn();
            });
        }

        private void TweenOut()
        {
            // Called from OnTweenInDone, so this delay counts from the end of the slide-in and
            // overlaps the icon reveal.
            float delay = visibleTime * 0.8f;
            if (!diamondRating)
            {
                delay = levelResultHeader.activeSelf ? visibleTime : visibleTime * 0.5f;
            }
            tweenOut = GoKitLite.instance.localPositionTo(transform, 0.3f, new Vector2(0, outY), false).setEaseType(EaseType.BackIn).setDelay(delay).setCompletionHandler(OnTweenOutDone).id;
            GameRoot.DelayAndCall(delay, () =>
            {
                SoundsManagerView.Instance.PlayRatingPopupOut();
            });
        }

        private void OnTweenInDone(Transform t = null)
		{
            if (diamondRating)
            {
                AnimateDiamond(0);
            }
            else
            {
                AnimateStar(0);
            }
            TweenOut();
		}

        /// <summary>
        /// Builds a chain. Each icon's OnStart, which runs after its delay, activates it and its
        /// top-bar copy and then starts the next index. The sound plays for skipped indices too.
        /// The top-bar tween below is created before OnStart changes the shared index, so it uses
        /// the same index. Two yoyo loops scale each icon up to 1.8 and back.
        /// </summary>
        private void AnimateStar(int index)
        {
            if (index >= totalStars)
                return;

            SoundsManagerView.Instance.PlayStarEarned(index); 
            if (stars[index].activeSelf)
            {
                AnimateStar(++index);
                return;
            }

            stars[index].transform.DOScale(new Vector3(1.8f, 1.8f, 1.8f), 0.2f).SetDelay(0.4f + index * 0.05f).SetEase(Ease.InBack).OnStart(()=>{
                stars[index].SetActive(true);
                topBarStars[index].SetActive(true);
                AnimateStar(++index);
            }).SetLoops(2, LoopType.Yoyo);

            topBarStars[index].transform.DOScale(new Vector3(1.8f, 1.8f, 1.8f), 0.2f).SetDelay(0.4f + index * 0.05f).SetEase(Ease.InBack).SetLoops(2, LoopType.Yoyo);
        }

        /// <summary>
        /// Follows the same chain as AnimateStar. Each step replaces the popup star and the top-bar
        /// star with a diamond, and gives the top-bar diamond a tint that DOColor takes to white
        /// over 0.5 s.
        /// </summary>
        private void AnimateDiamond(int index)
        {
            if (index >= totalStars)
                return;

            SoundsManagerView.Instance.PlayDiamondEarned(index);
            if (diamonds[index].activeSelf)
            {
                AnimateDiamond(++index);
                return;
            }
            diamonds[index].transform.DOScale(new Vector3(1.8f, 1.8f, 1.8f), 0.2f).SetDelay(0.4f + index * 0.05f).SetEase(Ease.InBack).OnStart(() => {
                stars[index].SetActive(false);
                diamonds[index].SetActive(true);
                topBarDiamonds[index].GetComponent<Image>().color = new Color32(235, 235, 255, 255);
                topBarStars[index].SetActive(false);
                topBarDiamonds[index].SetActive(true);
                AnimateDiamond(++index);
            }).SetLoops(2, LoopType.Yoyo);

            topBarDiamonds[index].transform.DOScale(new Vector3(1.8f, 1.8f, 1.8f), 0.2f).SetDelay(0.4f + index * 0.05f).SetEase(Ease.InBack).SetLoops(2, LoopType.Yoyo);
            topBarDiamonds[index].GetComponent<Image>().DOColor(new Color(1f, 1f, 1f, 1f), 0.5f).SetDelay(0.4f + index * 0.05f);
        }

        /// <summary>
        /// Between popups shown during a level, this only hides the view; just an end-level popup
        /// notifies listeners.
        /// </summary>
        private void OnTweenOutDone(Transform t = null)
		{
            animating = false;
            viewGameObject.SetActive(false);
            if(endLevel)
			    sigWordCountPopupClosed.Dispatch();
		}

        /// <summary>
        /// Waits 3200 × 0.001 + 1 = 4.2 s. Because ShowData restarts this coroutine, diamond calls
        /// made within that window produce one dispatch.
        /// </summary>
        private IEnumerator DelayAndSignalDiamond()
        {
            yield return new WaitForSeconds(3200 * 0.001f + 1);
            sigDiamondAchieved.Dispatch();
        }
    }
}
