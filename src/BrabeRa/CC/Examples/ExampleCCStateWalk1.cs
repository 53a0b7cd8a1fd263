/*
 * Moves the Rigidbody toward target at walkSpeed units per second, one step per frame. Within
 * targetRadius it snaps onto the target, runs jumpState to completion if one is set, and exits
 * with success.
 */
using BrabeRa.CC.StateMachine;
using System.Collections;
using UnityEngine;

namespace BrabeRa.CC.Examples
{
    public class ExampleCCStateWalk1 : CCState
    {
        public Transform target;

        /// <summary>
        /// Must be above zero, because the arrival check uses strict less-than.
        /// </summary>
        public float targetRadius = 0.01f;
        public float walkSpeed = 3;

        public CCNode jumpState;

        private Rigidbody rb;

        private void Awake ()
        {
            rb = GetComponent<Rigidbody>();
        }

        protected override void StateStart()
        {
            Debug.Log("Walking to " + target.name);
        }

        protected override IEnumerator StateUpdate()
        {
            rb.MovePosition(Vector3.MoveTowards(transform.position, target.position, walkSpeed * Time.deltaTime));

            if (Vector3.Distance(transform.position, target.position) < targetRadius)
            {
                rb.MovePosition(target.position);

                if (jumpState != null)
                {
                    yield return YieldTo(jumpState);
                }

                Exit();
            }

            // One step per frame: NodeCoroutine calls StateUpdate again until Exit changes status.
            yield return null;
        }

        protected override void StateEnd()
        {
            Debug.Log("Arrived at " + target.name);
        }
    }
}
