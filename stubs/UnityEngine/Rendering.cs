// Stand-in for UnityEngine rendering: renderers, sprites, materials, textures, 3D box collider, particles, camera, GUI, gizmos.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		public Color color = Color.white;
		public Material(string name) { this.name = name; }
		public Material(Material source) { name = source.name; color = source.color; }
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object
	{
		public Rect rect;
		public Vector2 pivot;
		public float pixelsPerUnit;
		public Sprite(string name, float width, float height, float pixelsPerUnit = 100f)
		{
			this.name = name;
			rect = new Rect(0f, 0f, width, height);
			pivot = new Vector2(width * 0.5f, height * 0.5f);
			this.pixelsPerUnit = pixelsPerUnit;
		}
		public Bounds bounds => new Bounds(new Vector3((rect.width * 0.5f - pivot.x) / pixelsPerUnit, (rect.height * 0.5f - pivot.y) / pixelsPerUnit, 0f),
			new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f));
	}

	public enum SpriteMaskInteraction { None, VisibleInsideMask, VisibleOutsideMask }

	public class Renderer : Component
	{
		public bool enabled = true;
		[SerializeField] Material m_Material;
		bool m_Own;
		public Material sharedMaterial { get => m_Material; set { m_Material = value; m_Own = false; } }
		public Material material
		{
			get
			{
				if (!m_Own) { m_Material = m_Material != null ? new Material(m_Material) : new Material("Default"); m_Own = true; }
				return m_Material;
			}
			set => sharedMaterial = value;
		}
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

		// world AABB of the local box [min,max] through t
		internal static Bounds WorldBox(Transform t, Vector3 min, Vector3 max)
		{
			Vector3 lo = Vector3.one * float.MaxValue, hi = Vector3.one * float.MinValue;
			for (int i = 0; i < 8; i++)
			{
				var p = t.TransformPoint(new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z));
				lo = new Vector3(Mathf.Min(lo.x, p.x), Mathf.Min(lo.y, p.y), Mathf.Min(lo.z, p.z));
				hi = new Vector3(Mathf.Max(hi.x, p.x), Mathf.Max(hi.y, p.y), Mathf.Max(hi.z, p.z));
			}
			return new Bounds((lo + hi) * 0.5f, hi - lo);
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public bool flipX;
		public SpriteMaskInteraction maskInteraction;
		public override Bounds bounds
		{
			get
			{
				if (sprite == null) return base.bounds;
				var b = sprite.bounds;
				Vector3 c = b.center;
				if (flipX) c.x = -c.x;
				return WorldBox(transform, c - b.extents, c + b.extents);
			}
		}
	}

	public class SpriteMask : Renderer
	{
		public enum Type { Rectangle, Sprite }
		public Type type;
		public Sprite sprite;
	}

	public class TrailRenderer : Renderer
	{
		public float time = 5f;
	}

	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		public override Bounds bounds => Renderer.WorldBox(transform, center - size * 0.5f, center + size * 0.5f);
	}

	public struct ParticleCollisionEvent
	{
		public Vector3 intersection, velocity, normal;
		public ParticleCollisionEvent(Vector3 intersection, Vector3 velocity, Vector3 normal) { this.intersection = intersection; this.velocity = velocity; this.normal = normal; }
	}

	public class ParticleSystem : Component
	{
		GameObject m_Target;
		ParticleCollisionEvent[] m_Events = new ParticleCollisionEvent[0];

		// host side: these particles hit target; both objects get OnParticleCollision as in Unity
		public void HostCollide(GameObject target, params ParticleCollisionEvent[] events)
		{
			m_Target = target;
			m_Events = events;
			Host.SendMessageTo(target, "OnParticleCollision", gameObject);
			Host.SendMessageTo(gameObject, "OnParticleCollision", target);
		}
		public int GetSafeCollisionEventSize() => m_Events.Length;
		public int GetCollisionEvents(GameObject go, ParticleCollisionEvent[] collisionEvents)
		{
			if (go != m_Target) return 0;
			int n = Mathf.Min(m_Events.Length, collisionEvents.Length);
			System.Array.Copy(m_Events, collisionEvents, n);
			return n;
		}
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public static Camera main
		{
			get
			{
				foreach (var c in Host.All<Camera>()) if (c.enabled && c.CompareTag("MainCamera")) return c;
				return null;
			}
		}
		// orthographic projection centred on the camera position
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 d = position - transform.position;
			// The projection is always orthographic and ignores the camera's rotation, unlike
			// Unity, which also handles perspective cameras.
			float ppu = Screen.height * 0.5f / orthographicSize;
			return new Vector3(Screen.width * 0.5f + d.x * ppu, Screen.height * 0.5f + d.y * ppu, d.z);
		}
	}

	public static class Screen
	{
		/// <summary>
		/// The screen size is fixed at 1280 by 720 here, unlike Unity, which reports the real
		/// window size.
		/// </summary>
		public static int width => 1280;
		public static int height => 720;
	}

	public static class GUI
	{
		/// <summary>
		/// The label is written to Host.Log instead of being drawn on screen as Unity does.
		/// </summary>
		public static void Label(Rect position, string text) => Host.Log("GUI.Label (" + position.x + ", " + position.y + "): " + text);
	}

	public enum EventType { Repaint = 7, Layout = 8 }

	public class Event
	{
		public EventType type = EventType.Repaint;
		public static Event current = new Event();
	}

	public static class Gizmos
	{
		public static Color color;
		/// <summary>
		/// Both gizmo methods have empty bodies and draw nothing, unlike Unity, which draws them in
		/// the Scene view.
		/// </summary>
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}
}
