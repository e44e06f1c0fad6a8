using UnityEngine;

/// <summary>
/// On a UI root: HideOnComplete hides it when its exit animation ends.
/// </summary>
public class Transitions : MonoBehaviour
{
	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
