/*
 * Coroutine yield that resumes on the frame the named input button is pressed down.
 */
using UnityEngine;

public class WaitForButton : CustomYieldInstruction
{
    string button;

    public WaitForButton(string button)
    {
        this.button = button;
    }

    public override bool keepWaiting
    {
        get
        {
            return !Input.GetButtonDown(button);
        }
    }
}
