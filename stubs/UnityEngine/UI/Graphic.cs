// Stand-in for Unity's UnityEngine.UI.Graphic (no rendering): the colour a UI element is drawn with.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public virtual Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
    }
}
