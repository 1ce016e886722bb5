// Stand-in for Unity's audio, animation, rendering, particle and camera components: each records
// its state (what plays, at what speed, which colour) and draws or sounds nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool ignoreListenerPause, ignoreListenerVolume;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop; Unity's turns false when a clip that does not loop
        /// ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public class AnimationState
    {
        public string name;
        public float normalizedTime, speed = 1f, weight;
        public bool enabled;
    }

    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        /// <summary>The clip that Play started last.</summary>
        public string playing;

        public AnimationState this[string clip]
        {
            get
            {
                AnimationState s;
                if (!states.TryGetValue(clip, out s)) states[clip] = s = new AnimationState { name = clip };
                return s;
            }
        }

        /// <summary>
        /// Always true, and an unknown name gets a new state; Unity returns false when no clip has
        /// that name.
        /// </summary>
        public bool Play(string clip)
        {
            playing = clip;
            this[clip].enabled = true;
            this[clip].normalizedTime = 0;
            return true;
        }

        /// <summary>
        /// Empty, unlike Unity, which applies the current states to the object.
        /// </summary>
        public void Sample() { }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, int> integers = new Dictionary<string, int>();
        public float speed = 1f;
        public string playing;
        public float normalizedTime;

        public void SetInteger(string name, int value) { integers[name] = value; }

        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
            playing = stateName;
            this.normalizedTime = normalizedTime;
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public Material sharedMaterial = new Material();
    }

    public class ParticleSystem : Component
    {
        public float duration = 1f;
        public bool loop;
        bool playing;
        float startTime;

        public bool isPlaying { get { return playing && (loop || Time.time - startTime < duration); } }

        public void Play()
        {
            playing = true;
            startTime = Time.time;
        }

        public void Stop() { playing = false; }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public static Camera main
        {
            get
            {
                GameObject g = GameObject.FindGameObjectWithTag("MainCamera");
                return g != null ? g.GetComponent<Camera>() : null;
            }
        }
    }
}
