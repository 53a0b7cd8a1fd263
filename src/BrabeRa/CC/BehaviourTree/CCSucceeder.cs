/*
 * Runs its child to completion and then exits with success, whatever the child's result.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BrabeRa.CC.BehaviourTree
{
    public class CCSucceeder : CCDecorator
    {
        protected override IEnumerator StateUpdate()
        {
            yield return YieldTo(childNode);

            Exit();
        }
    }
}
