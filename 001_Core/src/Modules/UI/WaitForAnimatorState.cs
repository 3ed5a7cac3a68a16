/*
 * A frame-by-frame wait that goes on while an Animator layer is in transition or is not in the
 * named state. It can be used with foreach or as a coroutine enumerator; Current is always null,
 * so each step lasts one frame.
 */
using UnityEngine;

using System.Collections;

namespace Modules.UI
{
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
                return null;
            }
        }

        public bool MoveNext()
        {
            // Both the state and the transition are read from the given layer; a destroyed
            // animator ends the wait.
            return animator != null && (animator.IsInTransition(layer) || !animator.GetCurrentAnimatorStateInfo(layer).IsName(name));
        }

        public void Reset()
        {
        }

        /// <summary>
        /// Returns itself; MoveNext keeps no position, so Reset has nothing to undo.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return this;
        }
    }
}
