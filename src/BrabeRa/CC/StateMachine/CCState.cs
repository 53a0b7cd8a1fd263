/*
 * Base for states run by CCStateMachine. The machine sets fsmController before it runs a state,
 * and these helpers let the state edit that machine's stack. SwitchState replaces this state,
 * StackState adds another state, and Exit also removes this state. Each of these changes status
 * away from Running and Paused, so the state's NodeCoroutine loop ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BrabeRa.CC.StateMachine
{
    public abstract class CCState : CCNode
    {
        [HideInInspector]
        public CCStateMachine fsmController;

        /// <summary>
        /// Marks this state Inactive even when there is no controller, so it still stops.
        /// </summary>
        protected void SwitchState(CCState state)
        {
            if (fsmController != null)
            {
                fsmController.RemoveState(this);
                fsmController.PushState(state);
            }
            else
            {
                Debug.LogError("Can't use SwitchState() in a state that's not on the stack.");
            }
            status = Status.Inactive;
        }

        protected void StackState(CCState state)
        {
            if (fsmController != null)
            {
                fsmController.PushState(state);
            }
            else
            {
                Debug.LogError("Can't use StackState() in a state that's not on the stack.");
            }
            status = Status.Queued;
        }

        /// <summary>
        /// Sealed so every subclass's exit also takes the state off the machine's stack.
        /// </summary>
        protected sealed override void Exit(bool success = true)
        {
            if (fsmController != null)
            {
                fsmController.RemoveState(this);
            }

            base.Exit(success);
        }

        protected abstract override IEnumerator StateUpdate();
    }
}
