using System;
using UnityEngine;
using System.Collections.Generic;
using Platfighter;
using UnityEngine.UI;
using InControl;
using DG.Tweening;

public class CharacterSelect : MonoBehaviour
{//script for the character select lobby
	
	public int m_ActivePlayers;							//number of active players into the lobby
	public Material m_DarkMaterial;						//Material for the dark team
	public Material m_LightMaterial;					//Material for the light team
	public CharacterPanel[] m_Panels;					//Collection of panels which have each player's needed components to show on UI
	public Sprite[] m_AvailableSprites;					//Sprite available characters

	[HideInInspector]
	public List<PlayerCharacter> m_SelectedCharacters;	//Contains the player choices as reference for the next scenes

	public Color m_StartColour;							//Panel color when the player joins in
	public Color m_DoneColour;							//When the player is done (ready)

	public GameObject m_PressStartText; 				//Shows when Ready!

    private List<InputDevice> m_TakenControls;          //Each player's device (Keyboard or controller)

	private bool m_IsSelectingCharacter;

	private ControlBindings controls;	

	public string _defaultText = 				//Default backdrop text
		"Press jump\nTo join";
	public string _teamSelectedText = 			//Team Selected text
		"<size=32>Team</size>\n<size=64>{0}</size>";
	public string _readyText = 					//Ready text
		"Ready";
	
	private bool[] m_VKeyDown = new bool[4]; 			// array of keyboard
	private bool[] m_HKeyDown = new bool[4];			// key inputs

    #region Mono Methods
    /// <summary>
    /// Player object which holds each player's constituent properties
    /// </summary>
    public class PlayerCharacter : ICloneable<PlayerCharacter> {
		public bool m_IsReady;						//check if the player is done with the character bait
        public bool m_IsActive;						//player is currently active in the lobby

        public int m_CurrentCharacter;				//Id of current character prefab from pool of characters
		public int m_CurrentTaunt;					//Id of current taunt animation from the list of taunts (not yet implemented)

		public Sprite m_PlayerSprite;				//Convert character to sprite for ingame

		public GameObject m_CharacterPrefab;		//Reference for the character prefab

		public PlayerSetup.ETEAM m_Team;			//Enum referencing character's team

		public InputDevice m_InputDevice;           //Keyboard or Controller

        public int m_ID;							//character ID

        public PlayerCharacter() { }
        /// <summary>
        /// Constructor for creating a reference object
        /// </summary>
        /// <param name="pc"></param>
        public PlayerCharacter(PlayerCharacter pc) {
		    m_IsReady = pc.m_IsReady;
            m_IsActive = pc.m_IsActive;
            m_CurrentCharacter = pc.m_CurrentCharacter;
		    m_CurrentTaunt = pc.m_CurrentTaunt;
		    m_PlayerSprite = pc.m_PlayerSprite;
		    m_CharacterPrefab = pc.m_CharacterPrefab;
		    m_Team = pc.m_Team;
            m_InputDevice = pc.m_InputDevice;
            m_ID = pc.m_ID;
        }

        public PlayerCharacter Clone()
        {
            return new PlayerCharacter(this);
        }
	}

	/// <summary>
	/// Builds one PlayerCharacter per panel, so m_Panels.Length sets how many slots exist;
	/// m_TakenControls is sized for four and is indexed by slot id.
	/// </summary>
	void Start()
	{
     
		controls = ControlBindings.CreateWithDefaultBindings();
		controls.Device = null;
		m_SelectedCharacters = new List<PlayerCharacter>(4); // array from max players in this case 4
		m_TakenControls = new List<InputDevice>{null,null,null,null};

		for(int i = 0; i < m_Panels.Length; ++i)
		{
			PlayerCharacter pc = new PlayerCharacter();

			// Alternates default teams by slot: even slots get team value 1, odd slots get 0, so
			// slots 0 and 1 start on opposite teams.
			pc.m_Team = (PlayerSetup.ETEAM)(1-(i%2));

			m_SelectedCharacters.Add(pc);
			
			// Slots at index m_ActivePlayers or above start with the join prompt; lower slots
			// start filled in.
			if(i > m_ActivePlayers-1)
			{
				ActivatePanel(i,false);
			}else{
				ActivatePanel(i,true);
			}
			
		}

		// Only the scene named "CharacterSelect" counts as selecting a character; any other scene
		// that uses this script leaves the flag false.
		m_IsSelectingCharacter = Application.loadedLevelName.Equals("CharacterSelect") ? true :false;
	}

	/// <summary>
	/// Resets the slot's portrait to the character whose index equals the slot id, so each slot
	/// needs a matching entry in _characterSetups.
	/// </summary>
	private void ActivatePanel(int player_id,bool active)
	{
		PlayerCharacter pc = m_SelectedCharacters[player_id];
		pc.m_CurrentCharacter = player_id;
		
		SetCharacter(player_id,pc.m_CurrentCharacter);
		
		// Team values are used as brightness, 0 or 1, and the portrait gets the opposite shade of
		// its team.
		float opp_color = 1f - (int)m_SelectedCharacters[player_id].m_Team;
		
		m_Panels[player_id]._portrait.gameObject.SetActive(active);
		m_Panels[player_id]._portrait.color = new Color(opp_color,opp_color,opp_color,1f);
		
		ShowHideArrows(player_id,active);
		
		if(active)
		{
			// Outside multiplayer every joined panel takes slot 0's team, so solo partners always
			// share player one's side.
			if(!Game.inst.m_IsMultiplayer)
				m_SelectedCharacters[player_id].m_Team = m_SelectedCharacters[0].m_Team;
			ChangePanelColor(player_id,Game.inst.m_IsMultiplayer || player_id == 0  ? m_SelectedCharacters[player_id].m_Team :  
			                 m_SelectedCharacters[0].m_Team);

			m_Panels[player_id]._textField.text = string.Format(_teamSelectedText,Game.inst._teamNames[(int)
			                                                     m_SelectedCharacters[Game.inst.m_IsMultiplayer || 
			                                                     player_id == 0 ? player_id : 0].m_Team]);
		}
		else
		{
			m_Panels[player_id]._textField.text = _defaultText;
		}
	}
	
	/// <summary>
	/// Team 1 gives a white portrait, backdrop and arrows on a black panel and text; team 0 gives
	/// the reverse.
	/// </summary>
	private void ChangePanelColor(int player_id,PlayerSetup.ETEAM team)
	{
		float pc_color = (int)team;
		float opp_color = 1f - (int)team;
		Color color = new Color(pc_color,pc_color,pc_color,1f);
		Color opp = new Color(opp_color,opp_color,opp_color,1f);
		m_Panels[player_id].m_Image.color = opp;
		m_Panels[player_id]._portrait.color = color;
		m_Panels[player_id]._textBackdrop.color = color;
		m_Panels[player_id]._textField.color = opp;
		
		foreach(var image in m_Panels[player_id]._arrowsUDLR)
		{
			image.color = color;
		}
	}

	/// <summary>
	/// Wraps around: after the last character comes index 0. Ready players can't change character.
	/// </summary>
	public void NextCharacter(int player_id)
	{
		if(!m_SelectedCharacters[player_id].m_IsReady)
		{
			PlayerCharacter pc = m_SelectedCharacters[player_id];
			
			if(pc.m_CurrentCharacter < Game.inst._characterSetups.Length - 1)
			{
				++pc.m_CurrentCharacter;
				
				SetCharacter(player_id,pc.m_CurrentCharacter);
				
			}else{
				pc.m_CurrentCharacter = 0;
				
				SetCharacter(player_id,pc.m_CurrentCharacter);
			}
		}
	}

	/// <summary>
	/// Wraps around from index 0 to the last character.
	/// </summary>
	public void PreviousCharacter(int player_id) 
	{
		if(!m_SelectedCharacters[player_id].m_IsReady)
		{
			PlayerCharacter pc = m_SelectedCharacters[player_id];
			
			if(pc.m_CurrentCharacter > 0 )
			{
				--pc.m_CurrentCharacter;
				
				SetCharacter(player_id,pc.m_CurrentCharacter);
				
			}else{
				pc.m_CurrentCharacter = Game.inst._characterSetups.Length - 1;
				
				SetCharacter(player_id,pc.m_CurrentCharacter);
			}
		}
	}

	/// <summary>
	/// Sets the character.
	/// </summary>
	/// <param name="character_id">Character id.</param>
	public void SetCharacter(int player_id, int character_id)
	{
		// Throws if character_id is outside _characterSetups.
		Sprite new_sprite = Game.inst._characterSetups[character_id].characterSprite;
		m_Panels[player_id]._portrait.sprite = new_sprite;
		m_Panels[player_id]._portrait.SetNativeSize();

		// Converts the sprite pivot from pixels to a 0..1 fraction so the UI image lines up the
		// same way as in the world. For example, pivot x 64 on a 128 px wide sprite gives 0.5.
		m_Panels[player_id]._portrait.GetComponent<RectTransform>().pivot = 
			new Vector2(new_sprite.pivot.x / (new_sprite.bounds.size.x * new_sprite.pixelsPerUnit),
			            new_sprite.pivot.y / (new_sprite.bounds.size.y * new_sprite.pixelsPerUnit));
	}

	private PlayerSetup.ETEAM GetOtherTeam(PlayerSetup.ETEAM _team)
	{
		return (_team == PlayerSetup.ETEAM.DARK) ? PlayerSetup.ETEAM.LIGHT : PlayerSetup.ETEAM.DARK;
	}

	/// <summary>
	/// Sets the colour of the character select background.
	/// </summary>
	public void NextColour(int player_id) { 
		// In multiplayer each player swaps only their own team. Otherwise only player one can
		// swap, and the change is copied to every active slot; other players' presses do nothing.
		if(!m_SelectedCharacters[player_id].m_IsReady)
		{		
			PlayerCharacter pc = m_SelectedCharacters[player_id];
			
			if(Game.inst.m_IsMultiplayer)
			{
				pc.m_Team = GetOtherTeam(pc.m_Team);
				// Change the team of selected character and changes the color again
				ChangePanelColor(player_id,pc.m_Team);
				// Renders the team text
				m_Panels[player_id]._textField.text = string.Format(_teamSelectedText,Game.inst._teamNames[(int)
				                                                    m_SelectedCharacters[player_id].m_Team]);
			}else if (player_id == 0) {
			
				pc.m_Team = GetOtherTeam(pc.m_Team);
			
				for (int i = 0 ; i< m_SelectedCharacters.Count ; i++) {
					if(m_SelectedCharacters[i].m_IsActive) {
						m_SelectedCharacters[i].m_Team = pc.m_Team;
						ChangePanelColor(m_SelectedCharacters[i].m_ID,pc.m_Team);
						
						m_Panels[i]._textField.text = string.Format(_teamSelectedText,Game.inst._teamNames[(int)
						                                            m_SelectedCharacters[0].m_Team]);
					}
				}
			}
		}
	}

	public void NextTaunt(int player_id) { }

	public void PreviousTaunt(int player_id) { }

	/// <summary>
	/// Remove a player from the selection
	/// </summary>
	/// <param name="player_id">Player identifier.</param>
	public void RemoveChallenger(int player_id)
	{
		// Doesn't clear the slot's ready or active flags; Update does that before calling this.
		--m_ActivePlayers;
		
		ActivatePanel(player_id,false);
	}

	/// <summary>
	/// Add a player to the selection
	/// </summary>
	/// <param name="player_id">Player identifier.</param>
	public void NewChallenger(int player_id)
	{
		++m_ActivePlayers;
		
		ActivatePanel(player_id,true);
	}
	
	private void ShowHideArrows(int player_id,bool show)
	{
		//show or hide the team change arrows

		foreach(var image in m_Panels[player_id]._arrowsUDLR)
		{
			image.enabled = show;
		}
		
	}
	
	/// <summary>
	/// Readies the specified player_id and ready.
	/// </summary>
	/// <param name="player_id">Player identifier.</param>
	/// <param name="ready">If set to <c>true</c> ready.</param>
	public void Ready(int player_id , bool ready)
	{	
		//set player to ready
		m_SelectedCharacters[player_id].m_IsReady = ready;
		
		if(ready)
		{
			ShowHideArrows(player_id ,false);
			
			m_Panels[player_id]._textBackdrop.color = m_DoneColour;
			m_Panels[player_id]._textField.text = _readyText;
		}else{
			ShowHideArrows(player_id ,true);
			
			m_Panels[player_id]._textField.text = string.Format(_teamSelectedText,Game.inst._teamNames[(int)
			                                                    m_SelectedCharacters[player_id].m_Team]);
			ChangePanelColor(player_id,m_SelectedCharacters[player_id].m_Team);
		}
	}
	
	/// <summary>
	/// m_TakenControls starts as four nulls, so a null device counts as taken.
	/// </summary>
	private bool CheckControls(InputDevice device) {

		for(int i = 0; i < m_TakenControls.Count; ++i)
		{
			if(device == m_TakenControls[i])
			{
				return true;
			}
		}	
		
		return false;
	}

	private PlayerCharacter GetCharacterFromControls(InputDevice device)
	{
		for(int i = 0; i < m_SelectedCharacters.Count; ++i)
		{
			if(m_SelectedCharacters[i].m_InputDevice == device)
			{
				return m_SelectedCharacters[i];
			}
		}	
		
		return null;
	}
	
	/// <summary>
	/// A match can start once every joined player is ready. With exactly four joined, both teams
	/// also need a ready player; with fewer, any team mix is allowed.
	/// </summary>
	private bool CheckAvailablePlayers()
	{
		bool[] availableTeams = new bool[2];
		int numPlayers = 0;
		int readyPlayers = 0;
		
		//how many palyers joined in, 
		//do both teams have at least one active player
		for(int i = 0; i < m_SelectedCharacters.Count; ++i)
		{
			if(m_SelectedCharacters[i].m_IsActive)
			{
				++numPlayers;
			}
			
			if(m_SelectedCharacters[i].m_IsReady)
			{
				// Indexes a two-entry array by team value, so team values must stay 0 or 1.
				availableTeams[(int)m_SelectedCharacters[i].m_Team] = true;
				++readyPlayers;
			}
			
		}
		
		bool at = true;
		
		if(numPlayers == 4)
		{
			for(int i = 0; i < availableTeams.Length; ++i)
			{
				at &= availableTeams[i];
			}
		}
		

		if(numPlayers > 0 && numPlayers == readyPlayers && at)
		{
			return true;			
		}
		
		return false;
	}

	/// <summary>
	/// Returns the lowest free slot, or -1 when all slots are taken.
	/// </summary>
	private int GetNextPlayer()
	{
		
		for(int i = 0; i < m_SelectedCharacters.Count; ++i)
		{
			if(!m_SelectedCharacters[i].m_IsActive && !m_SelectedCharacters[i].m_IsReady)
			{
				return i;			
			}
		}
		
		return -1;
	}

	//call during the loop
	void Update() {
		//Enable the control to start the match
		if(CheckAvailablePlayers())
		{
			
			m_PressStartText.SetActive(true);
			
			if(controls.Pause.WasPressed)
			{
                AudioController.Play("sfx_kiru_changescreen");
				Game.inst.PublishCharacters(this);

			}

		}else
		{
			m_PressStartText.SetActive(false);
		}

		//who is currently controlling
		InputDevice device =InputManager.ActiveDevice;
		//fetch the player using the device
		PlayerCharacter pc = GetCharacterFromControls(device);
		
		//back to title if no player is inside and he presses the buton
		if(m_ActivePlayers == 0 && controls.Use.WasPressed)
		{
			
			Application.LoadLevel("TitleScreen");
			return;
			
		}else if(pc != null && controls.Use.WasPressed)
		{
			if(!pc.m_IsReady)
			{
				pc.m_IsActive = false;
				pc.m_InputDevice = null;
				
				// Clearing the device lets the same controller join again later, possibly into a
				// different slot.
				m_TakenControls[pc.m_ID] = null;
				
				RemoveChallenger(pc.m_ID);
			}else{
				Ready(pc.m_ID,false);
			}
			return;

		}
		else if(controls.Jump.WasPressed){

			// Jump from an unused device joins the lowest free slot; Jump from a joined device
			// readies that player.
			if(!CheckControls(device))
			{
				int p_id = GetNextPlayer();
				if(p_id < 0)
				{
					return;
				}
				
				pc = m_SelectedCharacters[p_id];
				pc.m_InputDevice = device;
				pc.m_ID = p_id;
				pc.m_IsActive = true;
				m_TakenControls[p_id] = device;
				
				NewChallenger(p_id);

                AudioController.Play("sfx_kiru_playerenters");

			}
			else
			{	
				Ready(pc.m_ID,true);

                AudioController.Play("sfx_kiru_playerenters");

            }
		}


        // pc may be the player who just joined this frame, so the same press can also move their
        // selection.
        if (pc != null &&
				!pc.m_IsReady)
		{ 
		    if (controls.yAxis.WasPressed)
			{
                AudioController.Play("sfx_kiru_move");
				NextColour(pc.m_ID);
			}
			//horizontal input check
			if (controls.Left.WasPressed)
			{
                AudioController.Play("sfx_kiru_move");
				PreviousCharacter(pc.m_ID);
			}
			
			if (controls.Right.WasPressed)
			{
                AudioController.Play("sfx_kiru_move");
				NextCharacter(pc.m_ID);
			}
		}
	}
	#endregion
}
