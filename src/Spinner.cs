/*
 * Spins the attached RectTransform about its z axis every frame.
 */
using UnityEngine;

public class Spinner : MonoBehaviour {
	RectTransform rectTransform;
	public float _rotationSpeed = 10f;

	void Awake(){
		rectTransform = GetComponent<RectTransform> ();
	}
	
	void Update () {
		// Degrees per second times frame time keeps the spin rate independent of frame rate.
		rectTransform.Rotate (Vector3.back, _rotationSpeed*Time.deltaTime);
	}



}
