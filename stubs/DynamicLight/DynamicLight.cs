// Stand-in for the 2D dynamic light renderer: only the light's radius, which the game tweens.
using UnityEngine;

public class DynamicLight : MonoBehaviour
{
	public float lightRadius;
}
