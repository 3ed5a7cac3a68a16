// Stand-in for UnityEngine.Events: UnityEvent with prefab-wired (persistent) and runtime listeners.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>
    /// A listener saved in a prefab: the public method named <see cref="method"/> on <see cref="target"/>.
    /// A method with one string, int, float, bool or Object parameter gets the matching argument field.
    /// </summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string method;
        public string stringArgument;
        public int intArgument;
        public float floatArgument;
        public bool boolArgument;
        public Object objectArgument;

        internal void Invoke()
        {
            // A destroyed target is skipped, as Unity does.
            if (target == null || string.IsNullOrEmpty(method))
                return;
            foreach (var m in target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
            {
                if (m.Name != method)
                    continue;
                var ps = m.GetParameters();
                if (ps.Length > 1)
                    continue;
                object[] args = null;
                if (ps.Length == 1)
                {
                    var t = ps[0].ParameterType;
                    if (t == typeof(string)) args = new object[] { stringArgument };
                    else if (t == typeof(int)) args = new object[] { intArgument };
                    else if (t == typeof(float)) args = new object[] { floatArgument };
                    else if (t == typeof(bool)) args = new object[] { boolArgument };
                    else if (typeof(Object).IsAssignableFrom(t)) args = new object[] { objectArgument };
                    else continue;
                }
                m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
                return;
            }
            Debug.LogError("UnityEvent: no method " + method + " on " + target.GetType().Name);
        }
    }

    /// <summary>
    /// Invoke runs the persistent calls (serialized as <c>"calls": [{"target": {"$ref": ..., "$type": ...},
    /// "method": "Name"}]</c>), then the runtime listeners. Runtime listeners are not serialized, so a clone
    /// starts without them; RemoveAllListeners removes only them.
    /// </summary>
    [Serializable]
    public class UnityEvent
    {
        [SerializeField] List<PersistentCall> calls = new List<PersistentCall>();
        List<UnityAction> listeners;

        public void AddListener(UnityAction call) { (listeners ??= new List<UnityAction>()).Add(call); }

        public void RemoveAllListeners() { listeners?.Clear(); }

        public void Invoke()
        {
            if (calls != null)
                foreach (var c in calls.ToArray())
                    c?.Invoke();
            if (listeners != null)
                foreach (var l in listeners.ToArray())
                    l();
        }
    }
}
