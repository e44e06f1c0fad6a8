/*
 * Holds the index of the layer named Characters, looked up once for collision checks.
 */
using UnityEngine;

public class Layers : MonoBehaviour {

	public static int characterLayer = LayerMask.NameToLayer("Characters");
}
