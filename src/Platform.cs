/*
 * Prepares a platform when it wakes: it tints the sprite grey from the game's dark colour, adds a
 * child 3D box sized to the sprite for blood splatter hits, and adds a sprite mask that uses the
 * same sprite. It then moves 2D collision onto a child on the "Platforms" layer. GetBounds reads
 * whichever collider ends up in coll.
 */
using UnityEngine;

public class Platform : MonoBehaviour
{
  public enum MaterialTypes
  {
    none,
    metal,
    concrete,
    wood
  }
  /// <summary>
  /// Entries follow the enum order, so casting a MaterialTypes value to int indexes its name here.
  /// </summary>
  public static string[] materialStrings = new string[] {
    "none",
    "metal",
    "concrete",
    "wood"
  };

  public MaterialTypes _materialType;

  public float quality;


  protected Collider2D coll;

  private void Awake()
  {
    coll = GetComponent<Collider2D>();

    SpriteRenderer spriteRend = GetComponent<SpriteRenderer>();
    // The grey level is the dark colour's red channel plus 0.1, so a red of 0.2 gives an opaque
    // grey of 0.3.
    float col = Game.inst.m_DarkColour.r + 0.1f;
    spriteRend.color = new Color(col, col, col, 1f);


    GameObject bloodColObj = new GameObject("BloodCollision");
    bloodColObj.layer = LayerMask.NameToLayer("BloodCollision");
    bloodColObj.transform.SetParent(transform);
    bloodColObj.transform.position = transform.position;
    bloodColObj.transform.rotation = transform.rotation;
    bloodColObj.AddComponent<BloodSplatter>();
    BoxCollider bloodSplatterCol = bloodColObj.AddComponent<BoxCollider>();
    bloodSplatterCol.size = spriteRend.bounds.size;
    // Sprite bounds give the box width and height, and its depth is set to 10.
    bloodSplatterCol.size = new Vector3(bloodSplatterCol.size.x, bloodSplatterCol.size.y, 10f);



    GameObject bloodMaskObj = new GameObject("BloodMask");
    bloodMaskObj.transform.SetParent(transform, false);
    SpriteMask mask = bloodMaskObj.AddComponent<SpriteMask>();
    mask.type = SpriteMask.Type.Sprite;
    mask.sprite = spriteRend.sprite;



    /// 2D Convert
    BoxCollider2D boxCol2 = GetComponent<BoxCollider2D>();
    PolygonCollider2D polyCol2 = GetComponent<PolygonCollider2D>();
    // With both colliders present, the box is copied to the child and then destroyed. With only a
    // polygon, it is copied but the original stays.
    if (polyCol2 != null && boxCol2 != null)
    {
      if(boxCol2.isTrigger)
      {
        Debug.LogError("Platform collision is trigger, this may cause issues!");
      }

      GameObject col2Obj = new GameObject("2DCollision");
      col2Obj.layer = LayerMask.NameToLayer("Platforms");
      col2Obj.transform.SetParent(transform, false);
      col2Obj.transform.localPosition = Vector3.zero;
      BoxCollider2D col2 = col2Obj.AddComponent<BoxCollider2D>();
      col2.offset = boxCol2.offset;
      col2.size = boxCol2.size;

      // The original box is destroyed here, so coll moves to its copy if it was that box.
      if (coll == boxCol2)
        coll = col2;
      Destroy(boxCol2);
    }
    else if (polyCol2 != null && boxCol2 == null)
    {
      GameObject col2Obj = new GameObject("2DCollision");
      col2Obj.layer = LayerMask.NameToLayer("Platforms");
      col2Obj.transform.SetParent(transform, false);
      col2Obj.transform.localPosition = Vector3.zero;
      PolygonCollider2D col2 = col2Obj.AddComponent<PolygonCollider2D>();
      col2.points = polyCol2.points;
      col2.offset = polyCol2.offset;
    }
  }

  public Bounds GetBounds()
  {
    // Uses the collider found in Awake, or its child copy if that box was replaced.
    return coll.bounds;
  }
}
