/*
 * Asset list of CharacterID objects that dialogue code looks up by string key.
 */
using UnityEngine;

namespace BrabeRa.Dialogue
{
    [CreateAssetMenu]
    public class CharacterCollection : SOCollection.SOCollector<CharacterID>
    {
    }
}
