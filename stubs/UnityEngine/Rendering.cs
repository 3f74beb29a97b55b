// Stand-in for Unity's renderers, materials, sprites, camera, animator, particles and gizmos: they
// hold their state and draw nothing. Every enabled renderer counts as on screen (see Engine.Render).
// The constructors of Sprite and Material and the Animator's trigger record are for the host
// (not Unity API).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [field: SerializeField] public bool enabled { get; set; } = true;
        [SerializeField] Material m_Material;
        bool ownMaterial;
        internal bool visible;

        // As in Unity, reading `material` gives this renderer its own copy of a shared material.
        public Material material
        {
            get
            {
                if (!ownMaterial && m_Material != null)
                {
                    m_Material = new Material(m_Material);
                    ownMaterial = true;
                }
                return m_Material;
            }
            set
            {
                m_Material = value;
                ownMaterial = true;
            }
        }

        // A unit square scaled by the transform.
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds { size = new Vector3(System.Math.Abs(s.x), System.Math.Abs(s.y), System.Math.Abs(s.z)) };
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        [field: SerializeField] public Sprite sprite { get; set; }
        [field: SerializeField] public Color color { get; set; } = Color.white;
        [field: SerializeField] public bool flipX { get; set; }
    }

    public class LineRenderer : Renderer
    {
        [field: SerializeField] public int positionCount { get; set; }
    }

    public class TrailRenderer : Renderer { }

    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class Material : Object
    {
        public Material(string name)
        {
            this.name = name;
        }

        public Material(Material source)
        {
            name = source.name;
        }

        public void SetFloat(string name, float value) { }
    }

    public class Camera : Behaviour
    {
        // The first enabled Camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.LiveObjects())
                {
                    if (go.tag != "MainCamera" || !go.activeInHierarchy) continue;
                    var camera = go.GetComponent<Camera>();
                    if (camera != null && camera.enabled) return camera;
                }
                return null;
            }
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetTrigger(string name) => lastTrigger = name;

        public void ResetTrigger(string name) { }

        public void SetBool(string name, bool value) => bools[name] = value;

        // Not Unity API: the last trigger set and the bools (for `show`).
        public string lastTrigger { get; private set; }
        public IReadOnlyDictionary<string, bool> boolParameters => bools;
    }

    public class ParticleSystem : Component
    {
        public struct EmissionModule
        {
            readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system)
            {
                this.system = system;
            }

            public float rateOverTimeMultiplier
            {
                get => system.m_RateOverTimeMultiplier;
                set => system.m_RateOverTimeMultiplier = value;
            }
        }

        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public float startLifetimeMultiplier
            {
                get => system.m_StartLifetimeMultiplier;
                set => system.m_StartLifetimeMultiplier = value;
            }
        }

        [SerializeField] float m_RateOverTimeMultiplier = 1f;
        [SerializeField] float m_StartLifetimeMultiplier = 1f;

        // Settable by the host (in Unity it is main.duration).
        [field: SerializeField] public float duration { get; set; } = 5f;
        [field: SerializeField] public bool enableEmission { get; set; } = true;

        public EmissionModule emission => new EmissionModule(this);
        public MainModule main => new MainModule(this);

        public void Play() { }
        public void Clear() { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
