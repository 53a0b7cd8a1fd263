using UnityEngine;

public class AnimationDestroy : StateMachineBehaviour
{
    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Destroys the whole animated object as soon as this animator state is entered.
        Destroy(animator.gameObject);
    }
}
