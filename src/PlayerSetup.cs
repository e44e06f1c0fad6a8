using UnityEngine;

/// <summary>
/// One player slot's setup: team, selection colour and the chosen character.
/// </summary>
[System.Serializable]
public class PlayerSetup
{
	public enum ETEAM
	{
		LIGHT = 0,
		DARK = 1
	}

	public ETEAM team;
	public Color selectionColor = Color.white;	//debug colour of the fighter

	[HideInInspector]
	public CharacterSetup characterRef;			//set when the players are published
}

/// <summary>
/// A playable character: its portraits and the fighter prefab Game spawns.
/// </summary>
[System.Serializable]
public class CharacterSetup
{
	public Sprite characterSprite;				//character select portrait, winners' portrait
	public Sprite resultsScreenSprite;			//results screen panel
	public GameObject characterPrefab;			//fighter with PlayerController (and AI)
}
