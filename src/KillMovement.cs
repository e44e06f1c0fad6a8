using UnityEngine;

/// <summary>
/// Stops player movement while the animator is in this state or sub-state machine.
/// </summary>
public class KillMovement : StateMachineBehaviour
{
    
    PlayerController player;
    
    // OnStateEnter is called before OnStateEnter is called on any state inside this state machine
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Caches the controller on first entry; the exit handlers rely on an enter having run
        // first.
        if (player == null)
            player = animator.GetComponent<PlayerController>();

        player.killMovement = true;
    }

    // OnStateExit is called before OnStateExit is called on any state inside this state machine
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        player.killMovement = false;
    }

    // OnStateMachineEnter is called when entering a statemachine via its Entry Node
    public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
    {
        if (player == null)
            player = animator.GetComponent<PlayerController>();

        player.killMovement = true;
    }

    // OnStateMachineExit is called when exiting a statemachine via its Exit Node
    public override void OnStateMachineExit(Animator animator, int stateMachinePathHash)
    {
        player.killMovement = false;
    }
}
