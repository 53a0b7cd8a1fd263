using System.Collections.Generic;
using UnityEngine;

namespace BrabeRa.Dialogue
{
    /// <summary>
    /// Points to containing scene and container for the dialogue set, and holds the dialogue lines themselves.
    /// Is an element for the list of sets in the container SO.
    /// </summary>
    public class DialogueSet : ScriptableObject
    {
        /// <summary>
        /// Compared in GetSet against the form sceneID-setName.
        /// </summary>
        public string uniqueID;
        [HideInInspector]
        public string sceneID;
        [HideInInspector]
        public string setID;
        [HideInInspector]
        public DialogueContainer dialogueContainer;//refers back to the containing container
        [HideInInspector]
        public int firstLine, lastLine;

        public List<DialogueLine> lines = new List<DialogueLine>();

        /// <summary>
        /// Looks for another dialogue set in the same container and scene by its set name.
        /// </summary>
        /// <param name="setName"></param>
        public DialogueSet GetSet(string setName)
        {
            // "intro" in scene "s1" becomes "s1-intro".
            string uniqueID = sceneID + "-" + setName;

            //find dialogueset with the specified set id
            return dialogueContainer.collection.Find(F => F.uniqueID == uniqueID);
        }
    }
}
