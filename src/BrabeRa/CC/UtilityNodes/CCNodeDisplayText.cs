/*
 * Reveals a preset string in a TextMeshPro field a few characters per frame as a node state,
 * firing TextBeginning on entry and TextCompleted on exit. StateUpdate drives the reveal, speeds
 * it up while the continue button is held, then waits endPause seconds unless that button is
 * pressed, and finishes with Exit(true).
 */
using System.Collections;
using UnityEngine;
using TMPro;
using UnityEngine.Events;

namespace BrabeRa.CC.UtilityNodes
{
    /// <summary>
    /// Displays text in a TMPro text field
    /// </summary>
    public class CCNodeDisplayText : CCNode
    {
        public TextMeshProUGUI textComponent;
        [TextArea]
        public string text;
        public UnityEvent TextBeginning, TextCompleted;
        public float displaySpeed = 2f;
        public float fastSpeed = 5f;
        public string continueButton = "Jump";
        public float endPause = 1f;

        private void Start()
        {
            // Falls back to the first TextMeshProUGUI among the children when none is assigned in
            // the inspector.
            if(textComponent == null)
            {
                textComponent = GetComponentInChildren<TextMeshProUGUI>();
            }
        }

        protected override void StateStart()
        {
            TextBeginning.Invoke();
        }

        protected override IEnumerator StateUpdate()
        {
            textComponent.text = text;
            float visible = 0;

            int total = text.Length;

            float skip = 0;
            bool hasComplete;
            // Probing the button once shows whether the name exists in Unity's input manager,
            // which throws for an undefined button; when it fails, holding or pressing never
            // changes the speed or ends the pause.
            try
            {
                Input.GetButton(continueButton);
                hasComplete = true;
            }
            catch
            {
                hasComplete = false;
            }

            if (displaySpeed == 0)
            {
                Exit(true);
            }
            else
            {
                while (visible < total)
                {
                    textComponent.maxVisibleCharacters = Mathf.FloorToInt(visible);
                    skip = (hasComplete && Input.GetButton(continueButton)) ? fastSpeed : 0;
                    // With displaySpeed 2, no button held and a 0.016 second frame, visible grows
                    // by 2.016 per frame, so a 10 character line shows 0, 2, 4, 6 and 8 characters
                    // before the full count is set.
                    visible += displaySpeed + skip + Time.deltaTime;
                    yield return null;
                }
                textComponent.maxVisibleCharacters = total;

                float endTime = Time.time + endPause;
                while (Time.time < endTime)
                {
                    if (hasComplete && Input.GetButtonDown(continueButton))
                    {
                        break;
                    }
                    yield return null;
                }
            }            
            Exit(true);
        }
       
        protected override void StateEnd()
        {
            TextCompleted.Invoke();
        }
    }
}
