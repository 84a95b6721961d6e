using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;

namespace obnorix.gamescene
{
    /// <summary>
    /// The clue button with its count and the meter that fills with found words; with no clues
    /// left outside multiplayer the button shows the video icon instead. Animator triggers use
    /// the clue meter art's names (see ClueMeterTests).
    /// </summary>
    public class ClueMeterView : EventView
    {
        public GameObject viewGameObject;
        public ButtonView clueButton;
        public GameObject videoIcon;
        public Text cluesLabel;
        public Text powerLabel;
        public Transform meterFill;
        public GameObject incrementParticles;
        public Animator hintButtonAnimator;

        public Signal sigUseClue = new Signal();
        public Signal sigShowVideo = new Signal();
        /// <summary>
        /// Asks the mediator to match the count to the level data, after the meter grants a clue.
        /// </summary>
        public Signal sigUpdateClues = new Signal();

        /// <summary>
        /// Set by ClueMeterMediator, so the view can read the game mode.
        /// </summary>
        public ClueMeterMediator mediator { get; set; }

        [HideInInspector]
        public int clueCount;

        public int maxValue
        {
            get { return max; }
            set { max = value; DrawPower(); }
        }

        private int max = 3;
        private int power;
        private bool clueButtonEnabled = true;

        protected override void Awake()
        {
            base.Awake();
            if (clueButton != null)
            {
                clueButton.sigPressed.AddListener(UseClue);
            }
        }

        /// <summary>
        /// The clue button's press; ignored while the word list has it disabled.
        /// </summary>
        public void UseClue()
        {
            if (!clueButtonEnabled)
            {
                return;
            }
            Animate(videoIcon != null && videoIcon.activeSelf ? "ShowPressVideo" : "ShowPress");
            sigUseClue.Dispatch();
        }

        public void ShowVideo()
        {
            sigShowVideo.Dispatch();
        }

        public void UpdateCluesCount(int clues, int cluesUsed = 0, bool animate = false)
        {
            bool earned = animate && clues > clueCount;
            clueCount = clues;
            cluesLabel.text = string.Empty + clues;

            if (clues == 0 && (mediator == null || mediator.GetGameMode() != GameMode.GAME_MODE_MULTIPLAYER))
            {
                ShowVideoIcon();
            }
            else if (videoIcon != null)
            {
                videoIcon.SetActive(false);
            }

            if (earned)
            {
                SoundsManagerView.Instance.PlayEarnedClue();
                Animate("ShowNewClue");
            }
        }

        public void ShowVideoIcon()
        {
            if (videoIcon != null)
            {
                videoIcon.SetActive(true);
            }
            Animate("ShowVideoIcon");
        }

        public void SetPower(int value, int max)
        {
            bool grew = value > power;
            power = value;
            this.max = max;
            DrawPower();
            if (grew)
            {
                SoundsManagerView.Instance.PlayFillMeter();
            }
        }

        /// <summary>
        /// Fills the meter to the top, then empties it and has the clue count refreshed.
        /// </summary>
        public void FillUpPower()
        {
            power = max;
            DrawPower();
            SoundsManagerView.Instance.PlayFillMeterBonus();
            StopAllCoroutines();
            StartCoroutine(DelayAndSetPower(0, max, true));
        }

        /// <summary>
        /// The meter ran over: it shows full, then the remainder.
        /// </summary>
        public void WrapMeter(int value, int max)
        {
            power = this.max;
            DrawPower();
            StopAllCoroutines();
            StartCoroutine(DelayAndSetPower(value, max, false));
        }

        /// <summary>
        /// A clue was just earned with nothing left over: the meter shows full, then empty at the
        /// new cost.
        /// </summary>
        public void SetNewMaxPower(int max)
        {
            power = this.max;
            DrawPower();
            StopAllCoroutines();
            StartCoroutine(DelayAndSetPower(0, max, false));
        }

        public void Reset()
        {
            StopAllCoroutines();
            power = 0;
            clueCount = 0;
            cluesLabel.text = string.Empty;
            if (videoIcon != null)
            {
                videoIcon.SetActive(false);
            }
            DrawPower();
        }

        public void AnimateIn()
        {
            viewGameObject.SetActive(true);
            DrawPower();
        }

        public void ShakeForTutorial()
        {
            Animate("ShakeForTutorial");
        }

        public void EnableClueButton(bool enable)
        {
            clueButtonEnabled = enable;
            Animate(enable ? "ShowClue" : "ShowInactive");
        }

        public void PlayIncrementParticles()
        {
            if (incrementParticles != null)
            {
                incrementParticles.SetActive(false);
                incrementParticles.SetActive(true);
            }
        }

        private IEnumerator DelayAndSetPower(int value, int max, bool updateClues)
        {
            yield return new WaitForSeconds(0.5f);
            power = value;
            this.max = max;
            DrawPower();
            if (updateClues)
            {
                sigUpdateClues.Dispatch();
            }
        }

        private void DrawPower()
        {
            if (meterFill != null)
            {
                Vector3 scale = meterFill.localScale;
                meterFill.localScale = new Vector3(max > 0 ? Mathf.Min(1f, (float)power / max) : 0f, scale.y, scale.z);
            }
            if (powerLabel != null)
            {
                powerLabel.text = power + "/" + max;
            }
        }

        private void Animate(string trigger)
        {
            if (hintButtonAnimator != null && hintButtonAnimator.isInitialized)
            {
                hintButtonAnimator.SetTrigger(trigger);
            }
        }
    }
}
