/*
 * Checks keyCode each frame and succeeds on the frame it is pressed down. A key already held when
 * the node starts does not count.
 */
using BrabeRa.CC;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BrabeRa.CC.UtilityNodes
{
    public class CCNodeWaitForKeyInput : CCNode
    {
        public KeyCode keyCode;

        protected override IEnumerator StateUpdate()
        {
            if (Input.GetKeyDown(keyCode))
            {
                Exit();
            }

            yield return null;
        }
    }
}
