// Part of the engine stand-in: renderers, lights, particles, text meshes and the camera; nothing is drawn.
namespace UnityEngine
{
    public enum RenderingPath { UsePlayerSettings, VertexLit, Forward, DeferredLighting }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        // The object's own copy, made at first use; a copied renderer makes its own again.
        public Material material
        {
            get
            {
                if (sharedMaterial == null || !ReferenceEquals(sharedMaterial.owner, this))
                    sharedMaterial = new Material(sharedMaterial ?? new Material("Default")) { owner = this };
                return sharedMaterial;
            }
        }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[0];
        public float startWidth = 1, endWidth = 1;
        public Color startColor = new Color(1, 1, 1), endColor = new Color(1, 1, 1);
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
        public void SetVertexCount(int count) => System.Array.Resize(ref points, count);
        public void SetPosition(int index, Vector3 position) => points[index] = position;
        public Vector3 GetPosition(int index) => points[index];
    }

    public class Light : Behaviour
    {
        public float intensity = 1, range = 10;
    }

    public class ParticleSystem : Component
    {
        public float startSize = 1, startSpeed = 5, startLifetime = 5, emissionRate = 10;
        public Color startColor = new Color(1, 1, 1);
        public bool isPlaying { get; private set; } = true;
        public int emitted { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        /// <summary>
        /// Emit only adds to a count in this stub, where Unity creates that many particles.
        /// </summary>
        public void Emit(int count) => emitted += count;
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = new Color(1, 1, 1);
    }

    public class Camera : Behaviour
    {
        public Color backgroundColor;
        public RenderingPath renderingPath;
        public float fieldOfView = 60;

        public static Camera main
        {
            get
            {
                var go = GameObject.FindGameObjectWithTag("MainCamera");
                return go == null ? null : go.GetComponent<Camera>();
            }
        }

        // Perspective camera looking along its forward axis; screen.z is the distance in front of it.
        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            float h = screen.z * System.MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2), w = h * Screen.width / Screen.height;
            var local = new Vector3((screen.x / Screen.width * 2 - 1) * w, (screen.y / Screen.height * 2 - 1) * h, screen.z);
            return transform.position + transform.rotation * local;
        }
    }
}
