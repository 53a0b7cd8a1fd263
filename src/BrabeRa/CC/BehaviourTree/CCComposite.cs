/*
 * Base for behaviour-tree nodes that run several child nodes; subclasses write StateUpdate to set
 * the order and the outcome, and Break ends the node with success.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BrabeRa.CC.BehaviourTree
{
    public abstract class CCComposite : CCNode
    {
        public List<CCNode> childNodes;
        public CCNode compositObject;

        private void Awake()
        {
            // When set, the serialized list is replaced by every CCNode component on
            // compositObject's GameObject.
            if(compositObject != null)
                childNodes = new List<CCNode>(compositObject.gameObject.GetComponents<CCNode>());

        }

        protected abstract override IEnumerator StateUpdate();

        public void Break()
        {
            Exit();
        }
    }
}
