// Stand-in for the engine's player loop, time, input, application and scene registry: a plain
// headless replacement that runs the game's scripts frame by frame; not the engine itself.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time, deltaTime, fixedDeltaTime = 0.02f, realtimeSinceStartup, timeScale = 1;
    }

    public enum KeyCode { Return, Space, LeftArrow, RightArrow, LeftControl, LeftAlt, LeftShift }

    /// <summary>Keys queued by the player take effect at the start of the next frame; a key that
    /// changed in this frame changes again only in a later one.</summary>
    public static class Input
    {
        static readonly Queue<(KeyCode key, bool down)> queued = new Queue<(KeyCode, bool)>();
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), wentDown = new HashSet<KeyCode>(), wentUp = new HashSet<KeyCode>();
        static readonly Dictionary<string, KeyCode> buttons = new Dictionary<string, KeyCode>
        {
            ["Fire1"] = KeyCode.LeftControl, ["Fire2"] = KeyCode.LeftAlt, ["Fire3"] = KeyCode.LeftShift, ["Jump"] = KeyCode.Space,
        };

        public static void Press(KeyCode key) => queued.Enqueue((key, true));
        public static void Release(KeyCode key) => queued.Enqueue((key, false));

        internal static void NextFrame()
        {
            wentDown.Clear();
            wentUp.Clear();
            while (queued.Count > 0 && !wentDown.Contains(queued.Peek().key) && !wentUp.Contains(queued.Peek().key))
            {
                var (key, down) = queued.Dequeue();
                if (down ? held.Add(key) : held.Remove(key))
                {
                    (down ? wentDown : wentUp).Add(key);
                }
            }
        }

        internal static void Reset()
        {
            queued.Clear();
            held.Clear();
            wentDown.Clear();
            wentUp.Clear();
        }

        public static bool anyKeyDown => wentDown.Count > 0;
        public static bool GetKeyDown(KeyCode key) => wentDown.Contains(key);
        public static bool GetButtonDown(string button) => wentDown.Contains(buttons[button]);
        public static bool GetButtonUp(string button) => wentUp.Contains(buttons[button]);

        /// <summary>Only "Horizontal": -1, 0 or 1 from the arrows held.</summary>
        public static float GetAxisRaw(string axis) => (held.Contains(KeyCode.RightArrow) ? 1 : 0) - (held.Contains(KeyCode.LeftArrow) ? 1 : 0);
    }

    public enum RuntimePlatform { LinuxPlayer, WindowsPlayer }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static int targetFrameRate = -1;
        public static string loadedLevelName { get; internal set; }
        internal static string levelToLoad;

        /// <summary>The scene loads at the end of this frame.</summary>
        public static void LoadLevel(string name) => levelToLoad = name;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    /// <summary>Editor drawing: no effect here.</summary>
    public static class Gizmos
    {
        public static Color color;
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    /// <summary>One frame is 1/30 s of unscaled time.</summary>
    public static class PlayerLoop
    {
        public const float FrameTime = 1f / 30;
        internal static int frame;
        static float fixedTime;
        static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();

        public static void Reset()
        {
            frame = 0;
            fixedTime = Time.time = Time.deltaTime = Time.realtimeSinceStartup = 0;
            Time.timeScale = 1;
            Input.Reset();
            Application.levelToLoad = null;
            GameObject.all = new List<GameObject>();
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--)
            {
                Frame();
            }
        }

        public static void Frame()
        {
            frame++;
            Time.realtimeSinceStartup += FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Input.NextFrame();
            StartPending();
            while (fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                fixedTime += Time.fixedDeltaTime;
                Each("FixedUpdate");
                Triggers();
            }
            StartPending();
            Each("Update");
            foreach (MonoBehaviour behaviour in GameObject.all.SelectMany(o => o.Components<MonoBehaviour>()).ToList())
            {
                behaviour.ResumeCoroutines();
                behaviour.RunInvokes();
            }
            foreach (Animator animator in Active<Animator>())
            {
                animator.Step(Time.deltaTime);
            }
            Each("LateUpdate");
            if (Application.levelToLoad != null)
            {
                SceneManagement.SceneManager.LoadScene(Application.levelToLoad);
            }
        }

        /// <summary>The enabled components of type T on active objects, as they stand now.</summary>
        static List<T> Active<T>() where T : Behaviour => GameObject.all.Where(o => o.activeInHierarchy).SelectMany(o => o.Components<T>()).Where(c => c.enabled).ToList();

        static bool Live(Behaviour behaviour) => behaviour.enabled && behaviour.gameObject.activeInHierarchy;

        /// <summary>OnEnable where not yet called since the object became active, then Start once.</summary>
        static void StartPending()
        {
            foreach (MonoBehaviour behaviour in Active<MonoBehaviour>().Where(Live))
            {
                behaviour.Enable();
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    behaviour.Call("Start");
                }
            }
        }

        static void Each(string message)
        {
            foreach (MonoBehaviour behaviour in Active<MonoBehaviour>())
            {
                if (behaviour.started && Live(behaviour))
                {
                    behaviour.Call(message);
                }
            }
        }

        /// <summary>Every enabled box is a trigger: a pair that newly overlaps enters on both sides.</summary>
        static void Triggers()
        {
            List<BoxCollider2D> boxes = Active<BoxCollider2D>();
            HashSet<(BoxCollider2D, BoxCollider2D)> now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < boxes.Count; i++)
            {
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    if (boxes[i].bounds.Intersects(boxes[j].bounds))
                    {
                        now.Add((boxes[i], boxes[j]));
                    }
                }
            }
            List<(BoxCollider2D, BoxCollider2D)> entered = now.Where(pair => !touching.Contains(pair)).ToList();
            touching = now;
            foreach (var (a, b) in entered)
            {
                Enter(a, b);
                Enter(b, a);
            }
        }

        static void Enter(BoxCollider2D self, BoxCollider2D other)
        {
            if (Live(self) && Live(other))
            {
                self.gameObject.SendMessage("OnTriggerEnter2D", other);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Scenes are registered by name with the code that builds them.</summary>
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        public static void Register(string name, Action build) => scenes[name] = build;

        /// <summary>Every object of the old scene goes, with its coroutines and invokes.</summary>
        public static void LoadScene(string name)
        {
            GameObject.all = new List<GameObject>();
            Application.levelToLoad = null;
            Console.WriteLine("scene " + name);
            scenes[name]();
            Application.loadedLevelName = name;
        }

        public static GameObject[] GetRootGameObjects() => GameObject.all.Where(o => o.transform.parent == null).ToArray();
    }
}
