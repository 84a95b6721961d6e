// Stand-in for Unity's UnityEngine.UI.VerticalLayoutGroup (no layout here; the game only finds it and its object).
namespace UnityEngine.UI
{
    public class VerticalLayoutGroup : MonoBehaviour
    {
    }
}
