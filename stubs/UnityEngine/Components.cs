// Stand-in for the Unity engine's built-in components: cameras, lights, renderers, materials, audio,
// animators, physics bodies and colliders. They keep what the game sets; nothing is rendered, played
// or simulated. Physics.Raycast hits the object the host's last tap was over.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                    if (c.enabled && c.CompareTag("MainCamera"))
                        return c;
                return null;
            }
        }

        float HalfHeight(float distance)
        {
            return orthographic ? orthographicSize : distance * (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float half = HalfHeight(p.z);
            float x = (p.x - Screen.width * 0.5f) / (Screen.height * 0.5f) * half;
            float y = (p.y - Screen.height * 0.5f) / (Screen.height * 0.5f) * half;
            return transform.TransformPoint(new Vector3(x, y, p.z));
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(p.x, p.y, 1f));
            Vector3 origin = orthographic ? near - transform.forward : transform.position;
            return new Ray(origin, near - origin);
        }
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
        public float shadowStrength = 1f;
    }

    public class Shader : Object
    {
        /// <summary>
        /// Returns a shader for any name, where Unity gives null for an unknown shader.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Shader shader;
        public readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            shader = source.shader;
            textures = new Dictionary<string, Texture>(source.textures);
        }

        public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }

        public void Lerp(Material start, Material end, float t)
        {
            // Only the color is blended here; Unity also blends the float properties.
            color = Color.Lerp(start.color, end.color, t);
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        bool m_Instanced;

        /// <summary>Like the engine, the first read after a material is given makes this renderer its own copy of it.</summary>
        public Material material
        {
            get
            {
                if (!m_Instanced && sharedMaterial != null)
                {
                    sharedMaterial = new Material(sharedMaterial);
                    m_Instanced = true;
                }
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                m_Instanced = false;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class Mesh : Object
    {
        public Vector2[] uv = new Vector2[0];
    }

    public class MeshFilter : Component
    {
        public Mesh mesh = new Mesh();
    }

    public class Projector : Behaviour
    {
        public Material material;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool isPlaying { get; private set; }
        /// <summary>The clips started, in order (nothing is heard here).</summary>
        public readonly List<AudioClip> played = new List<AudioClip>();

        /// <summary>
        /// isPlaying stays true until Pause or Stop, since no clip ever ends here, whereas Unity
        /// clears it when the clip finishes.
        /// </summary>
        public void Play() { isPlaying = clip != null; if (clip != null) played.Add(clip); }
        public void PlayOneShot(AudioClip c) { if (c != null) played.Add(c); }
        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    /// <summary>Records the parameters the game sets; no clip plays, so animation events come from the host.</summary>
    public class Animator : Behaviour
    {
        public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public readonly List<string> triggers = new List<string>();

        /// <summary>
        /// The trigger stays true because no transition consumes it; Unity resets a trigger once a
        /// transition uses it.
        /// </summary>
        public void SetTrigger(string name) { triggers.Add(name); parameters[name] = true; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
    }

    public class Canvas : Behaviour
    {
        public static void ForceUpdateCanvases() { }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool ignoreParentGroups;
    }

    public enum ForceMode { Impulse = 1, VelocityChange = 2 }
    public enum RigidbodyInterpolation { None, Interpolate }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
        public RigidbodyInterpolation interpolation;
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;

        /// <summary>
        /// Velocity changes at once. VelocityChange is divided by mass here, unlike Unity, which
        /// ignores mass for it; with the default mass of 1 the two agree.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode) { velocity += mode == ForceMode.VelocityChange || mode == ForceMode.Impulse ? force / mass : force * Time.fixedDeltaTime; }
        public void AddForce(float x, float y, float z, ForceMode mode) { AddForce(new Vector3(x, y, z), mode); }
        /// <summary>
        /// The mode and inertia are ignored, and the torque is added straight to angular velocity.
        /// </summary>
        public void AddRelativeTorque(float x, float y, float z, ForceMode mode) { angularVelocity += transform.TransformDirection(new Vector3(x, y, z)); }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
    }

    public class Collision
    {
        readonly GameObject m_Other;
        public Collision(GameObject other) { m_Other = other; }
        public GameObject gameObject { get { return m_Other; } }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public float distance;
    }

    public static class Physics
    {
        internal static GameObject s_PointerTarget;

        /// <summary>Hits the collider the host's last tap was over, when it is active; nothing else is simulated.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = new RaycastHit();
            if (s_PointerTarget == null || !s_PointerTarget.activeInHierarchy)
                return false;
            Collider c = s_PointerTarget.GetComponent<Collider>();
            if (c == null || !c.enabled)
                return false;
            hit.collider = c;
            // The hit point is the object's position, not the surface point Unity reports, and the
            // ray's direction is not checked.
            hit.point = c.transform.position;
            hit.distance = Vector3.Distance(ray.origin, hit.point);
            return hit.distance <= maxDistance;
        }
    }
}
