using UnityEngine;

public static class SpriteMaskExtensions
{
	/// <summary>
	/// Puts a new splat inside the mask: parented under it, drawn only where the mask is.
	/// </summary>
	public static void updateSprites(this SpriteMask mask, Transform splat)
	{
		splat.SetParent(mask.transform, true);
		SpriteRenderer sr = splat.GetComponent<SpriteRenderer>();
		if (sr != null)
			sr.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
	}
}
