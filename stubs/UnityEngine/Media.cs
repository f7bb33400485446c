// Stand-in for the Unity engine (part: assets, sound, animation, effects, renderers). Unity cannot
// be had here; nothing is drawn or heard. These keep what they are told, and AudioSource and
// ParticleSystem keep their play state over time (sound on unscaled time, particles on game time).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
        Sprite() { }
        internal Sprite(string name) { this.name = name; }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public int frequency { get; private set; }
        public int channels { get; private set; }
        AudioClip() { }
        internal AudioClip(string name, float length, int frequency = 44100, int channels = 1)
        {
            this.name = name; this.length = length; this.frequency = frequency; this.channels = channels;
        }
    }

    public enum AudioType { UNKNOWN, ACC, AIFF, IT, MOD, MPEG, OGGVORBIS, S3M, WAV, XM, XMA, VAG, AUDIOQUEUE }

    // Playback position runs on unscaled time from Play until paused, stopped or past the clip's end.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        float vol = 1f, startedAt, offset, oneShotEnd;
        bool playing;
        static float Now { get { return Time.unscaledTime; } }

        public float volume { get { return vol; } set { vol = Mathf.Clamp01(value); } }
        public float time
        {
            get
            {
                if (!playing || clip == null) return offset;
                float t = Now - startedAt;
                return loop && clip.length > 0 ? t % clip.length : Math.Min(t, clip.length);
            }
            set { offset = value; startedAt = Now - value; }
        }
        public bool isPlaying
        {
            get
            {
                if (!isActiveAndEnabled) return false;
                return Now < oneShotEnd || playing && clip != null && (loop || Now - startedAt < clip.length);
            }
        }
        public void Play() { if (clip == null) return; playing = true; startedAt = Now; offset = 0; }
        public void Pause() { if (!playing) return; offset = time; playing = false; }
        public void UnPause() { if (playing || clip == null || offset <= 0) return; playing = true; startedAt = Now - offset; }
        public void Stop() { playing = false; offset = 0; oneShotEnd = 0; }
        public void PlayOneShot(AudioClip c) { PlayOneShot(c, 1f); }
        /// <summary>
        /// volumeScale is ignored here, and no sound is produced. The call only pushes the one-shot
        /// end time out to the latest end among the clips passed in. In Unity the clip plays at the
        /// volume scaled by volumeScale.
        /// </summary>
        public void PlayOneShot(AudioClip c, float volumeScale) { if (c != null) oneShotEnd = Math.Max(oneShotEnd, Now + c.length); }
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public float normalizedTime { get; internal set; }
        public bool IsName(string name) { return name == state; }
    }

    public class Animator : Behaviour
    {
        Dictionary<string, float> floats;
        AnimatorStateInfo current;
        public void SetFloat(string name, float value) { (floats = floats ?? new Dictionary<string, float>())[name] = value; }
        public float GetFloat(string name) { return floats != null && floats.TryGetValue(name, out var v) ? v : 0f; }
        /// <summary>
        /// The layer is ignored, and the stored normalizedTime never advances, so the state info
        /// keeps the value given here. In Unity it moves forward as the state plays.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
            current = new AnimatorStateInfo { state = stateName, normalizedTime = normalizedTime };
        }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return current; }
    }

    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public class AnimationState
    {
        public string name { get; internal set; }
        public float time { get; set; }
        public float length { get; internal set; }
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip;
        List<AnimationState> states;

        // The state of the default clip, by its name; null for a name the component does not hold.
        public AnimationState this[string name]
        {
            get
            {
                if (clip == null || clip.name != name) return null;
                states = states ?? new List<AnimationState>();
                var s = states.Find(x => x.name == name);
                if (s == null) states.Add(s = new AnimationState { name = name, length = clip.length });
                return s;
            }
        }
    }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    // Evaluates by straight lines between keys, holding the end values outside them.
    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        }
        /// <summary>
        /// Curves made by Linear give Unity's values. For other keys this stub drops Unity's
        /// tangent-shaped segments between keys.
        /// </summary>
        public float Evaluate(float t)
        {
            if (keys == null || keys.Length == 0) return 0;
            if (t <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (t <= keys[i].time)
                {
                    Keyframe a = keys[i - 1], b = keys[i];
                    return b.time == a.time ? b.value : a.value + (b.value - a.value) * (t - a.time) / (b.time - a.time);
                }
            return keys[keys.Length - 1].value;
        }
    }

    // Plays for duration seconds of game time (or on while loop is set) while its object is active.
    public class ParticleSystem : Component
    {
        public float duration = 5f;
        public bool loop;
        bool playing;
        float startedAt;
        public bool isPlaying { get { return playing && gameObject.activeInHierarchy && (loop || Time.time - startedAt < duration); } }
        public bool IsAlive() { return isPlaying; }
        public void Play() { Play(true); }
        /// <summary>
        /// withChildren is ignored, so only this system plays. Unity also plays child particle
        /// systems when it is true.
        /// </summary>
        public void Play(bool withChildren) { if (isPlaying) return; playing = true; startedAt = Time.time; }
        /// <summary>
        /// IsAlive turns false at once here. In Unity it stays true after Stop while particles are
        /// still alive.
        /// </summary>
        public void Stop() { playing = false; }
    }

    public class Material : Object
    {
        internal Renderer owner;
        public Color color = Color.white;
        internal Material() { name = "Default-Material"; }
        /// <summary>
        /// Only the name and color are copied. Unity copies the shader and every property of the
        /// source.
        /// </summary>
        public Material(Material source) { name = source.name; color = source.color; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material shared;
        public Material sharedMaterial { get { return shared; } set { shared = value; } }
        // Like Unity, the first use gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (shared == null) shared = new Material { owner = this };
                else if (shared.owner != this) shared = new Material(shared) { owner = this };
                return shared;
            }
            set { shared = value; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[2];
        public int positionCount { get { return positions.Length; } set { Array.Resize(ref positions, value); } }
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public Vector3 GetPosition(int index) { return positions[index]; }
    }

    public class Canvas : Behaviour { }
}
