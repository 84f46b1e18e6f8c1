// Stand-in for Unity's audio listener: a marker component (nothing is heard).
namespace UnityEngine
{
    public class AudioListener : Behaviour { }
}
