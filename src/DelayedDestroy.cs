using UnityEngine;

/// <summary>
/// Generic destroy on delay. Good for catpoints or environment props
/// </summary>
public class DelayedDestroy : MonoBehaviour {
	public float m_Delay;

	void Start () {
		// The countdown starts when Start runs, not when the object is spawned in a disabled
		// state.
		Destroy(gameObject, m_Delay);
	}
}
