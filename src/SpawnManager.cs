using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The level's spawn points for fighters and items; brings the flag up again after a delay
/// whenever none is active during play.
/// </summary>
public class SpawnManager : MonoBehaviour
{
	public Transform[] m_PlayerSpawnPoints;
	public Transform[] m_ItemSpawnPoints;
	public Flag m_Flag;
	public float m_FlagSpawnDelay = 3f;

	[HideInInspector]
	public bool IsFlagActive;

	private bool[] m_TakenItemSpawnPoints;
	private float m_FlagClock;

	void Start()
	{
		m_TakenItemSpawnPoints = new bool[m_ItemSpawnPoints.Length];
		if (m_Flag == null)
			m_Flag = FindObjectOfType<Flag>();
	}

	void Update()
	{
		if (IsFlagActive || m_Flag == null)
		{
			m_FlagClock = 0f;
			return;
		}
		if (!Game.inst._isPlaying)
			return;
		m_FlagClock += Time.deltaTime;
		if (m_FlagClock >= m_FlagSpawnDelay)
		{
			m_FlagClock = 0f;
			m_Flag.EnableFlag(true);
		}
	}

	public Vector3 GetPlayerSpawnPoint(int index)
	{
		return m_PlayerSpawnPoints[index % m_PlayerSpawnPoints.Length].position;
	}

	/// <summary>
	/// A random free item spawn point, now taken; any point when all are taken.
	/// </summary>
	public int RandomItemSpawnPointIndex()
	{
		List<int> free = new List<int>();
		for (int i = 0; i < m_TakenItemSpawnPoints.Length; i++)
		{
			if (!m_TakenItemSpawnPoints[i])
				free.Add(i);
		}
		int index = free.Count > 0 ? free[Random.Range(0, free.Count)] : Random.Range(0, m_ItemSpawnPoints.Length);
		m_TakenItemSpawnPoints[index] = true;
		return index;
	}

	public Vector3 GetRandomItemSpawnPoint(int index)
	{
		return m_ItemSpawnPoints[index].position;
	}

	public void FreeSpawnLocation(int index)
	{
		if (index >= 0 && index < m_TakenItemSpawnPoints.Length)
			m_TakenItemSpawnPoints[index] = false;
	}
}
