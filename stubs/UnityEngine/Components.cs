// Stand-in for the engine's built-in components (camera, physics bodies and boxes, sprites, animator,
// audio, UI values): plain headless replacements that hold values and do the little the game's
// scripts rely on; nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Orthographic, half-height 5, 16:9.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5, aspect = 16f / 9;
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
        internal Bounds view => new Bounds(transform.position, new Vector3(2 * orthographicSize * aspect, 2 * orthographicSize));
    }

    public class Rigidbody2D : Component
    {
        public bool isKinematic;
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1), offset;
        internal Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return new Bounds(transform.position + Vector3.Scale(scale, offset), new Vector3(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y)));
            }
        }
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Behaviour
    {
        /// <summary>The size of its placeholder sprite.</summary>
        public Vector2 size = new Vector2(1, 1);
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public Bounds bounds => new Bounds(transform.position, new Vector3(Math.Abs(size.x * transform.lossyScale.x), Math.Abs(size.y * transform.lossyScale.y)));
        public bool isVisible => enabled && gameObject.activeInHierarchy && Camera.main != null && bounds.Intersects(Camera.main.view);
    }

    public struct AnimatorStateInfo
    {
        public float length;
    }

    public class RuntimeAnimatorController : Object { }

    public class AnimatorOverrideController : RuntimeAnimatorController { }

    /// <summary>What the scene gives a state: its length, whether it loops, its events (sent with
    /// SendMessage as the state's time passes them) and the objects active while it plays, from activeFrom on.</summary>
    public class AnimatorState
    {
        public float length = 1, activeFrom;
        public bool loop;
        public List<(float time, string method, string argument)> events = new List<(float, string, string)>();
        public List<GameObject> active = new List<GameObject>();
    }

    /// <summary>A non-looping state that ends goes back to the default state.</summary>
    public class Animator : Behaviour
    {
        public Dictionary<string, AnimatorState> states = new Dictionary<string, AnimatorState>();
        public string defaultState;
        string playing;
        float stateTime;
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public string currentState => playing ?? defaultState;
        AnimatorState current => states[currentState];

        public void Play(string stateName) => Play(stateName, -1, 0);

        public void Play(string stateName, int layer, float normalizedTime)
        {
            playing = stateName;
            stateTime = normalizedTime * current.length;
            SwitchObjects();
        }

        public void SetFloat(string name, float value) => parameters[name] = value;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { length = current.length };

        internal void Step(float deltaTime)
        {
            AnimatorState state = current;
            float before = stateTime;
            stateTime += deltaTime;
            foreach (var e in state.events.Where(e => e.time > before && e.time <= stateTime).ToList())
            {
                gameObject.SendMessage(e.method, e.argument);
            }
            if (state == current && stateTime >= state.length)
            {
                if (state.loop)
                {
                    stateTime %= state.length;
                }
                else
                {
                    Play(defaultState);
                }
            }
            SwitchObjects();
        }

        void SwitchObjects()
        {
            foreach (GameObject child in states.Values.SelectMany(s => s.active).Distinct().ToList())
            {
                bool on = current.active.Contains(child) && stateTime >= current.activeFrom;
                if (child.activeSelf != on)
                {
                    child.SetActive(on);
                }
            }
        }
    }

    /// <summary>A silent placeholder with a name and a length.</summary>
    public class AudioClip : Object
    {
        public float length;
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    /// <summary>Play writes "sound CLIP" to standard output.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        bool playing;
        float startedAt;

        public bool isPlaying => playing && (loop || Time.realtimeSinceStartup - startedAt < clip.length);

        public void Play()
        {
            Console.WriteLine("sound " + clip.name);
            playing = true;
            startedAt = Time.realtimeSinceStartup;
        }

        public void Stop() => playing = false;
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public Camera worldCamera;
    }

    public class CanvasGroup : Component
    {
        float value = 1;
        /// <summary>Kept within 0..1, as in the engine.</summary>
        public float alpha { get => value; set => this.value = Mathf.Clamp(value, 0, 1); }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Image : Behaviour
    {
        float fill = 1;
        /// <summary>Kept within 0..1, as in the engine.</summary>
        public float fillAmount { get => fill; set => fill = Mathf.Clamp(value, 0, 1); }
        public Sprite sprite;
    }

    public class InputField : Behaviour
    {
        public string text = "";
    }
}
