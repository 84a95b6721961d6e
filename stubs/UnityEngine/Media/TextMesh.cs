// Stand-in for Unity's UnityEngine.TextMesh (no rendering): the text shown in the world and its colour.
namespace UnityEngine
{
    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
    }
}
