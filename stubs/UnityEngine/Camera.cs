// Stand-in for Unity's UnityEngine.Camera (no engine here): screen and world coordinates are the same.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (var go in GameObject.WithTag("MainCamera"))
                    if (go.GetComponent<Camera>() is Camera c && c.enabled)
                        return c;
                // Unity gives null without an enabled MainCamera; this stub makes one.
                var cam = new GameObject("Main Camera") { tag = "MainCamera" };
                return cam.AddComponent<Camera>();
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
        public Vector3 WorldToViewportPoint(Vector3 position) { return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z); }
    }
}
