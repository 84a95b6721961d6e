// Stand-in for Unity's UnityEngine.Collider2D (no physics here; trigger messages name it as their argument).
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
    }
}
