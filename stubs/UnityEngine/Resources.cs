// Stand-in for the Unity engine: Resources.Load of assets as blank placeholders (prefab root classes from data/prefabs.json).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static Dictionary<string, string[]> prefabs;

        internal static string DataDir { get { return Path.Combine(AppContext.BaseDirectory, "data"); } }

        static Dictionary<string, string[]> Prefabs
        {
            get
            {
                if (prefabs == null)
                {
                    string file = Path.Combine(DataDir, "prefabs.json");
                    prefabs = File.Exists(file)
                        ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(file))
                        : new Dictionary<string, string[]>();
                }
                return prefabs;
            }
        }

        public static Object Load(string path) { return Load(path, typeof(GameObject)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            string key = systemTypeInstance.FullName + ":" + path;
            if (cache.TryGetValue(key, out Object found) && found) return found;
            Object asset = Create(path, systemTypeInstance);
            if (asset != null) cache[key] = asset;
            return asset;
        }

        static Object Create(string path, Type type)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(TextAsset))
            {
                foreach (string ext in new[] { ".txt", ".json", ".bytes", ".xml", ".csv" })
                {
                    string file = Path.Combine(DataDir, "Resources", path + ext);
                    if (File.Exists(file)) return new TextAsset(File.ReadAllBytes(file)) { name = name };
                }
                return null;
            }
            if (type == typeof(GameObject) || type == typeof(Object) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = Placeholders.NewPrefab(name);
                AddClasses(go, path);
                return type == typeof(GameObject) || type == typeof(Object) ? go : (Object)go.GetComponent(type);
            }
            if (type.IsAbstract) return null;
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }

        // The classes (and "tag:<tag>") prefabs.json gives a prefab path, or "<Class>.<field>" for an object a field held.
        internal static bool HasClasses(string key) { string[] entry = Listed(key); return entry != null && !entry[0].StartsWith("length:"); }

        internal static string[] Listed(string key) { return Prefabs.TryGetValue(key, out string[] entry) ? entry : null; }

        internal static int? ArrayLength(string key)
        {
            string[] entry = Listed(key);
            return entry != null && entry[0].StartsWith("length:") ? int.Parse(entry[0].Substring(7)) : (int?)null;
        }

        internal static void AddClasses(GameObject go, string key)
        {
            if (Prefabs.TryGetValue(key, out string[] classes))
                foreach (string cls in classes)
                {
                    Type t = EngineLoop.FindType(cls);
                    if (cls.StartsWith("tag:")) go.tag = cls.Substring(4);
                    else if (t == null) Debug.LogError("prefabs.json: no class " + cls + " for " + key);
                    else go.AddComponent(t);
                }
        }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
        internal static void ClearCache() { cache.Clear(); prefabs = null; }
    }

    // Blank placeholders for what the editor's inspector and scene files held.
    static class Placeholders
    {
        const int MaxAutoDepth = 3;

        internal static GameObject NewPrefab(string name)
        {
            return new GameObject(name, false) { placeholder = true };
        }

        // Only levels made by Fill count towards MaxAutoDepth (a class may hold a field of its own type).
        internal static GameObject NewChild(GameObject parent, string name, bool filled = false)
        {
            var go = new GameObject(name, false) { placeholder = true, autoDepth = parent.autoDepth + (filled ? 1 : 0) };
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        static object Blank(Type type)
        {
            if (type == typeof(string)) return "";
            return type.IsValueType || typeof(Object).IsAssignableFrom(type) ? Activator.CreateInstance(type, true) : null;
        }

        // Gives a fresh component on a placeholder blank objects in its unset public GameObject/Component fields.
        internal static void Fill(Component c)
        {
            GameObject owner = c.gameObject;
            if (owner.autoDepth >= MaxAutoDepth) return;
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (f.DeclaringType.Namespace == "UnityEngine" || f.IsInitOnly) continue;
                Type ft = f.FieldType;
                // A number the inspector set ("value:<n>").
                if (ft.IsPrimitive && Resources.Listed(c.GetType().Name + "." + f.Name) is string[] v && v[0].StartsWith("value:"))
                {
                    f.SetValue(c, Convert.ChangeType(v[0].Substring(6), ft, System.Globalization.CultureInfo.InvariantCulture));
                    continue;
                }
                // An array of objects the inspector held, as long as prefabs.json says ("length:<n>").
                if (ft.IsArray && ((Array)f.GetValue(c) == null || ((Array)f.GetValue(c)).Length == 0) && Resources.ArrayLength(c.GetType().Name + "." + f.Name) is int n)
                {
                    Type et = ft.GetElementType();
                    Array items = Array.CreateInstance(et, n);
                    // Other assets (sounds, textures) and values (sprite names, colours) are blank ones.
                    if (et != typeof(GameObject) && !typeof(Component).IsAssignableFrom(et))
                    {
                        for (int i = 0; i < n; i++) items.SetValue(Blank(et), i);
                        f.SetValue(c, items);
                        continue;
                    }
                    for (int i = 0; i < n; i++)
                    {
                        GameObject item = NewChild(owner, f.Name + i, true);
                        items.SetValue(et == typeof(GameObject) ? (object)item : item.GetComponent(et), i);
                    }
                    f.SetValue(c, items);
                    continue;
                }
                if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && (f.GetValue(c) == null || ((IList)f.GetValue(c)).Count == 0)
                    && Resources.ArrayLength(c.GetType().Name + "." + f.Name) is int count)
                {
                    IList list = (IList)Activator.CreateInstance(ft);
                    for (int i = 0; i < count; i++) list.Add(Blank(ft.GetGenericArguments()[0]));
                    f.SetValue(c, list);
                    continue;
                }
                // Unity's serializer never leaves a public array or list null.
                if ((ft.IsArray || (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))) && f.GetValue(c) == null)
                {
                    f.SetValue(c, ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0) : Activator.CreateInstance(ft));
                    continue;
                }
                bool isGo = ft == typeof(GameObject);
                bool isComp = typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract;
                if (!isGo && !isComp) continue;
                if (f.GetValue(c) is Object existing && existing) continue;
                // A field of a type that an object above holds points back at it (e.g. a screen's manager).
                Component above = null;
                for (Transform t = owner.transform.parent; isComp && t != null && above == null; t = t.parent) above = t.gameObject.Find(ft);
                if (above != null) { f.SetValue(c, above); continue; }
                // A field prefabs.json names held a prefab (an asset, not in the scene).
                string key = c.GetType().Name + "." + f.Name;
                GameObject child = Resources.HasClasses(key) ? NewPrefab(f.Name) : NewChild(owner, f.Name, true);
                Resources.AddClasses(child, key);
                f.SetValue(c, isGo ? (object)child : child.GetComponent(ft));
            }
        }
    }
}
