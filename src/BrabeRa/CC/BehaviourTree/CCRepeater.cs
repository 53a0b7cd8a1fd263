/*
 * Repeats its child node. Each pass of StateUpdate runs the child to completion, counts the pass,
 * then checks the stop rule for the chosen RepeaterType. CCNode's loop calls StateUpdate again
 * while status stays Running or Paused, so each pass that does not call Exit leads to another.
 * Always has no case in the switch, so it keeps repeating.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BrabeRa.CC.BehaviourTree
{
    public class CCRepeater : CCDecorator
    {
        public enum RepeaterType { Always, NumberOfTimes, UntilFailure, UntilStopped }
        public RepeaterType repeaterType;

        [Tooltip("Used only if repeater type is set to NumberOfTimes")]
        public int repeatTimes;

        /// <summary>
        /// When true, Start launches this node's coroutine itself, with no parent driving it.
        /// </summary>
        public bool startOnLoad;

        private int count;
        private bool runWhile = true;

        private void Start()
        {
            if (startOnLoad)
            {
                StartRepeater();
            }
        }

        private void StartRepeater()
        {
            StartCoroutine(NodeCoroutine());
        }

        private void StopRepeater(bool success)
        {
            status = success ? Status.Success : Status.Failure;
            runWhile = false;
        }

        protected override void StateStart()
        {
            // Reset at the start of each run so NumberOfTimes counts from zero. With repeatTimes
            // 3, the third pass exits; with 0 or less, the first pass already does.
            count = 0;
        }

        protected override IEnumerator StateUpdate()
        {
            yield return YieldTo(childNode);

            count++;

            switch (repeaterType)
            {
                case RepeaterType.NumberOfTimes:
                    if (count >= repeatTimes)
                    {
                        // The repeater's result is the result of the child's last pass.
                        Exit(childNode.status == Status.Success);
                    }
                    break;
                case RepeaterType.UntilFailure:
                    if (childNode.status == Status.Failure)
                    {
                        Exit(childNode.status == Status.Success);
                    }
                    break;
                case RepeaterType.UntilStopped:
                    if (!runWhile)
                    {
                        Exit();
                    }
                    break;
            }
        }
    }
}
