// Stand-in for Unity's player loop: the live objects, their lifecycle messages and the frame order.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static bool loadingAsset;
        internal static string activeScene = "Launch";

        /// <summary>A component comes alive on an active object: Awake, then OnEnable.</summary>
        internal static void Activate(Component c)
        {
            if (!(c is Behaviour b) || !c || c.pendingDestroy) return;
            if (!b.awoken) { b.awoken = true; Messages.Call(b, "Awake"); }
            if (b.enabled && !b.onEnableCalled && b && b.gameObject.activeInHierarchy) SetEnabledState(b, true);
        }

        internal static void SetEnabledState(Behaviour b, bool on)
        {
            if (b.onEnableCalled == on) return;
            b.onEnableCalled = on;
            Messages.Call(b, on ? "OnEnable" : "OnDisable");
        }

        /// <summary>The object's activeInHierarchy flipped: wake/enable or disable everything below it that followed.</summary>
        internal static void HierarchyActiveChanged(GameObject root, bool nowActive)
        {
            if (!root.live || !root) return;
            foreach (var c in root.components.ToList())
                if (nowActive) Activate(c);
                else if (c is Behaviour b) { SetEnabledState(b, false); if (b is MonoBehaviour m) Scheduler.Stop(m, r => true); }
            foreach (var t in root.transform.children.ToList())
                if (t.gameObject.activeSelf) HierarchyActiveChanged(t.gameObject, nowActive);
        }

        /// <summary>Destroys an object, or a GameObject with everything below it: OnDisable, OnDestroy, then it equals null.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject g)
            {
                foreach (var c in g.transform.children.ToList()) DestroyNow(c.gameObject);
                foreach (var c in g.components.ToList()) DestroyComponent(c);
                g.transform.parent?.children.Remove(g.transform);
                objects.Remove(g);
            }
            else if (obj is Component c)
            {
                // Destroying a Transform here destroys its whole GameObject; Unity refuses
                // instead, logging an error and leaving the object in place.
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else Messages.Call(obj, "OnDestroy");
            obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is Behaviour b)
            {
                if (b.onEnableCalled) SetEnabledState(b, false);
                if (b is MonoBehaviour m) { Scheduler.Stop(m, r => true); m.CancelInvoke(); }
                if (b.awoken) Messages.Call(b, "OnDestroy");
            }
            c.destroyed = true;
        }

        /// <summary>One frame: queued host actions, Start, Update, coroutines, Invoke, LateUpdate, OnGUI, end-of-frame routines, destruction.</summary>
        internal static void Frame()
        {
            // A frame here sends no FixedUpdate and steps no physics; Unity's loop runs those
            // before Update.
            Time.Advance();
            Input.BeginFrame();
            var queued = Host.nextFrame.ToList();
            Host.nextFrame.Clear();
            foreach (var a in queued) Safe(a);
            var live = Behaviours();
            foreach (var b in live.Where(b => !b.started && b.isActiveAndEnabled && b)) { b.started = true; Messages.Call(b, "Start"); }
            Call(live, "Update");
            Scheduler.Run(false);
            Scheduler.RunInvokes();
            Call(live, "LateUpdate");
            // OnGUI is sent once per frame with no event handling; Unity sends it once for each
            // GUI event, at least a Layout and a Repaint pass per frame.
            Call(live, "OnGUI");
            Scheduler.Run(true);
            EndOfFrame();
            Input.EndFrame();
        }

        internal static void EndOfFrame()
        {
            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToList();
                pendingDestroy.Clear();
                foreach (var o in list) DestroyNow(o);
            }
        }

        static List<Behaviour> Behaviours() => objects.ToList().SelectMany(g => g.components).OfType<Behaviour>().ToList();

        static void Call(List<Behaviour> live, string message)
        {
            foreach (var b in live)
                if (b.started && b && b.isActiveAndEnabled) Messages.Call(b, message);
        }

        static void Safe(Action a)
        {
            try { a(); } catch (Exception e) { Debug.LogException(e); }
        }

        internal static void Reset()
        {
            foreach (var g in objects.Where(g => g.transform.parent == null).ToList()) DestroyNow(g);
            objects.Clear();
            pendingDestroy.Clear();
            activeScene = "Launch";
        }
    }
}
