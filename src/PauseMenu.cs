/*
 * Drives the pause menu and its confirmation panel. Pausing freezes Time.timeScale and all DOTween
 * tweens and clears Game.inst._isPlaying; Resume undoes all three. Quit and Restart go through a
 * confirmation step that stores the chosen action and the button to refocus, and Confirm runs
 * whichever action was stored last.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;


public class PauseMenu : MonoBehaviour
{
	public GameObject menuPanel;
	public CanvasGroup _pauseMenu;
	public CanvasGroup _confMenu;
	public Button cancelButton;
	public Button defaultButton;

	private ControlBindings controls;
	private Button returnButton;
	public delegate void Del();
	private Del ConfirmAction;


	public void Confirm()
	{
		// Only valid after QuitWithConfirmation or RestartWithConfirmation has stored an action.
		ConfirmAction();
	}

	public void Cancel()
	{
		// Clears current input so the press that chose Cancel is not read again by the reopened
		// menu.
		Input.ResetInputAxes();
		ShowConfirmationPanel(false);
	}

	public void ShowConfirmationPanel(bool show)
	{
		if (show)
		{
			_pauseMenu.alpha = 0;
			_pauseMenu.interactable = false;
			_confMenu.alpha = 1;
			_confMenu.interactable = true;
			cancelButton.Select();
		}
		else
		{
			_pauseMenu.alpha = 1;
			_pauseMenu.interactable = true;
			_confMenu.interactable = false;
			_confMenu.alpha = 0;
			// Focus returns to the button that opened the confirmation.
			returnButton.Select();
		}
	}

	public void QuitWithConfirmation(Button button)
	{
		returnButton = button;
		ConfirmAction = Quit;
		ShowConfirmationPanel(true);
	}

	public void RestartWithConfirmation(Button button)
	{
		returnButton = button;
		ConfirmAction = Restart;
		ShowConfirmationPanel(true);
	}

	// Use this for initialization
	void Start()
	{
		controls = ControlBindings.CreateWithDefaultBindings();
		controls.Device = null;
		menuPanel.SetActive(false);
	}

	
	public void Quit()
	{
		Time.timeScale = 1.0f;
		Game.inst._isPlaying = false;
		Game.inst.LoadTitle();
	}

	public void Resume()
	{
		DOTween.PlayAll();
		menuPanel.SetActive(false);
		Game.inst._isPlaying = true;
		Time.timeScale = 1;
	}

	public void Restart()
	{
		Time.timeScale = 1.0f;
		menuPanel.SetActive(false);
		Game.inst.Restart();
	}

	public void Pause()
	{
		DOTween.PauseAll();
		menuPanel.SetActive(true);
		defaultButton.Select();
		Time.timeScale = 0;
		Game.inst._isPlaying = false;
	}

	void OnApplicationFocus(bool focusStatus)
	{
		if (Game.inst._isPlaying && !focusStatus)
		{
			Pause();
		}
	}

	// Update is called once per frame
	void Update()
	{
		if (!Game.inst._isPlaying)
		{
			// While paused, the pause button resumes only when the main pause panel, not the
			// confirmation panel, is showing.
			if (controls.Pause.WasPressed && menuPanel.activeSelf && _pauseMenu.interactable)
			{
				Resume();
			}
			return;
		}
		else if (Game.inst._isPlaying && controls.Pause.WasPressed)
		{
			Pause();
		}

	}
}
