/*
 * Node that writes setValue into its Flag on start, which also raises the flag as an event, then
 * exits with true at once.
 */
using System.Collections;
using UnityEngine;
using BrabeRa.EventFlags;

namespace BrabeRa.CC.UtilityNodes
{
    public class CCNodeSetFlag : CCNode
    {
        public Flag flag;
        public bool setValue;

        protected override void StateStart()
        {
            flag.Value = setValue;
            Exit(true);
        }

        protected override IEnumerator StateUpdate()
        {
            yield return null;
        }
    }
}
