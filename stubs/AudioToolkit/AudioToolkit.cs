// Stand-in for the audio toolkit: SingletonMonoBehaviour, AudioController (prints what it plays), ObjectPoolController.
using System.Collections.Generic;
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	static T s_Instance;

	public static T Instance { get { return s_Instance ? s_Instance : null; } }
	public static bool DoesInstanceExist() { return s_Instance; }
	internal static void ClearInstance() { s_Instance = null; }

	protected virtual void Awake()
	{
		if (s_Instance && s_Instance != this) { Destroy(gameObject); return; }
		s_Instance = this as T;
	}

	protected virtual void OnDestroy()
	{
		if (ReferenceEquals(s_Instance, this)) s_Instance = null;
	}
}

// No sound device: a sound or track is printed as `sound: NAME` / `music: NAME` while an instance exists.
public class AudioController : SingletonMonoBehaviour<AudioController>
{
	public static string LastMusic { get; private set; }

	protected override void Awake()
	{
		base.Awake();
		if (ReferenceEquals(Instance, this)) DontDestroyOnLoad(gameObject);
	}

	public static void Play(string name) { if (DoesInstanceExist()) Host.Log("sound: " + name); }
	public static void Play(string name, Transform parent) { Play(name); }

	public static void PlayMusic(string name)
	{
		if (!DoesInstanceExist()) return;
		LastMusic = name;
		Host.Log("music: " + name);
	}

	internal static void HostReset() { ClearInstance(); LastMusic = null; }
}

public static class ObjectPoolController
{
	static readonly Dictionary<GameObject, List<GameObject>> s_Pools = new Dictionary<GameObject, List<GameObject>>();
	static readonly Dictionary<GameObject, GameObject> s_PrefabOf = new Dictionary<GameObject, GameObject>();

	/// <summary>
	/// Every prefab is pooled here, while the real ObjectPoolController pools only prefabs that
	/// carry a PoolableObject component and instantiates the rest normally.
	/// </summary>
	public static GameObject Instantiate(GameObject prefab, Vector3 position, Quaternion rotation)
	{
		if (!s_Pools.TryGetValue(prefab, out List<GameObject> pool)) s_Pools[prefab] = pool = new List<GameObject>();
		pool.RemoveAll(g => !g);
		GameObject go = pool.Find(g => !g.activeSelf);
		if (go != null)
		{
			pool.Remove(go);
			go.transform.SetParent(null);
			go.transform.position = position;
			go.transform.rotation = rotation;
			// taken from the pool, it starts again as a new copy would: Awake, then Start
			foreach (Behaviour b in go.GetComponentsInChildren<Behaviour>(true)) b.m_Awoken = b.m_Started = false;
			go.SetActive(true);
			return go;
		}
		go = (GameObject)Object.Instantiate(prefab, position, rotation);
		s_PrefabOf[go] = prefab;
		return go;
	}

	public static void Destroy(GameObject go)
	{
		if (!go) return;
		if (!s_PrefabOf.TryGetValue(go, out GameObject prefab)) { Object.Destroy(go); return; }
		go.SetActive(false);
		List<GameObject> pool = s_Pools[prefab];
		if (!pool.Contains(go)) pool.Add(go);
	}

	internal static void HostReset() { s_Pools.Clear(); s_PrefabOf.Clear(); }
}
