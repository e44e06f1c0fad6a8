/*
 * Runs a vertical menu over the MenuOption children. Start collects them and sorts them by _order.
 * Activate turns on every entry and highlights the default one, and Update then moves the
 * highlight or activates the chosen entry. Input counts only while scrollEnabled is true, and only
 * Activate sets it here.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using TMPro;

public class ScrollMenu : MonoBehaviour
{
	public MenuType
		menuType;

	public int
		_defaultMenuOption;

	public Behaviour 
		_markers;// cursor markers;

	public TextMeshProFont
		_selectedMaterial,
		_unselectedMaterial;

	[HideInInspector]
	public bool 
		scrollEnabled;

	public bool _disableOnStart = true;

	private List<MenuOption>
		menuOptions = new List<MenuOption>();

	private RectTransform
		menuRect;

	private int
		activeMenuOpt;

	ControlBindings
		Controls;

	void Awake() {
		menuRect = GetComponent<RectTransform>();
		// The markers stay hidden until EnableAll shows them.
		_markers.enabled = false;
	}

	void Start()
	{
		Controls = ControlBindings.CreateWithDefaultBindings();
		Controls.Device = null;
		//add all menu options
		foreach (MenuOption menuOpt in GetComponentsInChildren<MenuOption>())
		{
			// Skips a MenuOption on this object itself, which GetComponentsInChildren also
			// returns.
			if (menuOpt != GetComponent<MenuOption>())
			{
				// Goes after the options with a lower _order, whatever the hierarchy order; a
				// duplicate goes before the earlier entry.
				menuOptions.Insert(menuOptions.FindAll(m => m._order < menuOpt._order).Count, menuOpt);
			}
		}
		// Activate indexes menuOptions, so it must run after the list is filled above.
		if (!_disableOnStart)
			Activate();
	}

	void Update()
	{
		if (!scrollEnabled)
			return;
		// Up goes to the previous option and Down to the next, wrapping at either end.
		if (Controls.Up.WasPressed || Controls.Down.WasPressed)
		{
			Change();
			// Example: with 3 options at index 0, Up gives (0 - 1 + 3) % 3 = 2; adding Count keeps
			// the operand non-negative before the modulo.
			activeMenuOpt = (activeMenuOpt + (Controls.Up.WasPressed ? -1 : 1) + menuOptions.Count) % menuOptions.Count;
			menuOptions[activeMenuOpt].SetTexture(_selectedMaterial);
		}
		else if (Controls.Jump.WasPressed)
		{
			// SendMessage reaches Msg_Activate on the option, which invokes its event.
			menuOptions[activeMenuOpt].SendMessage("Msg_Activate");
		}
	}

	private void EnableAll()
	{
		foreach (MenuOption mo in menuOptions)
		{
			mo._activeObj.enabled = true;
			mo.SetTexture(_unselectedMaterial);
		}
		_markers.enabled = true;
	}

	private void Change()
	{
		// Runs before the index moves, so the outgoing option is the one that loses its highlight.
		menuOptions[activeMenuOpt].SetTexture(_unselectedMaterial);
		AudioController.Play("sfx_kiru_move");
	}

	public void Activate()
	{
		scrollEnabled = true;
		EnableAll();
		// _defaultMenuOption must be a valid index into the sorted list.
		activeMenuOpt = _defaultMenuOption;
		menuOptions[activeMenuOpt].SetTexture(_selectedMaterial);

		AudioController.Play("sfx_kiru_select");
	}



}
