using System;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.signal.impl;

namespace obnorix.gamescene
{
    /// <summary>
    /// An alert with a message and one button. The button closes the alert and then runs its
    /// handler; OverlayMediator hears the close through sigCloseOverlay.
    /// </summary>
    public class GenericOverlayWarnView : MonoBehaviour
    {
        public GameObject viewGameObject;
        public Text title;
        public Text message;
        public ButtonView button;
        public Text buttonLabel;
        public Signal sigCloseOverlay = new Signal();

        private bool shown;
        private Action buttonHandler;

        void Awake()
        {
            button.sigPressed.AddListener(HandleButton);
            // Starts hidden, unless it was asked to show before it first woke.
            if (!shown)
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

            shown = true;
            viewGameObject.SetActive(true);
            Animator anim = GetComponent<Animator>();
            if (anim != null && anim.isInitialized)
            {
                anim.SetTrigger("AnimateShow");
            }
        }

        /// <summary>
        /// With no animator to play the mediator's hide animation the alert hides at once. The
        /// handler runs last, so it may show another alert.
        /// </summary>
        private void HandleButton()
        {
            Action handler = buttonHandler;
            buttonHandler = null;
            sigCloseOverlay.Dispatch();
            Animator anim = GetComponent<Animator>();
            if (anim == null || !anim.isInitialized)
            {
                viewGameObject.SetActive(false);
            }
            if (handler != null)
            {
                handler();
            }
        }
    }
}
