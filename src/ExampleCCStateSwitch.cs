/*
 * Logs, waits one second, then replaces itself on the machine's stack with nextState, which ends
 * this state as Inactive.
 */
using BrabeRa.CC.StateMachine;
using System.Collections;
using UnityEngine;

public class ExampleCCStateSwitch : CCState
{
    public CCState nextState;

    protected override IEnumerator StateUpdate()
    {
        Debug.Log("A start");
        yield return new WaitForSeconds(1);
        Debug.Log("A end");

        SwitchState(nextState);
    }
}
