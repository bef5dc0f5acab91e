// A plain stand-in for the Unity engine, not Unity: the host's loop that builds scenes and runs
// frames, with the time, input, log and application members that the scripts call.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The host side, for the start and the tests: scenes, buttons and frames.
    /// </summary>
    public static class Host
    {
        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<GameObject> doomed = new List<GameObject>();
        internal static HashSet<string> buttons = new HashSet<string>();
        internal static List<(string name, System.Action build)> scenes = new List<(string, System.Action)>();
        private static HashSet<(BoxCollider, BoxCollider)> contacts = new HashSet<(BoxCollider, BoxCollider)>();
        private static readonly Dictionary<(System.Type, string), MethodInfo> messages = new Dictionary<(System.Type, string), MethodInfo>();

        public static bool QuitCalled { get; internal set; }

        /// <summary>
        /// Scenes are numbered in the order they are added.
        /// </summary>
        public static void AddScene(string name, System.Action build)
        {
            scenes.Add((name, build));
        }

        /// <summary>
        /// Takes an object that a scene builder made out of the scene, so it is only ever copied.
        /// </summary>
        public static GameObject Prefab(GameObject g)
        {
            roots.Remove(g);
            return g;
        }

        /// <summary>
        /// Holds the button down during the next frame.
        /// </summary>
        public static void Press(string button)
        {
            buttons.Add(button);
        }

        public static void Load(int index)
        {
            DestroyAll(Scene(false).ToList());
            roots = new List<GameObject>();
            contacts.Clear();
            doomed.Clear();
            Application.pending = null;
            Application.loadedLevel = index;
            Application.loadedLevelName = scenes[index].name;
            scenes[index].build();
        }

        public static void Frame()
        {
            foreach (MonoBehaviour m in Behaviours())
            {
                if (m.enabled && !m.started)
                {
                    m.started = true;
                    Send(m, "Start");
                }
            }

            Collide();
            foreach (string message in new[] { "Update", "LateUpdate" })
            {
                foreach (MonoBehaviour m in Behaviours())
                {
                    if (m.started && m.enabled && m.gameObject.activeInHierarchy)
                        Send(m, message);
                }
            }

            foreach (GameObject g in doomed.ToList())
            {
                if (g.destroyed)
                    continue;
                if (g.transform.parent == null)
                    roots.Remove(g);
                else
                    g.transform.parent.children.Remove(g.transform);
                DestroyAll(Walk(g, false).ToList());
            }
            doomed.Clear();

            if (Application.pending is int level)
                Load(level);

            Time.deltaTime = Time.unscaledDeltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.frameCount++;
            buttons.Clear();
        }

        internal static IEnumerable<GameObject> Scene(bool activeOnly)
        {
            return roots.ToList().Where(g => !activeOnly || g.activeSelf).SelectMany(g => Walk(g, activeOnly));
        }

        /// <summary>
        /// The object, then its descendants in hierarchy order.
        /// </summary>
        internal static IEnumerable<GameObject> Walk(GameObject g, bool activeOnly)
        {
            yield return g;
            foreach (Transform child in g.transform.children.ToList())
            {
                if (!activeOnly || child.gameObject.activeSelf)
                {
                    foreach (GameObject x in Walk(child.gameObject, activeOnly))
                        yield return x;
                }
            }
        }

        private static List<MonoBehaviour> Behaviours()
        {
            return Scene(true).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
        }

        private static void DestroyAll(List<GameObject> all)
        {
            foreach (MonoBehaviour m in all.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
                Send(m, "OnDestroy");
            foreach (GameObject g in all)
            {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
            }
        }

        /// <summary>
        /// Boxes touch when they overlap and one side has a Rigidbody; that side hears first.
        /// </summary>
        private static void Collide()
        {
            List<BoxCollider> boxes = Scene(true).SelectMany(g => g.components.OfType<BoxCollider>()).ToList();
            bool[] moving = boxes.Select(b => b.GetComponent<Rigidbody>() != null).ToArray();
            var touching = new HashSet<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < boxes.Count; i++)
            {
                for (int j = 0; j < boxes.Count; j++)
                {
                    // A pair of two Rigidbodies is taken once, in list order.
                    if (moving[i] && j != i && !(moving[j] && j < i) && Overlap(boxes[i], boxes[j]))
                        touching.Add((boxes[i], boxes[j]));
                }
            }

            foreach ((BoxCollider a, BoxCollider b) in touching)
                Tell(a, b, contacts.Contains((a, b)) ? "OnCollisionStay" : "OnCollisionEnter");
            foreach ((BoxCollider a, BoxCollider b) in contacts.Where(p => !touching.Contains(p)))
                Tell(a, b, "OnCollisionExit");
            contacts = touching;
        }

        private static bool Overlap(BoxCollider a, BoxCollider b)
        {
            Vector3 d = a.transform.position - b.transform.position;
            Vector3 reach = (Vector3.Scale(a.size, a.transform.lossyScale) + Vector3.Scale(b.size, b.transform.lossyScale)) * 0.5f;
            return System.Math.Abs(d.x) < reach.x && System.Math.Abs(d.y) < reach.y && System.Math.Abs(d.z) < reach.z;
        }

        /// <summary>
        /// Every behaviour on each side hears, enabled or not; a destroyed side hears nothing.
        /// </summary>
        private static void Tell(BoxCollider a, BoxCollider b, string message)
        {
            foreach ((BoxCollider self, BoxCollider other) in new[] { (a, b), (b, a) })
            {
                if (self.destroyed)
                    continue;
                foreach (MonoBehaviour m in self.gameObject.components.OfType<MonoBehaviour>().ToList())
                    Send(m, message, new Collision { gameObject = other.gameObject });
            }
        }

        /// <summary>
        /// Calls the message by name, private or not, on the most derived class that has it.
        /// </summary>
        private static void Send(MonoBehaviour m, string message, params object[] args)
        {
            if (!messages.TryGetValue((m.GetType(), message), out MethodInfo method))
            {
                for (System.Type t = m.GetType(); method == null && t != null; t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public |
                        BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                }
                messages[(m.GetType(), message)] = method;
            }
            method?.Invoke(m, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : args, null);
        }
    }

    public static class Time
    {
        public static readonly float unscaledDeltaTime = 1f / 60;
        public static float deltaTime { get; internal set; } = unscaledDeltaTime;
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale = 1;
    }

    public static class Input
    {
        public static bool GetButtonDown(string buttonName)
        {
            return Host.buttons.Contains(buttonName);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            System.Console.WriteLine(message);
        }
    }

    public static class Application
    {
        internal static int? pending;
        public static int loadedLevel { get; internal set; }
        public static string loadedLevelName { get; internal set; }

        /// <summary>
        /// The scene changes at the end of the frame.
        /// </summary>
        public static void LoadLevel(int index)
        {
            pending = index;
        }

        public static void LoadLevel(string name)
        {
            pending = Host.scenes.FindIndex(s => s.name == name);
        }

        public static void Quit()
        {
            Host.QuitCalled = true;
        }
    }
}
