/*
 * Shows challenge pop-ups with DOTween tweens. The reminder sets its text, fades its background
 * in, holds for the given time and fades it out. Clear and failed both go to one shared completion
 * display, passing a success flag and the matching banner object. On a game-over failure, the
 * summary is scheduled through Game's delayed action so that it comes after that display.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public partial class ChallengeUI : MonoBehaviour
{
	[Header( "Challenge Start" )]
    public GameObject m_BGPanel;
	public GameObject m_ChallengeLevellabel;
	public GameObject m_ChallengeLevel;
    public GameObject m_ChallengeName;
	public GameObject m_ControlsHint;
	public GameObject m_ChallengeIntroHint;

	[Header( "Challenge Complete" )]
	public GameObject m_ChallengeCompletePanel;
    public GameObject m_ChallengeClear;
    public GameObject m_ChallengeFailed;
    public GameObject m_ChallengeCompleteLevel;
    public GameObject m_ChallengeCompleteScore;
    public GameObject m_ChallengeFailedBlood;
    public GameObject m_Score;


    [Header("Game Over")]
    public GameObject m_GameOver;
    public GameObject m_GameOverText;
    public GameObject m_GameOverScore;
	public GameObject m_GameOverChallengeCount;
    public GameObject m_GameOverEnemiesCount;

    [Header( "Reminder Pop-Up" )]
    public GameObject m_Reminder;
    public GameObject m_ReminderBG;
    // specify button for retrying the challenge
    public Button m_RetryButton;
    /// <summary>
    /// Length in seconds of each fade-in and fade-out.
    /// </summary>
    public float m_TweenTime = 0.2f;

    void Start()
    {
    }

    public void ShowChallengeReminder(bool _show, string challeng_name, float _time )
    {
        m_Reminder.GetComponentInChildren<TextMeshProUGUI>().text = challeng_name;

        // The whole sequence lasts twice the tween time plus _time. With the default 0.2 and _time
        // of 3, that is 0.2 + 3 + 0.2 = 3.4 seconds.
        Sequence s = DOTween.Sequence();
        s.Append( m_ReminderBG.GetComponent<CanvasGroup>().DOFade( 1f, m_TweenTime ) );
        s.AppendInterval( _time );
        s.Append( m_ReminderBG.GetComponent<CanvasGroup>().DOFade( 0f, m_TweenTime ) );
    }

    public void ShowChallengeCountdown()
    {
    }

    public void ShowChallengeClear(bool _show, float _time, int _score )
    {
        ShowChallengeComplete( true, m_ChallengeClear, _time, _score );
    }

    public void ShowChallengeFailed( bool _gameOver, bool _show, float _time, int _score, int _level, int _kills, System.Action _act )
    {
        ShowChallengeComplete( false, m_ChallengeFailed, _time, _score );

        if( _gameOver )
        {
            // The summary waits the same _time that the failure display is given, so it appears
            // after that display.
            Game.inst.DelayAction( _time, () => {
                ShowSummary( _time, _score, _level, _kills );
            } );
        }
    }

    void ActivateButton()
    {
        // Selecting the button gives it UI focus, so controller input lands on it.
        m_RetryButton.Select();
    }

	public void TweenAlpha(TextMeshProUGUI text_mesh, float _target, float _duration )
	{
		// ToAlpha changes only the alpha of the text colour through the getter and setter lambdas,
		// so the RGB values stay as they are.
		DOTween.ToAlpha( () => text_mesh.color, x => text_mesh.color = x, _target, _duration );
	}
}
