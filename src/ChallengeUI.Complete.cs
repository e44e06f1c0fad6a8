using TMPro;
using UnityEngine;
using DG.Tweening;

public partial class ChallengeUI
{
    void Awake()
    {
        // Game lives in another scene, so the retry button is wired here.
        m_RetryButton.onClick.AddListener( () => Game.inst.RetryChallenges() );
    }

    /// <summary>
    /// The complete panel with the clear or failed banner (failed with its blood), the level and
    /// the score, hidden again after _time.
    /// </summary>
    void ShowChallengeComplete( bool _success, GameObject _banner, float _time, int _score )
    {
        m_ChallengeCompletePanel.SetActive( true );
        m_ChallengeClear.SetActive( false );
        m_ChallengeFailed.SetActive( false );
        _banner.SetActive( true );
        m_ChallengeFailedBlood.SetActive( !_success );
        FadeInText( m_ChallengeCompleteLevel, Game.inst.ChallengeLevel.ToString() );
        FadeInText( m_ChallengeCompleteScore, _score.ToString() );

        Game.inst.DelayAction( _time, () => {
            m_ChallengeCompletePanel.SetActive( false );
        } );
    }

    /// <summary>
    /// The game-over panel with the score, the challenges cleared and the enemies killed; the
    /// retry button gets focus once the texts have faded in.
    /// </summary>
    public void ShowSummary( float _time, int _score, int _level, int _kills )
    {
        m_ChallengeCompletePanel.SetActive( false );
        m_GameOver.SetActive( true );
        TweenAlpha( m_GameOverText.GetComponentInChildren<TextMeshProUGUI>(), 1f, m_TweenTime );
        FadeInText( m_GameOverScore, _score.ToString() );
        FadeInText( m_GameOverChallengeCount, _level.ToString() );
        FadeInText( m_GameOverEnemiesCount, _kills.ToString() );

        DOTween.Sequence().AppendInterval( m_TweenTime ).AppendCallback( ActivateButton );
    }

    void FadeInText( GameObject _obj, string _text )
    {
        TextMeshProUGUI text_mesh = _obj.GetComponentInChildren<TextMeshProUGUI>();
        text_mesh.text = _text;
        text_mesh.color = new Color( text_mesh.color.r, text_mesh.color.g, text_mesh.color.b, 0f );
        TweenAlpha( text_mesh, 1f, m_TweenTime );
    }
}
