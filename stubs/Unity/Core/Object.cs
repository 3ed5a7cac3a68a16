// Stand-in for Unity's object model: Object (fake null), GameObject, Component, Behaviour, MonoBehaviour, ScriptableObject.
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
        static int nextId;
        readonly int id = ++nextId;
        string objName = "";
        internal bool destroyed, pendingDestroy;

        public virtual string name { get => objName; set => objName = value; }
        public override string ToString() => this ? $"{name} ({GetType().FullName})" : "null";
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !this;
        public override int GetHashCode() => id;

        static bool Alive(Object o) => (object)o != null && !o.destroyed;
        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);

        public static T Instantiate<T>(T original) where T : Object => (T)Serializer.Clone(original, null, false);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Serializer.Clone(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Serializer.Clone(original, parent, worldPositionStays);
        public static Object Instantiate(Object original) => Serializer.Clone(original, null, false);
        public static Object Instantiate(Object original, Transform parent) => Serializer.Clone(original, parent, false);
        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays) => Serializer.Clone(original, parent, worldPositionStays);

        /// <summary>Takes effect at the end of the current frame.</summary>
        public static void Destroy(Object obj) { if (obj && !obj.pendingDestroy) { obj.pendingDestroy = true; Engine.pendingDestroy.Add(obj); } }
        public static void DestroyImmediate(Object obj) { if (obj) Engine.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            if (go.transform.parent != null) Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
            else go.dontDestroyOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        /// <summary>Live objects on active GameObjects (no assets, no inactive objects).</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            var active = Engine.objects.Where(g => g && g.activeInHierarchy);
            var found = type == typeof(GameObject) ? active.ToArray<Object>() : active.SelectMany(g => g.components).Where(c => c && type.IsInstanceOfType(c)).ToArray<Object>();
            var typed = (Object[])Array.CreateInstance(type, found.Length);   // an array of the requested type, as Unity gives
            found.CopyTo(typed, 0);
            return typed;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true, dontDestroyOnLoad, live = !Engine.loadingAsset;
        internal string scene = Engine.activeScene;
        Transform tr;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            tr = new Transform();
            Attach(tr);
            if (live) Engine.objects.Add(this);
        }

        public Transform transform => tr;
        public GameObject gameObject => this;
        /// <summary>
        /// Any int is stored here. Unity accepts only layers 0 to 31 and reports an error for any
        /// other value.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted here. Unity throws when the tag is not defined in the project's
        /// tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => activeSelfField;
        public bool activeInHierarchy => activeSelfField && (tr.parent == null || tr.parent.gameObject.activeInHierarchy);
        public bool active { get => activeInHierarchy; set => SetActive(value); }
        public void SetActiveRecursively(bool state) { foreach (var t in tr.SelfAndDescendants().ToList()) t.gameObject.SetActive(state); }

        public void SetActive(bool value)
        {
            if (value == activeSelfField) return;
            var was = activeInHierarchy;
            activeSelfField = value;
            if (was != activeInHierarchy) Engine.HierarchyActiveChanged(this, !was);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
        }

        internal void ReplaceTransform(RectTransform rt)
        {
            rt.CopyFrom(tr);
            components[components.IndexOf(tr)] = rt;
            rt.go = this;
            tr.destroyed = true;
            tr = rt;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (req != null && GetComponent(req) == null) AddComponent(req);
            if (type == typeof(RectTransform) && !(tr is RectTransform)) { ReplaceTransform(new RectTransform()); return tr; }
            if (typeof(Transform).IsAssignableFrom(type)) return GetComponent(type);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (live && activeInHierarchy) Engine.Activate(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => c && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => components.Where(c => c && c is T).Cast<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            tr.SelfAndDescendants(!includeInactive).SelectMany(t => t.gameObject.GetComponents<T>()).ToArray();

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            var received = false;
            if (activeInHierarchy)
                foreach (var c in components.ToList())
                    if (c is Behaviour && c) received |= Messages.Call(c, methodName, value, value != null);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError($"SendMessage {methodName} has no receiver!");
        }
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

        /// <summary>An active object by name, or by path ("a/b", "/root/b").</summary>
        public static GameObject Find(string name)
        {
            var parts = name.Trim('/').Split('/');
            foreach (var g in Engine.objects)
            {
                if (!g || !g.activeInHierarchy || g.name != parts[parts.Length - 1]) continue;
                var t = g.transform;
                var i = parts.Length - 1;
                while (i > 0 && t.parent != null && t.parent.name == parts[i - 1]) { t = t.parent; i--; }
                if (i == 0 && (!name.StartsWith("/") || t.parent == null)) return g;
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public override string name { get => go?.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessage(methodName, value, options);
        public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, null, options);
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;
        internal bool awoken, started, onEnableCalled;
        public bool enabled
        {
            get => enabledField;
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                if (awoken && go.live && go.activeInHierarchy) Engine.SetEnabledState(this, value);
            }
        }
        public bool isActiveAndEnabled => enabledField && go != null && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public bool useGUILayout { get; set; } = true;

        public Coroutine StartCoroutine(IEnumerator routine) => Scheduler.Start(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Messages.Find(GetType(), methodName, value != null);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) { Debug.LogError($"Coroutine '{methodName}' couldn't be started!"); return null; }
            return Scheduler.Start(this, (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null), methodName);
        }
        public void StopCoroutine(string methodName) => Scheduler.Stop(this, r => r.methodName == methodName);
        public void StopCoroutine(Coroutine routine) => Scheduler.Stop(this, r => r == routine);

        public void Invoke(string methodName, float time) => Scheduler.invokes.Add(new Scheduler.Invocation { owner = this, method = methodName, at = Time.time + time });
        public void CancelInvoke() => Scheduler.invokes.RemoveAll(i => i.owner == this);
        public void CancelInvoke(string methodName) => Scheduler.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Messages.Call(so, "Awake");
            Messages.Call(so, "OnEnable");
            return so;
        }
    }

    /// <summary>Finds and calls engine messages (Awake, Update, ...) by reflection: private or public, on any base class.</summary>
    static class Messages
    {
        static readonly Dictionary<(Type, string, bool), MethodInfo> cache = new Dictionary<(Type, string, bool), MethodInfo>();
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>The most derived method of that name with one parameter (withArg) or none (falling back to one with one parameter).</summary>
        public static MethodInfo Find(Type type, string name, bool withArg)
        {
            if (cache.TryGetValue((type, name, withArg), out var m)) return m;
            for (var t = type; t != null && m == null && t != typeof(Object); t = t.BaseType)
            {
                var ms = t.GetMethods(Flags).Where(x => x.Name == name).ToList();
                m = ms.FirstOrDefault(x => x.GetParameters().Length == (withArg ? 1 : 0)) ?? ms.FirstOrDefault(x => x.GetParameters().Length <= 1);
            }
            return cache[(type, name, withArg)] = m;
        }

        public static bool Has(object target, string name) => Find(target.GetType(), name, false) != null;

        /// <summary>Calls the message if the object has it; exceptions are logged, as Unity does.</summary>
        public static bool Call(object target, string name, object arg = null, bool withArg = false)
        {
            var m = Find(target.GetType(), name, withArg);
            if (m == null) return false;
            var ps = m.GetParameters();
            try { m.Invoke(target, ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return true;
        }
    }
}
