/*
 * Plays the ItemBoxGlint state on layer 0 after a random delay between _minTime and _maxTime, then
 * schedules itself again each time.
 */
using UnityEngine;

public class PlayAnim : MonoBehaviour 
{

	public float _minTime;
	public float _maxTime;

	Animator anim;
	int animID;
	
	void Start () 
	{
		anim = GetComponent<Animator> ();
		animID = Animator.StringToHash ("ItemBoxGlint");
		Invoke ("Play", Random.Range (_minTime, _maxTime));
	}

	void Play()
	{
		anim.Play (animID, 0);
		Invoke ("Play", Random.Range (_minTime, _maxTime));
	}
	
}
