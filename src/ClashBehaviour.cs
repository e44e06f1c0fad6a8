using UnityEngine;

public class ClashBehaviour : StateMachineBehaviour {
    //Declare the player object
    private PlayerController player;

    //Enter is called by Unity when the clash animation is played
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
        //If we haven't gotten the player controller, search for it
        if(player == null){
            // Cached after the first clash, so later entries skip the component lookup.
            player = animator.GetComponent<PlayerController>();
        }

        //Knock the player backwards
        player.KnockDirection = player.Direction * -1;
        // Knock direction is set before the state change so the knock-back state reads the new
        // value.
        player.SetState(PlayerController.playerStates.isKnockBack);
    }

    //Exit is called by Unity when the clash animation has ended
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
        //Play the player off to a falling state, to let friction take hold.
        player.SetState(PlayerController.playerStates.isFalling);
    }
}
