// Stand-in for Unity's UnityEngine.ParticleSystem (no particles here; the game only clones, places and shows its object).
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
    }
}
