/*
 * Runs its one child to completion, then exits with the opposite result.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BrabeRa.CC.BehaviourTree
{
    public class CCInverter : CCDecorator
    {
        protected override IEnumerator StateUpdate()
        {
            yield return YieldTo(childNode);

            // Only a child Success becomes failure; any other child status exits as success.
            Exit(childNode.status != Status.Success);
        }
    }
}
