using UnityEngine;

// Use this as a means of having 'markers' that the spawned characters can look for to nav themselves to a certain place
public class AINavTrigger : MonoBehaviour
{
	/// <summary>
	/// World-space point, not relative to this object. The gizmo draws a line to it from the
	/// trigger.
	/// </summary>
	public Vector3 m_ForcedNavTarget;

	void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere( m_ForcedNavTarget, 0.5f );
		Gizmos.DrawLine( transform.position, m_ForcedNavTarget );
	}
}
