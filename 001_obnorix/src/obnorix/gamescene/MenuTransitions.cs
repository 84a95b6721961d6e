using System.Collections;
using UnityEngine;

namespace obnorix.gamescene
{
    /// <summary>
    /// Slides the pack and level menus on and off screen sideways. TRANSITIONING is true while a
    /// slide runs, so back presses wait for it; a menu's slide into view ends the block its
    /// mediator set for it.
    /// </summary>
    public class MenuTransitions : MonoBehaviour
    {
        public static bool TRANSITIONING;

        public Transform menu;
        public float offset = 1080f;
        public float duration = 0.3f;

        public void AnimateShowPackFromMainMenu()
        {
            Slide(offset, 0);
        }

        public void AnimateHidePackToMainMenu()
        {
            Slide(0, offset);
        }

        public void AnimateHidePackToLevelMenu()
        {
            Slide(0, -offset);
        }

        public void AnimateShowPackFromLevelMenu()
        {
            Slide(-offset, 0);
        }

        public void AnimateShowLevelMenuFromPackMenu()
        {
            Slide(offset, 0);
        }

        public void AnimateHideLevelMenuToPackMenu()
        {
            Slide(0, offset);
        }

        public void AnimateHideLevelMenuToGame()
        {
            Slide(0, -offset);
        }

        public void AnimateShowLevelMenuFromGame()
        {
            Slide(-offset, 0);
        }

        private void Slide(float fromX, float toX)
        {
            StopAllCoroutines();
            StartCoroutine(SlideMenu(fromX, toX));
        }

        private IEnumerator SlideMenu(float fromX, float toX)
        {
            TRANSITIONING = true;
            for (float t = 0; t < duration; t += Time.deltaTime)
            {
                SetX(Mathf.Lerp(fromX, toX, t / duration));
                yield return null;
            }
            SetX(toX);
            TRANSITIONING = false;
            if (toX == 0)
            {
                GameData.GAME_BLOCKED = false;
            }
        }

        private void SetX(float x)
        {
            Vector3 position = menu.localPosition;
            position.x = x;
            menu.localPosition = position;
        }
    }
}
