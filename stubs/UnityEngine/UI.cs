// Stand-in for UnityEngine.UI (graphics, images, text, buttons, selection), CanvasGroup and UnityEngine.Events.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	[System.Serializable]
	public class UnityEvent
	{
		readonly List<UnityAction> m_Calls = new List<UnityAction>();
		public void AddListener(UnityAction call) => m_Calls.Add(call);
		public void Invoke() { foreach (var c in m_Calls.ToArray()) c(); }
	}
}

namespace UnityEngine
{
	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true;
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		public RectTransform rectTransform => transform as RectTransform ?? gameObject.AddComponent<RectTransform>();
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		public void SetNativeSize()
		{
			if (sprite != null) rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height) * (100f / sprite.pixelsPerUnit);
		}
	}

	public class RawImage : Graphic
	{
		public Texture texture;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
		public static Selectable Selected { get; internal set; }
		/// <summary>
		/// In this stub, selection lives only in the static Selected. In Unity, Select hands the
		/// GameObject to EventSystem.current, and Selectable has no Selected property.
		/// </summary>
		public void Select() => Selected = this;
		// own flag and every enabled CanvasGroup above it
		public bool IsInteractable()
		{
			if (!interactable) return false;
			for (var t = transform; t != null; t = t.parent)
			{
				var g = t.GetComponent<CanvasGroup>();
				if (g != null && g.enabled && !g.interactable) return false;
			}
			return true;
		}
	}

	public class Button : Selectable
	{
		public UnityEvent onClick = new UnityEvent();
		// host side of a submit press on the selected button
		internal bool HostSubmit()
		{
			if (!isActiveAndEnabled || !IsInteractable()) return false;
			onClick.Invoke();
			return true;
		}
	}
}
