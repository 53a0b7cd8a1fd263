/*
 * Presents one dialogue step at a time: it fires per-character UnityEvents for entering, exiting
 * and a change of speaker, writes the name and line into UI Text fields, then holds the coroutine
 * until a reply button is chosen or the continue button is pressed. Reply buttons are built from
 * the step's ReplyOptions and destroyed once a choice is made. EndSet fires every exit event and
 * forgets the last speaker.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace BrabeRa.Dialogue
{
    public class DialogueDisplay : MonoBehaviour
    {
        /// <summary>
        /// Binds one CharacterID to the UnityEvents this display fires for it; characters with no
        /// entry are skipped without a message.
        /// </summary>
        [System.Serializable]
        public class CharacterEvent
        {
            public CharacterID character;
            public UnityEvent EnterEvent;
            public UnityEvent ExitEvent;
            public UnityEvent StartTalkingEvent;
            public UnityEvent StopTalkingEvent;
        }
        /// <summary>
        /// Cleared by EndWaiting, which lets code other than the continue button end the wait for
        /// input.
        /// </summary>
        public bool isWaiting = false;
        public UnityEvent OnWaitForInput;
        public string continueButton = "Jump";
        public GameObject dialogueBox;
        public Text textObject;
        public Text nameObject;
        public Button buttonPrefab;
        public Transform buttonPanel;
        public List<CharacterEvent> characterEvents;

        /// <summary>
        /// Speaker of the previous step, used to fire talking events only when the speaker changes.
        /// </summary>
        CharacterID lastCharacter;

        private void Start()
        {
            buttonPanel.gameObject.SetActive(false);
        }

        /// <summary>
        /// Plain-text overload that just sets the text and ends at once, without waiting for input.
        /// </summary>
        public virtual IEnumerator DisplayText(string text)
        {
            textObject.text = text;
            yield break;
        }

        public virtual IEnumerator DisplayText(DialogueDisplayInfo displayInfo)
        {
            //execute enter events for characters and set the speaker
            foreach (CharacterID cid in displayInfo.entering)
            {
                var c = characterEvents.Find(C => C.character == cid);

                if(c != null)
                {
                    c.EnterEvent.Invoke();
                }
            }
            if(displayInfo.Speaker != null)
            {
                foreach(CharacterEvent c in characterEvents)
                {
                    // Example: A spoke last and B speaks now, so B's entry fires StartTalking and
                    // A's fires StopTalking; if A speaks again, neither fires.
                    if(c.character == displayInfo.Speaker && displayInfo.Speaker != lastCharacter)
                    {
                        c.StartTalkingEvent.Invoke();
                    }
                    else if(displayInfo.Speaker != lastCharacter && c.character == lastCharacter)
                    {
                        c.StopTalkingEvent.Invoke();
                    }
                }
                lastCharacter = displayInfo.Speaker;

                if(nameObject != null)
                {
                    nameObject.text = displayInfo.Speaker.displayName;
                }
            }
            if(textObject != null)
            {
                textObject.text = displayInfo.Line;
            }

            //if there are replies, create buttons and put them in the panel for each one
            //on button press, change the line index
            if (displayInfo.Replies != null && displayInfo.Replies.replies.Count > 1)
            {
                //enable panel as visible
                buttonPanel.gameObject.SetActive(true);
                //create buttons
                List<Button> buttonList = DisplayChoices(displayInfo.Replies);
                //wait until a button is pressed
                while (!displayInfo.Replies.hasReply)
                {
                    // Only two or more replies reach this branch, so a single reply falls to the
                    // continue wait; this polls each frame until a button's SetAsSelection sets
                    // hasReply through the ReplyOptions callback.
                    yield return null;
                }
                //destroy all buttons
                for (int i = 0; i < buttonList.Count; i++)
                {
                    Destroy(buttonList[i].gameObject);
                }
                //disable panel as visible
                buttonPanel.gameObject.SetActive(false);
            }
            else
            {//other wise wait for input
                // Setting isWaiting before invoking OnWaitForInput lets a listener call EndWaiting
                // at once and skip the wait.
                isWaiting = true;
                OnWaitForInput.Invoke();
                while (isWaiting && !Input.GetButtonDown(continueButton))
                {
                    yield return null;
                }
            }

            //execute exit events for characters
            foreach (CharacterID cid in displayInfo.exiting)
            {
                var c = characterEvents.Find(C => C.character == cid);

                if (c != null)
                {
                    c.ExitEvent.Invoke();
                }
            }

            // Text and name are cleared after the exit events, so the box is empty between steps;
            // the name is cleared only when this step had a speaker.
            if (textObject != null)
            {
                textObject.text = string.Empty;
            }
            if (displayInfo.Speaker != null && nameObject != null)
            {
                nameObject.text = string.Empty;
            }
        }

        public void EndSet()
        {
            //clean up events, exit for all characters for now
            foreach (CharacterEvent c in characterEvents)
            {
                // Fires ExitEvent for every registered character, whether or not it entered during
                // the set.
                c.ExitEvent.Invoke();
            }
            lastCharacter = null;
        }

        public void EndWaiting()
        {
            Debug.Log("Done wait");
            isWaiting = false;
        }

        public virtual List<Button> DisplayChoices(DialogueDisplayInfo.ReplyOptions replies)
        {
            List<Button> createdButtons = new List<Button>();

            foreach (DialogueDisplayInfo.ReplyOptions.Reply reply in replies.replies)
            {
                var button = Instantiate(buttonPrefab);
                button.transform.SetParent(buttonPanel);
                var text = button.GetComponentInChildren<Text>();
                if (text != null)
                {
                    text.text = reply.line.text;
                }
                // Each button calls back into its Reply, which records the line and sets hasReply
                // on the shared ReplyOptions.
                button.onClick.AddListener(reply.SetAsSelection);
                createdButtons.Add(button);
            }

            return createdButtons;
        }

        public void ShowDialogueBox(bool show)
        {
            dialogueBox.SetActive(show);
        }
    }
}
