// Stand-in for Unity's UnityEngine.Sprite (no rendering): a rectangle of a texture, 100 pixels to a unit.
namespace UnityEngine
{
    public class Sprite : Object
    {
        const float PixelsPerUnit = 100f;

        public Sprite() : this(new Texture2D(100, 100), new Rect(0f, 0f, 100f, 100f), new Vector2(0.5f, 0.5f)) { }

        Sprite(Texture2D texture, Rect rect, Vector2 pivot)
        {
            this.texture = texture;
            this.rect = rect;
            this.pivot = pivot;
        }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        public Bounds bounds
        {
            get
            {
                var size = new Vector3(rect.width / PixelsPerUnit, rect.height / PixelsPerUnit, 0f);
                var center = new Vector3((0.5f - pivot.x) * size.x, (0.5f - pivot.y) * size.y, 0f);
                return new Bounds(center, size);
            }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite(texture, rect, pivot);
        }
    }
}
