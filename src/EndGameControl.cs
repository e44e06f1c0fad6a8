using UnityEngine;

public class EndGameControl : MonoBehaviour
{

    void Start()
    {
    }
	
    
    //functions passed in by UnityEvents when stage ends
    public void LoadMainMenuImmediate()
    {
        // Restores normal time before leaving, since the end screen may have paused or slowed it.
        Time.timeScale = 1; 
        Game.inst.LoadTitle(); 
    }
    
    /// <summary>
    /// Goes to the main menu.
    /// </summary>
    public void LoadMainMenu()
    {
        Time.timeScale = 1;
        Game.inst.EndGame();
    }

    /// <summary>
    /// Stage restart
    /// </summary>
    public void Rematch()
    {
        Time.timeScale = 1;
        Game.inst.Restart();
    }
	
}
