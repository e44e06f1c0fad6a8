// Stand-in for UnityEngine 2D physics: bodies, box/polygon colliders, triggers, collisions, raycasts, layers.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode2D { Force, Impulse }

	public struct LayerMask
	{
		/// <summary>
		/// The layer names are a fixed table here, unlike Unity, which reads them from the
		/// project's layer settings. Slots 1 to 7 are empty, so built-in Unity names such as
		/// "Ignore Raycast" give -1 here.
		/// </summary>
		static readonly string[] s_Names = { "Default", "", "", "", "", "", "", "", "Characters", "Platforms", "ShadowLayer", "Objects", "BloodCollision" };
		public int value;
		public static implicit operator int(LayerMask m) => m.value;
		public static implicit operator LayerMask(int v) => new LayerMask { value = v };
		public static int NameToLayer(string name) => string.IsNullOrEmpty(name) ? -1 : System.Array.IndexOf(s_Names, name);
		public static int GetMask(params string[] names)
		{
			int m = 0;
			foreach (var n in names) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
			return m;
		}
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float gravityScale = 1f, mass = 1f;
		public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
		/// <summary>
		/// In Force mode the velocity changes at once by force times fixedDeltaTime over mass,
		/// unlike Unity, which applies the force during the next physics step.
		/// </summary>
		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) => velocity += force * ((mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1f) / mass);
		public void AddRelativeForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) => AddForce(transform.rotation * new Vector3(force.x, force.y, 0f), mode);

		internal void Step(float dt)
		{
			velocity += Physics2D.gravity * (gravityScale * dt);
			if (velocity.x != 0f || velocity.y != 0f) position += velocity * dt;
		}
	}

	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
		internal abstract Vector2[] LocalShape();
		internal Vector2[] WorldShape()
		{
			var s = LocalShape();
			for (int i = 0; i < s.Length; i++) s[i] = transform.TransformPoint(new Vector3(s[i].x, s[i].y, 0f));
			return s;
		}
		public Rigidbody2D attachedRigidbody
		{
			get
			{
				for (var t = transform; t != null; t = t.parent) { var rb = t.GetComponent<Rigidbody2D>(); if (rb != null) return rb; }
				return null;
			}
		}
		public Bounds bounds
		{
			get
			{
				var s = WorldShape();
				float z = transform.position.z;
				if (s.Length == 0) return new Bounds(transform.position, Vector3.zero);
				float x0 = s[0].x, x1 = x0, y0 = s[0].y, y1 = y0;
				foreach (var p in s) { x0 = Mathf.Min(x0, p.x); x1 = Mathf.Max(x1, p.x); y0 = Mathf.Min(y0, p.y); y1 = Mathf.Max(y1, p.y); }
				return new Bounds(new Vector3((x0 + x1) * 0.5f, (y0 + y1) * 0.5f, z), new Vector3(x1 - x0, y1 - y0, 0f));
			}
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		internal override Vector2[] LocalShape()
		{
			float hx = size.x * 0.5f, hy = size.y * 0.5f;
			return new[] { offset + new Vector2(-hx, -hy), offset + new Vector2(hx, -hy), offset + new Vector2(hx, hy), offset + new Vector2(-hx, hy) };
		}
	}

	public class PolygonCollider2D : Collider2D
	{
		public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
		internal override Vector2[] LocalShape()
		{
			var s = new Vector2[points.Length];
			for (int i = 0; i < s.Length; i++) s[i] = points[i] + offset;
			return s;
		}
	}

	public struct ContactPoint2D { public Vector2 point, normal; }

	public class Collision2D
	{
		public Collider2D collider;
		public Rigidbody2D rigidbody;
		public ContactPoint2D[] contacts;
		public GameObject gameObject => collider.gameObject;
		public Transform transform => collider.transform;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point, normal;
		public float distance;
		public Transform transform => collider != null ? collider.transform : null;
		public Rigidbody2D rigidbody => collider != null ? collider.attachedRigidbody : null;
		public static implicit operator bool(RaycastHit2D h) => h.collider != null;
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0f, -9.81f);
		public static bool raycastsStartInColliders = true, queriesHitTriggers = true;
		const float Skin = 0.01f;

		class Pair { public Collider2D a, b; public bool trigger; public Vector2 point, normal; }
		static List<Pair> s_Pairs = new List<Pair>();

		internal static void HostReset()
		{
			s_Pairs.Clear();
			gravity = new Vector2(0f, -9.81f);
			raycastsStartInColliders = queriesHitTriggers = true;
		}

		/// <summary>
		/// Both checks only test for a rigidbody, so any Rigidbody2D acts as dynamic here; Unity
		/// also has kinematic and static body types.
		/// </summary>
		static bool Moves(Rigidbody2D rb) => rb != null;
		static bool Dynamic(Rigidbody2D rb) => rb != null;

		internal static void HostSimulate(float dt)
		{
			foreach (var rb in Host.All<Rigidbody2D>()) rb.Step(dt);

			var cols = new List<Collider2D>();
			foreach (var c in Host.All<Collider2D>()) if (c != null && c.enabled) cols.Add(c);
			var rbs = cols.ConvertAll(c => c.attachedRigidbody);
			var bnd = cols.ConvertAll(c => c.bounds);

			// push dynamic solid colliders out of static solid ones (AABB, least-penetration axis)
			for (int i = 0; i < cols.Count; i++)
			{
				if (!Dynamic(rbs[i]) || cols[i].isTrigger) continue;
				for (int j = 0; j < cols.Count; j++)
				{
					if (Moves(rbs[j]) || cols[j].isTrigger) continue;
					Bounds a = bnd[i] = cols[i].bounds, b = bnd[j];
					float ox = Mathf.Min(a.max.x, b.max.x) - Mathf.Max(a.min.x, b.min.x);
					float oy = Mathf.Min(a.max.y, b.max.y) - Mathf.Max(a.min.y, b.min.y);
					if (ox <= 0f || oy <= 0f) continue;
					Vector2 n = ox < oy ? new Vector2(a.center.x < b.center.x ? -1f : 1f, 0f) : new Vector2(0f, a.center.y < b.center.y ? -1f : 1f);
					var rb = rbs[i];
					rb.position += n * Mathf.Min(ox, oy);
					float into = Vector2.Dot(rb.velocity, n);
					if (into < 0f) rb.velocity -= n * into;
				}
				bnd[i] = cols[i].bounds;
			}
			for (int i = 0; i < cols.Count; i++) if (Moves(rbs[i])) bnd[i] = cols[i].bounds;

			// current contacts: solid dynamic-vs-static pairs touching, trigger pairs overlapping
			var now = new List<Pair>();
			for (int i = 0; i < cols.Count; i++)
				for (int j = i + 1; j < cols.Count; j++)
				{
					Rigidbody2D ri = rbs[i], rj = rbs[j];
					if (!Moves(ri) && !Moves(rj) || ri != null && ReferenceEquals(ri, rj)) continue;
					bool trig = cols[i].isTrigger || cols[j].isTrigger;
					int ia = i, ib = j;
					if (!trig)
					{
						// Two colliders that each have a rigidbody never collide solidly or get
						// OnCollision messages here, unlike dynamic bodies in Unity. Only a pair
						// with exactly one rigidbody counts as solid contact.
						if (Dynamic(ri) && !Moves(rj)) { }
						else if (Dynamic(rj) && !Moves(ri)) { ia = j; ib = i; }
						else continue;
					}
					Bounds a = bnd[ia], b = bnd[ib];
					float skin = trig ? 0f : Skin;
					float x0 = Mathf.Max(a.min.x, b.min.x), x1 = Mathf.Min(a.max.x, b.max.x), y0 = Mathf.Max(a.min.y, b.min.y), y1 = Mathf.Min(a.max.y, b.max.y);
					if (x1 - x0 < -skin || y1 - y0 < -skin || trig && (x1 - x0 <= 0f || y1 - y0 <= 0f)) continue;
					Vector2 n = x1 - x0 < y1 - y0 ? new Vector2(a.center.x < b.center.x ? -1f : 1f, 0f) : new Vector2(0f, a.center.y < b.center.y ? -1f : 1f);
					now.Add(new Pair { a = cols[ia], b = cols[ib], trigger = trig, point = new Vector2((x0 + x1) * 0.5f, (y0 + y1) * 0.5f), normal = n });
				}

			var old = s_Pairs;
			s_Pairs = now;
			foreach (var p in old) if (p.a && p.b && Find(now, p) == null) Raise(p, "Exit");
			foreach (var p in now) Raise(p, Find(old, p) == null ? "Enter" : "Stay");
		}

		static Pair Find(List<Pair> list, Pair p) => list.Find(q => ReferenceEquals(q.a, p.a) && ReferenceEquals(q.b, p.b));

		static void Raise(Pair p, string phase)
		{
			if (p.trigger) { Send(p.a, "OnTrigger" + phase + "2D", p.b); Send(p.b, "OnTrigger" + phase + "2D", p.a); return; }
			Send(p.a, "OnCollision" + phase + "2D", Hit(p.b, p.point, p.normal));
			Send(p.b, "OnCollision" + phase + "2D", Hit(p.a, p.point, -p.normal));
		}

		static Collision2D Hit(Collider2D other, Vector2 point, Vector2 normal) =>
			new Collision2D { collider = other, rigidbody = other.attachedRigidbody, contacts = new[] { new ContactPoint2D { point = point, normal = normal } } };

		static void Send(Collider2D self, string method, object arg)
		{
			if (self == null || !self.gameObject.activeInHierarchy) return;
			Host.SendMessageTo(self.gameObject, method, arg);
			var rb = self.attachedRigidbody;
			if (rb != null && rb.gameObject != self.gameObject) Host.SendMessageTo(rb.gameObject, method, arg);
		}

		/// <summary>
		/// The default mask -1 includes every layer, unlike Unity, whose default raycast layers
		/// leave out layer 2.
		/// </summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -1)
		{
			var hit = new RaycastHit2D { distance = distance };
			if (direction.sqrMagnitude == 0f) return default;
			Vector2 d = direction.normalized;
			foreach (var c in Host.All<Collider2D>())
			{
				if (c == null || !c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0 || c.isTrigger && !queriesHitTriggers) continue;
				var s = c.WorldShape();
				if (Inside(s, origin))
				{
					if (raycastsStartInColliders && (hit.collider == null || hit.distance > 0f)) hit = new RaycastHit2D { collider = c, point = origin, normal = -d, distance = 0f };
					continue;
				}
				for (int k = 0; k < s.Length; k++)
				{
					Vector2 p = s[k], e = s[(k + 1) % s.Length] - p, w = p - origin;
					float den = Cross(d, e);
					if (Mathf.Abs(den) < 1e-9f) continue;
					float t = Cross(w, e) / den, u = Cross(w, d) / den;
					if (t < 0f || u < 0f || u > 1f || t > hit.distance || hit.collider != null && t == hit.distance) continue;
					Vector2 n = new Vector2(e.y, -e.x).normalized;
					if (Vector2.Dot(n, d) > 0f) n = -n;
					hit = new RaycastHit2D { collider = c, point = origin + d * t, normal = n, distance = t };
				}
			}
			return hit.collider != null ? hit : default;
		}

		static float Cross(Vector2 a, Vector2 b) => a.x * b.y - a.y * b.x;

		internal static bool Inside(Vector2[] poly, Vector2 p)
		{
			bool inside = false;
			for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
				if ((poly[i].y > p.y) != (poly[j].y > p.y) && p.x < (poly[j].x - poly[i].x) * (p.y - poly[i].y) / (poly[j].y - poly[i].y) + poly[i].x)
					inside = !inside;
			return inside;
		}
	}
}
