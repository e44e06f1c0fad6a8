// Stand-in for SpriteSlicer2D: cuts an object's 2D collider shape along a line into two physics pieces.
using System.Collections.Generic;
using UnityEngine;

public class SpriteSlicer2DSliceInfo
{
	public GameObject SlicedObject;
	public List<GameObject> ChildObjects = new List<GameObject>();
}

// Marks a piece made by the slicer with how many cuts made it.
public class SpriteSlicer2DPiece : MonoBehaviour
{
	public int m_CutDepth;
}

public static class SpriteSlicer2D
{
	// The points are in the sprite's local space, as Breakable passes them. Cuts when the segment touches
	// the shape and its line splits it in two. The pieces take the source's place; the source is destroyed
	// (destroySource) or else deactivated. A piece already cut maxCutDepth times is not cut again.
	public static void SliceSprite(Vector3 localStart, Vector3 localEnd, GameObject sprite, bool destroySource, int maxCutDepth, ref List<SpriteSlicer2DSliceInfo> slicedInfo)
	{
		if (!sprite) return;
		Transform t = sprite.transform;
		SpriteSlicer2DPiece mark = sprite.GetComponent<SpriteSlicer2DPiece>();
		int depth = mark ? mark.m_CutDepth : 0;
		List<Vector2> shape = Shape(sprite);
		if (shape == null || shape.Count < 3 || depth >= maxCutDepth) return;
		Vector2 a = localStart, b = localEnd;
		if (a == b || !Touches(shape, a, b)) return;
		List<Vector2> left = Clip(shape, a, b, 1f), right = Clip(shape, a, b, -1f);
		if (Area(left) < 1e-5f || Area(right) < 1e-5f) return;

		SpriteSlicer2DSliceInfo info = new SpriteSlicer2DSliceInfo { SlicedObject = sprite };
		SpriteRenderer sr = sprite.GetComponent<SpriteRenderer>();
		Rigidbody2D body = sprite.GetComponent<Rigidbody2D>();
		foreach (List<Vector2> poly in new[] { left, right })
		{
			Vector2 c = Vector2.zero;
			foreach (Vector2 p in poly) c += p;
			c /= poly.Count;
			GameObject piece = new GameObject(sprite.name + " piece");
			piece.layer = sprite.layer;
			piece.tag = sprite.tag;
			piece.transform.position = t.TransformPoint(c);
			piece.transform.rotation = t.rotation;
			piece.transform.localScale = t.lossyScale;
			Vector2[] pts = new Vector2[poly.Count];
			for (int i = 0; i < pts.Length; i++) pts[i] = poly[i] - c;
			piece.AddComponent<PolygonCollider2D>().points = pts;
			Rigidbody2D rb = piece.AddComponent<Rigidbody2D>();
			if (body) rb.velocity = body.velocity;
			SpriteRenderer psr = piece.AddComponent<SpriteRenderer>();
			if (sr) { psr.sprite = sr.sprite; psr.color = sr.color; }
			piece.AddComponent<SpriteSlicer2DPiece>().m_CutDepth = depth + 1;
			info.ChildObjects.Add(piece);
		}
		if (slicedInfo == null) slicedInfo = new List<SpriteSlicer2DSliceInfo>();
		slicedInfo.Add(info);
		if (destroySource) Object.Destroy(sprite); else sprite.SetActive(false);
	}

	static List<Vector2> Shape(GameObject go)
	{
		PolygonCollider2D pc = go.GetComponent<PolygonCollider2D>();
		if (pc && pc.points != null)
		{
			List<Vector2> l = new List<Vector2>();
			foreach (Vector2 p in pc.points) l.Add(p + pc.offset);
			return l;
		}
		BoxCollider2D bc = go.GetComponent<BoxCollider2D>();
		if (!bc) return null;
		Vector2 h = bc.size * 0.5f, o = bc.offset;
		return new List<Vector2> { o - h, o + new Vector2(h.x, -h.y), o + h, o + new Vector2(-h.x, h.y) };
	}

	static float Side(Vector2 a, Vector2 b, Vector2 p) { return (b.x - a.x) * (p.y - a.y) - (b.y - a.y) * (p.x - a.x); }

	// True when an end lies inside the polygon or the segment crosses one of its edges.
	static bool Touches(List<Vector2> poly, Vector2 a, Vector2 b)
	{
		if (Inside(poly, a) || Inside(poly, b)) return true;
		for (int i = 0; i < poly.Count; i++)
		{
			Vector2 p = poly[i], q = poly[(i + 1) % poly.Count];
			if (Side(a, b, p) * Side(a, b, q) <= 0f && Side(p, q, a) * Side(p, q, b) <= 0f) return true;
		}
		return false;
	}

	static bool Inside(List<Vector2> poly, Vector2 pt)
	{
		bool inside = false;
		for (int i = 0, j = poly.Count - 1; i < poly.Count; j = i++)
			if ((poly[i].y > pt.y) != (poly[j].y > pt.y) && pt.x < (poly[j].x - poly[i].x) * (pt.y - poly[i].y) / (poly[j].y - poly[i].y) + poly[i].x)
				inside = !inside;
		return inside;
	}

	// The part of the polygon on one side (sign) of the line through a and b.
	static List<Vector2> Clip(List<Vector2> poly, Vector2 a, Vector2 b, float sign)
	{
		List<Vector2> o = new List<Vector2>();
		for (int i = 0; i < poly.Count; i++)
		{
			Vector2 p = poly[i], q = poly[(i + 1) % poly.Count];
			float sp = Side(a, b, p) * sign, sq = Side(a, b, q) * sign;
			if (sp >= 0f) o.Add(p);
			if ((sp > 0f && sq < 0f) || (sp < 0f && sq > 0f)) o.Add(p + (q - p) * (sp / (sp - sq)));
		}
		return o;
	}

	static float Area(List<Vector2> poly)
	{
		float s = 0f;
		for (int i = 0; i < poly.Count; i++) s += poly[i].x * poly[(i + 1) % poly.Count].y - poly[(i + 1) % poly.Count].x * poly[i].y;
		return Mathf.Abs(s) * 0.5f;
	}
}
