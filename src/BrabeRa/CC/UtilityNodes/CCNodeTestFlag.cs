/*
 * Node that exits at once with the flag's current runtime value, turned into a bool by Flag's
 * implicit conversion.
 */
using System.Collections;
using UnityEngine;
using BrabeRa.EventFlags;

namespace BrabeRa.CC.UtilityNodes
{
    public class CCNodeTestFlag : CCNode
    {
        public Flag flag;

        protected override void StateStart()
        {
            Exit(flag);
        }

        protected override IEnumerator StateUpdate()
        {
            yield return null;
        }
    }
}
