// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Object
    {
        internal bool destroyed;
        string objName = "";

        public virtual string name { get { return objName; } set { objName = value; } }


        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other)
        {
            if (other == null) return IsNull(this);
            return other is Object && this == (Object)other;
        }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static Object Instantiate(Object original) { return Cloner.Clone(original); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        public static void Destroy(Object obj)
        {
            if (IsNull(obj)) return;
            if (obj is GameObject) ((GameObject)obj).DestroyTree();
            else if (obj is Component) ((Component)obj).DestroyComponent();
            else obj.destroyed = true;
        }
        public static void DestroyImmediate(Object obj) { Destroy(obj); }
        public static void DestroyObject(Object obj) { Destroy(obj); }
        public static void DontDestroyOnLoad(Object target) { }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in PlayerLoop.objects)
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c)) found.Add(c);
            }
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool asset;
        bool activeFlag = true;
        Transform trans;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            asset = PlayerLoop.buildingAsset;
            if (!asset) PlayerLoop.objects.Add(this);
            trans = new Transform();
            trans.gameObject = this;
            this.components.Add(trans);
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return trans; } }
        public bool activeSelf { get { return activeFlag; } }
        public bool activeInHierarchy
        {
            get
            {
                if (!activeFlag || destroyed) return false;
                Transform p = trans.parent;
                return p == null ? !asset : p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (value == activeFlag) return;
            bool was = activeInHierarchy;
            activeFlag = value;
            if (was != activeInHierarchy) ActivationChanged(!was);
        }

        internal void ActivationChanged(bool nowActive)
        {
            foreach (Component c in components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b == null || b.destroyed) continue;
                if (nowActive) b.Activate();
                else b.Deactivate(true);
            }
            foreach (Transform child in trans.children.ToArray())
                if (child.gameObject.activeFlag) child.gameObject.ActivationChanged(nowActive);
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour) PlayerLoop.behaviours.Add((MonoBehaviour)c);
            if (c is Behaviour && activeInHierarchy) ((Behaviour)c).Activate();
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component[] GetComponents(Type type) { return components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray(); }
        public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }

        public Component GetComponentInChildren(Type type, bool includeInactive) { return GetComponentsInChildren(type, includeInactive).FirstOrDefault(); }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> found = new List<Component>();
            Collect(type, includeInactive, found);
            return found.ToArray();
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }

        void Collect(Type type, bool includeInactive, List<Component> found)
        {
            if (!includeInactive && !activeInHierarchy && !(asset && activeFlag)) return;
            found.AddRange(GetComponents(type));
            foreach (Transform child in trans.children) child.gameObject.Collect(type, includeInactive, found);
        }

        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour && !c.destroyed) ((MonoBehaviour)c).Receive(methodName, value);
        }

        internal void DestroyTree()
        {
            if (destroyed) return;
            bool live = activeInHierarchy;
            foreach (Transform child in trans.children.ToArray()) child.gameObject.DestroyTree();
            foreach (Component c in components.ToArray()) c.DestroyComponent(true);
            destroyed = true;
            if (trans.parent != null) trans.parent.children.Remove(trans);
            PlayerLoop.objects.Remove(this);
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } internal set { go = value; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go.name; } set { go.name = value; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }

        internal void DestroyComponent(bool withObject = false)
        {
            if (destroyed) return;
            if (this is Transform && !withObject) return;
            Behaviour b = this as Behaviour;
            if (b != null) b.Deactivate(true);
            if (b != null && b.awoken) b.Call("OnDestroy");
            destroyed = true;
            go.components.Remove(this);
            if (this is MonoBehaviour)
            {
                ((MonoBehaviour)this).StopAllCoroutines();
                PlayerLoop.behaviours.Remove((MonoBehaviour)this);
            }
        }
    }

    public class Behaviour : Component
    {
        bool enabledFlag = true;
        internal bool awoken, live, started;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (value == enabledFlag) return;
                enabledFlag = value;
                if (!awoken || destroyed || !gameObject.activeInHierarchy) return;
                if (value) Activate(); else Deactivate(false);
            }
        }

        internal void Activate()
        {
            if (!awoken) { awoken = true; Call("Awake"); }
            if (enabledFlag && !live && !destroyed && gameObject.activeInHierarchy) { live = true; Call("OnEnable"); }
        }

        internal void Deactivate(bool objectGoingDown)
        {
            if (objectGoingDown && this is MonoBehaviour) ((MonoBehaviour)this).StopAllCoroutines();
            if (live) { live = false; Call("OnDisable"); }
        }

        static Dictionary<Type, Dictionary<string, MethodInfo>> messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        // Unity messages are found by name on the most derived type declaring them, private or public.
        internal static MethodInfo FindMessage(Type type, string name, Type arg)
        {
            Dictionary<string, MethodInfo> byName;
            if (!messages.TryGetValue(type, out byName)) messages[type] = byName = new Dictionary<string, MethodInfo>();
            string key = arg == null ? name : name + "/" + arg.FullName;
            MethodInfo m;
            if (byName.TryGetValue(key, out m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour); t = t.BaseType)
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (mi.Name != name || mi.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = mi.GetParameters();
                    if (ps.Length == 0 && (m == null || arg == null)) m = mi;
                    else if (ps.Length == 1 && arg != null && ps[0].ParameterType.IsAssignableFrom(arg)) { m = mi; break; }
                }
            byName[key] = m;
            return m;
        }

        internal void Call(string message) { Invoke(FindMessage(GetType(), message, null), null); }

        internal void Invoke(MethodInfo m, object arg)
        {
            if (m == null) return;
            try
            {
                object result = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (result is IEnumerator && this is MonoBehaviour) ((MonoBehaviour)this).StartCoroutine((IEnumerator)result);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }
    }

    public class MonoBehaviour : Behaviour
    {


        internal void Receive(string methodName, object value)
        {
            Invoke(FindMessage(GetType(), methodName, value == null ? null : value.GetType()), value);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine(this, routine);
            c.Step();
            if (!c.done) PlayerLoop.coroutines.Add(c);
            return c;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in PlayerLoop.coroutines) if (c.owner == this) c.done = true;
        }
    }
}
