// Stand-in for the Unity engine: GameObject (components, active state, tags, messages, Find).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        readonly Transform transformComponent;
        internal bool activeSelfFlag = true;
        internal bool live, wasActive, dontDestroyOnLoad;
        internal bool placeholder;   // made by Resources.Load (or a copy/child of one)
        internal int autoDepth;      // depth of inspector-like auto filling
        internal bool closed;
        internal string madeFor;     // the prefabs.json entry whose classes it was given
        internal bool onlyListed;    // its scripts are the ones prefabs.json lists ("only"): a request adds none        // its children are the ones prefabs.json declares: a lookup makes none
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type t in components) AddComponent(t);
        }
        internal GameObject(string name, bool register)
        {
            this.name = name;
            transformComponent = new Transform();
            transformComponent.go = this;
            components.Add(transformComponent);
            if (register) { EngineLoop.Register(this); RefreshActive(); }
        }

        public Transform transform { get { return transformComponent; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfFlag; } }
        public bool activeInHierarchy
        {
            get { return activeSelfFlag && (transformComponent.parentT == null || transformComponent.parentT.gameObject.activeInHierarchy); }
        }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        public void SetActive(bool value)
        {
            if (destroyed || activeSelfFlag == value) return;
            activeSelfFlag = value;
            RefreshActive();
        }
        // Runs Awake/OnEnable/OnDisable for the subtree whose live active state changed.
        internal void RefreshActive()
        {
            if (destroyed) return;
            bool now = live && activeInHierarchy;
            if (now != wasActive)
            {
                wasActive = now;
                foreach (Component c in components.ToList())
                    if (c is MonoBehaviour mb && !mb.destroyed)
                    {
                        if (!now) mb.HierarchyDeactivated();
                        else if (wasActive) mb.HierarchyActivated();   // Awake may have deactivated it
                    }
            }
            foreach (Transform child in transformComponent.children.ToList()) child.gameObject.RefreshActive();
        }

        internal Component RawAdd(Type type)
        {
            // A class with only constructors that take arguments is made as Unity makes it: none of
            // its own constructors runs, the nearest base class's parameterless one does.
            Type made = type;
            while (made.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) made = made.BaseType;
            var c = (Component)(made == type ? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type));
            if (made != type) made.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null).Invoke(c, null);
            c.go = this;
            components.Add(c);
            return c;
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform)) return transformComponent;
            foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (Find(r.required) == null) AddComponent(r.required);
            Component c = RawAdd(componentType);
            if (placeholder) Placeholders.Fill(c);
            if (live && wasActive && c is MonoBehaviour mb) mb.HierarchyActivated();
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(string className)
        {
            Type t = EngineLoop.FindType(className);
            return t == null ? null : AddComponent(t);
        }

        internal Component Find(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }
        public Component GetComponent(Type type)
        {
            Component c = Find(type);
            // On a placeholder a missing component is added on request, unless onlyListed or
            // HeldAbove forbid it; Unity never adds one and returns null.
            if (c == null && placeholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface && !onlyListed && !HeldAbove(type))
                c = AddComponent(type);
            return c;
        }
        // A kind of script that an object above holds, asked of a placeholder, is the code looking
        // for its own kind above it (a controller's manager): the placeholder does not get one.
        bool HeldAbove(Type type)
        {
            if (!typeof(MonoBehaviour).IsAssignableFrom(type) || type.Namespace == "UnityEngine") return false;
            for (Transform t = transformComponent.parent; t != null; t = t.parent)
                if (t.gameObject.Find(type) is Component above && above.GetType() != type) return true;
            // Nor does one whose script from prefabs.json is the other of two kinds of one base (a
            // copy map's CopyController where a level map has its LevelController).
            for (Type b = type.BaseType; madeFor != null && b != typeof(MonoBehaviour) && b.Namespace != "UnityEngine"; b = b.BaseType)
                if (Find(b) is Component own && Array.IndexOf(Resources.Listed(madeFor), own.GetType().Name) >= 0) return true;
            return false;
        }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(string type)
        {
            foreach (Component c in components) if (c.GetType().Name == type || c.GetType().FullName == type) return c;
            return null;
        }
        public Component[] GetComponents(Type type) { return components.Where(c => type.IsInstanceOfType(c)).ToArray(); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var list = new List<Component>();
            Collect(transformComponent, type, includeInactive, list);
            return list.ToArray();
        }
        static void Collect(Transform t, Type type, bool includeInactive, List<Component> list)
        {
            if (!includeInactive && !t.gameObject.activeSelfFlag) return;
            foreach (Component c in t.gameObject.components) if (type.IsInstanceOfType(c)) list.Add(c);
            foreach (Transform child in t.children) Collect(child, type, includeInactive, list);
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public Component GetComponentInChildren(Type type)
        {
            if (live && !activeInHierarchy) return null;
            return GetComponentsInChildren(type).FirstOrDefault() ?? (placeholder ? GetComponent(type) : null);
        }
        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
        /// <summary>
        /// Every object on the way up is searched here, active or not, whereas Unity returns only
        /// components on active objects.
        /// </summary>
        public Component GetComponentInParent(Type type)
        {
            for (Transform t = transformComponent; t != null; t = t.parentT)
            {
                Component c = t.gameObject.Find(type);
                if (c != null) return c;
            }
            return null;
        }
        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            if (activeInHierarchy)
                foreach (Component c in components.ToList())
                    if (c is MonoBehaviour && !c.destroyed && EngineLoop.TryCall(c, methodName, value, out _)) received = true;
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
        /// <summary>
        /// The options are ignored: each object gets DontRequireReceiver, so no error is logged
        /// even when nothing in the tree receives the message, whereas Unity logs one under
        /// RequireReceiver.
        /// </summary>
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            foreach (Transform t in transformComponent.SelfAndDescendants().ToList())
                t.gameObject.SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
        }
        /// <summary>
        /// As with BroadcastMessage, the options are ignored and no missing-receiver error is ever
        /// logged here.
        /// </summary>
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            for (Transform t = transformComponent; t != null; t = t.parentT)
                t.gameObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
        }
        public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }

        public Renderer renderer { get { return (Renderer)GetComponent(typeof(Renderer)); } }
        public Collider collider { get { return (Collider)GetComponent(typeof(Collider)); } }
        public Rigidbody rigidbody { get { return (Rigidbody)GetComponent(typeof(Rigidbody)); } }
        public Animation animation { get { return (Animation)GetComponent(typeof(Animation)); } }
        public AudioSource audio { get { return (AudioSource)GetComponent(typeof(AudioSource)); } }
        public Camera camera { get { return (Camera)GetComponent(typeof(Camera)); } }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string rootName = slash < 0 ? path : path.Substring(0, slash);
                foreach (GameObject root in EngineLoop.Roots)
                    if (root.name == rootName && root.activeInHierarchy)
                    {
                        if (slash < 0) return root;
                        Transform t = root.transform.FindPath(path.Substring(slash + 1), false);
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                return null;
            }
            return EngineLoop.LiveObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
        /// <summary>
        /// An unknown tag simply matches nothing and gives an empty array here, whereas Unity
        /// throws for a tag that is not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) { return EngineLoop.LiveObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray(); }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            activeSelfFlag = false;
            RefreshActive();
            transformComponent.Detach();
            DestroyTree();
        }
        void DestroyTree()
        {
            foreach (Transform child in transformComponent.children.ToList()) child.gameObject.DestroyTree();
            foreach (Component c in components.ToList())
                if (c is MonoBehaviour mb) mb.DestroyBehaviour(); else c.destroyed = true;
            destroyed = true;
            EngineLoop.Unregister(this);
        }
    }
}
