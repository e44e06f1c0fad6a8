using UnityEngine;

/// <summary>
/// Placeholder component with empty Start and Update; it holds no state and has no effect on play.
/// </summary>
public class GameProgress : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
