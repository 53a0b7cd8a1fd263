/*
 * Character asset that can spawn its prefab, remember the instance and fire Animator triggers on
 * it; the SpeakerVariation assets in its list are pointed back at it each time it is enabled.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BrabeRa.Dialogue
{
    [CreateAssetMenu]
    public class Speaker : ScriptableObject
    {
        public GameObject characterPrefab;
        public Animator animator;
        public SpeakerVariation currentVariation;
        [HideInInspector]
        public List<SpeakerVariation> variations = new List<SpeakerVariation>();
        private GameObject spawnedCharacter;

        private void OnEnable()
        {
            foreach(SpeakerVariation variant in variations)
            {
                if(variant != null)
                {
                    // The back reference is not serialized on the variation, so it has to be
                    // restored here.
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

            spawnedCharacter = Instantiate(characterPrefab, spawnTransform.position, spawnTransform.rotation);
            return spawnedCharacter;
        }

        public void TriggerAnimation(string animation)
        {
            if(animator == null && spawnedCharacter != null)
            {
                // With no Animator assigned, the first trigger after spawning looks one up in the
                // spawned object and keeps it.
                animator = spawnedCharacter.GetComponentInChildren<Animator>();
            }
            if (animator != null)
            {
                animator.SetTrigger(animation);
            }
        }
    }
}
