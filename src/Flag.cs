/*
 * Runs a team-based capture zone. While players with m_IsCapping set stand in the trigger,
 * OnTriggerStay2D lets a single team drain m_CaptureClock. When the clock goes below zero, the
 * capture is reported to LightProgression and the flag disables itself. Update refills the clock
 * whenever no capture is running, and FixedUpdate clears the once-per-step guard on the drain.
 * PlayColourSlide animates a mask in the capping team's colour to show progress, and the flag's
 * on/off state is shared through SpawnManager.IsFlagActive.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

public class Flag : MonoBehaviour
{
	public GameObject
		m_Mask,
		m_WipeScreen;

	public float
		m_MaskCompleteScale;

	private SpawnManager
		spawnManager;

	private LightProgression
		m_LightProgression;

	/// <summary>
	/// Seconds left to capture; it starts at Game.inst._flagCaptureTime, falls while a capture runs
	/// and climbs back while none does.
	/// </summary>
	private float
		m_CaptureClock;

	private Color
		m_OriginalColour;

	private PlayerSetup.ETEAM
		m_CurrentlyCappingTeam = PlayerSetup.ETEAM.LIGHT - 1;

	private bool
		m_BeingCapped;

	private int
		m_LightCount,
		m_DarkCount;
	
	/// <summary>
	/// Teams with a capping player inside; OnTriggerStay2D adds a team only when the list is empty
	/// or already holds it, so a second team cannot join.
	/// </summary>
	private List<PlayerSetup.ETEAM>
		m_Teams;

	private List<PlayerController>
		m_Players;

	/// <summary>
	/// Limits the clock to one decrement per physics step, however many capping players fire
	/// OnTriggerStay2D; FixedUpdate clears it.
	/// </summary>
	private bool
		m_TimerUpdated;

	/// <summary>
	/// Set to the flag whose capture is running and cleared when a capture completes.
	/// </summary>
	public static Flag
		activeFlag;

	/// <summary>
	/// Remaining capture time in seconds.
	/// </summary>
	public float CurrentTime()
	{
		return m_CaptureClock;
	}

	void Start()
	{
		m_Teams = new List<PlayerSetup.ETEAM>();
		m_Players = new List<PlayerController>();
		m_CaptureClock = Game.inst._flagCaptureTime;
		m_OriginalColour = GetComponent<SpriteRenderer>().color;
		spawnManager = FindObjectOfType<SpawnManager>();
		m_LightProgression = FindObjectOfType<LightProgression>();
		// The flag starts hidden with its collider off; this needs spawnManager and
		// m_OriginalColour assigned above.
		EnableFlag(false);
	}

	void OnTriggerEnter2D(Collider2D coll)
	{
	}

	void OnTriggerStay2D(Collider2D coll)
	{
		if (coll.gameObject.tag.Equals("Player"))
		{

			PlayerController _pc =
				coll.gameObject.GetComponent<PlayerController>();
		    if (_pc.m_IsCapping)
			{
				// A player gets in only when no team holds the flag or its own team does;
				// otherwise control falls through to the removal code below.
				if((m_Teams.Contains(_pc.m_Team) == true) ||(m_Teams.Count == 0))
				{

					if(!_pc.IsDead()&&spawnManager.IsFlagActive){
						AddTeam(_pc.m_Team);
						if (m_Teams.Count == 1)
						{
							if (!m_BeingCapped)
							{
								// The first stay by a team other than the last one only switches
								// team and resets the clock and mask; the capture itself starts on
								// the next stay.
								if (m_CurrentlyCappingTeam != _pc.m_Team)
								{
									m_CurrentlyCappingTeam = _pc.m_Team;
									m_CaptureClock = Game.inst._flagCaptureTime;
									HardResetFlag();
								}
								else
								{
									_pc.m_ActiveCapping = true;
									PlayColourSlide(_pc.m_Team, true);
									m_BeingCapped = true;
									activeFlag = this;
									AddPlayer(_pc);
								}
							}
							else
							{
								bool light = _pc.m_Team == PlayerSetup.ETEAM.LIGHT;

								// Completion reports the capture, clears every list and count, and
								// disables the flag.
								if (m_CaptureClock < 0 && spawnManager.IsFlagActive)
								{
									m_LightProgression.ShowLightProgression(light,_pc.m_IsAI);
									AudioController.Play("sfx_kiru_captureflag", transform);
									m_BeingCapped = false;
									activeFlag = null;
									spawnManager.IsFlagActive = false;
									m_DarkCount = 0;
									m_LightCount = 0;
									m_Teams.Clear();
									m_Players.Clear();
									EnableFlag(false);

									_pc.m_ActiveCapping = false;
								}
								else if (!m_TimerUpdated)
								{
									m_TimerUpdated = true;
									m_CaptureClock -= Time.deltaTime;
								}
							}
						}
						// The return skips the removal below for a valid capping player.
						return;
					}
				}
			}

			// Reached when the player is not capping, is dead, the flag is inactive, or another
			// team holds it; the team is dropped only when none of its players is still listed.
			RemovePlayer(_pc);
			bool check = false;
			for(int i=0;i<m_Players.Count;i++)
			{
				if(m_Players[i].m_Team==_pc.m_Team)
				{
					check = true;
				}
			}
			if(!check){
				RemoveTeam(_pc.m_Team);
				_pc.m_ActiveCapping = false;
				if(m_Teams.Count == 0&& m_BeingCapped)
				{
					StopCapture();
				}
			}
		}
	}

	void OnTriggerExit2D(Collider2D coll)
	{
		if (coll.gameObject.tag.Equals("Player"))
		{
            PlayerExitFlag(coll);
		}
	}

	void FixedUpdate()
	{
		m_TimerUpdated = false;
	}

	void Update() 
	{
		if (!m_BeingCapped)
		{
			// Example: with a capture time of 5 and the clock at 2, the clock takes about 3
			// seconds to refill and is then clamped to 5.
			if (m_CaptureClock < Game.inst._flagCaptureTime)
			{
				m_CaptureClock += Time.deltaTime;
			}
			else
			{
				m_CaptureClock = Game.inst._flagCaptureTime;
			}
		}
	}

	private void UpdatePlayerCount(PlayerSetup.ETEAM _team, int change)
	{
		if (_team == PlayerSetup.ETEAM.LIGHT)
		{
			m_LightCount += change;
			// Clamped so that a decrement at zero leaves 0 rather than -1.
			m_LightCount = Mathf.Max(m_LightCount, 0);
		}
		else
		{
			m_DarkCount += change;
			m_DarkCount = Mathf.Max(m_DarkCount, 0);
		}
	}

	private void AddTeam(PlayerSetup.ETEAM _team)
	{
		if (!IsTeamAlreadyCapping(_team))
		{
			m_Teams.Add(_team);
		}
	}

	private void RemoveTeam(PlayerSetup.ETEAM _team)
	{
        if (IsTeamAlreadyCapping(_team))
        {
			m_Teams.Remove(_team);
		}
	}

	private void AddPlayer(PlayerController pc)
	{
		for (int i = 0; i < m_Players.Count; i++ )
		{
			if (m_Players[i].Equals(pc))
			{
				return;
			}
		}
		m_Players.Add(pc);
	}

	private void RemovePlayer(PlayerController pc)
	{
		if(m_Players.Contains(pc))
			m_Players.Remove(pc);
	}

	private void StopCapture()
	{
		m_BeingCapped = false;
		PlayColourSlide(m_CurrentlyCappingTeam, false);
	}

	private void PlayerExitFlag(Collider2D coll)
	{
		PlayerController pc = coll.gameObject.GetComponent<PlayerController>();
		PlayerSetup.ETEAM team = coll.gameObject.GetComponent<PlayerController>().m_Team;
		if(pc)
		{
			m_Players.Remove( coll.gameObject.GetComponent<PlayerController>());
			pc.m_ActiveCapping = false;
			UpdatePlayerCount(team, -1);
		}
		bool check = false;
		for(int i =0;i<m_Players.Count;i++)
		{
			if(m_Players[i].m_Team==team)
			{
				check = true;
			}
		}
		if(!check)
		{
			RemoveTeam(coll.gameObject.GetComponent<PlayerController>().m_Team);
		}

		// StopCapture runs here even if no capture was active, which slides the mask down.
		if (m_Teams.Count == 0)
			StopCapture();
	}

	private void PlayFlagColourFade(PlayerSetup.ETEAM _team)
	{
		Color c = _team == PlayerSetup.ETEAM.LIGHT ? Color.white : Color.black;

		GetComponent<SpriteRenderer>().DOColor(c, Game.inst._flagCaptureTime);
	}

	private void PlayColourSlide(PlayerSetup.ETEAM _team, bool slide_up)
	{
		Color c = _team == PlayerSetup.ETEAM.LIGHT ? Color.white : Color.black;

		m_WipeScreen.GetComponent<SpriteRenderer>().color = c;

		float 
			pos = 0f,
			maskScale = Game.inst._flagCaptureTime - m_CaptureClock;
		if (slide_up)
		{
			maskScale = m_CaptureClock;
			pos = m_MaskCompleteScale;
		}

		// Killing the opposite-direction tween by id keeps only one slide running.
		DOTween.Kill(slide_up ? "down" : "up", false);
		// The tween is speed-based, so a full slide takes _flagCaptureTime: with
		// m_MaskCompleteScale 2 and a capture time of 4, the mask moves 0.5 per second. Sliding
		// down targets 0 from wherever the mask currently is.
		m_Mask.transform.DOScaleY(pos, m_MaskCompleteScale / Game.inst._flagCaptureTime).SetSpeedBased(true).SetId(slide_up ? "up" : "down");
	}

	/// <summary>
	/// Stops both slides and snaps the mask to empty without animating.
	/// </summary>
	private void HardResetFlag()
	{
		DOTween.Kill("up", false);
		DOTween.Kill("down", false);
		Vector3 scale = m_Mask.transform.localScale;

		scale.y = 0f;
		m_Mask.transform.localScale = scale;
	}

	private bool IsTeamAlreadyCapping(PlayerSetup.ETEAM _team)
	{
		for (int i = 0; i < m_Teams.Count; i++)
		{
			if (m_Teams[i] == _team)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Returns the flag to a fresh state: full clock, rewound tweens, empty mask and original
	/// colour. _enable also toggles the sprite, collider, wipe screen and
	/// SpawnManager.IsFlagActive.
	/// </summary>
	public void EnableFlag(bool _enable)
	{
		m_CaptureClock = Game.inst._flagCaptureTime;
		spawnManager.IsFlagActive = _enable;
		DOTween.Rewind(GetComponent<SpriteRenderer>(), true);
		DOTween.Rewind(m_Mask.transform, true);

		HardResetFlag();
		m_Mask.transform.localScale = new Vector3(m_Mask.transform.localScale.x, 0f);
		GetComponent<SpriteRenderer>().color = m_OriginalColour;
		GetComponent<SpriteRenderer>().enabled = _enable;
		GetComponent<BoxCollider2D>().enabled = _enable;
		m_WipeScreen.GetComponent<SpriteRenderer>().enabled = _enable;
	}

}
