using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.signal.impl;

namespace obnorix.gamescene
{
    /// <summary>
    /// A prompt with a title, a message and one or two buttons. A button closes the prompt and
    /// then runs its handler; OverlayMediator hears the close through sigCloseOverlay and starts
    /// the hide animation.
    /// </summary>
    public class GenericOverlayPromptView : MonoBehaviour
    {
        public GameObject viewGameObject;
        public Text title;
        public Text message;
        public ButtonView button1;
        public ButtonView button2;
        public Text button1Label;
        public Text button2Label;
        public Signal sigCloseOverlay = new Signal();

        /// <summary>
        /// Time the hide animation takes before the prompt is switched off.
        /// </summary>
        public float hideSeconds = 0.5f;

        private bool open;
        private Action button1Handler;
        private Action button2Handler;

        void Awake()
        {
            button1.sigPressed.AddListener(HandleButton1);
            button2.sigPressed.AddListener(HandleButton2);
            // Starts hidden, unless it was asked to show before it first woke.
            if (!open)
            {
                viewGameObject.SetActive(false);
            }
        }

        /// <summary>
        /// An empty second label hides the second button.
        /// </summary>
        public void ShowPrompt(string message, string button1Label, string button2Label, Action button1Handler, Action button2Handler, string title)
        {
            this.title.text = title ?? string.Empty;
            this.message.text = message ?? string.Empty;
            this.button1Label.text = button1Label ?? string.Empty;
            this.button2Label.text = button2Label ?? string.Empty;
            button2.gameObject.SetActive(!string.IsNullOrEmpty(button2Label));
            this.button1Handler = button1Handler;
            this.button2Handler = button2Handler;

            open = true;
            viewGameObject.SetActive(true);
            Animator anim = GetComponent<Animator>();
            if (anim != null && anim.isInitialized)
            {
                anim.SetTrigger("AnimateShow");
            }
        }

        private void HandleButton1()
        {
            Close(button1Handler);
        }

        private void HandleButton2()
        {
            Close(button2Handler);
        }

        /// <summary>
        /// The handler runs last, so it may show another prompt.
        /// </summary>
        private void Close(Action handler)
        {
            if (!open)
            {
                return;
            }
            open = false;
            button1Handler = null;
            button2Handler = null;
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
