// Stand-in for Unity's UnityEngine.UI.ScrollRect (no rendering): the vertical scroll position (1 is the top).
namespace UnityEngine.UI
{
    public class ScrollRect : MonoBehaviour
    {
        public float verticalNormalizedPosition { get; set; } = 1f;
    }
}
