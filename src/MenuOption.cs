/*
 * Holds one ScrollMenu entry. Awake caches its RectTransform and text, SetTexture swaps the font
 * to show selection, and Msg_Activate, reached through SendMessage, fires the inspector-set event.
 */
using UnityEngine;
using TMPro;
using UnityEngine.Events;

[System.Serializable]
public class ActivateEvent : UnityEvent { }

public class MenuOption : MonoBehaviour
{
	public int
		_order;

	public ActivateEvent
		activateEvent;

	[HideInInspector]
	public TextMeshProUGUI
		_activeObj;

	[HideInInspector]
	public RectTransform
		_rect;

	void Awake() 
	{
		_rect = GetComponent<RectTransform>();
		_activeObj = GetComponent<TextMeshProUGUI>();
	}

	public void SetTexture(TMPro.TextMeshProFont material)
	{
		_activeObj.font = material;
	}

	public void Msg_Activate()
	{
		activateEvent.Invoke();
	}
}
