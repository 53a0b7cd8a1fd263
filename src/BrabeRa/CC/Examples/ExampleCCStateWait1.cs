/*
 * Waits waitDuration seconds, then runs nextState1 in place to completion. It then pushes
 * nextState1 and nextState2 onto the state machine and removes itself from it.
 */
using BrabeRa.CC.StateMachine;
using System.Collections;
using UnityEngine;

namespace BrabeRa.CC.Examples
{
    public class ExampleCCStateWait1 : CCState
    {
        public CCState nextState1;
        public CCState nextState2;

        public float waitDuration = 1;

        protected override void StateStart()
        {
            Debug.Log("Waiting for " + waitDuration + " Seconds");
        }

        protected override IEnumerator StateUpdate()
        {
            yield return new WaitForSeconds(waitDuration);

            yield return YieldTo(nextState1);

            //Jump to the next state when done
            StackState(nextState1);
            StackState(nextState2);

            // Exit replaces the Queued status that StackState set, so this state's loop ends with
            // success while the pushed states remain.
            Exit();
        }
    }
}
