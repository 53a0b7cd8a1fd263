/*
 * On its first update, succeeds when object1 and object2 are at most distance apart and fails
 * otherwise. For example, distance 2 with objects exactly 2 units apart succeeds.
 */
using BrabeRa.CC;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BrabeRa.CC.UtilityNodes
{
    public class CCNodeTestProximity : CCNode
    {
        public Transform object1;
        public Transform object2;
        public float distance;

        protected override IEnumerator StateUpdate()
        {
            Exit(Vector3.Distance(object1.position, object2.position) <= distance);

            yield return null;
        }
    }
}
