// Stand-in for EasyMotion2D: sprites, bitmap-font text, animations and the 2D camera keep their state and draw nothing.
// A clip plays for its length (1 s unless set) and then stops, unless it loops; clip events are raised by the driver with SendMessage.
using System.Collections.Generic;
using UnityEngine;

namespace EasyMotion2D
{
    public class SpriteRenderer : MonoBehaviour
    {
        public Color color = Color.white;
        public int depth;
        public Vector2 localScale = new Vector2(1f, 1f);
    }

    public class BitmapFontTextRenderer : SpriteRenderer { public string text; }

    public class Camera2D : MonoBehaviour { public float screenWidth, screenHeight; }

    public class SpriteAnimationEvent { public float floatParameter; }

    public class SpriteRenderModeSetting { }

    public class SpriteAnimationClip { public string name = "Default"; }

    public class SpriteAnimationState
    {
        public float length = 1f, time;
        public bool loop, playing;
        public float normalizedTime { get => time / length; set => time = value * length; }
    }

    public class SpriteAnimation : MonoBehaviour
    {
        public SpriteAnimationClip clip = new SpriteAnimationClip();
        public bool playAutomatically = true, animateOnlyIfVisible = true;
        readonly Dictionary<string, SpriteAnimationState> mStates = new Dictionary<string, SpriteAnimationState>();

        public SpriteAnimationState this[string name]
        {
            get { if (!mStates.TryGetValue(name, out var s)) mStates[name] = s = new SpriteAnimationState(); return s; }
        }

        public bool isPlaying { get { foreach (var s in mStates.Values) if (s.playing) return true; return false; } }
        public bool IsPlaying(string name) => mStates.TryGetValue(name, out var s) && s.playing;
        public bool Play() => Play(clip.name);

        public bool Play(string name)
        {
            foreach (var s in mStates.Values) s.playing = false;
            var st = this[name];
            if (st.time >= st.length) st.time = 0f;
            st.playing = true;
            return true;
        }

        public void Pause(string name) => this[name].playing = false;
        public void Resume(string name) => this[name].playing = true;
        public void Stop() { foreach (var s in mStates.Values) { s.playing = false; s.time = 0f; } }
        public void StopAll() => Stop();

        void Update()
        {
            foreach (var s in mStates.Values)
            {
                if (!s.playing) continue;
                s.time += Time.deltaTime;
                if (s.time < s.length) continue;
                if (s.loop) s.time %= s.length; else { s.time = s.length; s.playing = false; }
            }
        }
    }
}
