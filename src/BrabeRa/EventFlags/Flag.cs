/*
 * Boolean GameEvent whose runtime value resets to InitialValue after each deserialization; every
 * write through Value raises the event, even when the value is unchanged.
 */
using UnityEngine;

namespace BrabeRa.EventFlags
{
    public class Flag : GameEvent,ISerializationCallbackReceiver
    {
        [SerializeField]
        bool InitialValue;
        bool RuntimeValue;

        public bool Value
        {
            get { return RuntimeValue; }
            set
            {
                RuntimeValue = value;
                Raise();
            }
        }

        public static implicit operator bool(Flag f)
        {
            return f.RuntimeValue;
        }

        public void OnAfterDeserialize()
        {
            RuntimeValue = InitialValue;
        }

        public void OnBeforeSerialize()
        {
        }
    }
}
