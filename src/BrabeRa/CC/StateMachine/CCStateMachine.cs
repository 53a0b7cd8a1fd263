/*
 * Runs a stack of CCState components as a coroutine-driven state machine. StartFSM fills the stack
 * from its argument or from initialState, then starts NodeCoroutine. StateUpdate then repeatedly
 * takes the state that Peek returns, gives it this machine as fsmController, and runs it to
 * completion. While they run, states change the stack through PushState and RemoveState. The
 * machine exits with success once the stack is empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BrabeRa.CC;
using UnityEngine;

namespace BrabeRa.CC.StateMachine
{
    public class CCStateMachine : CCNode
    {
        public CCState initialState;
        public List<CCState> stateStack = new List<CCState>();
        public bool startOnLoad = true;

        private void Start()
        {
            if (startOnLoad)
            {
                StartFSM();
            }
        }

        public void StartFSM(CCState initState = null)
        {
            //Can't start a FSM that's already running
            if (status == Status.Running || status == Status.Paused)
            {
                Debug.LogWarning("Attempting to start a state machine that's already running.");
                return;
            }

            //Add a state to start on, if there is one
            if (initState != null)
            {
                // An explicit start state is added even when the stack already holds states.
                PushState(initState);
            }

            //If the start state is still empty, state machine tries to load the initial state
            if (stateStack.Count == 0)
            {
                if (initialState != null)
                {
                    PushState(initialState);
                }
                else
                {
                    Debug.LogWarning("Attempting to start a state machine with no states.");
                    return;
                }
            }

            StartCoroutine(NodeCoroutine());
        }

        protected override IEnumerator StateUpdate()
        {
            // The machine stays Paused while its states run, which CCNode's loop treats like
            // Running, so WaitFor in other nodes keeps waiting.
            status = Status.Paused;

            while (stateStack.Count > 0)
            {
                var currentState = stateStack.Peek();

                // Set on every pass so a state pushed by another state can still use SwitchState,
                // StackState and Exit.
                currentState.fsmController = this;
                yield return currentState.NodeCoroutine();
            }

            Exit();
        }

        public void PushState(CCState state)
        {
            if (state == null)
            {
                Debug.Log("Can't push null State");
                return;
            }

            stateStack.Push(state);
            // Queued until the machine reaches it; the state's own NodeCoroutine later sets
            // Running.
            state.status = Status.Queued;
        }

        public void RemoveState(CCState state)
        {
            stateStack.RemoveLast(state);
        }

        public CCState PeekState()
        {
            return stateStack.Peek();
        }

        public CCState GetCurrentState()
        {
            return stateStack.Peek();
        }

        public bool IsInStack(CCState state)
        {
            return stateStack.Contains(state);
        }

        public void ClearStack()
        {
            stateStack.Clear();
        }
    }
}
