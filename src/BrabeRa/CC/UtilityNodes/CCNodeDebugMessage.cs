/*
 * Logs message and succeeds at once. Because Exit runs in StateStart, NodeCoroutine's loop never
 * calls StateUpdate.
 */
using System.Collections;
using UnityEngine;

namespace BrabeRa.CC.UtilityNodes
{
    public class CCNodeDebugMessage : CCNode
    {
        public string message = string.Empty;

        protected override void StateStart()
        {
            Debug.Log(message);
            Exit();
        }

        protected override IEnumerator StateUpdate()
        {
            yield return null;
        }
    }
}
