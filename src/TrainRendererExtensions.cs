using UnityEngine;
using System.Collections;
public static class TrainRendererExtensions
{
    //extention methode good for generic trail emitters
    //TrailRenderer methodes do not exist in this context
    public static void Reset(this TrailRenderer trail, MonoBehaviour instance)
    {
        instance.StartCoroutine(ResetTrail(trail));
    }

    private static IEnumerator ResetTrail(TrailRenderer trail)
    {
        var trailTime = trail.time;
        // A zero time drops the existing trail points; the original time comes back after one
        // frame so the trail starts fresh instead of stretching from the old position.
        trail.time = 0f;

        yield return null;

        trail.time = trailTime;
    }
}
