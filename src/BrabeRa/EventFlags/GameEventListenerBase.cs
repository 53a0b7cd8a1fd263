/*
 * Base for components that subscribe to a GameEvent while enabled; Event must be assigned before
 * enabling, and subclasses decide the response.
 */
using UnityEngine;

namespace BrabeRa.EventFlags
{
    public abstract class GameEventListenerBase : MonoBehaviour
    {
        public GameEvent Event;

        private void OnEnable()
        {
            Event.RegisterListener(this);
        }

        private void OnDisable()
        {
            Event.UnregisterListener(this);
        }

        public abstract void OnEventRaised(GameEvent gEvent);
    }
}
