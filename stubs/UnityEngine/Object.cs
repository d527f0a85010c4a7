// Stand-in for UnityEngine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = !a, bn = !b;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        public static void Destroy(Object o) { Destroy(o, 0); }

        /// <summary>
        /// With t of zero or less the object is removed at once, so later lines in the same frame
        /// already see it as destroyed, while Unity destroys at the end of the current frame.
        /// </summary>
        public static void Destroy(Object o, float t)
        {
            if (o)
            {
                if (t <= 0)
                {
                    Player.DestroyNow(o);
                }
                else
                {
                    Player.Later(t, () => Player.DestroyNow(o));
                }
            }
        }

        /// <summary>
        /// Marks the root of any hierarchy that holds the object, while Unity applies
        /// DontDestroyOnLoad only to root objects and their components.
        /// </summary>
        public static void DontDestroyOnLoad(Object o)
        {
            GameObject go = o as GameObject ?? (o as Component).gameObject;
            go.transform.root.gameObject.dontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }

        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in Player.Objects.ToArray())
            {
                if (go.activeInHierarchy)
                {
                    if (type.IsInstanceOfType(go))
                    {
                        found.Add(go);
                    }
                    found.AddRange(go.components.Where(c => type.IsInstanceOfType(c)));
                }
            }
            return found.ToArray();
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Player.Clone(original, t => { t.position = position; t.rotation = rotation; });
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = string.Empty;
            return so;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool isAsset;
        internal bool dontDestroy;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            isAsset = Player.BuildingPrefab > 0;
            components.Add(new Transform { gameObject = this });
            if (!isAsset)
            {
                Player.Objects.Add(this);
            }
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return activeSelfValue; } }

        public bool activeInHierarchy
        {
            get { return activeSelfValue && !isAsset && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue != value)
            {
                activeSelfValue = value;
                Player.Refresh(this);
            }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(r.m_Type0) == null)
                {
                    AddComponent(r.m_Type0);
                }
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            // The name is copied once here, so renaming the GameObject later leaves the
            // component's old name, while in Unity a component's name is always its GameObject's
            // name.
            c.name = name;
            components.Add(c);
            if (c is Behaviour)
            {
                Player.UpdateState((Behaviour)c);
            }
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>(false).FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }

        private void Collect<T>(List<T> list, bool includeInactive)
        {
            if (includeInactive || activeInHierarchy)
            {
                list.AddRange(components.OfType<T>());
                foreach (Transform child in transform)
                {
                    child.gameObject.Collect(list, includeInactive);
                }
            }
        }

        /// <summary>
        /// Compares the whole name only, while Unity's GameObject.Find also accepts a hierarchy
        /// path such as Parent/Child.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Player.Objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public void SendMessage(string method) { SendMessage(method, null); }

        public void SendMessage(string method, object value)
        {
            bool received = false;
            if (activeInHierarchy)
            {
                foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray())
                {
                    received |= Player.Call(b, method, value);
                }
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + method + " has no receiver on " + name + "!");
            }
        }

        /// <summary>
        /// Logs nothing when no component receives the message, unlike Unity's default
        /// BroadcastMessage, which requires a receiver and logs an error.
        /// </summary>
        public void BroadcastMessage(string method)
        {
            foreach (MonoBehaviour b in GetComponentsInChildren<MonoBehaviour>(false))
            {
                Player.Call(b, method, null);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
        public void SendMessage(string method) { gameObject.SendMessage(method); }
        public void SendMessage(string method, object value) { gameObject.SendMessage(method, value); }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;
        internal bool awoken;
        internal bool filled;
        internal bool live;
        internal bool started;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled != value)
                {
                    _enabled = value;
                    Player.UpdateState(this);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Player.StartRoutine(this, routine); }
        public void Invoke(string method, float time) { Player.Invokes.Add(new Player.Pending { owner = this, method = method, due = Time.time + time }); }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal double wakeTime;
        internal Coroutine waitFor;
        internal int lastFrame = -1;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
