using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using InControl;
using TMPro;

/// <summary>
/// The lasting game object every scene talks to: setups, the published players, the round and
/// the challenge rules outside multiplayer.
/// </summary>
public class Game : MonoBehaviour
{
	public enum GameModes { CHALLENGE, MULTIPLAYER }

	public enum EChallengeTypes { CAPTURE_X_FLAGS, HIT_X_WITH_CALTROPS }

	[System.Serializable]
	public class Challenge
	{
		public string name;
		public EChallengeTypes type;	//counter that counts towards it
		public int count;				//counter value that clears it
		public float time;				//seconds to clear it
		public int enemies;				//computer fighters on the other team
	}

	public static Game inst;

	public CharacterSetup[] _characterSetups;
	public PlayerSetup[] _playerSetups;			//indexed by player slot
	public string[] _teamNames;					//indexed by team
	public TextMeshProFont[] teamFontsSmall;	//indexed by team
	public Color m_DarkColour;
	public Color m_LightColour;
	public float _flagCaptureTime = 3f;
	public bool m_IsMultiplayer;
	public bool _isPlaying;
	public string _loaderScene = "Loader";
	public string _levelSelectScene = "LevelSelect";

	[Header("Challenges")]
	public Challenge[] _challenges;
	public float _challengeScreenTime = 3f;		//clear and failed screens
	public float _reminderTime = 2f;
	public int _challengeScore = 100;

	[HideInInspector]
	public List<CharacterSelect.PlayerCharacter> SelectedCharacters = new List<CharacterSelect.PlayerCharacter>();
	[HideInInspector]
	public string LastLevelLoaded;
	[HideInInspector]
	public int m_CurrentChallenge, m_ChallengeCounter, m_Score;
	[HideInInspector]
	public float m_ChallengeClock;
	[HideInInspector]
	public bool m_ChallengeRunning;

	List<PlayerController> m_Players = new List<PlayerController>();
	SpawnManager m_SpawnManager;
	ChallengeUI m_ChallengeUI;

	public GameModes GameMode { get { return m_IsMultiplayer ? GameModes.MULTIPLAYER : GameModes.CHALLENGE; } }

	public SpawnManager SpawnManager
	{
		get
		{
			if (m_SpawnManager == null)
				m_SpawnManager = FindObjectOfType<SpawnManager>();
			return m_SpawnManager;
		}
	}

	public GameObject ActiveFlag { get { return SpawnManager.m_Flag.gameObject; } }

	public Challenge CurrentChallenge { get { return _challenges[m_CurrentChallenge]; } }

	public int ChallengeLevel { get { return m_CurrentChallenge + 1; } }

	ChallengeUI ChallengeUI
	{
		get
		{
			if (m_ChallengeUI == null)
				m_ChallengeUI = FindObjectOfType<ChallengeUI>();
			return m_ChallengeUI;
		}
	}

	void Awake()
	{
		// A second Game (e.g. the title scene opened again) leaves the first one in charge.
		if (inst != null && inst != this)
		{
			Destroy(gameObject);
			return;
		}
		inst = this;
		DontDestroyOnLoad(gameObject);
		// The keyboard plays as a pad through Keyboard1Profile.
		InputManager.AttachDevice(new ProfileInputDevice(new Keyboard1Profile()));
	}

	void Update()
	{
		if (!m_ChallengeRunning || !_isPlaying)
			return;
		m_ChallengeClock -= Time.deltaTime;
		if (m_ChallengeClock <= 0f)
			FailChallenge();
	}

	/// <summary>
	/// Title menu: picks the mode and opens character select.
	/// </summary>
	public void SelectMode(bool multiplayer)
	{
		m_IsMultiplayer = multiplayer;
		Application.LoadLevel("CharacterSelect");
	}

	/// <summary>
	/// Keeps clones of the joined players' choices, fills their slots' setups and opens level select.
	/// </summary>
	public void PublishCharacters(CharacterSelect _select)
	{
		SelectedCharacters.Clear();
		foreach (CharacterSelect.PlayerCharacter pc in _select.m_SelectedCharacters)
		{
			if (!pc.m_IsActive)
				continue;
			CharacterSelect.PlayerCharacter clone = pc.Clone();
			_playerSetups[clone.m_ID].team = clone.m_Team;
			_playerSetups[clone.m_ID].characterRef = _characterSetups[clone.m_CurrentCharacter];
			SelectedCharacters.Add(clone);
		}
		m_CurrentChallenge = 0;
		m_Score = 0;
		Application.LoadLevel(_levelSelectScene);
	}

	/// <summary>
	/// The level reaches play through the loader scene, which brings the pause menu and music.
	/// </summary>
	public void LoadLevel(string level)
	{
		LastLevelLoaded = level;
		StopRound();
		Application.LoadLevel(_loaderScene);
	}

	public void Restart()
	{
		LoadLevel(LastLevelLoaded);
	}

	public void RetryChallenges()
	{
		m_CurrentChallenge = 0;
		m_Score = 0;
		Restart();
	}

	public void LoadTitle()
	{
		StopRound();
		Application.LoadLevel("TitleScreen");
	}

	public void EndGame()
	{
		SelectedCharacters.Clear();
		m_CurrentChallenge = 0;
		m_Score = 0;
		LoadTitle();
	}

	// The players stay listed until the next Reset: the old level's fighters run until it goes.
	void StopRound()
	{
		_isPlaying = false;
		m_ChallengeRunning = false;
	}

	/// <summary>
	/// A scene that replaces the level ends its round: the coroutines run here for its fighters and
	/// screens (AI reaction delays, challenge screens) go with it.
	/// </summary>
	void OnLevelWasLoaded(int level)
	{
		StopAllCoroutines();
	}

	/// <summary>
	/// Starts the round: a fighter for each selected character at the level's spawn points, and
	/// the current challenge outside multiplayer.
	/// </summary>
	public void Reset()
	{
		m_Players.Clear();
		for (int i = 0; i < SelectedCharacters.Count; i++)
		{
			CharacterSelect.PlayerCharacter pc = SelectedCharacters[i];
			PlayerController player = SpawnFighter(_characterSetups[pc.m_CurrentCharacter], pc.m_Team, _playerSetups[pc.m_ID]);
			player.m_InputDevice = pc.m_InputDevice;
			player.m_IsAI = false;
			// The prefab carries an AI for computer fighters only.
			AI ai = player.GetComponent<AI>();
			if (ai != null)
			{
				ai.enabled = false;
				Destroy(ai);
			}
		}
		_isPlaying = true;
		if (!m_IsMultiplayer)
			StartChallenge();
	}

	PlayerController SpawnFighter(CharacterSetup _character, PlayerSetup.ETEAM _team, PlayerSetup _setup)
	{
		int index = m_Players.Count;
		GameObject go = (GameObject)Instantiate(_character.characterPrefab, SpawnManager.GetPlayerSpawnPoint(index), Quaternion.identity);
		PlayerController player = go.GetComponent<PlayerController>();
		player.m_Team = _team;
		player.playerSetup = _setup;
		player.playerIndex = index;
		m_Players.Add(player);
		return player;
	}

	public List<PlayerController> GetAllPlayers()
	{
		return m_Players;
	}

	public void ShowEndGraphic(PlayerSetup.ETEAM team)
	{
		_isPlaying = false;
		FindObjectOfType<MultiplayerUI>().ShowEndGameMenu(true, team);
	}

	/// <summary>
	/// The challenge's own computer fighters replace the previous ones; their difficulty follows
	/// the challenge level.
	/// </summary>
	void StartChallenge()
	{
		for (int i = m_Players.Count - 1; i >= 0; i--)
		{
			if (m_Players[i].m_IsAI)
			{
				Destroy(m_Players[i].gameObject);
				m_Players.RemoveAt(i);
			}
		}
		Challenge c = CurrentChallenge;
		PlayerSetup.ETEAM enemyTeam = SelectedCharacters[0].m_Team == PlayerSetup.ETEAM.LIGHT ? PlayerSetup.ETEAM.DARK : PlayerSetup.ETEAM.LIGHT;
		for (int i = 0; i < c.enemies; i++)
		{
			PlayerSetup setup = new PlayerSetup();
			setup.team = enemyTeam;
			setup.selectionColor = Color.red;
			setup.characterRef = _characterSetups[m_Players.Count % _characterSetups.Length];
			PlayerController enemy = SpawnFighter(setup.characterRef, enemyTeam, setup);
			enemy.m_IsAI = true;
			enemy.GetComponent<AI>().SetDifficulty((float)ChallengeLevel / _challenges.Length);
		}
		m_ChallengeCounter = 0;
		m_ChallengeClock = c.time;
		m_ChallengeRunning = true;
		ShowReminder();
	}

	public void IncreaseChallengeCounter(EChallengeTypes _type)
	{
		if (!m_ChallengeRunning || _type != CurrentChallenge.type)
			return;
		if (++m_ChallengeCounter >= CurrentChallenge.count)
			ClearChallenge();
	}

	void ClearChallenge()
	{
		m_ChallengeRunning = false;
		m_Score += _challengeScore;
		ChallengeUI.ShowChallengeClear(true, _challengeScreenTime, m_Score);
		DelayAction(_challengeScreenTime, NextChallenge);
	}

	void NextChallenge()
	{
		// After the last challenge the run is over and the summary shows.
		if (++m_CurrentChallenge < _challenges.Length)
		{
			StartChallenge();
			return;
		}
		_isPlaying = false;
		ChallengeUI.ShowSummary(0f, m_Score, m_CurrentChallenge, HumanKills());
	}

	void FailChallenge()
	{
		m_ChallengeRunning = false;
		_isPlaying = false;
		ChallengeUI.ShowChallengeFailed(true, true, _challengeScreenTime, m_Score, m_CurrentChallenge, HumanKills(), null);
	}

	int HumanKills()
	{
		int kills = 0;
		foreach (PlayerController player in m_Players)
		{
			if (!player.m_IsAI)
				kills += player.m_Kills;
		}
		return kills;
	}

	/// <summary>
	/// Reminder button: the current challenge's name.
	/// </summary>
	public void ShowReminder()
	{
		if (m_ChallengeRunning)
			ChallengeUI.ShowChallengeReminder(true, CurrentChallenge.name, _reminderTime);
	}

	public Coroutine StartManagedCoroutine(IEnumerator routine)
	{
		return StartCoroutine(routine);
	}

	public void StopManagedCoroutine(IEnumerator routine)
	{
		StopCoroutine(routine);
	}

	public void DelayAction(float _delay, System.Action act)
	{
		StartCoroutine(Wait(_delay, act));
	}

	IEnumerator Wait(float _seconds, System.Action operation)
	{
		yield return new WaitForSeconds(_seconds);
		operation();
	}
}
