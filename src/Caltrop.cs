/*
 * A caltrop that slows characters on the team opposing its owner. SetStartValues has to run after
 * Awake, since it uses the cached body, to record the owner and, if asked, toss the caltrop. The
 * trigger handler then compares the touched player's team with the owner's. On a hit it slows the
 * player, counts a challenge hit, leaves pooled blood attached to the victim and sends itself back
 * to the pool.
 */
using UnityEngine;

public class Caltrop : MonoBehaviour
{

    public float m_SlowedSpeed = 5f;
    public float m_SlowTime = 1f;

    public GameObject bloodEffect;

    Transform owner;
    Rigidbody2D body;

    void Awake()
    {
        body = GetComponent<Rigidbody2D>();
    }

    public void SetStartValues( Transform o, bool add_force = false )
    {
        owner = o;
        if( add_force )
            body.AddForce( new Vector3( Random.Range( -5f, 5f ), Random.Range( 0f, 5f ) ), ForceMode2D.Impulse );
    }
    public void OnTriggerEnter2D( Collider2D coll )
    {
        // The owner is compared here and dereferenced below, so it must be set before any
        // character touches the caltrop.
        if( coll.gameObject.layer == Layers.characterLayer && coll.transform != owner)
        {
            PlayerController playerController = coll.transform.GetComponent<PlayerController>();

            // Only affect players on a different team than the owner
            if( playerController.m_Team != owner.GetComponent<PlayerController>().m_Team )
            {
                playerController.DoSlowed( m_SlowedSpeed, m_SlowTime );
                Game.inst.IncreaseChallengeCounter( Game.EChallengeTypes.HIT_X_WITH_CALTROPS );

                GameObject blood = ObjectPoolController.Instantiate( bloodEffect, transform.position + new Vector3( 0f, .1f ), Quaternion.identity );
                blood.transform.SetParent( coll.transform );

                // The caltrop is removed only after a hit, so characters on the owner's team can
                // touch it and leave it in place.
                ObjectPoolController.Destroy( gameObject );
            }
        }
    }
}
