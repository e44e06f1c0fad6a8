/*
 * Component that holds a reference to a blood spray effect object.
 */
using UnityEngine;

public class BloodSprayTester : MonoBehaviour {

    public GameObject _bloodSprayEffect;

    void Start () 
    {
	    
	}
	
	void Update () 
    {
	}
}
