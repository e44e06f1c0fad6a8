/*
 * Turns particle hits from objects tagged BloodSplat into blood splat sprites on this surface's
 * collider. OnParticleCollision averages one call's collision events into a single point and
 * normal, picks a size set from the hit count, and spawns a straight sprite facing the snapped
 * normal. ClampToCorners then swaps in a mirrored corner sprite when the splat pokes past the
 * collider's edges. Every splat is kept in activeSplats, so later hits that land on an earlier
 * splat grow it and step it up to the next size set. Start must run first, since it loads the
 * prefab and BloodData and fetches the collider.
 */
using UnityEngine;
using System.Collections.Generic;

public class BloodSplatter : MonoBehaviour {
    //script for when the surface has a blood effect system
    //alters the blop appearance by using the origin point and the velocity of the attacker
    public ParticleCollisionEvent[] collisionEvents;

    ParticleSystem part;
    GameObject splatPrefab;
    BloodData bloodSplatData;
    Collider coll;

    int size;

    /// <summary>
    /// Holds one entry per splat spawned here; entries are only ever added, and each stored size is
    /// an index into bloodSplatData.bloodSets.
    /// </summary>
    List<BloodSplatData> activeSplats = new List<BloodSplatData>();

    void Start()
    {
        //pool loading
        splatPrefab = (GameObject)Resources.Load("BloodSplat");
        bloodSplatData = (BloodData)Resources.Load("Blood Data");
        
        coll = GetComponent<Collider>();

        part = GetComponent<ParticleSystem>();

        // This starting buffer of 16 events is replaced by a larger array in OnParticleCollision
        // whenever the emitter reports that it needs more.
        collisionEvents = new ParticleCollisionEvent[16];
    }

    Sprite IncreaseSize(Sprite s)
    {
        float width = s.rect.width;

        Debug.Log(width);

        return s;
    }

    /// <summary>
    /// Compares the new sprite's bounds with the collider bounds widened by 0.1. On each side it
    /// overhangs, the splat is moved onto that edge of the unexpanded collider bounds and a random
    /// corner sprite from the same size set replaces the straight one. Left keeps x scale 1 and
    /// right flips it to -1; bottom gives y -1 and top gives y 1, so a top overhang checked later
    /// overrides a bottom one.
    /// </summary>
    void ClampToCorners(GameObject newSplat, SpriteRenderer newSplatSprite, int splatSize, Bounds enlargeBounds)
    {
        //clamps splatter to a cornered sprite
        Vector3 newSplatPosition = newSplat.transform.position;
        bool corner = false;

        int x_flip = 1;
        int y_flip = 1;

        if (newSplatSprite.bounds.min.x < enlargeBounds.min.x)
        {
            corner = true;
            newSplatPosition.x = coll.bounds.min.x;
        }
        if (newSplatSprite.bounds.max.x > enlargeBounds.max.x)
        {
            corner = true;
            x_flip = -1;
            newSplatPosition.x = coll.bounds.max.x;
        }
        if (newSplatSprite.bounds.min.y < enlargeBounds.min.y)
        {
            corner = true;
            y_flip = -1;
            newSplatPosition.y = coll.bounds.min.y;
        }
        if (newSplatSprite.bounds.max.y > enlargeBounds.max.y)
        {
            corner = true;
            y_flip = 1;
            newSplatPosition.y = coll.bounds.max.y;
        }
        if (corner)
        {
            newSplat.transform.position = newSplatPosition;
            // Scale is set outright here, replacing whatever scale the spawned instance had.
            newSplat.transform.localScale = new Vector3(x_flip, y_flip, 1f);
            newSplatSprite.sprite = bloodSplatData.bloodSets[splatSize].corner[Random.Range(0, bloodSplatData.bloodSets[splatSize].corner.Length)];
        }
    }

    void OnParticleCollision(GameObject other)
    {
        //overiding this to check when another object enters the splat

        //check if the other objects tag is set to BloodSplat
        if (other.tag == "BloodSplat")
        {
            //get its particle system
            part = other.GetComponent<ParticleSystem>();

            if (part != null)
            {
                //use an array o collision events to query for collisions
                int safeLength = part.GetSafeCollisionEventSize();

                // The buffer only ever grows, because GetCollisionEvents fills at most the array's
                // length and a smaller array would drop events.
                if (collisionEvents.Length < safeLength)
                { 
                    collisionEvents = new ParticleCollisionEvent[safeLength];
                }
                
                int numCollisionEvents = part.GetCollisionEvents(gameObject,collisionEvents);

                Vector3 origin = Vector3.zero;
                Vector3 velocity = Vector3.zero;
                Vector3 normal = Vector3.zero;

                // The square root damps the size: 1 to 3 events give 1, 4 to 8 give 2, and 9 to 15
                // give 3.
                int newSplatSize = (int)Mathf.Sqrt(numCollisionEvents);

                //check for valid collision
                if (numCollisionEvents > 0)
                {
                    // Clamped to the number of sets and then made zero-based: with 9 events and 5
                    // sets, min(3,5)-1 = 2, while a single event gives set 0.
                    newSplatSize = Mathf.Min(newSplatSize, bloodSplatData.bloodSets.Length) - 1;

                    //average all the collisions points occured
                    for (int i = 0; i < numCollisionEvents; i++)
                    {
                        origin += collisionEvents[i].intersection;
                        velocity += collisionEvents[i].velocity;
                        normal += collisionEvents[i].normal;
                    }

                    //use those averages to create the actua spash with rotaion axis placed
                    origin /= numCollisionEvents;
                    velocity /= numCollisionEvents;
                    normal /= numCollisionEvents;

                    // Keeps the averaged x and y but places the splat at this surface's own depth.
                    origin = new Vector3(origin.x, origin.y, transform.position.z);

                    Vector3 splatNormal = new Vector3(Mathf.Abs(normal.x), Mathf.Abs(normal.y));

                    // Snaps the averaged normal to its dominant axis, with ties going to y, so
                    // (0.3,-0.8) becomes (0,-1,0) and LookRotation turns the sprite's up toward
                    // that edge.
                    if (splatNormal.x > splatNormal.y)
                    {
                        normal = new Vector3(Mathf.Sign(normal.x), 0, 0);
                    }
                    else
                    {
                        normal = new Vector3(0, Mathf.Sign(normal.y), 0);
                    }

                    GameObject newSplat = ObjectPoolController.Instantiate(splatPrefab, origin, Quaternion.LookRotation(Vector3.forward, normal));

                    SpriteRenderer newSplatSprite = newSplat.GetComponent<SpriteRenderer>();

                    newSplatSprite.sprite = bloodSplatData.bloodSets[newSplatSize].straight[Random.Range(0, bloodSplatData.bloodSets[newSplatSize].straight.Length)];
                    
                    // Passes the new splat's transform to the SpriteMask found under this object's
                    // parent, which may be this object or a sibling.
                    transform.parent.GetComponentInChildren<SpriteMask>().updateSprites(newSplat.transform);

                    // Bounds is a struct, so expanding this copy by 0.1 leaves the collider's own
                    // bounds untouched.
                    Bounds enlargeBounds = coll.bounds;

                    enlargeBounds.Expand(0.1f);

                    ClampToCorners(newSplat, newSplatSprite, newSplatSize, enlargeBounds);

                    // The splat is added before the scan below, so the one just spawned is also
                    // tested against origin.
                    activeSplats.Add(new BloodSplatData(newSplatSprite, newSplatSize));
                    
                    //Using our current arrays of splats, check if some of the previous splats are underneath this one
                    foreach (BloodSplatData previousSplat in activeSplats)
                    {
                        // If any overlapping splat is already larger than the collider on either
                        // axis, the whole method returns and no later splats in the list are grown
                        // on this hit.
                        if (previousSplat.spriteRenderer.bounds.Contains(origin))
                        {
                            if (previousSplat.spriteRenderer.bounds.size.y > coll.bounds.size.y ||
                                previousSplat.spriteRenderer.bounds.size.x > coll.bounds.size.x)
                            {
                                return;
                            }
                            // Growth per hit is 0.1 per size index, so a set-0 hit grows nothing
                            // and a size-2 hit adds 0.2 to x and y.
                            float scale = 0.1f * newSplatSize;

                            //enlarge the sprite's scale to create the 'blob' effect
                            previousSplat.spriteRenderer.transform.localScale += new Vector3(scale, scale);

                            // Past scale 2, the splat moves up one size set with a fresh straight
                            // sprite at scale 1, and at the largest set it is held at 2. For
                            // example, starting from 1, six size-2 hits reach 2.2 and trigger the
                            // step.
                            if (previousSplat.spriteRenderer.transform.localScale.x > 2f)
                            {
                                if (previousSplat.size < bloodSplatData.bloodSets.Length - 1)
                                {
                                    previousSplat.size += 1;
                                    previousSplat.spriteRenderer.sprite = bloodSplatData.bloodSets[previousSplat.size].straight[Random.Range(0, bloodSplatData.bloodSets[previousSplat.size].straight.Length)];

                                    previousSplat.spriteRenderer.transform.localScale = Vector3.one;
                                }
                                else
                                {
                                    previousSplat.spriteRenderer.transform.localScale = Vector3.one * 2f;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Pairs a splat's renderer with its size-set index, and the index is raised in place when the
    /// splat grows.
    /// </summary>
    private class BloodSplatData
    {
        public SpriteRenderer spriteRenderer;
        public int size;

        //a convenient class for storing some blood data
        public BloodSplatData(SpriteRenderer sr, int s)
        {
            spriteRenderer = sr;
            size = s;
        }
    }
}
