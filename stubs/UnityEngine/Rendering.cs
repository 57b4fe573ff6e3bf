// Stand-in for the Unity engine (UnityEngine, 3.x era API), not the engine itself: a renderer
// that draws nothing but keeps what the scripts set (materials, meshes, text, GUI textures,
// trails, particles as data, animation states) and measures bounds.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();

        public int renderQueue = 2000;

        /// <summary>
        /// The string only becomes the material's name here, while the Unity 3.x constructor
        /// compiles it as shader source.
        /// </summary>
        public Material(string contents)
        {
            name = contents;
            _colors["_Color"] = Color.white;
        }

        public Material(Material source)
        {
            name = source.name;
            renderQueue = source.renderQueue;
            _colors = new Dictionary<string, Color>(source._colors);
            _floats = new Dictionary<string, float>(source._floats);
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public Color GetColor(string propertyName) { Color c; return _colors.TryGetValue(propertyName, out c) ? c : new Color(0, 0, 0, 0); }
        public void SetColor(string propertyName, Color color) { _colors[propertyName] = color; }
        public float GetFloat(string propertyName) { float f; return _floats.TryGetValue(propertyName, out f) ? f : 0; }
        public void SetFloat(string propertyName, float value) { _floats[propertyName] = value; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        private Material _sharedMaterial;
        [NonSerialized] private bool _ownMaterial;

        public Material sharedMaterial { get { return _sharedMaterial; } set { _sharedMaterial = value; } }

        /// <summary>This renderer's own copy of its material, made on first use.</summary>
        public Material material
        {
            get
            {
                if (!_ownMaterial && _sharedMaterial)
                {
                    _sharedMaterial = new Material(_sharedMaterial);
                    _ownMaterial = true;
                }
                return _sharedMaterial;
            }
            set
            {
                _sharedMaterial = value;
                _ownMaterial = true;
            }
        }

        /// <summary>World bounds of the text (a fixed width per character) or of the mesh.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale, position = transform.position;
                TextMesh text = (TextMesh)GetComponent(typeof(TextMesh));
                if (text)
                {
                    Vector3 size = new Vector3((text.text ?? "").Length * TextMesh.characterWidth * Math.Abs(scale.x), TextMesh.lineHeight * Math.Abs(scale.y), 0);
                    return new Bounds(position + new Vector3(size.x / 2, 0, 0), size);
                }
                MeshFilter filter = (MeshFilter)GetComponent(typeof(MeshFilter));
                Vector3[] vertices = filter && filter.sharedMesh ? filter.sharedMesh.vertices : null;
                if (vertices == null || vertices.Length == 0) return new Bounds(position, Vector3.zero);
                // Vertices are scaled but not rotated, while Unity's renderer bounds enclose the
                // rotated mesh in world space.
                Vector3 min = Vector3.Scale(vertices[0], scale), max = min;
                foreach (Vector3 v in vertices)
                {
                    Vector3 p = Vector3.Scale(v, scale);
                    min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
                    max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
                }
                return new Bounds(position + (min + max) * 0.5f, max - min);
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class TrailRenderer : Renderer
    {
        public float startWidth;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];
        public Vector3[] normals = new Vector3[0];
        public Color[] colors = new Color[0];

        public void Clear()
        {
            vertices = new Vector3[0];
            uv = new Vector2[0];
            triangles = new int[0];
            normals = new Vector3[0];
            colors = new Color[0];
        }
    }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        internal const float characterWidth = 30;
        internal const float lineHeight = 50;

        public string text = "";
    }

    public class GUIText : Behaviour
    {
        public string text = "";
    }

    public class Texture2D : Object { }

    public class GUITexture : Behaviour
    {
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Rect pixelInset;
    }

    public class GUIStyle { }

    public static class GUI
    {
        /// <summary>True in the frame a press lands inside the rect (GUI y runs from the top).</summary>
        public static bool Button(Rect position, string text, GUIStyle style)
        {
            Touch touch;
            // The style is ignored and nothing is drawn; this gives true on a touch that begins
            // inside the rect, while Unity's GUI.Button draws a button and gives true when the
            // click is released over it.
            if (!Input.Began(out touch)) return false;
            return position.Contains(new Vector2(touch.position.x, Screen.height - touch.position.y));
        }
    }

    public struct Particle
    {
        public Vector3 position;
        public Vector3 velocity;
        public float rotation;
        public float energy;
    }

    /// <summary>Keeps emitted particles as data: they move by their velocity and die after a second.</summary>
    public class ParticleEmitter : Component
    {
        public bool emit = true;
        [NonSerialized] private Particle[] _particles = new Particle[0];

        public Particle[] particles
        {
            get { return (Particle[])_particles.Clone(); }
            set { _particles = (Particle[])value.Clone(); }
        }

        /// <summary>
        /// This always emits ten particles with speed 100 in the XY plane, where Unity emits a
        /// random count between minEmission and maxEmission.
        /// </summary>
        public void Emit() { Emit(10); }

        private void Emit(int count)
        {
            List<Particle> list = new List<Particle>(_particles);
            for (int i = 0; i < count; i++)
            {
                float angle = Random.value * 2 * Mathf.PI;
                list.Add(new Particle { position = transform.position, velocity = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0) * 100, energy = 1 });
            }
            _particles = list.ToArray();
        }

        internal override void Tick()
        {
            List<Particle> list = new List<Particle>();
            foreach (Particle p in _particles)
            {
                Particle moved = p;
                moved.position += p.velocity * Time.deltaTime;
                moved.energy -= Time.deltaTime;
                if (moved.energy > 0) list.Add(moved);
            }
            _particles = list.ToArray();
            if (emit) Emit(1);
        }
    }

    public class AnimationClip : Object { }

    public class AnimationState
    {
        public float speed = 1;
    }

    public class Animation : Behaviour, IEnumerable
    {
        private readonly List<AnimationState> _states = new List<AnimationState>();

        /// <summary>
        /// This is always false, and no state is ever added, so enumeration yields nothing; Unity
        /// reports whether any animation is playing and lists one state per clip.
        /// </summary>
        public bool isPlaying { get { return false; } }

        public IEnumerator GetEnumerator() { return _states.GetEnumerator(); }
    }

    /// <summary>Editor drawing: nothing is drawn.</summary>
    public static class Gizmos
    {
        public static Color color;
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
