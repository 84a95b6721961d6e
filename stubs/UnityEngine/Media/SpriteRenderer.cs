// Stand-in for Unity's UnityEngine.SpriteRenderer (no rendering): sprite, colour and draw order.
namespace UnityEngine
{
    public class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
    }
}
