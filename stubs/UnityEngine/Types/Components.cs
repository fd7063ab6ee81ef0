// Stand-in for UnityEngine's plain engine components and assets (Camera, audio, legacy Animation, particles, Rigidbody, colliders,
// GUI/GUITexture, textures, Material, Shader): they keep what they are given and draw, play and simulate nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // Orthographic, no rotation: the middle of the camera's screen rect sees its position; one screen pixel spans
    // 2 * orthographicSize / (pixel height of the rect) world units (default size: half the screen, so one pixel = one unit).
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = Screen.height / 2f;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public static Camera main => Engine.Components<Camera>().Where(c => c.isActiveAndEnabled).OrderBy(c => c.tag != "MainCamera").FirstOrDefault();
        float Unit => 2 * orthographicSize / (rect.height * Screen.height);
        Vector3 Middle => new Vector3((rect.x + rect.width / 2) * Screen.width, (rect.y + rect.height / 2) * Screen.height);
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var d = (position - Middle) * Unit;
            return transform.position + new Vector3(d.x, d.y, position.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var d = position - transform.position;
            return Middle + new Vector3(d.x / Unit, d.y / Unit, d.z);
        }
        public Ray ScreenPointToRay(Vector3 position) => new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y)), new Vector3(0, 0, 1));
    }

    public class AudioClip : Object { public float length { get; set; } = 1f; }
    public class AudioListener : Behaviour { }

    // A non-looping clip "plays" for its length from Play().
    public class AudioSource : Behaviour
    {
        bool playing;
        float start;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float panStereo { get; set; }
        public bool loop { get; set; }
        public bool isPlaying => playing && clip != null && (loop || Time.time - start < clip.length);
        public void Play() { playing = true; start = Time.time; }
        public void Stop() => playing = false;
        public void Pause() => playing = false;
    }

    public class AnimationClip : Object
    {
        internal readonly List<(float time, string function, string argument)> events = new List<(float, string, string)>();
        public float length { get; set; } = 1f;
        public void SampleAnimation(GameObject go, float time) { }
    }

    // Legacy animation. The clips the prefab holds come from the content table ("animationClips=name:length[:time:function[:argument]];...",
    // the first is the default clip, played when the object is enabled, as "play automatically"); any other name asked for is a 1 s clip
    // without events. Play(name) plays a clip once for its length; each event the playing clip passes is sent to this object.
    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
        internal string animationClips;
        internal bool live;
        string current;
        float start, passed;
        public AnimationClip clip;
        public AnimationClip GetClip(string name)
        {
            Load();
            if (!clips.TryGetValue(name, out var c)) clips[name] = c = new AnimationClip { name = name };
            return c;
        }
        void Load()
        {
            if (animationClips == null) return;
            foreach (var p in animationClips.Split(';').Select(c => c.Split(':')))
            {
                var c = clips[p[0]] = new AnimationClip { name = p[0], length = Number(p[1]) };
                if (p.Length > 3) c.events.Add((Number(p[2]), p[3], p.Length > 4 ? p[4] : ""));
                clip ??= c;
            }
            animationClips = null;
        }
        static float Number(string s) => float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
        public bool IsPlaying(string name) => current == name && Time.time - start < GetClip(name).length;
        public bool Play() { Load(); return clip != null && Play((clips[clip.name] = clip).name); }
        public bool Play(string animation) { current = animation; start = Time.time; passed = -1; return true; }
        public void Stop() => current = null;
        internal void Advance()
        {
            if (current == null || !isActiveAndEnabled) return;
            var c = GetClip(current);
            float from = passed, now = passed = Math.Min(Time.time - start, c.length);
            foreach (var e in c.events) if (e.time > from && e.time <= now && current == c.name) gameObject.SendMessage(e.function, e.argument);
        }
    }

    public class ParticleSystem : Component
    {
        public float startSize { get; set; } = 1f;
        public void Play() { }
        public void Stop() { }
    }

    public class Renderer : Component { }
    public class ParticleSystemRenderer : Renderer
    {
        public float lengthScale { get; set; } = 2f;
        public float velocityScale { get; set; }
    }

    // No simulation: AddForce adds force * deltaTime to the velocity of a non-kinematic body (mass 1).
    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public Vector3 velocity { get; set; }
        public void AddForce(Vector3 force) { if (!isKinematic) velocity += force * Time.deltaTime; }
        public void Sleep() { }
        public void WakeUp() { }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        internal virtual bool Hit(Ray ray, out float distance) { distance = 0; return false; }
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            return enabled && gameObject.activeInHierarchy && Hit(ray, out var d) && d <= maxDistance;
        }
    }

    // An axis-aligned box at the transform's world position, scaled by its world scale (rotation not applied).
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override bool Hit(Ray ray, out float distance)
        {
            Vector3 c = transform.TransformPoint(center), s = transform.lossyScale;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, dir = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] mid = { c.x, c.y, c.z }, half = { Math.Abs(s.x * size.x) / 2, Math.Abs(s.y * size.y) / 2, Math.Abs(s.z * size.z) / 2 };
            float near = 0, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float lo = mid[i] - half[i] - o[i], hi = mid[i] + half[i] - o[i];
                if (dir[i] == 0) { if (lo > 0 || hi < 0) { distance = 0; return false; } continue; }
                float t1 = lo / dir[i], t2 = hi / dir[i];
                near = Math.Max(near, Math.Min(t1, t2)); far = Math.Min(far, Math.Max(t1, t2));
            }
            distance = near;
            return near <= far;
        }
    }

    public class Collision
    {
        public GameObject gameObject { get; }
        public Collision(GameObject gameObject) => this.gameObject = gameObject;
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public enum TextureFormat { RGBA32 = 4 }

    // Keeps its pixel size only. EncodeToPNG gives a PNG signature and header (the size, no pixel data); LoadImage reads the size from a PNG header.
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
        public void SetPixel(int x, int y, Color color) { }
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
        static int Be(byte[] b, int i) => b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];
        public byte[] EncodeToPNG()
        {
            var b = new byte[33];
            new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82 }.CopyTo(b, 0);
            for (int i = 0; i < 4; i++) { b[16 + i] = (byte)(width >> 24 - 8 * i); b[20 + i] = (byte)(height >> 24 - 8 * i); }
            b[24] = 8; b[25] = 6;
            return b;
        }
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24 || data[1] != 'P' || data[12] != 'I') return false;
            width = Be(data, 16); height = Be(data, 20);
            return true;
        }
    }

    public class Shader : Object { public static Shader Find(string name) => new Shader { name = name }; }
    public class Material : Object
    {
        public Material(Shader shader) { }
    }

    public class GUIElement : Behaviour { }
    public class GUITexture : GUIElement
    {
        public Color color { get; set; } = new Color(.5f, .5f, .5f, .5f);
        public Texture texture { get; set; }
    }

    public enum TextAnchor { UpperLeft }
    public class GUIStyleState { public Color textColor { get; set; } = Color.black; }
    public class GUIStyle
    {
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
    }

    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) { }
    }
}
