/*
 * Coroutine yield that resumes on the first frame any key is pressed down.
 */
using UnityEngine;

public class WaitForAnyKey : CustomYieldInstruction
{
    public override bool keepWaiting
    {
        get
        {
            return !Input.anyKeyDown;
        }
    }
}
