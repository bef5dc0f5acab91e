// A plain stand-in for the Unity engine, not Unity: its objects, components and transforms, with
// only the members that the game's scripts and the host's part call.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

#pragma warning disable CS0660, CS0661

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>
        /// As in Unity, a destroyed object compares equal to null.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Copies the whole hierarchy into the scene; references to objects inside it point at
        /// their copies.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            // Unity can copy any Object; here anything that is not a GameObject is cast to
            // Component, so other kinds throw.
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var copies = new Dictionary<Object, Object>();
            Copy(source, copies);
            foreach (Object copy in copies.Values)
            {
                for (System.Type t = copy.GetType(); t != typeof(Object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public |
                        BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.GetValue(copy) is Object o && copies.TryGetValue(o, out Object mine))
                            f.SetValue(copy, mine);
                    }
                }
            }

            GameObject root = (GameObject)copies[source];
            root.transform.parent = null;
            Host.roots.Add(root);
            return copies[original];
        }

        private static GameObject Copy(GameObject source, Dictionary<Object, Object> copies)
        {
            var copy = (GameObject)source.MemberwiseClone();
            copies[source] = copy;
            copy.components = source.components.Select(c =>
            {
                var mine = (Component)c.MemberwiseClone();
                if (mine is MonoBehaviour m)
                    m.started = false;
                copies[c] = mine;
                return mine;
            }).ToList();
            copy.transform.children = source.transform.children.Select(c => Copy(c.gameObject, copies).transform).ToList();
            return copy;
        }

        /// <summary>
        /// The object and its children go at the end of the frame.
        /// </summary>
        public static void Destroy(GameObject obj)
        {
            // Unity's Destroy takes any Object, a component too, with an optional delay; this stub
            // takes only a GameObject.
            Host.doomed.Add(obj);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Host.Scene(true).SelectMany(g => g.components.OfType<T>()).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Host.roots.Add(this);
        }

        public Transform transform => (Transform)components[0];
        internal bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public void SetActive(bool value)
        {
            // Unity also sends OnEnable or OnDisable to the object's behaviours; this stub only
            // sets the flag, and Behaviour.enabled is likewise a plain field.
            activeSelf = value;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>()
        {
            return Host.Walk(this, true).SelectMany(g => g.components.OfType<T>()).FirstOrDefault();
        }
    }

    /// <summary>
    /// Positions add up along the parents; scale multiplies; only the own y rotation turns Translate.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation;
        internal List<Transform> children = new List<Transform>();

        public Transform parent { get; internal set; }
        public int childCount => children.Count;
        internal Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

        public Vector3 position
        {
            // Unity also applies the parents' rotation and scale to the local position; here only
            // the parents' positions are added.
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }

        /// <summary>
        /// Keeps the world position.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            if (parent == null)
                Host.roots.Remove(gameObject);
            else
                parent.children.Remove(this);
            parent = newParent;
            if (parent == null)
                Host.roots.Add(gameObject);
            else
                parent.children.Add(this);
            position = world;
        }

        public void Translate(float x, float y, float z)
        {
            float angle = localRotation.eulerAngles.y * System.MathF.PI / 180;
            float cos = System.MathF.Cos(angle);
            float sin = System.MathF.Sin(angle);
            localPosition += new Vector3(x * cos + z * sin, y, z * cos - x * sin);
        }

        public void Rotate(float x, float y, float z)
        {
            localRotation.eulerAngles += new Vector3(x, y, z);
        }
    }
}
