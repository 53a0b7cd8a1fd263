/*
 * Runs children one after another and fails as soon as one fails. It succeeds only when every
 * child succeeded, and an empty list also succeeds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BrabeRa.Dialogue;

namespace BrabeRa.CC.BehaviourTree
{
    public class CCSequence : CCComposite
    {
        public enum SequenceOrder { FirstToLast, Random }
        public SequenceOrder sequenceOrder;

        protected override IEnumerator StateUpdate()
        {
            // Works on a copy so a Random shuffle does not reorder childNodes.
            var nodes = new List<CCNode>(childNodes);

            if (sequenceOrder == SequenceOrder.Random)
                nodes.Shuffle();

            foreach (var node in nodes)
            {
                yield return YieldTo(node);

                if (node.status == Status.Failure)
                {
                    Exit(false);
                    yield break;
                }
            }

            Exit();
        }
    }
}
