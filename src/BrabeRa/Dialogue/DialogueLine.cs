/*
 * Serializable record of one script line with its scene and set keys, action text and speaker,
 * plus a list wrapper for whole scripts.
 */
using System.Collections.Generic;

namespace BrabeRa.Dialogue
{
    [System.Serializable]
    public class DialogueLine
    {
        public string sceneID;
        public string setID;
        //generic
        public string actions;
        //simple text
        public string character;
        public string text;
    }

    [System.Serializable]
    public class DialogueLines
    {
        public List<DialogueLine> lines;
    }
}
