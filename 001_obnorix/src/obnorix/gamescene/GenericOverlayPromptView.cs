/*
 * Shows a prompt with two choices. ShowPrompt sets both button labels and keeps one handler for
 * each button, then opens the overlay through the base class. A press closes the overlay and runs
 * that button's handler.
 */
using System;
using UnityEngine.UI;

namespace obnorix.gamescene
{
    /// <summary>
    /// A prompt with a title, a message and one or two buttons (see GenericOverlayView).
    /// </summary>
    public class GenericOverlayPromptView : GenericOverlayView
    {
        public ButtonView button1;
        public ButtonView button2;
        public Text button1Label;
        public Text button2Label;

        private Action button1Handler;
        private Action button2Handler;

        protected override void Awake()
        {
            button1.sigPressed.AddListener(HandleButton1);
            button2.sigPressed.AddListener(HandleButton2);
            base.Awake();
        }

        /// <summary>
        /// An empty second label hides the second button.
        /// </summary>
        public void ShowPrompt(string message, string button1Label, string button2Label, Action button1Handler, Action button2Handler, string title)
        {
            this.button1Label.text = button1Label ?? string.Empty;
            this.button2Label.text = button2Label ?? string.Empty;
            // A null second label also hides the button. Its handler is still kept, but the hidden
            // button cannot raise it.
            button2.gameObject.SetActive(!string.IsNullOrEmpty(button2Label));
            this.button1Handler = button1Handler;
            this.button2Handler = button2Handler;
            Open(message, title);
        }

        private void HandleButton1()
        {
            // Close does nothing once the overlay is closing, so a second press before the hide
            // ends runs no handler.
            Close(button1Handler);
        }

        private void HandleButton2()
        {
            Close(button2Handler);
        }
    }
}
