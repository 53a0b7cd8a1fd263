using System.Collections.Generic;
using UnityEngine;

namespace BrabeRa.EventFlags
{
    /// <summary>
    /// Event asset that calls every registered listener in the scene when raised.
    /// </summary>
    [CreateAssetMenu]
    public class GameEvent : ScriptableObject
    {
        //don't even bother with HideInInspector, hide the components instead
        protected List<GameEventListenerBase> listeners = new List<GameEventListenerBase>();

        public void Raise()
        {
            //run backwards to avoid removal errors when running one shot events
            for (int i = listeners.Count - 1; i >= 0; i--)
            {
                listeners[i].OnEventRaised(this);
            }
        }

        public void RegisterListener(GameEventListenerBase listener)
        {
            // Adding the same listener twice means it is called twice.
            listeners.Add(listener);
        }

        public void UnregisterListener(GameEventListenerBase listener)
        {
            listeners.Remove(listener);
        }
    }
}
