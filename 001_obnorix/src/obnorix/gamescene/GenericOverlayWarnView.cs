/*
 * Shows an alert with one button. ShowAlert sets the label and keeps the handler before opening
 * the overlay, and a press closes the overlay and runs that handler.
 */
using System;
using UnityEngine.UI;

namespace obnorix.gamescene
{
    /// <summary>
    /// An alert with a message and one button (see GenericOverlayView).
    /// </summary>
    public class GenericOverlayWarnView : GenericOverlayView
    {
        public ButtonView button;
        public Text buttonLabel;

        private Action buttonHandler;

        protected override void Awake()
        {
            // The listener is added before base.Awake, which hides the overlay unless ShowAlert
            // already opened it.
            button.sigPressed.AddListener(HandleButton);
            base.Awake();
        }

        public void ShowAlert(string message, string buttonLabel, Action buttonHandler, string title)
        {
            this.buttonLabel.text = buttonLabel ?? string.Empty;
            this.buttonHandler = buttonHandler;
            Open(message, title);
        }

        private void HandleButton()
        {
            Close(buttonHandler);
        }
    }
}
