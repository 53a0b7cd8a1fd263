/*
 * Invokes OnNode and succeeds at once. Because Exit runs in StateStart, StateUpdate never runs, so
 * listeners fire once per run.
 */
using BrabeRa.CC;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace BrabeRa.CC.UtilityNodes
{
    public class CCNodeEvent : CCNode
    {
        public UnityEvent OnNode;

        protected override void StateStart()
        {
            OnNode.Invoke();
            Exit();
        }

        protected override IEnumerator StateUpdate()
        {
            yield return null;
        }
    }
}
