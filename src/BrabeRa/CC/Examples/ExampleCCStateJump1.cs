/*
 * Moves the Rigidbody up and back down over duration seconds, reaching height at the halfway
 * point, then exits with success.
 */
using System.Collections;
using UnityEngine;

namespace BrabeRa.CC.Examples
{
    public class ExampleCCStateJump1 : CCNode
    {
        public float height = 1;
        public float duration = 0.5f;

        private float startTime;
        private float endTime;
        private Vector3 startPosition;

        private Rigidbody rb;

        private void Awake()
        {
            rb = GetComponent<Rigidbody>();
        }

        protected override void StateStart()
        {
            Debug.Log("Jump");

            startTime = Time.time;
            endTime = startTime + duration;
            // x and z stay at this start position, and the height offset is added to its y.
            startPosition = rb.position;
        }

        protected override IEnumerator StateUpdate()
        {
            while (Time.time < endTime)
            {
                // d goes from 0 to 2×height over the jump, and PingPong folds it so y rises to
                // height and then returns. With height 1 and duration 0.5, at 0.25s d is 1, the
                // peak; at 0.5s d is 2, which folds back to 0.
                float d = Mathf.Lerp(0, height * 2, Mathf.InverseLerp(startTime, endTime, Time.time));
                rb.MovePosition(new Vector3(startPosition.x, startPosition.y + Mathf.PingPong(d, height), startPosition.z));
                yield return null;
            }

            Exit();
        }
    }
}
