using UnityEngine;

public class DashAttack : StateMachineBehaviour
{
    float origMovementSpeed;
    PlayerController player; // referencing kiru's playercontroller

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Cached because the behaviour instance is reused for each entry into this state.
        if (player == null)
        {
            player = animator.GetComponent<PlayerController>();
        }

        // Saves the speed before the dash, and exit restores it.
        origMovementSpeed = player.movementSpeed;
        player.DoDashAttack();
    }

    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        player.movementSpeed = origMovementSpeed;
        player.EndDash();
    }
}
