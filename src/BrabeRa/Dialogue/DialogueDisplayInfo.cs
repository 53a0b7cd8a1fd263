/*
 * Per-step data passed from the dialogue processor to the display: the line text, the speaker
 * found in a CharacterCollection, optional reply choices and the characters entering or exiting.
 * Action handlers fill Replies, entering and exiting before the display reads them.
 */
using System;
using System.Collections.Generic;

namespace BrabeRa.Dialogue
{
    public class DialogueDisplayInfo
    {
        public DialogueDisplayInfo(DialogueLine dialogue, CharacterCollection characterCollection)
        {
            Line = dialogue.text;
            // An empty character field leaves Speaker null, which makes the display skip the name
            // and the talking events.
            if (dialogue.character != string.Empty)
            {
                Speaker = characterCollection.GetObject(dialogue.character);
            }
            Replies = null;
            this.entering = new List<CharacterID>();
            this.exiting = new List<CharacterID>();
        }
        public string Line { get; set; }
        public CharacterID Speaker { get; set; }
        public ReplyOptions Replies { get; set; }
        public List<CharacterID> entering;
        public List<CharacterID> exiting;

        public class ReplyOptions
        {
            public List<Reply> replies;
            public DialogueLine selectedReply;
            public bool hasReply;

            public ReplyOptions(List<DialogueLine> queue, int num)
            {
                replies = new List<Reply>();

                // Takes up to num lines off the front of the shared queue as choices; with num 3
                // and two lines left only two replies are made, and the taken lines are not played
                // as normal steps.
                for (int i = 0; i < num; i++)
                {
                    if (queue.Count > 0)
                    {
                        var dialogue = queue.Dequeue();
                        replies.Add(new Reply(dialogue, SetSelection));
                    }
                }
            }

            public void SetSelection(DialogueLine line)
            {
                selectedReply = line;
                hasReply = true;
            }

            public class Reply
            {
                public DialogueLine line;
                Action<DialogueLine> OnSelection;

                public Reply(DialogueLine line, Action<DialogueLine> del)
                {
                    this.line = line;
                    OnSelection = del;
                }

                public void SetAsSelection()
                {
                    OnSelection(line);
                }
            }
        }
    }

}
