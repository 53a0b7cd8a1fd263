/*
 * Node that raises its assigned GameEvent as soon as it starts and exits with true at once; its
 * update only yields one frame.
 */
using System.Collections;
using UnityEngine;
using BrabeRa.EventFlags;

namespace BrabeRa.CC.UtilityNodes
{
    public class CCNodeRaiseGameEvent : CCNode
    {
        public GameEvent gameEvent;

        protected override void StateStart()
        {
            gameEvent.Raise();
            Exit(true);
        }

        protected override IEnumerator StateUpdate()
        {
            yield return null;
        }
    }
}
