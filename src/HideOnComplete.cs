using UnityEngine;

/// <summary>
/// Hides the whole UI root when the animated state ends, so the exit animation plays out before the
/// object goes away.
/// </summary>
public class HideOnComplete : StateMachineBehaviour
{
	// Called when a state machine transition to exit the state machine or to deactivate the sub-state machine completes
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		//trick to disable the object with the animator (assumes the animator is a child component of the game object you want to disable)
		animator.transform.root.GetComponent<Transitions>().Hide();
	}
}
