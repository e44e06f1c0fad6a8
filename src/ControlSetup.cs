/*
 * Holds the input axis and button names for one player and maps a button name back to the game
 * action it is bound to.
 */
using UnityEngine;

/// <summary>
/// Another Game Options NOT in use yet
/// </summary>
[System.Serializable]
public class ControlSetup {
	//good for modifying player controls
	//probably not used yet
	public enum ButtonType {
		/// <summary>
		/// Starting at -1 makes none the no-match value and lets the real actions count from 0.
		/// </summary>
		none = -1,
		jump,
		attack,
		stealth,
		useObject,
		capture,
		reminder
	};
	public string hAxis;
	public string vAxis;
	public string jumpButton;
	public string attackButton;
	public string stealthButton;
	public string objectButton;
	public string captureFlagButton;	
	public string cycleObjectAxis;		
	public string pingMarker;			
	public string showReminder;			
	
	/// <summary>
	/// Checks the fields in a fixed order, so if two fields hold the same name, the earlier action
	/// wins. A name matching only hAxis, vAxis, cycleObjectAxis or pingMarker returns none.
	/// </summary>
	public ButtonType getButtonType(string button) {
		if(button == jumpButton) return ButtonType.jump;
		if(button == attackButton) return ButtonType.attack;
		if(button == stealthButton) return ButtonType.stealth;
		if(button == objectButton) return ButtonType.useObject;
		if(button == captureFlagButton) return ButtonType.capture;
		if(button == showReminder) return ButtonType.reminder;
		return ButtonType.none;
	}
}
