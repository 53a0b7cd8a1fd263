using System.Collections.Generic;
using UnityEngine;

namespace BrabeRa.Dialogue
{
    /// <summary>
    /// Character asset whose variations are linked back to it when it is enabled.
    /// </summary>
    [CreateAssetMenu]
    public class Speaker : ScriptableObject
    {
        public GameObject characterPrefab;
        public Animator animator;
        public SpeakerVariation currentVariation;
        [HideInInspector]
        public List<SpeakerVariation> variations = new List<SpeakerVariation>();

        /// <summary>
        /// The back reference on each variation is not serialized, so it must be rebuilt here on
        /// every enable.
        /// </summary>
        private void OnEnable()
        {
            foreach(SpeakerVariation variant in variations)
            {
                if(variant != null)
                {
                    variant.speaker = this;
                }
            }
        }

        public GameObject SpawnCharacter(Transform spawnTransform)
        {
            if(characterPrefab == null)
            {
                Debug.Log(name + " prefab not assigned!");
                return null;
            }

            return Instantiate(characterPrefab, spawnTransform.position, spawnTransform.rotation);
        }

        public void TriggerAnimation(string animation)
        {
            if(animator == null)
            {
                // Searches the prefab asset, not a spawned copy, and throws if no prefab is
                // assigned.
                animator = characterPrefab.GetComponentInChildren<Animator>();
            }
            if (animator != null)
            {
                animator.SetTrigger(animation);
            }
        }
    }
}
