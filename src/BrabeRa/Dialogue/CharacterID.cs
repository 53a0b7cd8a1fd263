/*
 * Character asset for dialogue: a display name, a prefab to spawn, an optional Animator to trigger
 * and portraits picked by the current emotion. The emotion is reset from the serialized
 * startingEmotion after each deserialization and can then be changed by name through Emote.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BrabeRa.Dialogue
{
    [CreateAssetMenu]
    public class CharacterID : ScriptableObject,ISerializationCallbackReceiver
    {
        public enum Emotes { normal, happy, anger, confused }
        public string displayName;
        [SerializeField]
        Emotes startingEmotion;
        Emotes runtimeEmotion;
        public GameObject characterPrefab;
        public Animator animator;
        public List<Sprite> portraits = new List<Sprite>();

        public CharacterID GetCharacterID()
        {
            return this;
        }

        public GameObject SpawnCharacter(Transform spawnTransform)
        {
            return Instantiate(characterPrefab, spawnTransform.position, spawnTransform.rotation);
        }

        public void TriggerAnimation(string animation)
        {
            if (animator != null)
            {
                animator.SetTrigger(animation);
            }
        }

        public void Emote(string emotion)
        {
            try
            {
                // Enum.Parse is case-sensitive here, so "Happy" fails; any name not in Emotes is
                // logged and leaves the emotion unchanged.
                runtimeEmotion = (Emotes)Enum.Parse(typeof(Emotes), emotion);
            }
            catch
            {
                Debug.Log("Emote: " + emotion + " not found");
            }
        }

        public Sprite GetPortrait()
        {
            // Portraits are indexed by enum order, so anger gives index 2 and needs at least three
            // sprites; a shorter list logs and returns null.
            int emoteIndex = (int)runtimeEmotion;
            if (emoteIndex < portraits.Count)
            {
                return portraits[emoteIndex];
            }
            else
            {
                Debug.Log("Character portrait not found.");
                return null;
            }
        }

        public void OnAfterDeserialize()
        {
            runtimeEmotion = startingEmotion;
        }

        public void OnBeforeSerialize()
        {
        }
    }
}
