/*
 * Runs children in list order and succeeds at the first child that succeeds. If none succeed, or
 * the list is empty, it fails.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BrabeRa.CC.BehaviourTree
{
    public class CCSelector : CCComposite
    {
        protected override IEnumerator StateUpdate()
        {
            foreach (var node in childNodes)
            {
                yield return YieldTo(node);

                if (node.status == Status.Success)
                {
                    Exit();
                    // Stops the remaining children from running once a success is found.
                    yield break;
                }
            }

            Exit(false);
        }
    }
}
