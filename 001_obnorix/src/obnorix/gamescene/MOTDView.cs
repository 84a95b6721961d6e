/*
 * Shows a message-of-the-day image with two buttons; ResizeImage sets the image's
 * AspectRatioFitter to width over height, so 1024 by 512 gives 2, and recentres the image.
 */
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.signal.impl;

namespace obnorix.gamescene {

    public class MOTDView:EventView
    {
        public Image motd;

        public GameObject viewObjectContainer;
        public ButtonView backButton;
        public ButtonView actionButton;

        public void ResizeImage(float textureWidth, float textureHeight)
        {
            AspectRatioFitter fitter = motd.GetComponent<AspectRatioFitter>();
            fitter.aspectRatio = textureWidth / textureHeight;
            motd.transform.localPosition = Vector2.zero;
        }
    }
}
