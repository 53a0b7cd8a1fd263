/*
 * Dialogue processor whose script actions map to handler methods by name; Interpreter looks a
 * command up in the actions table and passes its bracketed text as the single string argument.
 * Handlers change the shared queue, the current step's display info, the pause time or flags, and
 * are virtual so subclasses can replace them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BrabeRa.Dialogue
{
    public class DialogueProcessorBasic : DialogueProcessorBase
    {
        //dictionary for all traits to our dialogue
        public Dictionary<string, Action<string>> actions = new Dictionary<string, Action<string>>();

        /// <summary>
        /// Filling the table in Awake makes it ready before Start can begin a set; Dictionary.Add
        /// throws on a duplicate key, so each name can appear once.
        /// </summary>
        private void Awake()
        {
            actions.Add("goto", Goto);
            actions.Add("replies", Replies);
            actions.Add("random", Random);
            actions.Add("pause", Pause);
            actions.Add("debugMessage", DebugMessage);
            actions.Add("flag", Flag);
            actions.Add("unflag", Unflag);
            actions.Add("if", If);

            actions.Add("enter", Enter);
            actions.Add("exit", Exit);
            actions.Add("animation", Animation);
            actions.Add("emote", Emote);
        }

        public virtual void Goto(string parameters)
        {
            var array = parameters.Split('|');
            int line = -1;
            if (array.Length < 2 || !int.TryParse(array[1], out line))
            {
                line = -1;
            }
            JumpToDialogue(array[0], line);
        }

        public virtual void Replies(string num)
        {
            // "3" turns the next three queued lines into reply choices for this step; non-numeric
            // text makes Convert throw.
            var convNum = Convert.ToInt32(num);
            dialogueDisplayInfo.Replies = new DialogueDisplayInfo.ReplyOptions(dialogueQueue, convNum);
        }

        //queues again with random ordering
        public virtual void Random(string na)
        {
            dialogueQueue.Shuffle();
        }

        public virtual void Pause(string seconds)
        {
            // Whole seconds only: "2" pauses two seconds before the line shows, while "1.5"
            // throws.
            var convSec = Convert.ToInt32(seconds);
            pause = convSec;
        }

        public virtual void DebugMessage(string message)
        {
            Debug.Log(message);
        }

        public virtual void Flag(string flagName)
        {
            flagCollection.SetFlag(flagName, true);
        }
        public virtual void Unflag(string flagName)
        {
            flagCollection.SetFlag(flagName, false);
        }
        public virtual void If(string parameters)
        {
            // Format is "flagName|setName"; only the set name reaches Goto, so a true flag
            // requeues that whole set.
            var array = parameters.Split('|');
            if (flagCollection.GetFlag(array[0]))
            {
                Goto(array[1]);
            }
        }
        public virtual void Enter(string character)
        {
            dialogueDisplayInfo.entering.Add(characterCollection.GetObject(character));
        }
        public virtual void Exit(string character)
        {
            dialogueDisplayInfo.exiting.Add(characterCollection.GetObject(character));
        }
        public virtual void Animation(string animation)
        {
            if (dialogueDisplayInfo.Speaker != null)
            {
                dialogueDisplayInfo.Speaker.TriggerAnimation(animation);
            }
        }
        public virtual void Emote(string emote)
        {
            if (dialogueDisplayInfo.Speaker != null)
            {
                dialogueDisplayInfo.Speaker.Emote(emote);
            }
        }
    }
}
