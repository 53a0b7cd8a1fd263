using UnityEngine;

namespace BrabeRa.Dialogue
{
    /// <summary>
    /// Contains a collection of dialogue sets along with the original script.
    /// </summary>
    [CreateAssetMenu]
    public class DialogueContainer : SOCollection.SOCollector<DialogueSet>
    {
        /// <summary>
        /// Asset holding the dialogue sets of one script, along with its path and the source lines.
        /// </summary>
        public string path;
        public DialogueLines script;
    }
}
