/*
 * Base for behaviour-tree nodes that wrap one child node and reshape its result in StateUpdate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BrabeRa.CC.BehaviourTree
{
    public abstract class CCDecorator : CCNode
    {
        public CCNode childNode;

        protected abstract override IEnumerator StateUpdate();
    }
}
