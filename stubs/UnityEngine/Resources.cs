// Stand-in for Unity's asset loading (Resources) and serializer (JsonUtility). The asset database is
// Resources/GameData.json: resource path -> {"$type": ScriptableObject class, fields...}.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> Cache = new Dictionary<string, Object>();
        private static Dictionary<string, JsonElement> _assets;

        private static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        private static Dictionary<string, JsonElement> Assets
        {
            get
            {
                return _assets ?? (_assets = JsonDocument.Parse(File.ReadAllText(Path.Combine(Root, "GameData.json"))).RootElement
                    .EnumerateObject().ToDictionary(p => p.Name, p => p.Value.Clone()));
            }
        }

        public static T Load<T>(string path) where T : Object { return Load(path) as T; }

        public static Object Load(string path)
        {
            Object o;
            if (path == null || Cache.TryGetValue(path, out o))
            {
                return path == null ? null : Cache[path];
            }
            JsonElement data;
            string text = Path.Combine(Root, path + ".txt");
            if (Assets.TryGetValue(path, out data))
            {
                Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(data.GetProperty("$type").GetString())).First(t => t != null);
                o = ScriptableObject.CreateInstance(type);
                Cache[path] = o;
                JsonUtility.Fill(o, data);
            }
            else if (Player.Prefabs.ContainsKey(path))
            {
                o = Player.BuildPrefab(path);
            }
            else if (File.Exists(text))
            {
                o = new TextAsset { text = File.ReadAllText(text) };
            }
            else if (path.StartsWith("Textures/"))
            {
                o = new Texture2D();
            }
            else
            {
                return null;
            }
            o.name = path.Substring(path.LastIndexOf('/') + 1);
            Cache[path] = o;
            return o;
        }

        public static T[] LoadAll<T>(string folder) where T : Object
        {
            // Only entries in GameData.json are searched, so prefabs, text files and textures
            // under the folder are never returned, unlike in Unity.
            return Assets.Keys.Where(k => k.StartsWith(folder + "/")).OrderBy(k => k, StringComparer.Ordinal)
                .Select(k => Load(k) as T).Where(o => o != null).ToArray();
        }
    }

    public static class JsonUtility
    {
        internal static bool Serialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                && !typeof(Delegate).IsAssignableFrom(f.FieldType);
        }

        private static IEnumerable<FieldInfo> Fields(Type type)
        {
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                list.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(Serialized));
            }
            return list;
        }

        /// <summary>
        /// T is created with Activator even when it derives from Object. Unity's FromJson rejects
        /// MonoBehaviour and ScriptableObject types.
        /// </summary>
        public static T FromJson<T>(string json)
        {
            object o = Activator.CreateInstance(typeof(T), true);
            FromJsonOverwrite(json, o);
            return (T)o;
        }

        public static void FromJsonOverwrite(string json, object target)
        {
            Fill(target, JsonDocument.Parse(json).RootElement);
        }

        internal static void Fill(object target, JsonElement data)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                JsonElement value;
                if (data.TryGetProperty(f.Name, out value))
                {
                    f.SetValue(target, Read(value, f.FieldType));
                }
            }
            if (target is ISerializationCallbackReceiver)
            {
                ((ISerializationCallbackReceiver)target).OnAfterDeserialize();
            }
        }

        private static object Read(JsonElement e, Type type)
        {
            if (e.ValueKind == JsonValueKind.Null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type == typeof(string) || type.IsPrimitive || type.IsEnum)
            {
                return e.Deserialize(type);
            }
            // A field of an Object type is read as a resource path and loaded through
            // Resources.Load. Unity's JsonUtility does not resolve references from a path.
            if (typeof(Object).IsAssignableFrom(type))
            {
                Object asset = Resources.Load(e.GetString());
                if (asset is GameObject && typeof(Component).IsAssignableFrom(type))
                {
                    return ((GameObject)asset).GetComponent(type);
                }
                return type.IsInstanceOfType(asset) ? asset : null;
            }
            if (type.IsArray)
            {
                var items = e.EnumerateArray().Select(x => Read(x, type.GetElementType())).ToArray();
                Array array = Array.CreateInstance(type.GetElementType(), items.Length);
                Array.Copy(items, array, items.Length);
                return array;
            }
            if (typeof(IList).IsAssignableFrom(type))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (JsonElement x in e.EnumerateArray())
                {
                    list.Add(Read(x, type.GetGenericArguments()[0]));
                }
                return list;
            }
            object o = Activator.CreateInstance(type, true);
            Fill(o, e);
            return o;
        }

        public static string ToJson(object obj)
        {
            if (obj is ISerializationCallbackReceiver)
            {
                ((ISerializationCallbackReceiver)obj).OnBeforeSerialize();
            }
            var sb = new StringBuilder("{");
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                if (sb.Length > 1)
                {
                    sb.Append(',');
                }
                sb.Append(JsonSerializer.Serialize(f.Name)).Append(':');
                Write(sb, f.GetValue(obj));
            }
            return sb.Append('}').ToString();
        }

        private static void Write(StringBuilder sb, object value)
        {
            if (value == null || value is string || value.GetType().IsPrimitive)
            {
                sb.Append(JsonSerializer.Serialize(value));
            }
            else if (value is IEnumerable)
            {
                sb.Append('[');
                bool first = true;
                foreach (object item in (IEnumerable)value)
                {
                    if (!first)
                    {
                        sb.Append(',');
                    }
                    first = false;
                    Write(sb, item);
                }
                sb.Append(']');
            }
            else
            {
                sb.Append(ToJson(value));
            }
        }
    }
}
