// Stand-in for Unity's UnityEngine.UI.AspectRatioFitter (no layout here): the width-to-height ratio asked for.
namespace UnityEngine.UI
{
    public class AspectRatioFitter : MonoBehaviour
    {
        public float aspectRatio { get; set; } = 1f;
    }
}
