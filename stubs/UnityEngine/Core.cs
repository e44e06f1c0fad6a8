// Stand-in for UnityEngine (engine core): objects, game objects, components, transforms, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string m_Name;
		internal bool m_Destroyed;
		public virtual string name { get { return m_Name; } set { m_Name = value; } }

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.m_Destroyed; }
		public static bool operator ==(Object a, Object b) { bool an = !a, bn = !b; return an || bn ? an && bn : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object ob ? this == ob : (o == null && !this); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name; }

		public static void Destroy(Object obj, float t = 0f) { Host.QueueDestroy(obj, t); }
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			// The root of the hierarchy is marked even when a child is passed, unlike Unity, which
			// only keeps root objects and warns when given a child.
			if (go != null) go.transform.root.gameObject.m_DontDestroy = true;
		}

		public static Object Instantiate(Object original) { return Host.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Host.Clone(original, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Host.Clone(original, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Host.Clone(original, position, rotation); }
		public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			if (typeof(T) == typeof(GameObject)) return Host.SceneObjects.Where(g => g.activeInHierarchy).Cast<T>().ToArray();
			return Host.SceneObjects.Where(g => g.activeInHierarchy).SelectMany(g => g.m_Components).OfType<T>().ToArray();
		}
		internal Object ShallowCopy() { return (Object)MemberwiseClone(); }
	}

	public class ScriptableObject : Object { }

	public sealed class GameObject : Object
	{
		internal List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true, m_DontDestroy, m_IsPrefab;
		public int layer;
		/// <summary>
		/// Any string is taken as a tag here, unlike Unity, whose tag setter throws for a tag that
		/// is not defined in the project.
		/// </summary>
		public string tag = "Untagged";
		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
			transform.m_GameObject = this;
			m_Components.Add(transform);
			Host.s_Objects.Add(this);
			foreach (Type t in components)
				if (t != typeof(RectTransform)) AddComponent(t);
		}

		internal bool InScene { get { return !m_Destroyed && !transform.root.gameObject.m_IsPrefab; } }
		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy { get { return m_ActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public GameObject gameObject { get { return this; } }

		public void SetActive(bool value)
		{
			if (value == m_ActiveSelf) return;
			bool parentActive = transform.parent == null || transform.parent.gameObject.activeInHierarchy;
			m_ActiveSelf = value;
			if (parentActive && InScene) Host.HierarchyActiveChanged(this, value);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(req.m_Type) == null) AddComponent(req.m_Type);
			if (type == typeof(RectTransform)) return ReplaceTransform();
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			Host.Awaken(c);
			return c;
		}
		internal void Attach(Component c) { c.m_GameObject = this; m_Components.Add(c); }
		RectTransform ReplaceTransform()
		{
			if (transform is RectTransform rt) return rt;
			Transform old = transform;
			rt = new RectTransform();
			rt.m_GameObject = this;
			rt.CopyFrom(old);
			rt.m_Parent = old.m_Parent;
			if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
			rt.m_Children.AddRange(old.m_Children);
			foreach (Transform ch in rt.m_Children) ch.m_Parent = rt;
			m_Components[m_Components.IndexOf(old)] = rt;
			transform = rt;
			return rt;
		}

		public T GetComponent<T>() { return m_Components.Where(c => !c.m_Destroyed).OfType<T>().FirstOrDefault(); }
		public Component GetComponent(Type t) { return m_Components.FirstOrDefault(c => !c.m_Destroyed && t.IsInstanceOfType(c)); }
		public T[] GetComponents<T>() { return m_Components.Where(c => !c.m_Destroyed).OfType<T>().ToArray(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}
		static void Collect<T>(GameObject go, bool inactive, List<T> list)
		{
			if (!inactive && !go.activeInHierarchy) return;
			list.AddRange(go.GetComponents<T>());
			foreach (Transform ch in go.transform.m_Children.ToArray()) Collect(ch.gameObject, inactive, list);
		}
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		/// <summary>
		/// A plain string comparison, unlike Unity's CompareTag, which reports an error for a tag
		/// that is not defined.
		/// </summary>
		public bool CompareTag(string t) { return tag == t; }
		public void SendMessage(string methodName, object value = null) { Host.SendMessageTo(this, methodName, value, true); }

		/// <summary>
		/// Only the whole name of an active scene object is matched, unlike Unity, where a name
		/// containing '/' is followed as a path through the hierarchy.
		/// </summary>
		public static GameObject Find(string name) { return Host.SceneObjects.FirstOrDefault(g => g.name == name && g.activeInHierarchy); }
		public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Host.SceneObjects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray(); }
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;
		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }
		public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }
		public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
		public bool CompareTag(string t) { return m_GameObject.tag == t; }
		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public Component GetComponent(Type t) { return m_GameObject.GetComponent(t); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
		public void SendMessage(string methodName, object value = null) { m_GameObject.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;
		internal bool m_Awoken, m_Started;
		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (m_Awoken && gameObject.activeInHierarchy) Host.Call(this, value ? "OnEnable" : "OnDisable");
			}
		}
		public bool isActiveAndEnabled { get { return m_Enabled && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal List<Coroutine> m_Coroutines = new List<Coroutine>();
		internal List<Host.Invocation> m_Invokes = new List<Host.Invocation>();

		public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartRoutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			// A method that cannot be found throws a NullReferenceException here, unlike Unity,
			// which logs an error and starts nothing.
			MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			object[] args = m.GetParameters().Length == 0 ? null : new object[] { value ?? m.GetParameters()[0].DefaultValue };
			return Host.StartRoutine(this, (IEnumerator)m.Invoke(this, args), methodName);
		}
		public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in m_Coroutines.Where(c => c.m_Routine == routine)) c.m_Done = true; }
		public void StopCoroutine(string methodName) { foreach (Coroutine c in m_Coroutines.Where(c => c.m_Method == methodName)) c.m_Done = true; }
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.m_Done = true; }
		public void StopAllCoroutines() { foreach (Coroutine c in m_Coroutines) c.m_Done = true; m_Coroutines.Clear(); }

		public void Invoke(string methodName, float time) { m_Invokes.Add(new Host.Invocation { method = methodName, at = Time.time + time, repeat = -1 }); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { m_Invokes.Add(new Host.Invocation { method = methodName, at = Time.time + time, repeat = repeatRate }); }
		public void CancelInvoke() { m_Invokes.Clear(); }
		public void CancelInvoke(string methodName) { m_Invokes.RemoveAll(i => i.method == methodName); }
	}

	public class Transform : Component, IEnumerable
	{
		internal Vector3 m_LocalPosition;
		internal Quaternion m_LocalRotation = Quaternion.identity;
		internal Vector3 m_LocalScale = Vector3.one;
		internal Transform m_Parent;
		internal List<Transform> m_Children = new List<Transform>();

		internal virtual void CopyFrom(Transform o) { m_LocalPosition = o.m_LocalPosition; m_LocalRotation = o.m_LocalRotation; m_LocalScale = o.m_LocalScale; }

		public Transform parent { get { return m_Parent; } set { SetParent(value); } }
		public Transform root { get { return m_Parent == null ? this : m_Parent.root; } }
		public Transform GetChild(int i) { return m_Children[i]; }
		/// <summary>
		/// Only the name of a direct child is matched, unlike Unity, where a name containing '/' is
		/// followed as a path down the hierarchy.
		/// </summary>
		public Transform Find(string n) { return m_Children.FirstOrDefault(c => c.name == n); }
		public IEnumerator GetEnumerator() { return m_Children.ToList().GetEnumerator(); }

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
		public Vector3 position
		{
			get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Matrix4x4 localToWorldMatrix { get { return Matrix4x4.TRS(position, rotation, lossyScale); } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
			return m_Parent == null ? v : m_Parent.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 w)
		{
			Vector3 v = Quaternion.Inverse(m_LocalRotation) * ((m_Parent == null ? w : m_Parent.InverseTransformPoint(w)) - m_LocalPosition);
			return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
		}
		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public void Rotate(Vector3 axis, float angle) { m_LocalRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis); }

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == m_Parent) return;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			bool wasActive = gameObject.activeInHierarchy, wasInScene = gameObject.InScene;
			if (m_Parent != null) m_Parent.m_Children.Remove(this);
			m_Parent = p;
			if (p != null) p.m_Children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			if (gameObject.InScene && (wasActive != gameObject.activeInHierarchy || !wasInScene))
				Host.HierarchyActiveChanged(gameObject, gameObject.activeInHierarchy);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta = new Vector2(100f, 100f);
		internal override void CopyFrom(Transform o)
		{
			base.CopyFrom(o);
			if (o is RectTransform r) { pivot = r.pivot; sizeDelta = r.sizeDelta; }
		}
	}

	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal IEnumerator m_Routine;
		internal string m_Method;
		internal MonoBehaviour m_Owner;
		internal bool m_Done;
		internal object m_Wait;
		internal float m_WaitUntil;
		internal int m_ResumeFrame;
	}
	public class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		/// <summary>
		/// Progress is 0 before the load and 1 after it, unlike Unity, which also reports values in
		/// between.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
	}

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		internal Type m_Type;
		public RequireComponent(Type type) { m_Type = type; }
	}

	public static class Time
	{
		/// <summary>
		/// These values change only when Host.Frame advances them in fixed steps. Nothing here
		/// reads a real clock, as Unity does.
		/// </summary>
		public static float time, deltaTime, unscaledTime, unscaledDeltaTime, timeScale = 1f;
		/// <summary>
		/// The fixed step is one sixtieth of a second here, where Unity's default fixed timestep is
		/// 0.02 seconds.
		/// </summary>
		public static float fixedDeltaTime = Host.FixedStep;
		public static int frameCount;
	}

	public static class Debug
	{
		public static void Log(object message) { Host.Log(Convert.ToString(message)); }
		public static void LogWarning(object message) { Host.Log("warning: " + message); }
		public static void LogError(object message) { Host.Log("error: " + message); }
		/// <summary>
		/// The colour is ignored and the line is only kept in Host.Lines until the next frame
		/// starts, where Unity draws it in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color)) { Host.Lines.Add(new[] { start, end }); }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color)) { DrawLine(start, start + dir, color); }
	}

	public static class Resources
	{
		/// <summary>
		/// Only paths registered with Host.RegisterAsset are found, by exact key, instead of assets
		/// in Resources folders as in Unity.
		/// </summary>
		public static Object Load(string path) { Host.s_Assets.TryGetValue(path, out Object o); return o; }
	}

	public static class Input
	{
		internal static HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Suppressed = new HashSet<KeyCode>();
		public static bool GetKey(KeyCode key) { return s_Held.Contains(key) && !s_Suppressed.Contains(key); }
		public static void ResetInputAxes() { s_Suppressed.UnionWith(s_Held); }
	}

	public enum KeyCode
	{
		None, Backspace, Tab, Return, Escape, Space, Comma, Minus, Period, Slash,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow, DownArrow, RightArrow, LeftArrow, RightShift, LeftShift, RightControl, LeftControl
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get; internal set; } = -1;
		public static void LoadLevel(string name) { Host.QueueLoad(name, false); }
		public static void LoadLevel(int index) { Host.QueueLoad(Host.s_SceneNames[index], false); }
		public static void LoadLevelAdditive(string name) { Host.QueueLoad(name, true); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Host.QueueLoad(name, true); }
		/// <summary>
		/// Only logs and sets Host.QuitRequested, where a Unity player closes the application.
		/// </summary>
		public static void Quit() { Host.Log("quit"); Host.QuitRequested = true; }
	}
}

namespace UnityEngine.SceneManagement
{
	// The scripts import this namespace without calling into it; scenes are loaded through Application.
	public static class SceneManager { }
}
