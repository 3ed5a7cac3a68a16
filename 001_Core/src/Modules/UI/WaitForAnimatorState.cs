using UnityEngine;

using System.Collections;

namespace Modules.UI
{
    /// <summary>
    /// Can be yielded in a coroutine or used in foreach; it keeps going while the animator is in
    /// transition or not in the named state.
    /// </summary>
    public class WaitForAnimatorState : YieldInstruction, IEnumerator, IEnumerable
    {
        Animator animator;
        string name;
        int layer;

        public WaitForAnimatorState(Animator animator, string name, int layer = 0)
        {
            this.animator = animator;
            this.name = name;
            this.layer = layer;
        }

        public object Current
        {
            get
            {
                // Yields null, meaning one frame of waiting per step.
                return null;
            }
        }

        public bool MoveNext()
        {
            // The state is always read from layer 0 while the transition check uses the given
            // layer; a destroyed animator ends the wait.
            return animator != null && (animator.IsInTransition(layer) || !animator.GetCurrentAnimatorStateInfo(0).IsName(name));
        }

        public void Reset()
        {
        }

        /// <summary>
        /// Returns itself, so each instance can be enumerated only once.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return this;
        }
    }
}
