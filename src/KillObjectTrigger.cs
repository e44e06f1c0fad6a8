using UnityEngine;

/// <summary>
/// Resets the one-shot "objectTrigger" bool on exit so the transition does not fire again.
/// </summary>
public class KillObjectTrigger : StateMachineBehaviour
{
    // OnStateExit is called before OnStateExit is called on any state inside this state machine
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool("objectTrigger", false);
    }
}
