// Stand-in for Unity's UnityEngine.Canvas (no rendering, so there is nothing to bring up to date).
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public static void ForceUpdateCanvases() { }
    }
}
