using UnityEngine;

namespace obnorix.gamescene
{
    /// <summary>
    /// Reads the primary mouse button or touch each frame and passes it, in screen coordinates,
    /// to the InputHandler on the same object: down, every change of position while held (and
    /// the last one on release), then up; and the phone's back key (Unity's KeyCode.Escape).
    /// </summary>
    public class ABCInput : MonoBehaviour
    {
        private InputHandler handler;
        private bool pressed;
        private Vector2 lastPosition;

        void Update()
        {
            if (handler == null)
            {
                handler = GetComponent<InputHandler>();
                if (handler == null)
                {
                    return;
                }
            }

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                handler.HandleOSBackButton();
            }

            Vector2 position = (Vector2)Input.mousePosition;
            if (Input.GetMouseButtonDown(0))
            {
                pressed = true;
                lastPosition = position;
                handler.HandleTouchDown(position);
            }
            else if (pressed && (Input.GetMouseButton(0) || Input.GetMouseButtonUp(0)) && position != lastPosition)
            {
                lastPosition = position;
                handler.HandleTouchMove(position);
            }

            if (pressed && Input.GetMouseButtonUp(0))
            {
                pressed = false;
                handler.HandleTouchUp(position);
            }
        }
    }
}
