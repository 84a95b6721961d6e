// Stand-in for Unity's UnityEngine.Bounds (no engine here): the size of a box, as a sprite reports it.
namespace UnityEngine
{
    public struct Bounds
    {
        internal Bounds(Vector3 size)
        {
            this.size = size;
        }

        public Vector3 size { get; private set; }
    }
}
