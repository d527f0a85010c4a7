// Stand-in for Unity's player loop and scene loading, with the few host calls (not Unity API) that the example and the tests drive it by.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Player
    {
        internal class Pending
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
            public Action action;
        }

        private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Pending> Invokes = new List<Pending>();
        private static readonly List<Coroutine> _routines = new List<Coroutine>();
        private static readonly List<KeyValuePair<string, Action>> _scenes = new List<KeyValuePair<string, Action>>();
        internal static readonly Dictionary<string, Func<GameObject>> Prefabs = new Dictionary<string, Func<GameObject>>();
        private static readonly HashSet<KeyValuePair<object, string>> _setFields = new HashSet<KeyValuePair<object, string>>();
        private static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> _methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
        internal static int BuildingPrefab;
        private static bool _loading;
        private static string _pendingLevel;
        internal static Vector2? TapPoint;

        public static Vector3 Tilt;

        public static readonly List<Rect> GuiButtons = new List<Rect>();

        public static bool QuitRequested;

        public static void Reset(string prefsFile)
        {
            Objects.ForEach(go => go.components.ForEach(c => c.destroyed = go.destroyed = true));
            Objects.Clear();
            _routines.Clear();
            Invokes.Clear();
            _scenes.Clear();
            Prefabs.Clear();
            _setFields.Clear();
            Resources.Cache.Clear();
            _pendingLevel = null;
            Tilt = new Vector3(0, 0, -1);
            QuitRequested = false;
            Time.Reset();
            Application.loadedLevelName = string.Empty;
            PlayerPrefs.Open(prefsFile);
            Social.localUser = new Social.LocalUser();
        }

        public static void AddScene(string name, Action build) { _scenes.Add(new KeyValuePair<string, Action>(name, build)); }
        public static void Prefab(string path, Func<GameObject> build) { Prefabs[path] = build; }
        public static void Tap(float x, float y) { TapPoint = new Vector2(x, y); }
        public static GameObject Find(string name) { return Objects.FirstOrDefault(g => g.name == name); }

        public static void Set(object target, string field, object value)
        {
            FieldInfo f = null;
            for (Type t = target.GetType(); f == null; t = t.BaseType)
            {
                f = t.GetField(field, Fields);
            }
            f.SetValue(target, value);
            _setFields.Add(new KeyValuePair<object, string>(target, field));
        }

        public static void Frames(int n)
        {
            for (int i = 0; i < n && !QuitRequested; i++)
            {
                Frame();
            }
        }

        public static void Frame()
        {
            if (_pendingLevel != null)
            {
                LoadNow();
            }
            Time.Advance(1f / 30f);
            Behaviours(b => { if (!b.started) { b.started = true; Call(b, "Start", null); } });
            // FixedUpdate runs exactly once per frame here, and time always advances by 1/30 s.
            // Unity runs FixedUpdate on its own fixed timestep, so it may run zero, one or several
            // times in a frame.
            Behaviours(b => Call(b, "FixedUpdate", null));
            Array.ForEach(Object.FindObjectsOfType<Rigidbody>(), body => body.Step(Time.deltaTime));
            Behaviours(b => Call(b, "Update", null));
            foreach (Pending p in Invokes.Where(p => p.due <= Time.time + 1e-6).ToList())
            {
                Invokes.Remove(p);
                if (p.action != null)
                {
                    p.action();
                }
                else if (p.owner.live)
                {
                    Call(p.owner, p.method, null);
                }
            }
            _routines.ToList().ForEach(Step);
            _routines.RemoveAll(r => r.done);
            Behaviours(b => Call(b, "LateUpdate", null));
            GuiButtons.Clear();
            Behaviours(b => Call(b, "OnGUI", null));
            TapPoint = null;
        }

        private static void Behaviours(Action<MonoBehaviour> action)
        {
            foreach (MonoBehaviour b in Objects.ToArray().SelectMany(go => go.components.OfType<MonoBehaviour>().ToArray()))
            {
                if (b.live)
                {
                    action(b);
                }
            }
        }

        internal static void Later(float t, Action action) { Invokes.Add(new Pending { due = Time.time + t, action = action }); }

        internal static void LoadLevel(string name) { _pendingLevel = name; }

        private static void LoadNow()
        {
            string name = _pendingLevel;
            // If the name was never registered with AddScene, the index is -1 and building the
            // scene throws ArgumentOutOfRangeException. Unity logs an error and loads nothing
            // instead.
            int index = _scenes.FindIndex(s => s.Key == name);
            _pendingLevel = null;
            Objects.Where(g => g.transform.parent == null && !g.dontDestroy).ToList().ForEach(DestroyNow);
            Application.loadedLevelName = name;
            int first = Objects.Count;
            _loading = true;
            try
            {
                _scenes[index].Value();
            }
            finally
            {
                _loading = false;
            }
            Objects.Skip(first).ToList().ForEach(Refresh);
            Behaviours(b => Call(b, "OnLevelWasLoaded", index));
        }

        internal static void UpdateState(Behaviour b)
        {
            if (_loading || b.gameObject.isAsset)
            {
                return;
            }
            if (!b.filled)
            {
                b.filled = true;
                AutoFill(b);
            }
            bool active = b.gameObject.activeInHierarchy && !b.destroyed;
            if (!b.awoken && active)
            {
                b.awoken = true;
                Call(b, "Awake", null);
            }
            bool live = active && b.enabled && b.gameObject.activeInHierarchy;
            if (live != b.live)
            {
                b.live = live;
                Call(b, live ? "OnEnable" : "OnDisable", null);
            }
        }

        internal static void Refresh(GameObject go)
        {
            go.components.OfType<Behaviour>().ToList().ForEach(UpdateState);
            foreach (Transform child in go.transform)
            {
                Refresh(child.gameObject);
            }
        }

        /// <summary>
        /// Each null, non-public [SerializeField] field gets a new child object named after the
        /// field, with leading underscores trimmed, unless Set assigned that field. The field must
        /// be of type GameObject or of a concrete Component type. Unity creates nothing of the kind
        /// and leaves unassigned references null.
        /// </summary>
        private static void AutoFill(Behaviour b)
        {
            for (Type t = b.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Fields).Where(f => !f.IsPublic && f.IsDefined(typeof(SerializeField), false)))
                {
                    Type type = f.FieldType;
                    if ((type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) && !type.IsAbstract
                        && (Object)f.GetValue(b) == null && !_setFields.Contains(new KeyValuePair<object, string>(b, f.Name)))
                    {
                        var child = new GameObject(f.Name.TrimStart('_'));
                        child.transform.SetParent(b.transform, false);
                        f.SetValue(b, type == typeof(GameObject) ? child : type == typeof(Transform) ? child.transform : child.AddComponent(type));
                    }
                }
            }
        }

        internal static bool Call(Behaviour b, string method, object arg)
        {
            var key = new KeyValuePair<Type, string>(b.GetType(), method);
            MethodInfo m;
            if (!_methods.TryGetValue(key, out m))
            {
                for (Type t = b.GetType(); m == null && t != null; t = t.BaseType)
                {
                    m = t.GetMethods(Fields).Where(x => x.Name == method && x.GetParameters().Length <= 1)
                        .OrderBy(x => arg == null ? x.GetParameters().Length : -x.GetParameters().Length).FirstOrDefault();
                }
                _methods[key] = m;
            }
            if (m == null)
            {
                return false;
            }
            ParameterInfo[] ps = m.GetParameters();
            object result = null;
            try
            {
                result = m.Invoke(b, ps.Length == 0 ? null : new[] { Convert(arg, ps[0].ParameterType) });
            }
            catch (TargetInvocationException e)
            {
                Exception(e.InnerException);
            }
            if (result is IEnumerator)
            {
                ((MonoBehaviour)b).StartCoroutine((IEnumerator)result);
            }
            return true;
        }

        private static object Convert(object arg, Type type)
        {
            if (arg == null || type.IsInstanceOfType(arg))
            {
                return arg == null && type.IsValueType ? Activator.CreateInstance(type) : arg;
            }
            string s = arg.ToString();
            if (type == typeof(bool))
            {
                return s == "1" || s.ToLowerInvariant() == "true";
            }
            return System.Convert.ChangeType(s, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// As Unity does, an exception in a script is logged and the frame goes on.
        /// </summary>
        private static void Exception(Exception e)
        {
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            var r = new Coroutine { owner = owner };
            r.stack.Push(routine);
            _routines.Add(r);
            Step(r);
            return r;
        }

        private static void Step(Coroutine r)
        {
            if (r.done || r.lastFrame == Time.frameCount || Time.time + 1e-6 < r.wakeTime || (r.waitFor != null && !r.waitFor.done))
            {
                return;
            }
            // A coroutine ends when its owner is not live, and live requires the component to be
            // enabled, so disabling a script stops its coroutines here. Unity stops them only when
            // the GameObject is deactivated or the script is destroyed.
            r.done = !r.owner.live;
            r.lastFrame = Time.frameCount;
            while (r.stack.Count > 0 && !r.done)
            {
                IEnumerator top = r.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Exception(e);
                    r.done = true;
                    return;
                }
                if (!more)
                {
                    r.stack.Pop();
                    continue;
                }
                r.waitFor = top.Current as Coroutine;
                if (top.Current is IEnumerator)
                {
                    r.stack.Push((IEnumerator)top.Current);
                }
                else if (r.waitFor == null || !r.waitFor.done)
                {
                    r.wakeTime = top.Current is WaitForSeconds ? Time.time + ((WaitForSeconds)top.Current).seconds : 0;
                    return;
                }
            }
            r.done = true;
        }

        internal static void DestroyNow(Object o)
        {
            if (!o)
            {
                return;
            }
            var go = o as GameObject;
            if (go != null)
            {
                foreach (Transform child in go.transform)
                {
                    DestroyNow(child.gameObject);
                }
                go.components.ToList().ForEach(DestroyNow);
                go.destroyed = true;
                if (go.transform.parent != null)
                {
                    go.transform.parent.children.Remove(go.transform);
                }
                Objects.Remove(go);
                return;
            }
            var b = o as Behaviour;
            o.destroyed = true;
            if ((object)b != null)
            {
                UpdateState(b);
                if (b.awoken)
                {
                    Call(b, "OnDestroy", null);
                }
                Invokes.RemoveAll(i => (object)i.owner == b);
            }
            if (!(o is Transform))
            {
                ((Component)o).gameObject.components.Remove((Component)o);
            }
        }

        internal static Object Clone(Object original, Action<Transform> place)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            int building = BuildingPrefab;
            BuildingPrefab = 0;
            GameObject copy = CloneTree(source, map);
            BuildingPrefab = building;
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
            {
                CopyFields(pair.Key, pair.Value, map);
            }
            place(copy.transform);
            if (!_loading)
            {
                Refresh(copy);
            }
            return map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { activeSelfValue = source.activeSelfValue };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            foreach (Component c in source.components.Skip(1))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.gameObject = copy;
                cc.name = copy.name;
                copy.components.Add(cc);
                map[c] = cc;
                if (c is Behaviour)
                {
                    ((Behaviour)cc).enabled = ((Behaviour)c).enabled;
                }
            }
            foreach (Transform child in source.transform)
            {
                CloneTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Fields).Where(JsonUtility.Serialized))
                {
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            Object mapped;
            if (value is Object)
            {
                return map.TryGetValue((Object)value, out mapped) ? mapped : value;
            }
            if (value is IList)
            {
                var list = value is Array ? (IList)((Array)value).Clone() : (IList)Activator.CreateInstance(value.GetType());
                int i = 0;
                foreach (object item in (IList)value)
                {
                    if (value is Array)
                    {
                        list[i++] = CopyValue(item, map);
                    }
                    else
                    {
                        list.Add(CopyValue(item, map));
                    }
                }
                return list;
            }
            if (value != null && !(value is string) && value.GetType().IsClass && value.GetType().IsSerializable)
            {
                object copy = Activator.CreateInstance(value.GetType(), true);
                CopyFields(value, copy, map);
                return copy;
            }
            return value;
        }

        internal static GameObject BuildPrefab(string path)
        {
            BuildingPrefab++;
            try
            {
                return Prefabs[path]();
            }
            finally
            {
                BuildingPrefab--;
            }
        }
    }
}
