// Stand-in for Unity's UnityEngine.AudioClip (no sound here): a named clip; a blank one lasts no time.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }
}
