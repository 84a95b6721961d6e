// Stand-in for Unity's UnityEngine.UI.RawImage (no rendering): the texture's UV window.
namespace UnityEngine.UI
{
    public class RawImage : Graphic
    {
        public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);
    }
}
