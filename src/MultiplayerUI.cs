/*
 * Builds the end-of-match results screen. ShowEndGameMenu freezes game time and colours the
 * background and text by winning team. It fills one result panel per player with kills and deaths
 * and places winning characters' portraits into free slots. A DOTween sequence then fades in the
 * background, each panel in turn and the wins image, and finally focuses the rematch button.
 * Separately, the score panels fade in whenever Loader raises its level-loaded event.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using TMPro;

public class MultiplayerUI : MonoBehaviour
{
    public CanvasGroup m_BGPanel;
	public TextMeshProFont m_DarkFont;
	public TextMeshProFont m_LightFont;

    public Color m_BGDark;
    public Color m_BGLight;

    public TextMeshProUGUI m_WinningTeamName;
    public Image m_WinsImage;
    public Image m_Line;
    
    public Button m_RematchButton;
    public Button m_MainMenuButton;

    public PlayerResultGroup[] m_Players;
    public Image[] m_PlayerImages;

    public CanvasGroup _scorePanels;

    public float m_TweenTime = 0.2f;

    void Start()
    {
        Loader.FakeOnWasLevelLoaded += ShowScorePanels;
    }

    void ShowScorePanels(string level)
    {
        _scorePanels.DOFade(1, 1);
    }

	void Update ()
    {
	
	}

    public void ShowEndGameMenu(bool _show, PlayerSetup.ETEAM winning_team)
    {
        AudioController.Play("sfx_kiru_win");
        Time.timeScale = 0;
        // This must be set before the sequence below is built: time scale is now 0, and tweens
        // made after this line ignore it.
        DOTween.defaultTimeScaleIndependent = true;
		
		List<PlayerController> players = Game.inst.GetAllPlayers (); 

		int player_count = players.Count;

		// Panels and the wins image start fully transparent so the sequence can reveal them one by
		// one.
		foreach (PlayerResultGroup pr in m_Players)
        {
            pr.GetComponent<CanvasGroup>().alpha = 0;
        }
		m_WinsImage.GetComponent<Image> ().DOFade (0, 0);

        Sequence s = DOTween.Sequence();
        m_BGPanel.GetComponent<Image>().color = winning_team == PlayerSetup.ETEAM.DARK ? m_BGDark : m_BGLight;
        
        

        s.Append(m_BGPanel.GetComponent<CanvasGroup>().DOFade(1, m_TweenTime));
        m_PlayerImages[0].enabled = false;
        m_PlayerImages[1].enabled = false;

        // Requires m_Players to have at least as many entries as there are players.
        for (int i = 0; i < player_count; i++)
        {
			int kills = players[i].m_Kills;
			int deaths = players[i].m_Deaths;

            m_Players[i]._pIndex.text = string.Format("P{0}", i + 1);
            m_Players[i]._resultsArea.text = string.Format("KILLS: {0}\nDEATHS: {1}", kills, deaths);

            s.Append(m_Players[i].GetComponent<CanvasGroup>().DOFade(1, m_TweenTime));
            m_Players[i].GetComponent<Image>().sprite = players[i].playerSetup.characterRef.resultsScreenSprite;
            m_Players[i].GetComponent<Image>().color = players[i].m_Team == PlayerSetup.ETEAM.DARK ? Game.inst.m_DarkColour : Game.inst.m_LightColour;
			m_Players[i]._pIndex.color = winning_team == PlayerSetup.ETEAM.DARK ? Color.white : Color.black;
			// Indexing by 1 minus the winning team picks the other team's small font, assuming the
			// two teams are 0 and 1.
			m_Players[i]._pIndex.font = Game.inst.teamFontsSmall [1-(int)winning_team];
			m_Players[i]._resultsArea.color = winning_team == PlayerSetup.ETEAM.DARK ? Color.white : Color.black;
			m_Players[i]._resultsArea.font = Game.inst.teamFontsSmall [1-(int)winning_team];

			// Only slots 0 and 1 were disabled above; each winning player takes the first
			// still-disabled slot, so winners beyond the free slots get no portrait.
			foreach (Image i_image in m_PlayerImages)
            {
                if (!i_image.enabled)
                {
					if (players [i].m_Team == winning_team) 
					{
						i_image.enabled = true;
						i_image.color = winning_team == PlayerSetup.ETEAM.DARK ? m_BGLight : m_BGDark;
						i_image.sprite = players[i].playerSetup.characterRef.characterSprite;

						var ratio = i_image.sprite.bounds.size.x / i_image.sprite.bounds.size.y;

						// Keeps the sprite's aspect ratio at the slot's current height; e.g. a
						// sprite 2 wide and 4 tall in a slot 200 high becomes 100 wide.
						i_image.rectTransform.sizeDelta = new Vector2(i_image.rectTransform.sizeDelta.y * ratio, i_image.rectTransform.sizeDelta.y);

						break;
					}
                }
            }
        }

		s.Append (m_WinsImage.GetComponent<Image> ().DOFade (1, m_TweenTime)).AppendCallback (ActivateMenu);
        m_WinningTeamName.text = string.Format("{0}", Game.inst._teamNames[(int)winning_team]);
        m_WinningTeamName.color = winning_team == PlayerSetup.ETEAM.DARK ? m_BGLight : m_BGDark;
        m_Line.color = winning_team == PlayerSetup.ETEAM.DARK ? m_BGLight : m_BGDark;
        m_WinsImage.color = winning_team == PlayerSetup.ETEAM.DARK ? m_BGLight : m_BGDark;
    }

    void ActivateMenu()
    {
        // Runs last in the sequence, so menu navigation starts on rematch once everything is
        // visible.
        m_RematchButton.Select();
    }
}
