using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace BrabeRa.Dialogue
{
    /// <summary>
    /// Runs a dialogue set line by line: it executes each line's actions, then shows its text, then
    /// runs the chosen reply's actions.
    /// </summary>
    public abstract class DialogueProcessorBase : MonoBehaviour
    {
        public DialogueSet startingDialogue;
        public DialogueDisplay textDisplayer;
        public bool startOnLoad = false;
        public CharacterCollection characterCollection;
        public EventFlags.FlagCollection flagCollection;
        protected DialogueContainer currentScript;
        protected DialogueSet currentDialogue;
        protected string currentSceneID;
        protected DialogueDisplayInfo dialogueDisplayInfo;
        protected float pause = 0;
        /// <summary>
        /// Guards against two Process coroutines sharing the same queue.
        /// </summary>
        bool isRunning = false;
        //use this for dequeeing dialogues
        public List<DialogueLine> dialogueQueue = new List<DialogueLine>();

        private void Start()
        {
            //current way to start dialogue
            if (startOnLoad)
            {
                StartDialogueSet(startingDialogue);
            }
        }

        public void StartDialogueSet(DialogueSet setID)
        {
            StartCoroutine(Process(setID));
        }

        public IEnumerator Process(DialogueSet setID)
        {
            // A second start is dropped instead of queued; EnqueueDialogue appends to the running
            // one.
            if (isRunning == true)
            {
                Debug.LogWarning("Trying to start a dialogue while a dialogue is already running! Use EnqueueDialogue to add lines.");
                yield break;
            }
            isRunning = true;

            currentDialogue = setID;
            // Taken from the set, so GetSet lookups stay in this scene and container.
            currentSceneID = setID.sceneID;
            currentScript = setID.dialogueContainer;

            //queue up first subset, currentDialogue should be container's collection of subsets
            //if the current dialogue does not exist, this means the start file did not output properly.
            foreach (DialogueLine dLine in setID.lines)
            {
                dialogueQueue.Enqueue(dLine);
            }

            //Show the textbox
            textDisplayer.ShowDialogueBox(true);

            // The loop runs until the queue is empty, so actions that enqueue lines keep the
            // dialogue going.
            while (dialogueQueue.Count > 0)
            {
                var line = dialogueQueue.Dequeue();

                //for processing dialogue and other actions
                dialogueDisplayInfo = new DialogueDisplayInfo(line, characterCollection);

                //jump to the next set
                if (line.setID != string.Empty)
                {
                    // A jump target that is not found leaves currentDialogue null, and later
                    // GetSet or goto calls on it throw.
                    currentDialogue = currentDialogue.GetSet(line.setID);

                    if (currentDialogue == null)
                    {
                        Debug.Log("Null dialogue set: " + line.setID + ". Check source formatting.");
                    }
                }
                
                // Actions run before display, so replies, enter, emote and pause affect this line.
                Interpreter.Run(this, line.actions);

                //pause to wait some time
                if (pause > 0)
                {
                    yield return new WaitForSeconds(pause);
                }
                // Reset each line so a pause only applies once.
                pause = 0;

                //display the frame and wait until next input
                if (line.text != string.Empty)
                {
                    yield return textDisplayer.DisplayText(dialogueDisplayInfo);
                    yield return null;
                }

                // The chosen reply's actions run after the display, for example a goto to that
                // branch.
                if (dialogueDisplayInfo.Replies != null && dialogueDisplayInfo.Replies.hasReply == true)
                {
                    Interpreter.Run(this, dialogueDisplayInfo.Replies.selectedReply.actions);
                    yield return null;
                }
            }

            //clean up display
            textDisplayer.ShowDialogueBox(false);
            // Exit events fire for all characters and the speaker tracking resets, so the next set
            // starts fresh.
            textDisplayer.EndSet();
            Debug.Log("Done with dialogue");
            // Cleared only when the queue empties; a coroutine stopped partway leaves this true.
            isRunning = false;
        }

        /// <summary>
        /// Unlike StartDialogue, this method won't clear current dialogue and lines.
        /// Use this for single line dialogues.
        /// </summary>
        /// <param name="setID"></param>
        public void EnqueueDialogue(DialogueSet setID)
        {
            foreach(DialogueLine dLine in setID.lines)
            {
                dialogueQueue.Enqueue(dLine);
            }
        }

        /// <summary>
        /// The queue is cleared before the lookup, so an unknown set ends the dialogue after this
        /// line.
        /// </summary>
        protected void JumpToDialogue(string set, int line = -1)
        {
            dialogueQueue.Clear();

            var jumpDialogue = currentDialogue.GetSet(set);
            if (jumpDialogue == null)
            {
                Debug.Log("Dialogue set " + set + " not found!");
                return;
            }
            if (line != -1)
            {
                // Queues only that one line by index; a number out of range throws.
                dialogueQueue.Enqueue(jumpDialogue.lines[line]);
            }
            else
            {
                //otherwise, requeue all lines in the set and go from that point
                foreach (DialogueLine dLine in jumpDialogue.lines)
                {
                    dialogueQueue.Enqueue(dLine);
                }
            }
        }
    }
}
