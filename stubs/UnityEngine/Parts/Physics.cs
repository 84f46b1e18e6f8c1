// Stand-in for Unity's physics types: colliders keep their shape; no physics runs, so nothing is ever hit.
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public bool isTrigger { get; set; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
    }

    public struct LayerMask
    {
        // Unity's built-in layers; a project's own layers are set in its editor settings, which this build has not.
        static readonly string[] s_BuiltIn = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        public static int NameToLayer(string layerName) { return string.IsNullOrEmpty(layerName) ? -1 : System.Array.IndexOf(s_BuiltIn, layerName); }
    }
}
