using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// No platform trophy service here: keeps each player's awards and logs them.
/// </summary>
public static class TrophyManager
{
	public enum Trophy
	{
		NoLoseCapture
	}

	public static Dictionary<int, List<Trophy>> m_Awards = new Dictionary<int, List<Trophy>>();

	public static void AwardTrophy(Trophy trophy, int playerIndex)
	{
		if (!m_Awards.ContainsKey(playerIndex))
			m_Awards[playerIndex] = new List<Trophy>();
		if (m_Awards[playerIndex].Contains(trophy))
			return;
		m_Awards[playerIndex].Add(trophy);
		Debug.Log("Trophy " + trophy + " awarded to player " + (playerIndex + 1));
	}
}
