// Stand-in for Unity's built-in components: plain members that keep the values set on them.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class Rigidbody : Component { }

    public class ParticleSystem : Component { }

    public class Camera : Behaviour
    {
        public static Camera main { get { var go = GameObject.FindWithTag("MainCamera"); return go != null ? go.GetComponent<Camera>() : null; } }
    }

    public class AudioSource : Behaviour { }

    public class Animation : Behaviour { }
}
