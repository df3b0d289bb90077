// Stand-in for the Unity engine: camera, sound, animation, rendering and physics, inert but keeping set values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Engine objects that store what they are given but simulate nothing: no sound plays, no
    /// animation or physics advances, and ray hits come only from Physics.underFinger.
    /// </summary>
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Unity's Camera.main gives null when no enabled camera is tagged MainCamera; this stub
        /// falls back to the first camera found.
        /// </summary>
        public static Camera main { get { return allCameras.FirstOrDefault(c => c.tag == "MainCamera") ?? allCameras.FirstOrDefault(); } }
        public static Camera mainCamera { get { return main; } }
        /// <summary>
        /// In Unity, current is the camera that is rendering and null at other times; here it is
        /// always main.
        /// </summary>
        public static Camera current { get { return main; } }
        public static Camera[] allCameras { get { return FindObjectsOfType<Camera>(); } }
        public float orthographicSize { get; set; } = 1f;
        public bool orthographic { get; set; }
        public bool isOrthoGraphic { get { return orthographic; } set { orthographic = value; } }
        public float fieldOfView { get; set; } = 60f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public float aspect { get { return (float)Screen.width / Screen.height; } }
        // Orthographic mapping: the camera's view spans 2*orthographicSize high around its position.
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            // The mapping ignores orthographic and fieldOfView, so a perspective camera also gets
            // orthographic results, unlike Unity.
            Vector3 l = transform.InverseTransformPoint(p);
            float s = Screen.height / (2f * orthographicSize);
            return new Vector3(l.x * s + Screen.width / 2f, l.y * s + Screen.height / 2f, l.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float s = (2f * orthographicSize) / Screen.height;
            return transform.TransformPoint(new Vector3((p.x - Screen.width / 2f) * s, (p.y - Screen.height / 2f) * s, p.z));
        }
        /// <summary>
        /// Unity aims a perspective ray through the pixel from the near plane; here every ray
        /// points along transform.forward.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(p), transform.forward); }
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
        public bool isReadyToPlay { get { return true; } }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float time { get; set; }
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Time never advances, so isPlaying stays true until Stop or Pause, where Unity clears it
        /// when a non-looping clip ends; the delay overload ignores its delay.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public void Play(ulong delay) { Play(); }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }
    }

    public class AnimationState
    {
        public string name { get; set; }
        public AnimationClip clip { get; set; }
        public bool enabled { get; set; }
        public float time { get; set; }
        public float speed { get; set; } = 1f;
        public float length { get { return clip != null ? clip.length : 0f; } }
        public WrapMode wrapMode { get; set; }
        public int layer { get; set; }
    }

    // Holds named states; nothing moves, so a play ends at once.
    public class Animation : Behaviour, IEnumerable
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public bool isPlaying { get { return false; } }
        public AnimationState this[string name]
        {
            get
            {
                // Unity's indexer gives null for a name with no clip; this stub makes and keeps a
                // state for any name, so Play(name) is always true.
                if (!states.TryGetValue(name, out AnimationState s))
                    states[name] = s = new AnimationState { name = name, clip = new AnimationClip { name = name } };
                return s;
            }
        }
        public bool Play() { return true; }
        public bool Play(string animation) { return this[animation] != null; }
        public void CrossFade(string animation) { Play(animation); }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
        public void Stop() { }
        public void Stop(string name) { }
        public void Sample() { }
        public bool IsPlaying(string name) { return false; }
        public IEnumerator GetEnumerator() { return states.Values.ToList().GetEnumerator(); }
    }


    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public float speed { get; set; } = 1f;
        // A state's clip is an engine asset: its animation events, in order, are "Animator.<state>" in
        // prefabs.json; one is sent each second to the object's scripts, as the clip reached it.
        public void Play(string stateName)
        {
            string[] events = Resources.Listed("Animator." + stateName);
            for (int i = 0; events != null && i < events.Length; i++)
                foreach (MonoBehaviour mb in gameObject.GetComponents<MonoBehaviour>()) EngineLoop.AddInvoke(mb, events[i], i + 1f, 0f);
        }
        public void Play(string stateName, int layer) { Play(stateName); }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Unity's Find gives null for an unknown shader; this always returns a new one.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; color = source.color; mainTexture = source.mainTexture; }
        internal Material() { }
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public void SetColor(string name, Color value) { props[name] = value; if (name == "_Color") color = value; }
        public Color GetColor(string name) { return props.TryGetValue(name, out object v) ? (Color)v : name == "_Color" ? color : Color.white; }
        public void SetTexture(string name, Texture value) { props[name] = value; if (name == "_MainTex") mainTexture = value; }
        public Texture GetTexture(string name) { return props.TryGetValue(name, out object v) ? (Texture)v : name == "_MainTex" ? mainTexture : null; }
        /// <summary>
        /// Unity answers false for properties the shader lacks; here every name is true.
        /// </summary>
        public bool HasProperty(string name) { return true; }
        public void SetTextureOffset(string name, Vector2 offset) { props[name + "_Offset"] = offset; }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 2;
        public virtual int height { get; set; } = 2;
    }
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7 }

    public class Texture2D : Texture
    {
        Color[] pixels;
        public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { this.format = format; }
        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
        public Color GetPixel(int x, int y) { return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Resize(int w, int h) { width = w; height = h; pixels = new Color[w * h]; }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() { data = new byte[0]; }
        internal TextAsset(byte[] data) { this.data = data; }
        public string text { get { return Encoding.UTF8.GetString(data); } }
        public byte[] bytes { get { return data; } }
    }


    public class Renderer : Component
    {
        Material[] mats = { new Material() };
        public bool enabled { get; set; } = true;
        public Material material { get { return mats[0]; } set { mats = new[] { value }; } }
        public Material sharedMaterial { get { return mats[0]; } set { mats = new[] { value }; } }
        public Material[] materials { get { return mats; } set { mats = value; } }
        /// <summary>
        /// This is a zero-size box at the position rather than Unity's mesh bounds, and
        /// Collider.bounds works the same way.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }
    public class MeshRenderer : Renderer { }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
        /// <summary>
        /// This always misses, where Unity tests the ray against the collider.
        /// </summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { hitInfo = default(RaycastHit); return false; }
    }
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }
    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public void AddForce(Vector3 force) { }
        public void Sleep() { }
        public void WakeUp() { }
    }

    public class Collision
    {
        public Collider collider { get; set; }
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    // No physics: a ray from the screen hits the object that the start's finger is lifted over, if any.
    public static class Physics
    {
        internal static GameObject underFinger;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.MaxValue, -1); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { return Raycast(ray, out hitInfo, distance, -1); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            // The ray, distance and layerMask are ignored, and the hit point is the object's
            // position.
            hitInfo = default(RaycastHit);
            if (underFinger == null) return false;
            hitInfo.collider = (Collider)underFinger.GetComponent(typeof(Collider));
            hitInfo.point = underFinger.transform.position;
            return hitInfo.collider != null;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance) { hitInfo = default(RaycastHit); return false; }
        public static bool Raycast(Vector3 origin, Vector3 direction, float distance) { return false; }
        public static RaycastHit[] RaycastAll(Ray ray) { return new RaycastHit[0]; }
        public static RaycastHit[] RaycastAll(Ray ray, float distance) { return new RaycastHit[0]; }
        public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask) { return new RaycastHit[0]; }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance) { return new RaycastHit[0]; }
    }

    public struct LayerMask
    {
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        public int value;
        public static int NameToLayer(string layerName)
        {
            int i = names.IndexOf(layerName);
            // Unity answers -1 for an undefined name; here a new non-empty name is added at the
            // next index.
            if (i < 0 && !string.IsNullOrEmpty(layerName)) { names.Add(layerName); i = names.Count - 1; }
            return i;
        }
        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
    }

    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public FontStyle fontStyle { get; set; }
        public int fontSize { get; set; }
        public float characterSize { get; set; } = 1f;
    }

    public class GUIText : Behaviour
    {
        public string text { get; set; } = "";
        public Material material { get; set; }
        public int fontSize { get; set; }
        public Color color { get; set; } = Color.white;
    }


    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static int depth { get; set; }
        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, Texture image) { }
        public static bool Button(Rect position, string text) { return false; }
        public static void DrawTexture(Rect position, Texture image) { }
        public static void Box(Rect position, string text) { }
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            EngineLoop.TryCall(so, "Awake", null, out _);
            EngineLoop.TryCall(so, "OnEnable", null, out _);
            return so;
        }
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
    }

    // Android bridge: there is no Java VM, so calls do nothing and answer defaults.
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }
        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) { return default(T); }
        public T Get<T>(string fieldName) { return default(T); }
        public T GetStatic<T>(string fieldName) { return default(T); }
        public void Set<T>(string fieldName, T val) { }
        public void Dispose() { }
    }
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
