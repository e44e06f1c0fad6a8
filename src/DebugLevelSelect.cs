using UnityEngine;

public class DebugLevelSelect : MonoBehaviour {

	/// <summary>
	/// Level loader for faster devel time
	/// </summary>
	void Start () {
		// Loads the audio scene on top when no AudioController exists yet, so a level opened
		// directly still has sound.
		if (!SingletonMonoBehaviour<AudioController>.DoesInstanceExist())
		{
			Application.LoadLevelAdditive("AudioController");
		}
	}

	public void LoadLevel(string level) {
		Application.LoadLevel(level);
	}

}
