using System.Collections;
using UnityEngine;

namespace BrabeRa.CC
{
    /// <summary>
    /// Coroutine-driven node; status drives the loop and tells the parent the result.
    /// </summary>
    public abstract class CCNode : MonoBehaviour
    {
        public enum Status { Inactive, Queued, Running, Paused, Success, Failure }
        public Status status;

        public virtual IEnumerator NodeCoroutine()
        {
            status = Status.Running;

            StateStart();

            // StateUpdate is called again and again until the node sets Success or Failure, so a
            // StateUpdate that never exits loops forever.
            while (status == Status.Running || status == Status.Paused)
            {
                // Yielding the IEnumerator nests it in the same Unity coroutine instead of
                // starting a new one.
                yield return StateUpdate();
            }

            StateEnd();
        }

        protected virtual void StateStart() { }

        protected virtual void StateEnd() { }

        // Finishes state, control returns to parent
        protected virtual void Exit(bool success = true)
        {
            status = success ? Status.Success : Status.Failure;
        }

        /// <summary>
        /// Sets the same result as Exit but is not overridden by states, so it does not remove them
        /// from the stack.
        /// </summary>
        protected virtual void QuitState(bool success = true)
        {
            status = success ? Status.Success : Status.Failure;
        }

        // Yields to a node until that node exits, then returns control back
        protected IEnumerator YieldTo(CCNode node)
        {
            // Paused keeps the parent loop alive while the child runs in the same coroutine.
            status = Status.Paused;
            yield return node.NodeCoroutine();
            status = Status.Running;
        }

        // Yields to a coroutine until that coroutine exits, then returns control back
        protected IEnumerator YieldTo(IEnumerator coroutine)
        {
            status = Status.Paused;
            // This coroutine is started separately, and the wait lasts until it finishes.
            yield return StartCoroutine(coroutine);
            status = Status.Running;
        }

        // Waits until a node that runs on its own has finished
        protected IEnumerator WaitFor(CCNode node)
        {
            status = Status.Paused;

            // Both Running and Paused mean the other node has not finished yet.
            while (node.status == Status.Running || node.status == Status.Paused)
            {
                yield return null;
            }

            status = Status.Running;
        }

        protected abstract IEnumerator StateUpdate();
    }
}
