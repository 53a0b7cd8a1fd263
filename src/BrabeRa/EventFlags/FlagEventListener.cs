/*
 * Listener that turns a raised Flag into one of two UnityEvents according to its current value;
 * events that are not Flags are ignored.
 */
using UnityEngine;
using UnityEngine.Events;

namespace BrabeRa.EventFlags
{
    public class FlagEventListener : GameEventListenerBase
    {
        public UnityEvent FlagBecomesTrue, FlagBecomesFalse;

        /// <summary>
        /// Makes the same choice from a given bool rather than from a raised flag.
        /// </summary>
        public void OnFlagChange(bool value)
        {
            if (value)
            {
                FlagBecomesTrue.Invoke();
            }
            else
            {
                FlagBecomesFalse.Invoke();
            }
        }

        public override void OnEventRaised(GameEvent gEvent)
        {
            var flag = gEvent as Flag;
            if(flag != null)
            {
                if (flag)
                {
                    FlagBecomesTrue.Invoke();
                }
                else
                {
                    FlagBecomesFalse.Invoke();
                }
            }
        }
    }
}
