using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.signal.impl;

namespace obnorix.gamescene
{
    /// <summary>
    /// What the prompt and the alert share: a title and a message, shown with the show animation;
    /// a button closes the overlay and then runs its handler; OverlayMediator hears the close
    /// through sigCloseOverlay and starts the hide animation.
    /// </summary>
    public class GenericOverlayView : MonoBehaviour
    {
        public GameObject viewGameObject;
        public Text title;
        public Text message;
        public Signal sigCloseOverlay = new Signal();

        /// <summary>
        /// Time the hide animation takes before the overlay is switched off.
        /// </summary>
        public float hideSeconds = 0.5f;

        private bool open;

        protected virtual void Awake()
        {
            // Starts hidden, unless it was asked to show before it first woke.
            if (!open)
            {
                viewGameObject.SetActive(false);
            }
        }

        protected void Open(string message, string title)
        {
            this.title.text = title ?? string.Empty;
            this.message.text = message ?? string.Empty;

            open = true;
            viewGameObject.SetActive(true);
            Animator anim = GetComponent<Animator>();
            if (anim != null && anim.isInitialized)
            {
                anim.SetTrigger("AnimateShow");
            }
        }

        /// <summary>
        /// The handler runs last, so it may show another overlay.
        /// </summary>
        protected void Close(Action handler)
        {
            if (!open)
            {
                return;
            }
            open = false;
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
