// Stand-in for Unity's built-in components: physics bodies and box colliders, the camera, and
// renderers, particles, lights, animation and audio kept as plain state (nothing drawn or heard).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public RigidbodyInterpolation interpolation;
        public Vector3 angularVelocity;
        public float angularDrag = 0.05f;

        /// <summary>
        /// Does nothing, since bodies never sleep in this stub.
        /// </summary>
        public void WakeUp() { }

        /// <summary>
        /// Only Acceleration changes angularVelocity here, scaled by deltaTime; Force, Impulse and
        /// VelocityChange are ignored, though Unity applies all four modes.
        /// </summary>
        public void AddTorque(float x, float y, float z, ForceMode mode)
        {
            if (mode == ForceMode.Acceleration)
                angularVelocity += new Vector3(x, y, z) * Time.deltaTime;
        }
    }

    // A box: centre at transform.TransformPoint(center), size scaled with the transform.
    public class Collider : Component
    {
        public bool enabled = true;
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal bool Overlaps(Collider other) { return Boxes(this, center, size, other, other.center, other.size, true); }

        internal static bool Boxes(Component one, Vector3 centerA, Vector3 sizeA, Component other, Vector3 centerB, Vector3 sizeB, bool depth)
        {
            Vector3 d = one.transform.TransformPoint(centerA) - other.transform.TransformPoint(centerB);
            Vector3 ea = Vector3.Scale(sizeA, one.transform.lossyScale) * 0.5f, eb = Vector3.Scale(sizeB, other.transform.lossyScale) * 0.5f;
            Vector3[] axes = { AxisXY(one, new Vector3(1, 0, 0)), AxisXY(one, Vector3.up), AxisXY(other, new Vector3(1, 0, 0)), AxisXY(other, Vector3.up) };
            foreach (Vector3 n in axes)
            {
                float reach = Math.Abs(ea.x * Vector3.Dot(axes[0], n)) + Math.Abs(ea.y * Vector3.Dot(axes[1], n))
                    + Math.Abs(eb.x * Vector3.Dot(axes[2], n)) + Math.Abs(eb.y * Vector3.Dot(axes[3], n));
                if (Math.Abs(Vector3.Dot(d, n)) >= reach)
                    return false;
            }
            return !depth || Math.Abs(d.z) < Math.Abs(ea.z) + Math.Abs(eb.z);
        }

        // Boxes turn about z in this game: a box's own x and y axes, flattened onto the xy plane.
        private static Vector3 AxisXY(Component c, Vector3 axis)
        {
            Vector3 v = c.transform.rotation * axis;
            return new Vector3(v.x, v.y, 0f).normalized;
        }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;
        public Vector2 size = new Vector2(1, 1);

        internal bool Overlaps(Collider2D other) { return Collider.Boxes(this, offset, size, other, other.offset, other.size, false); }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public Rect rect = new Rect(0, 0, 1, 1);

        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.SceneObjects())
                {
                    Camera camera = go.GetComponent<Camera>();
                    if (camera != null && camera.isActiveAndEnabled && go.CompareTag("MainCamera"))
                        return camera;
                }
                return null;
            }
        }

        /// <summary>
        /// The ray starts at the camera's position and spans the whole screen, ignoring rect;
        /// Unity's ray starts on the near clip plane within the camera's pixel rect.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float tan = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float aspect = (float)Screen.width / Screen.height;
            var local = new Vector3((position.x / Screen.width * 2f - 1f) * tan * aspect, (position.y / Screen.height * 2f - 1f) * tan, 1f);
            return new Ray(transform.position, transform.rotation * local);
        }
    }

    public class Material : Object
    {
        public Vector2 mainTextureOffset;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public Material material = new Material();
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class TrailRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        public bool useWorldSpace = true;
        public Color startColor = Color.white, endColor = Color.white;
        public List<Vector3> positions = new List<Vector3>();

        public void SetColors(Color start, Color end)
        {
            startColor = start;
            endColor = end;
        }

        public void SetVertexCount(int count)
        {
            while (positions.Count < count)
                positions.Add(Vector3.zero);
            positions.RemoveRange(count, positions.Count - count);
        }

        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
    }

    public class ParticleSystem : Component
    {
        public float startDelay, startSize = 1f;
        public Color startColor = Color.white;
        public bool isPlaying = true;

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
    }

    public class Animation : Behaviour
    {
        public string playing;

        /// <summary>
        /// Always records the name and returns true; Unity returns false when there is no clip of
        /// that name.
        /// </summary>
        public bool Play(string animation)
        {
            playing = animation;
            return true;
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, isPlaying;
        public float pitch = 1f, volume = 1f;

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }

        internal override void Refresh()
        {
            if (!enabled)
                Stop();
        }
    }
}
