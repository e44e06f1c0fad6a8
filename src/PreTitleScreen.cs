using UnityEngine;
using System.Collections;

public class PreTitleScreen : MonoBehaviour 
{

	public float _minTime;

	AsyncOperation gameLoader;

    float startTime;

	void Start () 
	{
		// start loading
        gameLoader = Application.LoadLevelAdditiveAsync("AudioController");
        StartCoroutine(WaitForLoad());
	}

    IEnumerator WaitForLoad()
    {
        float startTime = Time.time;

        // wait for load operation to finish
        yield return gameLoader;

        // calculate remaining time
        float elapsedTime = Time.time - startTime;

        // delay if logo animation hasnt played long enough
        if (elapsedTime < _minTime)
        {
            // Pads the wait so the splash lasts at least _minTime. For example, with _minTime 3
            // and a 1.2 s load it waits 1.8 s more.
            yield return new WaitForSeconds(_minTime - elapsedTime);
        }
        
        Application.LoadLevel("TitleScreen");
    }
}
