// Stand-in for the Unity engine's Resources (UnityEngine): assets read from JSON data files under the Resources root.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();

        private static string Root => Environment.GetEnvironmentVariable("ARCHANGEL_RESOURCES") ?? Path.Combine(AppContext.BaseDirectory, "Resources");

        internal static void Forget()
        {
            cache.Clear();
            placeholders.Clear();
        }

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            Object asset;
            if (!cache.TryGetValue(path, out asset))
            {
                string file = Path.Combine(Root, path + ".json");
                if (!File.Exists(file)) return null;
                asset = Read(file, type);
                if (asset == null) return null;
                cache[path] = asset;
            }
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();

        public static Object[] LoadAll(string path, Type type)
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new Object[0];
            List<Object> found = new List<Object>();
            foreach (string file in Directory.GetFiles(dir, "*.json").OrderBy(f => f, StringComparer.Ordinal))
            {
                Object asset = Load(path.TrimEnd('/') + "/" + Path.GetFileNameWithoutExtension(file), type);
                if (asset != null) found.Add(asset);
            }
            return found.ToArray();
        }

        private static Object Read(string file, Type type)
        {
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
            {
                Type actual = TypeOf(doc.RootElement, type);
                if (actual.IsAbstract || actual == typeof(Object) || !typeof(Object).IsAssignableFrom(actual) || !type.IsAssignableFrom(actual)) return null;
                Object asset = (Object)Activator.CreateInstance(actual, true);
                asset.name = Path.GetFileNameWithoutExtension(file);
                Fill(asset, doc.RootElement, file);
                if (asset is ScriptableObject so) so.Wake();
                return asset;
            }
        }

        private static Type TypeOf(JsonElement e, Type fallback)
        {
            JsonElement t;
            if (e.ValueKind != JsonValueKind.Object || !e.TryGetProperty("$type", out t)) return fallback;
            string name = t.GetString();
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type found = a.GetType(name) ?? a.GetTypes().FirstOrDefault(x => x.Name == name);
                if (found != null) return found;
            }
            Debug.LogWarning("Resources: unknown type '" + name + "'");
            return fallback;
        }

        private static void Fill(object target, JsonElement e, string file)
        {
            foreach (JsonProperty p in e.EnumerateObject())
            {
                if (p.Name == "$type") continue;
                bool set = false;
                for (Type t = target.GetType(); !set && t != null && t != typeof(object); t = t.BaseType)
                {
                    FieldInfo f = t.GetField(p.Name, Members);
                    if (f != null && !f.IsStatic && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                    {
                        f.SetValue(target, Convert(p.Value, f.FieldType));
                        set = true;
                        continue;
                    }
                    PropertyInfo pr = t.GetProperty(p.Name, Members);
                    if (pr != null && pr.CanWrite && pr.GetIndexParameters().Length == 0)
                    {
                        pr.SetValue(target, Convert(p.Value, pr.PropertyType));
                        set = true;
                    }
                }
                if (!set) Debug.LogWarning("Resources: " + Path.GetFileName(file) + ": " + target.GetType().Name + " has no field '" + p.Name + "'");
            }
        }

        private static object Convert(JsonElement e, Type type)
        {
            if (e.ValueKind == JsonValueKind.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (type.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(type, e.GetString(), true) : Enum.ToObject(type, e.GetInt64());
            if (type == typeof(bool)) return e.ValueKind == JsonValueKind.True || (e.ValueKind == JsonValueKind.Number && e.GetDouble() != 0);
            if (type.IsPrimitive || type == typeof(decimal)) return System.Convert.ChangeType(e.GetDouble(), type);
            if (typeof(Object).IsAssignableFrom(type)) return Reference(e.GetString(), type);
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type item = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(item));
                foreach (JsonElement x in e.EnumerateArray()) list.Add(Convert(x, item));
                if (!type.IsArray) return list;
                Array array = Array.CreateInstance(item, list.Count);
                list.CopyTo(array, 0);
                return array;
            }
            if (e.ValueKind == JsonValueKind.Array)
            {
                JsonElement[] parts = e.EnumerateArray().ToArray();
                ConstructorInfo ctor = type.GetConstructors().FirstOrDefault(c => c.GetParameters().Length == parts.Length);
                if (ctor == null) throw new FormatException("Resources: no " + parts.Length + "-value form for " + type.Name);
                ParameterInfo[] ps = ctor.GetParameters();
                return ctor.Invoke(ps.Select((pi, i) => Convert(parts[i], pi.ParameterType)).ToArray());
            }
            object value = Activator.CreateInstance(TypeOf(e, type), true);
            Fill(value, e, type.Name);
            return value;
        }

        private static Object Reference(string name, Type type)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (typeof(ScriptableObject).IsAssignableFrom(type)) return Load(name, type);
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject prefab = EngineHost.GetPrefab(name);
                if (prefab == null) Debug.LogWarning("Resources: no prefab '" + name + "'");
                return prefab == null || type == typeof(GameObject) ? prefab : prefab.GetComponent(type);
            }
            string key = type.FullName + ":" + name;
            Object placeholder;
            if (!placeholders.TryGetValue(key, out placeholder))
            {
                placeholder = (Object)Activator.CreateInstance(type, true);
                placeholder.name = name;
                placeholders[key] = placeholder;
            }
            return placeholder;
        }
    }
}
