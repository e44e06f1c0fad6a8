using UnityEngine;

/// <summary>
/// Pickup in the world; a player can carry only one item at a time.
/// </summary>
public class Item : MonoBehaviour
{
    public enum E_ITEM_TYPE
    {	
		SHURIKEN = 0,
		CALTROPS,
		SMOKE_BOMB
    }

    public E_ITEM_TYPE m_ItemType;
    [HideInInspector]
    public bool m_IsItemPickedUp;

    private ItemManager m_ItemManager;

    /// <summary>
    /// -1 until ItemManager assigns the spawn point this item took.
    /// </summary>
    private int m_SpawnLocationIndex = -1;

    public int SpawnLocationIndex { get { return m_SpawnLocationIndex; } set { m_SpawnLocationIndex = value; } }

	// Use this for initialization
	void Start ()
    {
        m_ItemManager = FindObjectOfType<ItemManager>();
        Utils.EnableSprite(this.gameObject, true);
    }
	
    void OnTriggerEnter2D(Collider2D _coll)
    {
        if (_coll.gameObject.tag.Equals("Player"))
        {
            PlayerController player = _coll.gameObject.GetComponent<PlayerController>();
            // Pickup is ignored while the player already holds an item, and the item stays in the
            // world; an item already picked up is not taken again.
            if (player.m_Items.Count == 0 && !m_IsItemPickedUp)
            {
                // The sprite is hidden and the object is kept, since the player's inventory keeps
                // a reference to this Item.
                Utils.EnableSprite(this.gameObject, false);
                m_IsItemPickedUp = true;
                player.UpdateInventory(this);
                // Frees both the spawn quota and the spawn point, and lets the spawn timer run
                // again.
                m_ItemManager.SpawnCount--;
                m_ItemManager.FreeSpawnLocation(m_SpawnLocationIndex);
                m_ItemManager.m_IsItemActive = false;
				AudioController.Play("sfx_kiru_pickup", player.transform);
            }
            
        }
    }
}
