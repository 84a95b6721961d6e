using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.signal.impl;

namespace obnorix.gamescene
{
    /// <summary>
    /// An alert with a message and one button. The button closes the alert and then runs its
    /// handler; OverlayMediator hears the close through sigCloseOverlay and starts the hide
    /// animation.
    /// </summary>
    public class GenericOverlayWarnView : MonoBehaviour
    {
        public GameObject viewGameObject;
        public Text title;
        public Text message;
        public ButtonView button;
        public Text buttonLabel;
        public Signal sigCloseOverlay = new Signal();

        /// <summary>
        /// Time the hide animation takes before the alert is switched off.
        /// </summary>
        public float hideSeconds = 0.5f;

        private bool open;
        private Action buttonHandler;

        void Awake()
        {
            button.sigPressed.AddListener(HandleButton);
            // Starts hidden, unless it was asked to show before it first woke.
            if (!open)
            {
                viewGameObject.SetActive(false);
            }
        }

        public void ShowAlert(string message, string buttonLabel, Action buttonHandler, string title)
        {
            this.title.text = title ?? string.Empty;
            this.message.text = message ?? string.Empty;
            this.buttonLabel.text = buttonLabel ?? string.Empty;
            this.buttonHandler = buttonHandler;

            open = true;
            viewGameObject.SetActive(true);
            Animator anim = GetComponent<Animator>();
            if (anim != null && anim.isInitialized)
            {
                anim.SetTrigger("AnimateShow");
            }
        }

        /// <summary>
        /// The handler runs last, so it may show another alert.
        /// </summary>
        private void HandleButton()
        {
            if (!open)
            {
                return;
            }
            Action handler = buttonHandler;
            open = false;
            buttonHandler = null;
            sigCloseOverlay.Dispatch();
            StartCoroutine(HideWhenAnimated());
            if (handler != null)
            {
                handler();
            }
        }

        private IEnumerator HideWhenAnimated()
        {
            Animator anim = GetComponent<Animator>();
            if (anim != null && anim.isInitialized)
            {
                yield return new WaitForSeconds(hideSeconds);
            }
            if (!open)
            {
                viewGameObject.SetActive(false);
            }
        }
    }
}
