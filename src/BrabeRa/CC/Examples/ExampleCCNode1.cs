/*
 * Copies its status at start, which is Running at that point, and keeps running each frame. When
 * nodeStatus is changed to anything else, it exits with success.
 */
using System.Collections;
using UnityEngine;

namespace BrabeRa.CC.Examples
{
    public class ExampleCCNode1 : CCNode
    {
        public Status nodeStatus;

        protected override void StateStart()
        {
            nodeStatus = status;
        }

        protected override IEnumerator StateUpdate()
        {
            if (nodeStatus != Status.Running)
            {
                Exit();
            }

            yield return null;
        }
    }
}
