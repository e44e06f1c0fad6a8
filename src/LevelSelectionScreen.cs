/*
 * Sets up a level selection screen by showing the first template's texture and scene name, and
 * loads a chosen scene through Game.inst, optionally after a delay.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class LevelSelectionScreen : MonoBehaviour
{
    [System.Serializable]
    public class LevelTemplate
    {
        public Texture m_LevelTexture;
        public string m_SceneName;
    }

    public RawImage m_StageImage;
	public Text m_StageName;
	public Image m_BGPanel;
	public Color m_DoneColour;
	bool m_KeyDown = false;
	public float m_LoadLevelDelay = 0.0f;

    public LevelTemplate[] m_LevelImages;

    Game m_GameController;
    PlayerSetup m_Player1;
    int m_SelectedLevel;

    bool m_LevelConfirmed;

    void Start()
    {
        m_StageImage.texture = m_LevelImages[0].m_LevelTexture;
        m_StageName.text = m_LevelImages[0].m_SceneName;
        
        m_GameController = (GameObject.FindGameObjectWithTag("GameController")).GetComponent<Game>();
        // Looks up the player setup by the first selected character's m_ID, so at least one
        // character must be selected.
        m_Player1 = m_GameController._playerSetups[m_GameController.SelectedCharacters[0].m_ID];
    }

    public void SelectLevel(string scene_name)
	{
		Game.inst.LoadLevel (scene_name);
	}

	/// <summary>
	/// Waits in scaled time, so it must run through StartCoroutine and stalls while Time.timeScale
	/// is 0.
	/// </summary>
	private IEnumerator LoadLevelAfterTime(string scene_name, float delay)
	{
		yield return new WaitForSeconds (delay);
		SelectLevel (scene_name);
	}

}
