// Stand-in for the Unity engine: assets, renderers, camera, light, audio, particles and text meshes.
// Nothing is drawn or played: each component holds what the scripts set on it.
using System;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public readonly string text;
        public TextAsset(string text) { this.text = text; }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Shader : Object { }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        public Texture mainTexture;
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; color = source.color; mainTexture = source.mainTexture; name = source.name; }
        /// <summary>
        /// Only "_Color" is stored, and any other property name is ignored. Unity sets whatever
        /// property is named.
        /// </summary>
        public void SetColor(string propertyName, Color value) { if (propertyName == "_Color") color = value; }
    }

    public class Font : Object
    {
        public Material material;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices;
        public Vector2[] uv;
        public int[] triangles;
        public Vector3[] normals;
        public void RecalculateNormals()
        {
            // Every normal is set to (0, 0, -1). Unity computes the normals from the triangles.
            normals = new Vector3[vertices.Length];
            for (int i = 0; i < normals.Length; i++) normals[i] = new Vector3(0, 0, -1);
        }
    }

    public class AudioClip : Object { }

    public class Renderer : Component
    {
        Material own, shared;
        // The renderer's own copy, made on first read, as in Unity.
        public Material material
        {
            get { if (own == null && shared != null) own = new Material(shared); return own; }
            set { own = value == null ? null : new Material(value); shared = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
        public bool castShadows = true, receiveShadows = true;
    }
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        /// <summary>
        /// The rect and pivot are ignored, and only the texture is kept.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture }; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class TrailRenderer : Renderer
    {
        public bool autodestruct;
        public float startWidth, endWidth, time;
    }

    public class LineRenderer : Renderer
    {
        public bool useWorldSpace = true;
        public float startWidth, endWidth;
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public class Collider : Component { }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
    }

    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
    public enum RenderingPath { UsePlayerSettings = -1, VertexLit, Forward, DeferredLighting, DeferredShading }
    public enum TransparencySortMode { Default, Perspective, Orthographic }
    public enum LightType { Spot, Directional, Point, Area }

    public class Camera : Behaviour
    {
        static Camera first;
        /// <summary>
        /// Returns the first camera attached while none was alive, with no check of tag or enabled
        /// state. Unity picks an enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main { get { return first != null && first.gameObject != null ? first : null; } }
        internal override void Attached() { if (main == null) first = this; }

        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public bool orthographic, useOcclusionCulling = true, hdr;
        public int cullingMask = -1;
        public float fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000, depth;
        public RenderingPath renderingPath = RenderingPath.UsePlayerSettings;
        public TransparencySortMode transparencySortMode;
        public Rect rect = new Rect(0, 0, 1, 1);

        /// <summary>
        /// The screen point is ignored, and the ray runs along the camera's forward axis. Unity
        /// casts the ray through the given point.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position) { return new Ray(transform.position, transform.forward); }
    }

    public class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public float range = 10, intensity = 1, spotAngle = 30;
    }

    public class AudioListener : Behaviour { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = clip != null; }
    }

    public class ParticleSystem : Component { }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class TextMesh : Component
    {
        // A text mesh needs a MeshRenderer, which Unity adds with it.
        internal override void Attached() { if (gameObject.GetComponent<MeshRenderer>() == null) gameObject.AddComponent<MeshRenderer>(); }

        public string text = "";
        public Font font;
        public int fontSize;
        public float characterSize = 1, lineSpacing = 1;
        public TextAnchor anchor;
        public Color color = Color.white;
    }
}
