using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

public static class Utils
{
	/// <summary>
	/// The vector turned a quarter clockwise: (x, y) gives (y, -x).
	/// </summary>
	public static Vector2 CrossProduct2D(Vector2 v)
	{
		return new Vector2(v.y, -v.x);
	}

	/// <summary>
	/// Adds a component of the original's type to destination and copies its public fields.
	/// </summary>
	public static T CopyComponent<T>(T original, GameObject destination) where T : Component
	{
		System.Type type = original.GetType();
		Component copy = destination.AddComponent(type);
		foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			field.SetValue(copy, field.GetValue(original));
		}
		return copy as T;
	}

	public static void EnableSprite(GameObject go, bool enable)
	{
		foreach (SpriteRenderer sr in go.GetComponentsInChildren<SpriteRenderer>(true))
		{
			sr.enabled = enable;
		}
	}

	public static bool IsNullOrEmpty<T>(T[] array)
	{
		return array == null || array.Length == 0;
	}

	public static GameObject[] FindGameObjectsInLayer(string layer_name)
	{
		int layer = LayerMask.NameToLayer(layer_name);
		List<GameObject> found = new List<GameObject>();
		foreach (Transform t in Object.FindObjectsOfType<Transform>())
		{
			if (t.gameObject.layer == layer)
				found.Add(t.gameObject);
		}
		return found.ToArray();
	}

	/// <summary>
	/// Drops z: (x, y, z) gives (x, y).
	/// </summary>
	public static Vector2 FlattenVector(Vector3 v)
	{
		return new Vector2(v.x, v.y);
	}
}
