// Stand-in for the Unity engine: Resources.Load of assets as blank placeholders (prefab root classes from data/prefabs.json).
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
                Build(go, path);
                return type == typeof(GameObject) || type == typeof(Object) ? go : (Object)go.GetComponent(type);
            }
            if (type.IsAbstract) return null;
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }

        // A prefabs.json entry: class names, "tag:<tag>", "length:<n>", "value:<n>", "at:<path>", "unset", "only", "closed"
        // and "<member>=<value>"; "<key>/<child path>" entries are the children of the object made for <key>.
        internal static string[] Listed(string key) { return Prefabs.TryGetValue(key, out string[] entry) ? entry : null; }

        internal static string Item(string key, string prefix)
        {
            string[] entry = Listed(key);
            if (entry != null)
                foreach (string item in entry)
                    if (item.StartsWith(prefix)) return item.Substring(prefix.Length);
            return null;
        }

        static bool IsClass(string item) { return item.IndexOf(':') < 0 && item.IndexOf('=') < 0 && item != "unset" && item != "only" && item != "closed"; }

        // A field that prefabs.json gives classes held a prefab (an asset, not in the scene), unless "at:" places it.
        internal static bool HoldsPrefab(string key) { string[] entry = Listed(key); return entry != null && Item(key, "at:") == null && Array.Exists(entry, IsClass); }

        internal static int? ArrayLength(string key) { string n = Item(key, "length:"); return n == null ? (int?)null : int.Parse(n); }

        // The object made for a key (a prefab path, or "<Class>.<field>" with the field's type): its
        // declared children, its tag and own members, the field's component and the classes, then
        // the members its components got from the inspector.
        internal static void Build(GameObject go, string key, Type fieldType = null)
        {
            building++;
            foreach (string name in ChildNames(key))
            {
                go.closed = true;
                Transform child = go.transform.FindPath(name, false) ?? Placeholders.NewChild(go, name).transform;
                Build(child.gameObject, key + "/" + name);
            }
            string tag = Item(key, "tag:");
            if (tag != null) go.tag = tag;
            SetMembers(go, key, true);
            if (fieldType != null && typeof(Component).IsAssignableFrom(fieldType)) go.GetComponent(fieldType);
            string[] entry = Listed(key);
            if (entry != null && Array.Exists(entry, IsClass)) go.madeFor = key;
            if (entry != null && Array.IndexOf(entry, "only") >= 0) go.onlyListed = true;
            if (entry != null && Array.IndexOf(entry, "closed") >= 0) go.closed = true;
            if (entry != null)
                foreach (string cls in entry)
                {
                    if (!IsClass(cls)) continue;
                    Type t = EngineLoop.FindType(cls);
                    if (t == null) Debug.LogError("prefabs.json: no class " + cls + " for " + key);
                    else if (go.Find(t) == null) go.AddComponent(t);
                }
            SetMembers(go, key, false);
            // "@<Class>" values are found when the whole object is built, its root's classes too.
            if (--building == 0)
            {
                List<Action> found = new List<Action>(references);
                references.Clear();
                foreach (Action set in found) set();
            }
        }
        static int building;
        static readonly List<Action> references = new List<Action>();

        static IEnumerable<string> ChildNames(string key)
        {
            if (!childNames.TryGetValue(key, out List<string> names))
            {
                names = new List<string>();
                foreach (string k in Prefabs.Keys)
                    if (k.StartsWith(key + "/"))
                    {
                        string name = k.Substring(key.Length + 1).Split('/')[0];
                        if (!names.Contains(name)) names.Add(name);
                    }
                childNames[key] = names;
            }
            return names;
        }
        static readonly Dictionary<string, List<string>> childNames = new Dictionary<string, List<string>>();

        // "<member>=<value>": the object's own (active, layer), else its components' public fields or
        // properties ("<Class>.<member>": one component's); "@<Class>" is the nearest object at or above that has that class.
        static void SetMembers(GameObject go, string key, bool ofObject)
        {
            string[] entry = Listed(key);
            if (entry == null) return;
            foreach (string item in entry)
            {
                int eq = item.IndexOf('=');
                if (eq < 0 || !IsClass(item.Substring(0, eq))) continue;
                string member = item.Substring(0, eq), text = item.Substring(eq + 1);
                // "<Class>.<member>=<value>": the member of that one component of the object.
                int dot = member.IndexOf('.');
                string cls = dot > 0 ? member.Substring(0, dot) : null;
                member = member.Substring(dot + 1);
                // The object's own members are set in the first pass, before its scripts wake.
                bool own = cls == null && Member(typeof(GameObject), member, out _) != null;
                if (own != ofObject) continue;
                bool found = false;
                foreach (object target in own ? new object[] { go } : go.components.ToArray())
                {
                    MemberInfo m = Member(target.GetType(), member, out Type type);
                    if (m == null || cls != null && target.GetType().Name != cls) continue;
                    object t = target;
                    Action set = () => { object value = ValueOf(text, type, go); if (m is PropertyInfo p) p.SetValue(t, value); else ((FieldInfo)m).SetValue(t, value); };
                    if (text.StartsWith("@")) references.Add(set); else set();
                    found = true;
                }
                if (!found) Debug.LogError("prefabs.json: no member " + member + " for " + key);
            }
        }

        static MemberInfo Member(Type type, string name, out Type memberType)
        {
            PropertyInfo p = type.GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
            FieldInfo f = type.GetField(name, BindingFlags.Instance | BindingFlags.Public);
            memberType = p != null && p.CanWrite ? p.PropertyType : f?.FieldType;
            return p != null && p.CanWrite ? p : (MemberInfo)f;
        }

        static object ValueOf(string text, Type type, GameObject go)
        {
            if (text.StartsWith("@"))
            {
                Type cls = EngineLoop.FindType(text.Substring(1));
                for (Transform t = go.transform; t != null; t = t.parent)
                {
                    Component c = t.gameObject.Find(cls);
                    if (c != null) return type == typeof(GameObject) ? c.gameObject : type.IsInstanceOfType(c) ? c : c.GetComponent(type);
                }
                return null;
            }
            if (type.IsEnum) return Enum.Parse(type, text);
            if (type == typeof(Vector3)) { float[] v = Array.ConvertAll(text.Split(','), x => float.Parse(x, System.Globalization.CultureInfo.InvariantCulture)); return new Vector3(v[0], v[1], v[2]); }
            if (type == typeof(string)) return text;
            return Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
        internal static void ClearCache() { cache.Clear(); prefabs = null; childNames.Clear(); }
    }

    // Blank placeholders for what the editor's inspector and scene files held.
    static class Placeholders
    {
        internal static GameObject NewPrefab(string name)
        {
            return new GameObject(name, false) { placeholder = true };
        }

        // autoDepth counts the levels made by Fill.
        internal static GameObject NewChild(GameObject parent, string name, bool filled = false)
        {
            var go = new GameObject(name, false) { placeholder = true, autoDepth = parent.autoDepth + (filled ? 1 : 0) };
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        // The object at a path below the owner, the objects between made blank.
        static GameObject At(GameObject owner, string path)
        {
            GameObject child = owner;
            string[] parts = path.Split('/');
            for (int i = 0; i < parts.Length; i++)
                child = (child.transform.FindPath(parts[i], false) ?? NewChild(child, parts[i], i == parts.Length - 1).transform).gameObject;
            return child;
        }

        static object Blank(Type type)
        {
            if (type == typeof(string)) return "";
            return type.IsValueType || typeof(Object).IsAssignableFrom(type) ? Activator.CreateInstance(type, true) : null;
        }

        // The types Unity's serializer keeps in a public array or List.
        static bool Serialized(Type type)
        {
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
                || type.IsSerializable || type.IsValueType && type.Namespace == "UnityEngine";
        }

        // An asset the inspector held (a sound, a texture): a blank one.
        static bool IsAsset(Type type)
        {
            return typeof(Object).IsAssignableFrom(type) && type.Namespace == "UnityEngine" && !type.IsAbstract && type != typeof(Object)
                && type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type) && !typeof(ScriptableObject).IsAssignableFrom(type)
                && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
        }

        // Gives a fresh component on a placeholder blank objects in its unset public GameObject/Component fields.
        internal static void Fill(Component c)
        {
            GameObject owner = c.gameObject;
            // Unity fills a prefab's fields however deep; filling stops where a class would hold its own kind again.
            for (Transform t = owner.transform.parent; t != null && owner.autoDepth > 0; t = t.parent)
            {
                if (t.gameObject.Find(c.GetType()) != null) return;
                if (t.gameObject.autoDepth == 0) break;
            }
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (f.DeclaringType.Namespace == "UnityEngine" || f.IsInitOnly) continue;
                Type ft = f.FieldType;
                string key = c.GetType().Name + "." + f.Name;
                // A number the inspector set ("value:<n>").
                if (ft.IsPrimitive && Resources.Item(key, "value:") is string v)
                {
                    f.SetValue(c, Convert.ChangeType(v, ft, System.Globalization.CultureInfo.InvariantCulture));
                    continue;
                }
                bool isList = ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>);
                Type et = ft.IsArray ? ft.GetElementType() : isList ? ft.GetGenericArguments()[0] : null;
                // An array or List the inspector filled, as long as prefabs.json says ("length:<n>").
                if (et != null && (f.GetValue(c) == null || ((IList)f.GetValue(c)).Count == 0) && Resources.ArrayLength(key) is int n)
                {
                    IList items = ft.IsArray ? Array.CreateInstance(et, n) : (IList)Activator.CreateInstance(ft);
                    for (int i = 0; i < n; i++)
                    {
                        object item;
                        // Other assets (sounds, textures) and values (sprite names, colours) are blank ones.
                        if (et != typeof(GameObject) && !typeof(Component).IsAssignableFrom(et)) item = Blank(et);
                        else
                        {
                            // The n-th object, or the n-th of another array's objects ("at:<field>") when both held the same ones,
                            // or the object at its own path ("<key>#<n>": "at:<path>").
                            GameObject made = At(owner, Resources.Item(key + "#" + i, "at:") ?? (Resources.Item(key, "at:") ?? f.Name) + i);
                            Resources.Build(made, key, et);
                            Resources.Build(made, key + "#" + i);
                            item = et == typeof(GameObject) ? (object)made : made.GetComponent(et);
                        }
                        if (ft.IsArray) items[i] = item; else items.Add(item);
                    }
                    f.SetValue(c, items);
                    continue;
                }
                // Unity's serializer never leaves a public array or List of a type it keeps null.
                if (et != null && f.GetValue(c) == null)
                {
                    if (Serialized(et)) f.SetValue(c, ft.IsArray ? Array.CreateInstance(et, 0) : Activator.CreateInstance(ft));
                    continue;
                }
                if (IsAsset(ft) && f.GetValue(c) == null)
                {
                    f.SetValue(c, Blank(ft));
                    continue;
                }
                bool isGo = ft == typeof(GameObject);
                bool isComp = typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract;
                if (!isGo && !isComp) continue;
                if (f.GetValue(c) is Object existing && existing) continue;
                // A field of a type that an object above holds points back at it (e.g. a screen's manager);
                // a Transform, which every object has, is an object of its own (an anchor).
                Component above = null;
                for (Transform t = owner.transform.parent; isComp && ft != typeof(Transform) && t != null && above == null; t = t.parent) above = t.gameObject.Find(ft);
                if (above != null) { f.SetValue(c, above); continue; }
                // A field the inspector left empty ("unset"): the code sets it.
                if (Resources.Item(key, "unset") != null) continue;
                // A field prefabs.json names held a prefab (an asset, not in the scene), or an object at a path below.
                GameObject child;
                if (Resources.HoldsPrefab(key)) child = NewPrefab(f.Name);
                else if (Resources.Item(key, "at:") is string at) child = At(owner, at);
                else child = NewChild(owner, f.Name, true);
                Resources.Build(child, key, ft);
                f.SetValue(c, isGo ? (object)child : child.GetComponent(ft));
            }
        }
    }
}
