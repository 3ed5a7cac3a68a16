// Stand-in for Unity's coroutine scheduler and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < until;
    }

    /// <summary>A running coroutine; yielding it waits until it ends.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal Func<bool> waiting;
        internal Coroutine waitingOn;
        internal bool endOfFrame, done;
        internal int stepFrame;
        internal Coroutine() { }
    }

    /// <summary>Progress of an engine job; yieldable (waits until isDone).</summary>
    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        internal float progressField;
        public bool isDone => done;
        public float progress => done ? 1 : progressField;
        /// <summary>
        /// Stored but never read, so a load never pauses; Unity holds a scene load at progress 0.9
        /// until this is set true.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;
        internal void Complete() => done = true;
    }

    static class Scheduler
    {
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();

        internal class Invocation { public MonoBehaviour owner; public string method; public float at; }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner?.name}' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, methodName = methodName };
            c.stack.Push(routine);
            routines.Add(c);
            Step(c);
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in routines.Where(c => c.owner == (object)owner && which(c)).ToList()) End(c);
        }

        static void End(Coroutine c)
        {
            c.done = true;
            routines.Remove(c);
            foreach (var w in routines.Where(w => w.waitingOn == c).ToList()) Step(w);
        }

        /// <summary>Resumes each routine whose wait is over (once per pass); the end-of-frame pass resumes WaitForEndOfFrame.</summary>
        internal static void Run(bool endOfFrame)
        {
            foreach (var c in routines.ToList())
            {
                if (c.done || c.endOfFrame != endOfFrame || (!endOfFrame && c.stepFrame == Time.frameCount) || (c.waiting != null && c.waiting())) continue;
                Step(c);
            }
        }

        /// <summary>Runs the routine until it yields something to wait for, stepping yielded IEnumerators as nested routines.</summary>
        static void Step(Coroutine c)
        {
            c.waiting = null;
            c.waitingOn = null;
            c.endOfFrame = false;
            c.stepFrame = Time.frameCount;
            while (!c.done)
            {
                var top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); End(c); return; }
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) End(c);
                    continue;
                }
                switch (top.Current)
                {
                    case null: c.waiting = null; return;
                    case WaitForSeconds w: var until = Time.time + w.seconds; c.waiting = () => Time.time < until - 1e-5f; return;
                    case WaitForEndOfFrame _: c.endOfFrame = true; return;
                    case Coroutine inner: c.waitingOn = inner; c.waiting = () => !inner.done; return;
                    case AsyncOperation op: c.waiting = () => !op.isDone; return;
                    case CustomYieldInstruction y: c.waiting = () => y.keepWaiting; return;
                    case IEnumerator nested: c.stack.Push(nested); continue;
                    default: return;
                }
            }
        }

        internal static void RunInvokes()
        {
            foreach (var i in invokes.Where(i => i.at <= Time.time + 1e-5f).ToList())
            {
                invokes.Remove(i);
                if (i.owner) Messages.Call(i.owner, i.method);
            }
        }

        internal static void Reset() { routines.Clear(); invokes.Clear(); }
    }
}
