// A plain stand-in for Unity's renderers, materials and camera: not the engine. Nothing is drawn;
// the host's look lists what would be seen.
namespace UnityEngine
{
    public class Material
    {
        public Color color = Color.white;
    }

    /// <summary>
    /// Visible while enabled and its object is active in the hierarchy.
    /// </summary>
    public class Renderer : Behaviour
    {
        public Material material { get; private set; } = new Material();

        internal override Component Copy()
        {
            Renderer r = (Renderer)base.Copy();
            r.material = new Material { color = material.color };
            return r;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
        public void Clear()
        {
        }
    }

    /// <summary>
    /// An orthographic camera on a 1920 x 1080 screen.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            return new Vector3(960 + d.x / orthographicSize * 540, 540 + d.y / orthographicSize * 540, d.z);
        }
    }
}
