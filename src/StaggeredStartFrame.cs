using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// To identify the start of an animation
/// Used in the logo where only certain parts need to be animated
/// </summary>
[RequireComponent (typeof (Animator))]
public class StaggeredStartFrame : MonoBehaviour {
    Animator m_Animator;
	void Start () {
        m_Animator = GetComponent<Animator>();
        // Random playback speed for 0.1 s puts each animator at a different frame before it drops
        // back to normal speed.
        m_Animator.speed = UnityEngine.Random.Range(0,2000);
        StartCoroutine(NormaliseSpeed());
	}

    IEnumerator NormaliseSpeed()
    {
        yield return new WaitForSeconds(0.1f);
        m_Animator.speed = 1;
    }

}
