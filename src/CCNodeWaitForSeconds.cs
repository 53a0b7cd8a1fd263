/*
 * Succeeds once delay seconds of game time have passed since the node started. StateStart fixes
 * the end time, so each run restarts the wait.
 */
using BrabeRa.CC;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CCNodeWaitForSeconds : CCNode
{
    public float delay;
    private float endTime;

    protected override void StateStart()
    {
        endTime = Time.time + delay;
    }

    protected override IEnumerator StateUpdate()
    {
        while (Time.time < endTime)
        {
            yield return null;
        }

        Exit();
    }
}
