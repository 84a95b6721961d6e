// Stand-in for Unity's UnityEngine.Sprite (no rendering): a rectangle, 100 pixels to a unit.
namespace UnityEngine
{
    public class Sprite : Object
    {
        const float PixelsPerUnit = 100f;

        readonly Rect rect;

        public Sprite() : this(new Rect(0f, 0f, 100f, 100f)) { }

        Sprite(Rect rect)
        {
            this.rect = rect;
        }

        public Bounds bounds
        {
            get { return new Bounds(new Vector3(rect.width / PixelsPerUnit, rect.height / PixelsPerUnit, 0f)); }
        }

        /// <summary>
        /// Texture and pivot are ignored; only the rect's size reaches bounds.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite(rect);
        }
    }
}
