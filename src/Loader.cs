/*
 * A loading screen that loads the last played level and the pause menu scene additively. Once both
 * loads finish and the minimum time has passed, it hides the tagged canvas and swaps the loading
 * bar for a continue button. While the button is active, Pause or Jump fires the static
 * level-loaded callback, destroys the loader objects, shows the canvas again and resets the game.
 */
using UnityEngine;
using InControl;

public class Loader : MonoBehaviour 
{

	public float _minTime;
	float startTime;
	
	public GameObject[] loaderObjects;
	public GameObject continueButton;
	public GameObject loadingBar;

	GameObject scorePanel;

	AsyncOperation asyncLoad;
	AsyncOperation asyncLoadPausemenu;

	ControlBindings controls;

    public static LevelLoader FakeOnWasLevelLoaded;

    bool loaded = false;

	void Start () 
	{
		controls = ControlBindings.CreateWithDefaultBindings ();
		controls.Device = null;
		startTime = Time.time;
		asyncLoad = Application.LoadLevelAdditiveAsync (Game.inst.LastLevelLoaded);

		asyncLoadPausemenu = Application.LoadLevelAdditiveAsync ("PauseMenu");
	}
	
	void Update () 
	{
		// Nothing below runs until both scene loads are done.
		if (!asyncLoad.isDone || !asyncLoadPausemenu.isDone) 
		{
			return;
		}

		float elapsedTime = Time.time - startTime;

		// The loaded flag makes this swap happen once, so the canvas is looked up and hidden only
		// once.
		if (!loaded && elapsedTime > _minTime) 
		{
			scorePanel = GameObject.FindGameObjectWithTag ("Canvas");
			scorePanel.SetActive (false);

			
			loadingBar.SetActive (false);
			continueButton.SetActive (true);

			loaded = true;
		}

		if (continueButton.activeInHierarchy) 
		{
			if (controls.Pause.WasPressed || controls.Jump.WasPressed)
			{
				// The static delegate is called without a null check, so it must be assigned
				// before continue is pressed.
				FakeOnWasLevelLoaded(Game.inst.LastLevelLoaded);
				Go();
			}
		}
	}

	void Go()
	{
		// remove objects
		foreach (GameObject obj in loaderObjects) 
		{
			Destroy(obj);
		}

		scorePanel.SetActive (true);

		// reset timer
		Game.inst.Reset();
	}

    public delegate void LevelLoader(string levelIndex);
}
