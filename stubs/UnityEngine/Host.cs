// Stand-in for the Unity engine's player loop and scene loading, with the host side that example/ and the tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		public const float FixedStep = 1f / 60f;
		public static Action<string> Output = Console.WriteLine;
		public static readonly List<string> Exceptions = new List<string>();
		public static readonly List<Vector3[]> Lines = new List<Vector3[]>();
		public static bool QuitRequested;

		internal static List<GameObject> s_Objects = new List<GameObject>();
		internal static List<string> s_SceneNames = new List<string>();
		static Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
		internal static Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();
		static List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();
		static List<Tuple<string, bool, AsyncOperation>> s_Loads = new List<Tuple<string, bool, AsyncOperation>>();
		static List<Component> s_AwakeQueue = new List<Component>();
		static int s_Defer;
		static Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();

		internal class Invocation { public string method; public float at, repeat; }

		public static void Log(string line) { Output?.Invoke(line); }
		public static void RegisterScene(string name, Action build) { s_Scenes[name] = build; if (!s_SceneNames.Contains(name)) s_SceneNames.Add(name); }
		public static void RegisterAsset(string path, Object asset) { s_Assets[path] = asset; }
		public static GameObject Prefab(string name) { return new GameObject(name) { m_IsPrefab = true }; }
		public static IEnumerable<GameObject> SceneObjects { get { return s_Objects.Where(g => g.InScene).ToList(); } }
		public static GameObject Find(string name) { return GameObject.Find(name); }
		public static void HoldKey(KeyCode key) { Input.s_Held.Add(key); }
		public static void ReleaseKey(KeyCode key) { Input.s_Held.Remove(key); Input.s_Suppressed.Remove(key); }
		public static void Focus(bool focus) { ForEachBehaviour(b => Call(b, "OnApplicationFocus", focus)); }
		public static void Submit() { if (UI.Selectable.Selected is UI.Button b && b) b.HostSubmit(); }

		// Runs a scene builder or any object setup with Awake deferred until it returns, as a scene file is loaded whole.
		public static void Build(Action build)
		{
			s_Defer++;
			try { build(); }
			finally { if (--s_Defer == 0) FlushAwake(); }
		}

		public static void Load(string scene) { QueueLoad(scene, false); ProcessLoads(); }

		public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }
		public static void Frame()
		{
			Lines.Clear();
			Time.frameCount++;
			// Every frame lasts exactly FixedStep of unscaled time, unlike Unity, which measures
			// the real time each frame took.
			Time.unscaledDeltaTime = FixedStep;
			Time.unscaledTime += FixedStep;
			Time.deltaTime = FixedStep * Time.timeScale;
			Time.time += Time.deltaTime;
			Input.s_Suppressed.IntersectWith(Input.s_Held);
			Guard(InControl.InputManager.HostUpdate);
			StartPending();
			// Exactly one FixedUpdate and physics step runs per frame whenever scaled time
			// advances, unlike Unity, which runs as many fixed steps, possibly none, as the
			// accumulated time calls for.
			if (Time.deltaTime > 0f)
			{
				ForEachBehaviour(b => Call(b, "FixedUpdate"));
				Guard(() => Physics2D.HostSimulate(Time.deltaTime));
			}
			StartPending();
			ForEachBehaviour(b => Call(b, "Update"));
			ForEachBehaviour(b => RunRoutines((MonoBehaviour)b), false);
			Guard(() => Animator.HostUpdate(Time.deltaTime));
			ForEachBehaviour(b => Call(b, "LateUpdate"));
			Guard(DG.Tweening.DOTween.HostUpdate);
			ForEachBehaviour(b => Call(b, "OnGUI"));
			ProcessDestroys();
			ProcessLoads();
		}

		public static void Reset()
		{
			foreach (GameObject go in s_Objects.ToList()) if (go.transform.parent == null) DestroyNow(go);
			s_Objects.Clear(); s_Scenes.Clear(); s_SceneNames.Clear(); s_Assets.Clear(); s_Destroys.Clear(); s_Loads.Clear(); s_AwakeQueue.Clear();
			s_Defer = 0;
			Input.s_Held.Clear(); Input.s_Suppressed.Clear();
			Time.time = Time.unscaledTime = Time.deltaTime = 0f; Time.timeScale = 1f; Time.frameCount = 0;
			Application.loadedLevelName = ""; Application.loadedLevel = -1;
			Exceptions.Clear(); Lines.Clear(); QuitRequested = false;
			Physics2D.HostReset();
			UI.Selectable.Selected = null;
			DG.Tweening.DOTween.HostReset();
			InControl.InputManager.HostReset();
			ObjectPoolController.HostReset();
			AudioController.HostReset();
			Random.InitState(0);
		}

		static void Guard(Action a)
		{
			try { a(); }
			catch (Exception e) { Report(e); }
		}
		static void Report(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			Exceptions.Add(e.ToString());
			Log("exception: " + e.GetType().Name + ": " + e.Message);
		}

		static void ForEachBehaviour(Action<Behaviour> a, bool enabledOnly = true)
		{
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (!go.InScene || !go.activeInHierarchy) continue;
				foreach (Component c in go.m_Components.ToArray())
					if (c is MonoBehaviour b && !b.m_Destroyed && b.m_Awoken && (b.enabled || !enabledOnly) && go.activeInHierarchy)
						a(b);
			}
		}
		static void StartPending()
		{
			ForEachBehaviour(b => { if (!b.m_Started) { b.m_Started = true; Call(b, "Start"); } });
		}

		internal static IEnumerable<T> All<T>() where T : Component
		{
			return s_Objects.Where(g => g.InScene && g.activeInHierarchy).SelectMany(g => g.m_Components).Where(c => !c.m_Destroyed).OfType<T>().ToList();
		}

		static MethodInfo Method(Type t, string name)
		{
			string key = t.FullName + ":" + name;
			if (!s_Methods.TryGetValue(key, out MethodInfo m))
			{
				for (Type x = t; x != null && m == null && x != typeof(MonoBehaviour); x = x.BaseType)
					m = x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length <= 1);
				s_Methods[key] = m;
			}
			return m;
		}
		internal static bool Call(Component c, string name, object arg = null)
		{
			MethodInfo m = Method(c.GetType(), name);
			if (m == null) return false;
			object result = null;
			try { result = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (Exception e) { Report(e); }
			if (result is IEnumerator routine && c is MonoBehaviour mb) StartRoutine(mb, routine, name);
			return true;
		}
		internal static void SendMessageTo(GameObject go, string name, object arg, bool requireReceiver = false)
		{
			bool received = false;
			foreach (Component c in go.m_Components.ToArray())
				if (c is MonoBehaviour && !c.m_Destroyed) received |= Call(c, name, arg);
			if (!received && requireReceiver) Log("error: SendMessage " + name + " has no receiver!");
		}

		internal static void Awaken(Component c)
		{
			if (s_Defer > 0) { s_AwakeQueue.Add(c); return; }
			if (c is Behaviour b && !b.m_Awoken && c.gameObject.InScene && c.gameObject.activeInHierarchy)
			{
				b.m_Awoken = true;
				Call(b, "Awake");
				if (b.enabled && !b.m_Destroyed) Call(b, "OnEnable");
			}
		}
		static void FlushAwake()
		{
			List<Component> queue = s_AwakeQueue.ToList();
			s_AwakeQueue.Clear();
			foreach (Component c in queue) Awaken(c);
		}
		internal static void HierarchyActiveChanged(GameObject go, bool active)
		{
			if (!go.m_ActiveSelf && active) return;
			foreach (Component c in go.m_Components.ToArray())
			{
				if (!(c is Behaviour b)) continue;
				if (active) { if (!b.m_Awoken) Awaken(b); else if (b.enabled) Call(b, "OnEnable"); }
				else if (b.m_Awoken)
				{
					if (b.enabled) Call(b, "OnDisable");
					if (b is MonoBehaviour mb) mb.StopAllCoroutines();
				}
			}
			foreach (Transform ch in go.transform.m_Children.ToArray()) HierarchyActiveChanged(ch.gameObject, active);
		}

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			Coroutine c = new Coroutine { m_Routine = routine, m_Owner = owner, m_Method = method };
			if (!owner.gameObject.activeInHierarchy) { Log("error: Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!"); c.m_Done = true; return c; }
			owner.m_Coroutines.Add(c);
			Step(c);
			return c;
		}
		static void Step(Coroutine c)
		{
			bool more;
			try { more = c.m_Routine.MoveNext(); }
			catch (Exception e) { Report(e); more = false; }
			if (!more || c.m_Done) { c.m_Done = true; c.m_Owner.m_Coroutines.Remove(c); return; }
			object y = c.m_Routine.Current;
			if (y is IEnumerator nested) y = StartRoutine(c.m_Owner, nested, null);
			c.m_Wait = y;
			c.m_ResumeFrame = Time.frameCount + 1;
			if (y is WaitForSeconds w) c.m_WaitUntil = Time.time + w.m_Seconds;
		}
		static bool Ready(Coroutine c)
		{
			if (Time.frameCount < c.m_ResumeFrame) return false;
			switch (c.m_Wait)
			{
				case WaitForSeconds _: return Time.time >= c.m_WaitUntil;
				case Coroutine n: return n.m_Done;
				case AsyncOperation op: return op.isDone;
				default: return true;
			}
		}
		static void RunRoutines(MonoBehaviour mb)
		{
			foreach (Coroutine c in mb.m_Coroutines.ToArray())
				if (!c.m_Done && Ready(c) && !mb.m_Destroyed && mb.gameObject.activeInHierarchy) Step(c);
			foreach (Invocation inv in mb.m_Invokes.ToArray())
			{
				if (Time.time < inv.at || !mb.m_Invokes.Contains(inv)) continue;
				if (inv.repeat > 0f) inv.at += inv.repeat; else mb.m_Invokes.Remove(inv);
				Call(mb, inv.method);
			}
		}

		internal static void QueueDestroy(Object obj, float t)
		{
			if (obj) s_Destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}
		static void ProcessDestroys()
		{
			foreach (var d in s_Destroys.ToArray())
				if (Time.time >= d.Value) { s_Destroys.Remove(d); DestroyNow(d.Key); }
		}
		internal static void DestroyNow(Object obj)
		{
			if (!obj) return;
			if (obj is GameObject go)
			{
				foreach (Transform ch in go.transform.m_Children.ToArray()) DestroyNow(ch.gameObject);
				foreach (Component c in go.m_Components.ToArray()) DestroyNow(c);
				if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
				go.m_Destroyed = true;
				s_Objects.Remove(go);
			}
			else if (obj is Component c)
			{
				if (c is Behaviour b && b.m_Awoken && c.gameObject.InScene)
				{
					if (b.enabled) Call(b, "OnDisable");
					Call(b, "OnDestroy");
				}
				if (c is MonoBehaviour mb) mb.StopAllCoroutines();
				c.m_Destroyed = true;
				if (!(c is Transform)) c.gameObject.m_Components.Remove(c);
			}
			else obj.m_Destroyed = true;
		}

		internal static AsyncOperation QueueLoad(string name, bool additive)
		{
			AsyncOperation op = new AsyncOperation();
			s_Loads.Add(Tuple.Create(name, additive, op));
			return op;
		}
		static void ProcessLoads()
		{
			while (s_Loads.Count > 0)
			{
				var load = s_Loads[0];
				s_Loads.RemoveAt(0);
				if (!s_Scenes.TryGetValue(load.Item1, out Action build))
				{
					Log("error: Level '" + load.Item1 + "' couldn't be loaded because it has not been added to the build settings.");
					continue;
				}
				if (!load.Item2)
				{
					foreach (GameObject go in s_Objects.ToList())
						if (go.transform.parent == null && go.InScene && !go.m_DontDestroy) DestroyNow(go);
					s_Destroys.RemoveAll(d => !d.Key);
					Application.loadedLevelName = load.Item1;
					Application.loadedLevel = s_SceneNames.IndexOf(load.Item1);
				}
				Log("scene: " + load.Item1 + (load.Item2 ? " (additive)" : ""));
				Build(build);
				load.Item3.isDone = true;
				if (!load.Item2) ForEachBehaviour(b => Call(b, "OnLevelWasLoaded", Application.loadedLevel), false);
			}
		}

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			// A plain Object such as a ScriptableObject is copied member by member, so its lists
			// and arrays stay shared and its name gets no "(Clone)" suffix, unlike Unity's
			// Instantiate.
			if (src == null) return original.ShallowCopy();
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = null;
			Build(() =>
			{
				copy = CloneTree(src, map);
				copy.name = src.name + "(Clone)";
				foreach (var pair in map.ToList())
					if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
				if (position.HasValue) copy.transform.position = position.Value;
				if (rotation.HasValue) copy.transform.rotation = rotation.Value;
				foreach (var pair in map) if (pair.Value is Component c) s_AwakeQueue.Add(c);
			});
			return original is GameObject ? copy : map[original];
		}
		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
			go.layer = src.layer; go.tag = src.tag; go.m_ActiveSelf = src.m_ActiveSelf;
			go.transform.CopyFrom(src.transform);
			map[src] = go; map[src.transform] = go.transform;
			foreach (Component c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(n);
				map[c] = n;
			}
			foreach (Transform ch in src.transform.m_Children)
			{
				GameObject child = CloneTree(ch.gameObject, map);
				child.transform.m_Parent = go.transform;
				go.transform.m_Children.Add(child.transform);
			}
			return go;
		}
		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
						f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
		}
		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null || depth > 8) return v;
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			Type t = v.GetType();
			// Delegates are handed to the copy as the same instance, whereas Unity does not
			// serialize them and a clone keeps whatever its own construction set.
			if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType || v is Delegate) return v;
			if (v is Array a)
			{
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) n.Add(CopyValue(e, map, depth + 1));
				return n;
			}
			if (t.IsSerializable && t.GetConstructor(Type.EmptyTypes) != null)
			{
				object n = Activator.CreateInstance(t);
				CopyFields(v, n, map);
				return n;
			}
			// Other reference values, such as a dictionary or a class not marked Serializable, end
			// up shared between original and copy, whereas Unity does not copy such fields and
			// leaves the clone its own initial value.
			return v;
		}
	}
}
