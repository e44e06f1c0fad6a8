/*
 * Spawns pickup items into the scene on a randomised timer. Update accumulates time until a delay
 * drawn between m_MinSpawnTime and m_MaxSpawnTime passes. It then calls SpawnItem with either the
 * forced type in OverrideSpawnItem or a random prefab's type. SpawnItem places the prefab at a
 * spawn point chosen by SpawnManager and stores that point's index on the new Item. SpawnCount,
 * m_IsItemActive and the spawn point reservation are released from outside through the public
 * members and FreeSpawnLocation.
 */
using UnityEngine;

public class ItemManager : MonoBehaviour
{
    public int m_MaxSpawnCount = 2;
    public GameObject[] m_ItemTypes;

    [HideInInspector]
    public bool m_IsItemActive;

    public float m_MinSpawnTime;
    public float m_MaxSpawnTime;

    SpawnManager spawnManager;

	float m_RandomisedSpawnTime;
	float m_SpawnClock = 0.0f;
    int m_SpawnCount;
    Item.E_ITEM_TYPE m_OverrideSpawnItem;
    public Item.E_ITEM_TYPE OverrideSpawnItem { get { return m_OverrideSpawnItem; } set { m_OverrideSpawnItem = value; } }
    public int SpawnCount { get { return m_SpawnCount; } set { m_SpawnCount = value; } }
    
    // Use this for initialization
    void Start ()
    {
        ResetItemOverride();
        spawnManager = FindObjectOfType<SpawnManager>();

		// With equal or reversed bounds the delay stays 0, so the first item spawns on the first
		// Update.
		if (m_MinSpawnTime >= m_MaxSpawnTime)
			Debug.Log("SpawnTimes are incorrect");
		else
		{
			m_RandomisedSpawnTime = Random.Range(m_MinSpawnTime, m_MaxSpawnTime);
		}

    }

    public void ResetItemOverride()
    {
        // One below the first enum value marks that no override is set, which Update checks for.
        m_OverrideSpawnItem = Item.E_ITEM_TYPE.SHURIKEN - 1;
    }

    public void SpawnItem(Item.E_ITEM_TYPE item_type)
    {
        // This also restarts the timer with a fresh delay; the count rises once even if several
        // prefabs match.
        m_SpawnCount++;
        m_IsItemActive = true;
        m_SpawnClock = 0f;
		m_RandomisedSpawnTime = Random.Range (m_MinSpawnTime, m_MaxSpawnTime);
        for (int i = 0; i < m_ItemTypes.Length; i++)
        {
            if (m_ItemTypes[i].GetComponent<Item>().m_ItemType == item_type)
            {
                // The index is kept on the Item so that pickup can hand the same spawn point back.
                int index = spawnManager.RandomItemSpawnPointIndex();

				GameObject go = Instantiate(m_ItemTypes[i], spawnManager.GetRandomItemSpawnPoint(index), Quaternion.identity) as GameObject;
                go.GetComponent<Item>().SpawnLocationIndex = index;
            }
        }
        
    }

    public void FreeSpawnLocation(int index)
    {
        spawnManager.FreeSpawnLocation(index);
    }

    public void SpawnRandomItem()
    {
        SpawnItem(m_ItemTypes[Random.Range(0, m_ItemTypes.Length)].GetComponent<Item>().m_ItemType);
    }

    public GameObject GetItemObjecFromType(Item.E_ITEM_TYPE item_type)
    {
        for (int i = 0; i < m_ItemTypes.Length; i++)
        {
            if (m_ItemTypes[i].GetComponent<Item>().m_ItemType == item_type)
            {
                return m_ItemTypes[i];
            }
        }

        return null;
    }

    public Sprite GetSprite(Item.E_ITEM_TYPE item_type)
    {
        for (int i = 0; i < m_ItemTypes.Length; i++)
        {
            GameObject image = m_ItemTypes[i];
            if (m_ItemTypes[i].GetComponent<Item>().m_ItemType == item_type)
            {
                return image.GetComponent<SpriteRenderer>().sprite;
            }
        }

        return null;
    }

    void Update ()
    {
		// Time only advances while no item is active; once the delay passes or an item is active,
		// a spawn happens whenever SpawnCount is below m_MaxSpawnCount.
		if (m_SpawnClock < (m_RandomisedSpawnTime) && !m_IsItemActive)
        {
            m_SpawnClock += Time.deltaTime;
        }
        else if (m_SpawnCount < m_MaxSpawnCount)
        {
			if (m_OverrideSpawnItem != Item.E_ITEM_TYPE.SHURIKEN - 1)
            {
                SpawnItem(m_OverrideSpawnItem);
            }
            else
            {
                SpawnRandomItem();
            }	 
		}


    }
}
