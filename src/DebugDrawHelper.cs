/*
 * Static helpers that draw 2D collider outlines and 12-segment circles with Debug.DrawLine, and
 * queue world-space text labels. Queued labels are drawn and cleared by a scene instance in OnGUI,
 * so text only appears while such an instance exists.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebugDrawHelper : MonoBehaviour
{
	/// <summary>
	/// Shared between the static callers that add labels and the instance's OnGUI that draws and
	/// empties the list.
	/// </summary>
	static List<DebugText> onScreenText = new List<DebugText>();

	void Start()
	{
		// Keeps this object, and so the drawing and clearing of queued text, alive across scene
		// loads.
		DontDestroyOnLoad(gameObject);
	}

	//-----------------------------------------------------------------------------
	/// \return The four vertex corners of the given 2d collider scaled to
	/// its correct world-space position.
	public static Vector3[] GetVertexPositions(GameObject go)
	{
		Vector3[] vertices = new Vector3[4];

		//Save old trans matrix
		Matrix4x4 old = go.transform.localToWorldMatrix;
		
		//remove rotation
		Quaternion rot = go.transform.rotation;
		// With rotation cleared, the world bounds fit the unrotated collider; rotation is put back
		// just before the return.
		go.transform.rotation = Quaternion.identity;
		
		// Unrotated, the world bounds' corners go back to local space, then through the saved matrix
		Bounds bounds = go.transform.GetComponent<Collider2D>().bounds;
		Vector3 ext = bounds.extents;
		
		// Corners run top-right, bottom-right, bottom-left, top-left, which DrawBounds2D joins in
		// that order to close the outline. The object must have a Collider2D.
		vertices[0] = old.MultiplyPoint3x4( go.transform.InverseTransformPoint( bounds.center + ext ) );
		vertices[1] = old.MultiplyPoint3x4( go.transform.InverseTransformPoint( bounds.center + new Vector3(ext.x, -ext.y) ) );
		vertices[2] = old.MultiplyPoint3x4( go.transform.InverseTransformPoint( bounds.center - ext ) );
		vertices[3] = old.MultiplyPoint3x4( go.transform.InverseTransformPoint( bounds.center + new Vector3(-ext.x, ext.y) ) );
		
		//Restore rotation
		go.transform.rotation = rot;
		return vertices;
	}
	
	//-----------------------------------------------------------------------------
	public static void DrawBounds2D( Collider2D coll, Color color )
	{
		Vector3[] vertices = GetVertexPositions(coll.gameObject);
		
		Debug.DrawLine( vertices[0], vertices[1], color );
		Debug.DrawLine( vertices[1], vertices[2], color );
		Debug.DrawLine( vertices[2], vertices[3], color );
		Debug.DrawLine( vertices[3], vertices[0], color );
	}

	public static void DrawCircle(Transform transform, float size, Color color)
	{
		DrawCircle(transform.position, size, color);
	}

	public static void DrawCircle(Vector3 pos, float size, Color color)
	{
		Vector3[] points = new Vector3[12];
		bool first = true;
		Vector3 lastPoint = Vector3.zero, newPoint = Vector3.zero;
		// Twelve points give 30 degrees each, and i = 0 lands straight above pos at (0, size).
		float radsPerPoint = Mathf.PI*2 / points.Length;

		for(int i = 0; i < points.Length; ++i) {
			newPoint = pos + new Vector3(Mathf.Sin(i*radsPerPoint), Mathf.Cos(i*radsPerPoint))*size;

			if(first) {
				first = false;
				lastPoint = newPoint;
			} else {
				Debug.DrawLine(lastPoint, newPoint, color);
				lastPoint = newPoint;
			}
		}

		//draw final line to the first point
		newPoint = pos + new Vector3(0,size);
		// The loop draws only 11 segments, so this closes the circle back to the i = 0 point above
		// pos.
		Debug.DrawLine(lastPoint, newPoint, color);
	}

	public static void DrawDebugText(Vector3 pos, string text)
	{
		onScreenText.Add(new DebugText(pos, text));
	}

	void OnGUI()
	{
		foreach(DebugText txt in onScreenText)
		{
			//draw the text at position and only once
			Vector3 pt = Camera.main.WorldToScreenPoint(txt.position);
			// Screen points count y up from the bottom while GUI counts down from the top, hence
			// Screen.height - pt.y. The 50 by 50 box can clip longer text.
			GUI.Label(new Rect(pt.x, Screen.height - pt.y, 50, 50), txt.text);
		}

		// OnGUI runs for several events per frame, such as layout and repaint. Clearing only on
		// Repaint lets every pass see the labels, so each one shows for a single frame.
		if(Event.current.type == EventType.Repaint)
		{
			onScreenText.Clear();
		}
	}

	public class DebugText
	{
		public Vector3 position;
		public string text;
		
		public DebugText(Vector3 pos, string txt)
		{
			position = pos;
			text = txt;
		}
		
	}
}
