using System;
using System.Collections.Generic;
using UnityEngine;

namespace SOCollection
{
    /// <summary>
    /// Asset holding a list of other assets; play uses a runtime copy of the list, refilled from
    /// the asset's list on every load, and looks items up by name.
    /// </summary>
    public class SOCollector<T> : ScriptableObject, ISerializationCallbackReceiver where T : ScriptableObject
    {
        public List<T> collection = new List<T>();
        [NonSerialized]
        public List<T> runtimeCollection = new List<T>();

        public T GetObject(string name)
        {
            return runtimeCollection.Find(O => O.name == name);
        }

        public void OnAfterDeserialize()
        {
            runtimeCollection = new List<T>(collection);
        }

        public void OnBeforeSerialize()
        {
        }
    }
}
