/*
 * One look for a Speaker: name, portrait and animation trigger, with the owner set at runtime by
 * Speaker.OnEnable.
 */
using System;
using UnityEngine;

namespace BrabeRa.Dialogue
{
    [CreateAssetMenu]
    public class SpeakerVariation : ScriptableObject
    {
        [SerializeField]
        public string displayName;
        public Sprite portrait;
        public string animationTrigger;
        [NonSerialized]
        public Speaker speaker;//created at runtime
    }
}
