/*
 * Drives the game's menus through simulated key presses, virtual pads and single-frame steps, then
 * checks scene names, component fields and the lines collected in Log. The helpers chain: Title
 * loads the title scene, Lobby reaches character select, ToLoader adds a ready player and reaches
 * the loader, and Round starts play, so deeper tests reuse each earlier step's key sequence. The
 * base constructor resets the host before each test, and the assembly attribute disables parallel
 * runs, so no state carries between tests and tests never run at the same time.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using InControl;
using DG.Tweening;
using TMPro;
using Xunit;
using static InControl.InputControlType;
using ETEAM = PlayerSetup.ETEAM;

// Splash, title, character select, level select, loader, music, pause menu, controls, debug helpers.
public class MenuTests : TestHost
{
	/// <summary>
	/// Runs after the base constructor has reset the host and registered the scenes, so the Echo
	/// setting holds for every test in this class.
	/// </summary>
	public MenuTests() { Commands.Echo = false; }

	/// <summary>
	/// FindObjectOfType returns null when no object of the type exists, which
	/// Loader_LoadsLevelAndPauseMenuContinueStartsRound relies on to check that the loader is gone.
	/// </summary>
	static T Find<T>() where T : Object { return Object.FindObjectOfType<T>(); }
	static string Scene { get { return Application.loadedLevelName; } }
	/// <summary>
	/// The selected title option is read through its font asset: "font_menu_selected" when
	/// highlighted, "font_menu" otherwise. GameObject.Find returns null for an unknown name, so a
	/// wrong option name throws here.
	/// </summary>
	static string Font(string option) { return GameObject.Find(option).GetComponent<TextMeshProUGUI>().font.name; }

	/// <summary>
	/// AudioController is loaded before TitleScreen, and one frame runs so the title's start-up has
	/// executed; Music_PlaysTrackOnRealAndLoaderLoads expects music_title to be set once this
	/// returns.
	/// </summary>
	static void Title()
	{
		Host.Load("AudioController");
		Host.Load("TitleScreen");
		Host.Frame();
	}

	// The title's Jump (after Down for multiplayer) opens character select.
	static CharacterSelect Lobby(bool multiplayer)
	{
		Title();
		if (multiplayer)
			Press(KeyCode.S);
		Press(KeyCode.Return);
		// The extra frame lets the new scene's objects exist before the lookup; otherwise Find can
		// return null.
		Host.Frame();
		return Find<CharacterSelect>();
	}

	// The keyboard joins, readies and publishes; the focused Level1 button opens the loader.
	static Loader ToLoader()
	{
		Lobby(true);
		// The first Return joins the keyboard player and the second readies it. With a single
		// ready player the start check passes, so P reaches level select.
		Press(KeyCode.Return);
		Press(KeyCode.Return);
		Press(KeyCode.P);
		Host.Submit();
		// After these three frames the loader test expects Level1 and PauseMenu already logged as
		// additive loads.
		Host.Frames(3);
		return Find<Loader>();
	}

	static PauseMenu Round()
	{
		ToLoader();
		// Timing example: the loader test shows the continue button after 3 + 2 + 90 = 95 frames
		// from the submit, and here 3 + 92 = 95 frames have passed, so this Return hits the
		// visible continue button and starts the round.
		Host.Frames(92);
		Press(KeyCode.Return);
		return Find<PauseMenu>();
	}

	/// <summary>
	/// The returned device is kept so tests can drive its controls and compare it by reference with
	/// the slot's m_InputDevice.
	/// </summary>
	static InputDevice Pad(string name)
	{
		InputDevice d = new InputDevice(name);
		InputManager.AttachDevice(d);
		return d;
	}

	static void Tap(InputDevice pad, InputControlType c)
	{
		// One frame held and one released gives a single press edge; the release frame lets a
		// later Tap on the same control count as a new press.
		pad.SetControl(c, true);
		Host.Frame();
		pad.SetControl(c, false);
		Host.Frame();
	}

	/// <summary>
	/// Compares by distance with a 1e-4 tolerance, since rotated and scaled positions come out with
	/// float error.
	/// </summary>
	static void Near(Vector3 a, Vector3 b) { Assert.True((a - b).magnitude < 1e-4f, a + " != " + b); }

	/// <summary>
	/// Expects a splash time between 116 and 126 frames: the scene is still Splash after 1 + 115
	/// frames and has switched after 10 more.
	/// </summary>
	[Fact]
	public void Splash_LoadsAudioThenTitleAfterMinTime()
	{
		Host.Load("Splash");
		Host.Frame();
		Assert.Contains("scene: AudioController (additive)", Log);
		Host.Frames(115);
		Assert.Equal("Splash", Scene);
		Host.Frames(10);
		Assert.Equal("TitleScreen", Scene);
		Assert.Contains("music: music_title", Log);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void Splash_NoPaddingWhenLoadOutlastsMinTime()
	{
		Host.Load("Splash");
		// With the minimum time at zero, the switch happens as soon as loading is done, within
		// three frames.
		Find<PreTitleScreen>()._minTime = 0f;
		Host.Frames(3);
		Assert.Equal("TitleScreen", Scene);
	}

	[Fact]
	public void TitleMenu_DownMovesSelectionJumpPicksMultiplayer()
	{
		Title();
		// On open the first option, Challenge, is highlighted and the select sound plays.
		Assert.True(Find<ScrollMenu>()._markers.enabled);
		Assert.Equal("font_menu_selected", Font("Challenge"));
		Assert.Equal("font_menu", Font("Multiplayer"));
		Assert.Contains("sound: sfx_kiru_select", Log);
		Press(KeyCode.S);
		Assert.Equal("font_menu", Font("Challenge"));
		Assert.Equal("font_menu_selected", Font("Multiplayer"));
		Assert.Contains("sound: sfx_kiru_move", Log);
		Press(KeyCode.Return);
		Assert.Equal("CharacterSelect", Scene);
		Assert.True(Game.inst.m_IsMultiplayer);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void TitleMenu_WrapsBothWaysAndChallengePicksSolo()
	{
		Title();
		// Up from the first option wraps to the last one, Multiplayer.
		Press(KeyCode.W);
		Assert.Equal("font_menu_selected", Font("Multiplayer"));
		Assert.Equal("font_menu", Font("Challenge"));
		Press(KeyCode.S);
		Assert.Equal("font_menu_selected", Font("Challenge"));
		Assert.Equal("font_menu", Font("Multiplayer"));
		// Set to true beforehand so the assertion below shows that Challenge clears the flag, not
		// just leaves it false.
		Game.inst.m_IsMultiplayer = true;
		Press(KeyCode.Return);
		Assert.Equal("CharacterSelect", Scene);
		Assert.False(Game.inst.m_IsMultiplayer);

		// options listed by _order, not by their place in the hierarchy
		Host.Load("TitleScreen");
		// Both orders are set before the reloaded scene's first frame, so the option with _order 0
		// (Multiplayer) gets the first highlight.
		GameObject.Find("Challenge").GetComponent<MenuOption>()._order = 1;
		GameObject.Find("Multiplayer").GetComponent<MenuOption>()._order = 0;
		Host.Frame();
		Assert.Equal("font_menu_selected", Font("Multiplayer"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void CharacterSelect_JoinCycleSwapReadyPublish()
	{
		CharacterSelect cs = Lobby(true);
		// Return joins the keyboard into slot 0 with character 0, shown as portrait_1; one D press
		// moves it to character 1, portrait_2.
		Press(KeyCode.Return);
		CharacterSelect.PlayerCharacter p1 = cs.m_SelectedCharacters[0];
		Assert.True(p1.m_IsActive);
		Assert.Equal(1, cs.m_ActivePlayers);
		Assert.Contains("sound: sfx_kiru_playerenters", Log);
		Assert.Equal("portrait_1", cs.m_Panels[0]._portrait.sprite.name);
		Press(KeyCode.D);
		Assert.Equal("portrait_2", cs.m_Panels[0]._portrait.sprite.name);
		Press(KeyCode.W);
		Assert.Equal(ETEAM.LIGHT, p1.m_Team);
		Assert.Contains("LIGHT", cs.m_Panels[0]._textField.text);
		InputDevice pad = Pad("Pad 2");
		// The pad's Jump joins it into the next free slot, slot 1.
		Tap(pad, Action1);
		Assert.Same(pad, cs.m_SelectedCharacters[1].m_InputDevice);
		Assert.Equal(2, cs.m_ActivePlayers);
		Press(KeyCode.Return);
		// Each player is readied by their own Jump; the start prompt shows only once every active
		// player is ready.
		Tap(pad, Action1);
		Assert.Equal("Ready", cs.m_Panels[0]._textField.text);
		Assert.True(cs.m_PressStartText.activeSelf);
		Press(KeyCode.P);
		Assert.Equal("LevelSelect", Scene);
		Assert.Contains("sound: sfx_kiru_changescreen", Log);
		Game g = Game.inst;
		Assert.Equal(2, g.SelectedCharacters.Count);
		// The index 1 from the single D press carries into Game, and slot 0's setup points at
		// _characterSetups[1].
		Assert.Equal(1, g.SelectedCharacters[0].m_CurrentCharacter);
		Assert.Equal(ETEAM.LIGHT, g._playerSetups[0].team);
		Assert.Same(g._characterSetups[1], g._playerSetups[0].characterRef);
		Assert.Same(pad, g.SelectedCharacters[1].m_InputDevice);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void CharacterSelect_CharactersWrapBothWaysReadyLocks()
	{
		CharacterSelect cs = Lobby(false);
		Press(KeyCode.Return);
		CharacterSelect.PlayerCharacter p1 = cs.m_SelectedCharacters[0];
		// Left from character 0 wraps to 3, the last of four portraits; right from 3 wraps back to
		// 0.
		Press(KeyCode.A);
		Assert.Equal(3, p1.m_CurrentCharacter);
		Assert.Equal("portrait_4", cs.m_Panels[0]._portrait.sprite.name);
		Press(KeyCode.D);
		Assert.Equal(0, p1.m_CurrentCharacter);
		// Once ready, direction input changes neither character nor team, and all four arrows are
		// hidden.
		Press(KeyCode.Return);
		Press(KeyCode.D);
		Press(KeyCode.W);
		Assert.Equal(0, p1.m_CurrentCharacter);
		Assert.Equal(ETEAM.DARK, p1.m_Team);
		Assert.All(cs.m_Panels[0]._arrowsUDLR, a => Assert.False(a.enabled));
	}

	[Fact]
	public void CharacterSelect_TeamSwapOwnInMultiplayerOnlyPlayerOneSolo()
	{
		CharacterSelect cs = Lobby(true);
		InputDevice pad = Pad("Pad 2");
		Press(KeyCode.Return);
		Tap(pad, Action1);
		// In multiplayer each player flips only their own team: keyboard W moves slot 0 to LIGHT,
		// and the pad's down moves slot 1 to DARK without touching slot 0.
		Press(KeyCode.W);
		Assert.Equal(ETEAM.LIGHT, cs.m_SelectedCharacters[0].m_Team);
		Assert.Equal(ETEAM.LIGHT, cs.m_SelectedCharacters[1].m_Team);
		Tap(pad, LeftStickDown);
		Assert.Equal(ETEAM.DARK, cs.m_SelectedCharacters[1].m_Team);
		Assert.Equal(ETEAM.LIGHT, cs.m_SelectedCharacters[0].m_Team);

		cs = Lobby(false);
		Press(KeyCode.Return);
		Tap(pad, Action1);
		Assert.Contains("DARK", cs.m_Panels[1]._textField.text);
		// In solo the partner's up press is ignored; only player one changes team and the partner
		// follows.
		Tap(pad, DPadUp);
		Assert.Equal(ETEAM.DARK, cs.m_SelectedCharacters[0].m_Team);
		// the partner takes player one's team, as its panel shows
		Assert.Equal(ETEAM.DARK, cs.m_SelectedCharacters[1].m_Team);
		// Two W presses leave player one on DARK, so each press flips the team rather than setting
		// LIGHT.
		Press(KeyCode.W);
		Press(KeyCode.W);
		Assert.Equal(ETEAM.DARK, cs.m_SelectedCharacters[0].m_Team);
		Assert.Equal(ETEAM.DARK, cs.m_SelectedCharacters[1].m_Team);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void CharacterSelect_UseUnreadiesLeavesThenGoesToTitle()
	{
		// Use steps back one state at a time: ready to joined, joined to left, and with no active
		// player it leaves for the title.
		CharacterSelect cs = Lobby(true);
		CharacterSelect.PlayerCharacter p1 = cs.m_SelectedCharacters[0];
		Press(KeyCode.Return);
		Press(KeyCode.Return);
		// Unreadying keeps the player joined and shows the arrows again.
		Press(KeyCode.Slash);
		Assert.False(p1.m_IsReady);
		Assert.True(p1.m_IsActive);
		Assert.True(cs.m_Panels[0]._arrowsUDLR[0].enabled);
		Press(KeyCode.Slash);
		Assert.False(p1.m_IsActive);
		Assert.Equal(0, cs.m_ActivePlayers);
		Assert.Equal(cs._defaultText, cs.m_Panels[0]._textField.text);
		Assert.False(cs.m_Panels[0]._portrait.gameObject.activeSelf);
		Press(KeyCode.Return);
		Assert.True(p1.m_IsActive);
		// With the player joined but not ready, Use only removes the player; the next Use, with
		// nobody active, returns to the title.
		Press(KeyCode.Slash);
		Assert.Equal("CharacterSelect", Scene);
		Press(KeyCode.Slash);
		Assert.Equal("TitleScreen", Scene);
	}

	[Fact]
	public void CharacterSelect_PauseNeedsAllReadyAndBothTeamsWithFour()
	{
		CharacterSelect cs = Lobby(true);
		InputDevice[] pads = { Pad("Pad 2"), Pad("Pad 3"), Pad("Pad 4") };
		Press(KeyCode.Return);
		foreach (InputDevice p in pads)
			Tap(p, Action1);
		// A fifth device's Jump adds no one: active players stay at four.
		Tap(Pad("Pad 5"), Action1);
		Assert.Equal(4, cs.m_ActivePlayers);
		// pads[0] and pads[2] sit in slots 1 and 3; their flip puts all four on DARK, which the
		// next assertion checks.
		Tap(pads[0], DPadUp);
		Tap(pads[2], DPadUp);
		Assert.All(cs.m_SelectedCharacters, pc => Assert.Equal(ETEAM.DARK, pc.m_Team));
		Press(KeyCode.Return);
		Tap(pads[0], Action1);
		Tap(pads[1], Action1);
		// Fails to start with pads[2] unready.
		Press(KeyCode.P);
		Assert.Equal("CharacterSelect", Scene);
		// All four are now ready, but with one team only the start prompt stays hidden and P stays
		// on character select.
		Tap(pads[2], Action1);
		Press(KeyCode.P);
		Assert.Equal("CharacterSelect", Scene);
		Assert.False(cs.m_PressStartText.activeSelf);
		// Use unreadies pads[2] so its team can flip to LIGHT, then Jump readies it again; with
		// both teams present the prompt appears.
		Tap(pads[2], Action2);
		Tap(pads[2], DPadUp);
		Tap(pads[2], Action1);
		Assert.True(cs.m_PressStartText.activeSelf);
		Press(KeyCode.P);
		Assert.Equal("LevelSelect", Scene);
		Assert.Equal(4, Game.inst.SelectedCharacters.Count);
	}

	[Fact]
	public void LevelSelect_ShowsFirstLevelAndLoadsChosen()
	{
		Lobby(true);
		Press(KeyCode.Return);
		Press(KeyCode.Return);
		Press(KeyCode.P);
		// A frame for the level select scene to set up its preview before the read.
		Host.Frame();
		LevelSelectionScreen screen = Find<LevelSelectionScreen>();
		Assert.Equal("level1_preview", screen.m_StageImage.texture.name);
		Assert.Equal("Level1", screen.m_StageName.text);
		Host.Submit();
		Host.Frame();
		Assert.Equal("Loader", Scene);
		Assert.Equal("Level1", Game.inst.LastLevelLoaded);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void Loader_LoadsLevelAndPauseMenuContinueStartsRound()
	{
		Loader loader = ToLoader();
		Assert.Contains("scene: Level1 (additive)", Log);
		Assert.Contains("scene: PauseMenu (additive)", Log);
		// Return is ignored while the continue button is hidden; play has not begun.
		Press(KeyCode.Return);
		Assert.False(loader.continueButton.activeSelf);
		Assert.False(Game.inst._isPlaying);
		Host.Frames(90);
		Assert.True(loader.continueButton.activeSelf);
		Assert.False(loader.loadingBar.activeSelf);
		// FindGameObjectWithTag finds only active objects, so the tagged canvas stays inactive
		// until the round starts.
		Assert.False(GameObject.FindGameObjectWithTag("Canvas") != null);
		Press(KeyCode.Return);
		Assert.True(Game.inst._isPlaying);
		// The single ready player from ToLoader becomes one player in the round.
		Assert.Single(Game.inst.GetAllPlayers());
		Assert.Contains("music: music_level1", Log);
		Assert.True(GameObject.FindGameObjectWithTag("Canvas").activeSelf);
		Assert.Null(Find<Loader>());
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void Music_PlaysTrackOnRealAndLoaderLoads()
	{
		Title();
		Assert.Equal("music_title", AudioController.LastMusic);
		// FakeOnWasLevelLoaded is a delegate field that the base constructor clears; here it
		// stands for the loader's level-loaded event.
		Loader.FakeOnWasLevelLoaded("Level1");
		Assert.Equal("music_level1", AudioController.LastMusic);
	}

	[Fact]
	public void Music_NothingForUnknownLevel()
	{
		Title();
		Log.Clear();
		// The lowercase name gets no music and leaves the title track in place, so level names
		// match case-sensitively.
		Loader.FakeOnWasLevelLoaded("level1");
		Host.Load("LevelSelect");
		Assert.DoesNotContain(Log, l => l.StartsWith("music:"));
		Assert.Equal("music_title", AudioController.LastMusic);
		Assert.Null(Find<MusicPlayer>().GetMusicItemForLevel("Nowhere"));
	}

	[Fact]
	public void PauseMenu_PauseFreezesAndPauseAgainResumes()
	{
		PauseMenu pm = Round();
		Assert.False(pm.menuPanel.activeSelf);
		float v = 0f;
		// Tweens now ignore Time.timeScale, so a timeScale of 0 alone would not hold v; the
		// equality after the pause shows tweens are halted as well.
		DOTween.defaultTimeScaleIndependent = true;
		DOTween.To(() => v, x => v = x, 1f, 1f);
		Press(KeyCode.P);
		Assert.True(pm.menuPanel.activeSelf);
		Assert.Equal(0f, Time.timeScale);
		Assert.False(Game.inst._isPlaying);
		// Pausing selects the default button so menu input has a target.
		Assert.Same(pm.defaultButton, Selectable.Selected);
		float paused = v;
		Host.Frames(5);
		Assert.Equal(paused, v);
		Press(KeyCode.P);
		Assert.False(pm.menuPanel.activeSelf);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(Game.inst._isPlaying);
		Assert.True(v > paused);
		Press(KeyCode.P);
		// Each press of P from here reopens the menu, which Resume closes or Restart leaves.
		Assert.True(Commands.Click("Resume"));
		Assert.True(Game.inst._isPlaying);
		Press(KeyCode.P);
		Assert.True(Commands.Click("Restart"));
		// Restart needs Confirm; it goes to the loader with timeScale back to 1.
		Assert.True(Commands.Click("Confirm"));
		Assert.Equal("Loader", Scene);
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void PauseMenu_DialogIgnoresPauseCancelReturnsToOpener()
	{
		PauseMenu pm = Round();
		Press(KeyCode.P);
		Assert.True(Commands.Click("Quit"));
		// The confirmation takes input and the pause panel stops taking it; Cancel is selected
		// first.
		Assert.True(pm._confMenu.interactable);
		Assert.False(pm._pauseMenu.interactable);
		Assert.Same(pm.cancelButton, Selectable.Selected);
		// Pause is ignored while the dialog is open: the menu stays shown and time stays frozen.
		Press(KeyCode.P);
		Assert.True(pm.menuPanel.activeSelf);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(Commands.Click("Cancel"));
		// Cancel hides the dialog (alpha 0) and gives selection back to the button that opened it,
		// Quit here and Restart next.
		Assert.Equal("Quit", Selectable.Selected.name);
		Assert.True(pm._pauseMenu.interactable);
		Assert.Equal(0f, pm._confMenu.alpha);
		Assert.True(Commands.Click("Restart"));
		Assert.True(Commands.Click("Cancel"));
		Assert.Equal("Restart", Selectable.Selected.name);
		Assert.True(Commands.Click("Quit"));
		Assert.True(Commands.Click("Confirm"));
		Assert.Equal("TitleScreen", Scene);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Game.inst._isPlaying);
	}

	[Fact]
	public void PauseMenu_LosingFocusPausesOnlyWhilePlaying()
	{
		ToLoader();
		PauseMenu pm = Find<PauseMenu>();
		// Losing focus during loading, before play, neither opens the menu nor changes timeScale.
		Host.Focus(false);
		Assert.False(pm.menuPanel.activeSelf);
		Assert.Equal(1f, Time.timeScale);
		Host.Frames(92);
		Press(KeyCode.Return);
		// Regaining focus does not open the menu; only losing it during play does.
		Host.Focus(true);
		Assert.False(pm.menuPanel.activeSelf);
		Host.Focus(false);
		Assert.True(pm.menuPanel.activeSelf);
		Assert.Equal(0f, Time.timeScale);
	}

	[Fact]
	public void Controls_DefaultBindingsKeyboardDrivesSameActions()
	{
		ControlBindings c = ControlBindings.CreateWithDefaultBindings();
		// Each row pairs an action with its pad control and its keyboard keys.
		var rows = new (PlayerAction a, InputControlType t, KeyCode[] keys)[] {
			(c.Jump, Action1, new[] { KeyCode.Period, KeyCode.Return }), (c.Use, Action2, new[] { KeyCode.Slash, KeyCode.Escape }),
			(c.Attack, Action3, new[] { KeyCode.Comma }), (c.Stealth, RightTrigger, new[] { KeyCode.LeftShift }),
			(c.Ping, LeftTrigger, new[] { KeyCode.RightShift }), (c.Capture, Action4, new[] { KeyCode.Space }),
			(c.Reminder, LeftBumper, new[] { KeyCode.Q }), (c.ShowItem, RightBumper, new[] { KeyCode.E }),
			(c.Pause, Command, new[] { KeyCode.P }), (c.Up, LeftStickUp, new[] { KeyCode.W }), (c.Down, LeftStickDown, new[] { KeyCode.S }),
			(c.Left, LeftStickLeft, new[] { KeyCode.A }), (c.Right, LeftStickRight, new[] { KeyCode.D })
		};
		Assert.Contains(new DeviceBindingSource(DPadUp), c.Up.Bindings);
		Assert.Contains(new DeviceBindingSource(DPadLeft), c.Left.Bindings);
		// A keyboard-profile device is attached as the bindings' device, so keys reach actions
		// through device controls.
		c.Device = new ProfileInputDevice(new Keyboard1Profile());
		InputManager.AttachDevice(c.Device);
		foreach (var r in rows)
		{
			Assert.Contains(new DeviceBindingSource(r.t), r.a.Bindings);
			foreach (KeyCode k in r.keys)
			{
				Host.HoldKey(k);
				Host.Frame();
				// The list of all actions that were pressed must be exactly this row's action, so
				// no key triggers a second action.
				Assert.Equal(new[] { r.a.Name }, rows.Where(x => x.a.WasPressed).Select(x => x.a.Name));
				Host.ReleaseKey(k);
				Host.Frame();
			}
		}
		Host.HoldKey(KeyCode.S);
		Host.HoldKey(KeyCode.A);
		Host.Frame();
		// S and A together give -1 on both axes, and direction is (-1, -1), not scaled to length
		// 1.
		Assert.Equal(-1f, c.yAxis.Value);
		Assert.Equal(-1f, c.xAxis.Value);
		Assert.Equal(new Vector2(-1f, -1f), c.direction.Value);
		Assert.DoesNotContain(c.Pause, c.aiActions);
	}

	[Fact]
	public void Controls_EscapeCancelsRebindOtherKeyBinds()
	{
		ControlBindings c = ControlBindings.CreateWithDefaultBindings();
		// Escape ends listening without adding a binding: Jump keeps its single default and
		// nothing is logged.
		c.Jump.ListenForBinding();
		Press(KeyCode.Escape);
		Assert.False(c.Jump.IsListeningForBinding);
		Assert.Single(c.Jump.Bindings);
		Assert.DoesNotContain(Log, l => l.StartsWith("Binding added"));
		c.Jump.ListenForBinding();
		Press(KeyCode.Q);
		Assert.Contains(new KeyBindingSource(Key.Q), c.Jump.Bindings);
		Assert.Contains("Binding added... Keyboard: Q", Log);
	}

	[Fact]
	public void ControlSetup_GetButtonTypeNamesButtonEarlierWins()
	{
		ControlSetup s = new ControlSetup { hAxis = "H", vAxis = "V", jumpButton = "A", attackButton = "X", stealthButton = "RT",
			objectButton = "B", captureFlagButton = "Y", showReminder = "LB", pingMarker = "LT", cycleObjectAxis = "C" };
		// Each bound name maps to its button type; the axis names, the ping name and an unknown
		// name give none.
		Assert.Equal(ControlSetup.ButtonType.jump, s.getButtonType("A"));
		Assert.Equal(ControlSetup.ButtonType.attack, s.getButtonType("X"));
		Assert.Equal(ControlSetup.ButtonType.stealth, s.getButtonType("RT"));
		Assert.Equal(ControlSetup.ButtonType.useObject, s.getButtonType("B"));
		Assert.Equal(ControlSetup.ButtonType.capture, s.getButtonType("Y"));
		Assert.Equal(ControlSetup.ButtonType.reminder, s.getButtonType("LB"));
		foreach (string none in new[] { "H", "V", "LT", "C", "Z" })
			Assert.Equal(ControlSetup.ButtonType.none, s.getButtonType(none));
		// With X bound to both attack and capture, attack is returned, so the field checked first
		// wins.
		s.captureFlagButton = "X";
		Assert.Equal(ControlSetup.ButtonType.attack, s.getButtonType("X"));
	}

	[Fact]
	public void DebugDraw_BoundsCirclesAndOnScreenText()
	{
		GameObject box = new GameObject("Box");
		box.transform.position = new Vector3(2f, 1f, 0f);
		// Worked example: the 90° turn stands the 2 by 1 box upright around (2, 1), so its corners
		// lie 0.5 either side in x and 1 either side in y, drawn as (1.5, 2), (2.5, 2), (2.5, 0),
		// (1.5, 0).
		box.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
		box.AddComponent<BoxCollider2D>().size = new Vector2(2f, 1f);
		DebugDrawHelper.DrawBounds2D(box.GetComponent<Collider2D>(), Color.red);
		Assert.Equal(4, Host.Lines.Count);
		Near(new Vector3(1.5f, 2f), Host.Lines[0][0]);
		Near(new Vector3(2.5f, 2f), Host.Lines[1][0]);
		Near(new Vector3(2.5f, 0f), Host.Lines[2][0]);
		Near(new Vector3(1.5f, 0f), Host.Lines[3][0]);
		// The fourth edge ends at the first corner, closing the outline; drawing leaves the
		// object's rotation unchanged.
		Near(Host.Lines[0][0], Host.Lines[3][1]);
		Near(new Vector3(0f, 0f, 90f), box.transform.eulerAngles);
		// scaled, and offset from its object
		box.transform.rotation = Quaternion.identity;
		box.transform.localScale = new Vector3(3f, 1f, 1f);
		// Scale 3 in x makes the half width 3, so vertex 0, the upper right, is (2 + 3, 1 + 0.5).
		Near(new Vector3(5f, 1.5f), DebugDrawHelper.GetVertexPositions(box)[0]);
		box.transform.localScale = Vector3.one;
		box.GetComponent<BoxCollider2D>().offset = new Vector2(0f, 1f);
		// Offset (0, 1) moves the centre to (2, 2); vertex 2, the lower left, is (2 - 1, 2 - 0.5).
		Near(new Vector3(1f, 1.5f), DebugDrawHelper.GetVertexPositions(box)[2]);

		Host.Lines.Clear();
		Vector3 c = new Vector3(1f, 1f);
		DebugDrawHelper.DrawCircle(c, 2f, Color.white);
		// Twelve segments, each endpoint at radius 2 from the centre; the last one ends at the
		// top, (1, 3).
		Assert.Equal(12, Host.Lines.Count);
		Assert.All(Host.Lines.SelectMany(l => l), p => Assert.True(Mathf.Abs((p - c).magnitude - 2f) < 1e-4f));
		Near(new Vector3(1f, 3f), Host.Lines[11][1]);

		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0f, 0f, -10f);
		cam.AddComponent<Camera>();
		new GameObject("Debug").AddComponent<DebugDrawHelper>();
		DebugDrawHelper.DrawDebugText(new Vector3(1f, 0f), "hi");
		// The text is printed by the helper's GUI pass, once, at the screen position of (1, 0) as
		// seen by the main camera.
		Host.Frames(2);
		Assert.Single(Log, "GUI.Label (712, 360): hi");
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void DebugLevelSelect_AddsAudioOnceAndLoadsLevel()
	{
		// a scene opened directly: no Game yet
		DebugLevelSelect debug = new GameObject("DebugLevelSelect").AddComponent<DebugLevelSelect>();
		Host.Frame();
		Assert.True(AudioController.DoesInstanceExist());
		// A second instance finds the audio already present and does not load it again.
		new GameObject("Again").AddComponent<DebugLevelSelect>();
		Host.Frame();
		Assert.Single(Log, "scene: AudioController (additive)");
		debug.LoadLevel("TitleScreen");
		Host.Frame();
		Assert.Equal("TitleScreen", Scene);
		Assert.Empty(Host.Exceptions);
	}
}
