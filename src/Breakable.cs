using UnityEngine;
using System.Collections.Generic;

public class Breakable : MonoBehaviour
{
	public GameObject m_ParticleEffect;
	public float m_OutwardForce;
	Color m_Colour;

	private void Start()
	{
		m_Colour = new Color();
	}


	public void BreakObject()
	{
		// The effect is spawned unparented at this position, so it outlives the destroyed object.
		GameObject effect = Instantiate( m_ParticleEffect, transform.position, Quaternion.identity ) as GameObject;

		Destroy( gameObject );
	}

    // The directional input is in local space
	public void SliceObject( Vector2 _start, Vector2 _end, bool _fade )
	{
        AudioController.Play( "sfx_kiru_break_wood_01" );
		// Take the colour of this object
		if( GetComponent<SpriteRenderer>() != null )
			m_Colour = GetComponent<SpriteRenderer>().color;
		else if( GetComponent<Renderer>() != null )
			m_Colour = GetComponent<Renderer>().material.color;

		// Get the shapes sliced
		List<SpriteSlicer2DSliceInfo> slicedInfo = new List<SpriteSlicer2DSliceInfo>();
		SpriteSlicer2D.SliceSprite( new Vector3( _start.x, _start.y, 0 ), new Vector3( _end.x, _end.y, 0 ), gameObject, false, 4, ref slicedInfo );

		Vector2 forceDir = Utils.CrossProduct2D( _end - _start ) * m_OutwardForce;

        for( int info_ix = 0; info_ix < slicedInfo.Count; info_ix++ )
		{
            List<GameObject> children = slicedInfo[ info_ix ].ChildObjects;
            // Make sure the order of children is consistent
            children.Sort( ( GameObject o1, GameObject o2 ) =>
            {
                // Sorting by height makes the alternating push below hit pieces the same way on
                // every slice.
                return( o1.transform.position.y.CompareTo( o2.transform.position.y ) );
            });

            // Even indices get +forceDir and odd ones -forceDir, so neighbouring pieces fly apart.
            // Each piece also gets a copy of Breakable.
            for( int ix = 0; ix < children.Count; ix++ )
		    {
			    // Add some directional force
			    children[ ix ].GetComponent<Rigidbody2D>().AddRelativeForce( -forceDir * (float)(ix%2==0 ? -1 : 1) );
			
			
			    // Colour the new polygon
			    children[ ix ].GetComponent<Renderer>().material.color = m_Colour;
    
			    // Copy this script
			    Utils.CopyComponent<Breakable>( this, children[ix] );
		    }
		}
	}
}
