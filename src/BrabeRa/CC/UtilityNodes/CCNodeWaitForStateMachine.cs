/*
 * Starts stateMachine, from initialState if one is set, then waits without driving it until it is
 * no longer Running or Paused, and succeeds.
 */
using BrabeRa.CC.StateMachine;
using System.Collections;
using UnityEngine;

namespace BrabeRa.CC.UtilityNodes
{
    public class CCNodeWaitForStateMachine : CCNode
    {
        public CCStateMachine stateMachine;

        [Tooltip("Leave empty to use the State Machine's Initial State.")]
        public CCState initialState;

        protected override IEnumerator StateUpdate()
        {
            stateMachine.StartFSM(initialState);
            yield return WaitFor(stateMachine);

            Exit();
        }
    }
}
