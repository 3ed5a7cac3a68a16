// Stand-in for Unity's Animator: plays a RuntimeAnimatorController asset as a simple state machine, frame by frame.
//
// Controller asset format (Resources/<path>.json; the first state is the default one):
// {"$type": "RuntimeAnimatorController",
//  "states": [{"name": "Intro", "tag": "", "length": 1.0, "next": "Idle", "speed": 1, "speedParameter": "",
//              "events": [{"time": 1.0, "functionName": "OnAnimIntroEnded", "stringParameter": ""}]},
//             {"name": "Idle"}, ...],
//  "transitions": [{"from": "Idle", "to": "Outro", "trigger": "Outro"},
//                  {"from": "", "to": "Show", "ifTrue": "Show"}, {"from": "Show", "to": "Hidden", "ifFalse": "Show"}]}
// - A state plays for `length` seconds (scaled by Animator.speed, its own `speed` and the float parameter named by
//   `speedParameter`, if any), then moves on to `next`. A state with length 0 or no next holds. A state whose next is
//   itself loops.
// - A transition leaves `from` ("" = any other state) when its trigger is set (the trigger is then consumed) or its bool
//   parameter is true (`ifTrue`) or false (`ifFalse`). Transitions are instant (IsInTransition is always false) and are
//   checked when a parameter is set on an active animator, and every frame; a trigger stays set until one uses it.
// - Events fire when the state's time passes `time` (in seconds). They send `functionName` to the animator's object, with
//   the string parameter, through SendMessage.
// - Switching the animator's object off resets it to its first state with no parameters set, as Unity does; switching
//   only the animator off keeps its state.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        [Serializable]
        public class State
        {
            public string name = "";
            public string tag = "";
            public float length;
            public string next = "";
            public float speed = 1f;
            public string speedParameter = "";
            public List<Event> events = new List<Event>();
        }

        [Serializable]
        public class Event
        {
            public float time;
            public string functionName = "";
            public string stringParameter = "";
        }

        [Serializable]
        public class Transition
        {
            public string from = "";
            public string to = "";
            public string trigger = "";
            public string ifTrue = "";
            public string ifFalse = "";
        }

        public List<State> states = new List<State>();
        public List<Transition> transitions = new List<Transition>();
    }

    public struct AnimatorStateInfo
    {
        internal string name, tag;

        /// <summary>The state's name, or "Base Layer." + name.</summary>
        public bool IsName(string name) => this.name != null && (name == this.name || name == "Base Layer." + this.name);
        public bool IsTag(string tag) => this.tag != null && tag == this.tag;
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;

        RuntimeAnimatorController.State state;
        float time, eventsFrom;
        readonly HashSet<int> triggers = new HashSet<int>();
        readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();

        /// <summary>The parameter id of a name (FNV-1a; stable across runs).</summary>
        public static int StringToHash(string name)
        {
            unchecked
            {
                var h = (int)2166136261;
                foreach (var ch in name) h = (h ^ ch) * 16777619;
                return h;
            }
        }

        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void SetTrigger(int id) { triggers.Add(id); Changed(); }
        public void SetBool(string name, bool value) { bools[StringToHash(name)] = value; Changed(); }
        public void SetFloat(string name, float value) => floats[StringToHash(name)] = value;

        public bool IsInTransition(int layerIndex) => false;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var s = Current;
            if (s == null) return default;
            return new AnimatorStateInfo { name = s.name, tag = s.tag };
        }

        /// <summary>Jumps to the state at that point (normalizedTime × length); events before it are skipped.</summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            var s = runtimeAnimatorController?.states.FirstOrDefault(x => x.name == stateName);
            if (s == null) { Debug.LogWarning($"Animator.Play: no state {stateName}"); return; }
            Enter(s, normalizedTime * s.length);
            eventsFrom = time;
        }

        RuntimeAnimatorController.State Current
        {
            get
            {
                if (state == null && runtimeAnimatorController != null && runtimeAnimatorController.states.Count > 0)
                    Enter(runtimeAnimatorController.states[0], 0);
                return state;
            }
        }

        void Enter(RuntimeAnimatorController.State s, float at)
        {
            state = s;
            time = at;
            eventsFrom = -1;
        }

        void Changed()
        {
            if (isActiveAndEnabled) Transit();
        }

        void Transit()
        {
            for (var guard = 0; guard < 16 && Current != null; guard++)
            {
                var t = runtimeAnimatorController.transitions.FirstOrDefault(x =>
                    (x.from == state.name || x.from == "" && x.to != state.name) && Holds(x));
                var to = t == null ? null : runtimeAnimatorController.states.FirstOrDefault(x => x.name == t.to);
                if (to == null) return;
                if (t.trigger != "") triggers.Remove(StringToHash(t.trigger));
                Enter(to, 0);
            }
        }

        bool Holds(RuntimeAnimatorController.Transition t) =>
            t.trigger != "" ? triggers.Contains(StringToHash(t.trigger))
            : t.ifTrue != "" ? bools.TryGetValue(StringToHash(t.ifTrue), out var b) && b
            : t.ifFalse != "" && !(bools.TryGetValue(StringToHash(t.ifFalse), out var f) && f);

        void OnDisable()
        {
            if (gameObject.activeInHierarchy) return;
            state = null;
            triggers.Clear();
            bools.Clear();
            floats.Clear();
        }

        void Update()
        {
            if (Current == null) return;
            Transit();
            var multiplier = state.speedParameter != "" && floats.TryGetValue(StringToHash(state.speedParameter), out var p) ? p : 1f;
            time += Time.deltaTime * speed * state.speed * multiplier;
            for (var guard = 0; guard < 16; guard++)
            {
                // A little slack, so that a time reached in whole frames is not missed by float rounding.
                var s = state;
                var now = time + 1e-4f;
                foreach (var e in s.events.Where(e => e.time > eventsFrom && e.time <= now).ToList())
                    gameObject.SendMessage(e.functionName, e.stringParameter);
                eventsFrom = now;
                if (s != state || s.length <= 0 || s.next == "" || now < s.length) break;
                var next = runtimeAnimatorController.states.FirstOrDefault(x => x.name == s.next);
                if (next == null) break;
                Enter(next, Math.Max(0, time - s.length));
                Transit();
            }
        }
    }
}
