// Stand-in for the game's server (in memory, loopback only).
// Stand-in for Unity's UnityEngine.MonoBehaviour: the game's Encryption derives from it; the server
// calls only its static members.
namespace UnityEngine
{
    public class MonoBehaviour
    {
    }
}
