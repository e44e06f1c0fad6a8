/*
 * Registers each scene-building method with Host under its scene name and builds every scene from
 * placeholder sprites and texts, wiring component fields and button listeners as it goes. Img and
 * Tmp both start from UI, Btn combines Img and Tmp, and Comp adds a single component to a bare UI
 * object. Scene builders run only when Host loads their scene, but Register calls
 * Prefabs.RegisterAssets straight away.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;

/// <summary>
/// The game's scenes built in code, as the scene files hold them (build index = registration order).
/// Art is blank placeholder sprites; UI positions are canvas pixels, level positions world units.
/// </summary>
public static class Scenes
{
	public static void Register()
	{
		// Reading Prefabs.BloodSplat and Prefabs.BloodData inside RegisterAssets builds both
		// assets now, under the names BloodSplatter loads them by.
		Prefabs.RegisterAssets();
		// Program loads "Splash" by this exact name right after Register returns.
		Host.RegisterScene("Splash", Splash);
		Host.RegisterScene("AudioController", Audio);
		Host.RegisterScene("TitleScreen", Title);
		Host.RegisterScene("CharacterSelect", CharacterSelect);
		Host.RegisterScene("LevelSelect", LevelSelect);
		Host.RegisterScene("Loader", Loader);
		Host.RegisterScene("PauseMenu", PauseMenu);
		// The name must match the "Level1" scene name used by the level select template and
		// button, and by MusicPlayer's list.
		Host.RegisterScene("Level1", LevelScene.Build);
	}

	// --- small UI builders: a RectTransform object, an image with a placeholder sprite, a text, a button ---

	public static GameObject UI(string name, Transform parent = null, float x = 0f, float y = 0f, bool active = true)
	{
		// Adding RectTransform in the constructor gives the object a UI transform from the start.
		GameObject go = new GameObject(name, typeof(RectTransform));
		if (parent != null)
			go.transform.SetParent(parent, false);
		// Set after parenting, so x and y are relative to the parent; with a null parent they are
		// world coordinates.
		go.transform.localPosition = new Vector3(x, y, 0f);
		// An inactive object is still built in full with its children; Commands.Screen skips it
		// until something activates it.
		if (!active)
			go.SetActive(false);
		return go;
	}

	public static Image Img(string name, Transform parent, float x, float y, float w, float h, bool active = true)
	{
		Image image = UI(name, parent, x, y, active).AddComponent<Image>();
		// Unlike Prefabs.Blank, w and h are used directly as pixels. The sprite takes the object's
		// name, which is what Screen prints as "sprite NAME".
		image.sprite = new Sprite(name, w, h);
		image.rectTransform.sizeDelta = new Vector2(w, h);
		return image;
	}

	public static TextMeshProUGUI Tmp(string name, Transform parent, float x, float y, string text, TextMeshProFont font = null, bool active = true)
	{
		TextMeshProUGUI t = UI(name, parent, x, y, active).AddComponent<TextMeshProUGUI>();
		t.text = text;
		// Null by default; Screen appends a font name only when one is set.
		t.font = font;
		return t;
	}

	public static Button Btn(string name, Transform parent, float x, float y, string label, UnityAction click = null)
	{
		// Every button is 240 by 60 pixels.
		Image image = Img(name, parent, x, y, 240f, 60f);
		Button b = image.gameObject.AddComponent<Button>();
		// Every label object is named "Label", so Commands.Click must find a button by its own
		// name, not by its text.
		Tmp("Label", image.transform, 0f, 0f, label);
		// Callers pass null when the listener needs the returned Button itself (Restart, Quit) or
		// when another component wires it (Retry).
		if (click != null)
			b.onClick.AddListener(click);
		return b;
	}

	static T Comp<T>(string name, Transform parent = null, float x = 0f, float y = 0f) where T : Component
	{
		return UI(name, parent, x, y).AddComponent<T>();
	}

	/// <summary>
	/// A font carrying only a name, so Screen can tell team and menu fonts apart.
	/// </summary>
	static TextMeshProFont Font(string name) { return new TextMeshProFont { name = name }; }

	// --- the scenes ---

	static void Splash()
	{
		PreTitleScreen splash = Comp<PreTitleScreen>("Splash");
		splash._minTime = 2f;
		Img("Logo", splash.transform, 0f, 0f, 512f, 256f);
	}

	static void Audio()
	{
		GameObject go = new GameObject("AudioController");
		go.AddComponent<AudioController>();
		MusicPlayer music = go.AddComponent<MusicPlayer>();
		// Entries are keyed by scene name. The title has no second track, given as an empty
		// string.
		music.m_MusicList = new[] {
			new MusicPlayer.MusicItem { level_name = "TitleScreen", primary_track = "music_title", secondary_track = "" },
			new MusicPlayer.MusicItem { level_name = "Level1", primary_track = "music_level1", secondary_track = "music_level1_b" }
		};
	}

	static void Title()
	{
		GameObject go = new GameObject("Game");
		go.tag = "GameController";
		Game game = go.AddComponent<Game>();
		// All four setups share the one Character prefab; only their sprites differ.
		game._characterSetups = new CharacterSetup[4];
		for (int i = 0; i < 4; i++)
			game._characterSetups[i] = new CharacterSetup {
				characterSprite = new Sprite("portrait_" + (i + 1), 256f, 384f),
				resultsScreenSprite = new Sprite("results_" + (i + 1), 256f, 256f),
				characterPrefab = Prefabs.Character
			};
		Color[] colours = { Color.red, Color.blue, Color.green, Color.yellow };
		game._playerSetups = new PlayerSetup[4];
		for (int i = 0; i < 4; i++)
			game._playerSetups[i] = new PlayerSetup { team = (PlayerSetup.ETEAM)(1 - i % 2), selectionColor = colours[i] };
		game._teamNames = new[] { "LIGHT", "DARK" };
		game.teamFontsSmall = new[] { Font("font_light_small"), Font("font_dark_small") };
		game.m_DarkColour = new Color(0.1f, 0.1f, 0.15f);
		game.m_LightColour = new Color(0.95f, 0.95f, 0.9f);
		game._flagCaptureTime = 3f;
		// Each challenge sets a goal count, a time limit in seconds and an enemy count.
		game._challenges = new[] {
			new Game.Challenge { name = "Capture 2 flags", type = Game.EChallengeTypes.CAPTURE_X_FLAGS, count = 2, time = 90f, enemies = 1 },
			new Game.Challenge { name = "Hit 2 enemies with caltrops", type = Game.EChallengeTypes.HIT_X_WITH_CALTROPS, count = 2, time = 90f, enemies = 2 },
			new Game.Challenge { name = "Capture 3 flags", type = Game.EChallengeTypes.CAPTURE_X_FLAGS, count = 3, time = 120f, enemies = 3 }
		};

		GameObject canvas = UI("TitleCanvas");
		Img("TitleLogo", canvas.transform, 0f, 160f, 640f, 240f);
		ScrollMenu menu = Comp<ScrollMenu>("Menu", canvas.transform, 0f, -120f);
		menu.menuType = MenuType.Title;
		menu._defaultMenuOption = 0;
		menu._disableOnStart = false;
		menu._markers = Img("Markers", menu.transform, -180f, 0f, 32f, 32f);
		menu._selectedMaterial = Font("font_menu_selected");
		menu._unselectedMaterial = Font("font_menu");
		string[] labels = { "Challenge", "Multiplayer" };
		for (int i = 0; i < labels.Length; i++)
		{
			// A per-iteration local: a lambda capturing the loop variable i would see its final
			// value 2 after the loop, and both options would pass true.
			bool multiplayer = i == 1;
			// Options stack 60 pixels apart, Challenge at y 0 and Multiplayer at y -60, with
			// _order matching the index.
			TextMeshProUGUI text = Tmp(labels[i], menu.transform, 0f, -60f * i, labels[i].ToUpper(), menu._unselectedMaterial);
			MenuOption option = text.gameObject.AddComponent<MenuOption>();
			option._order = i;
			option.activateEvent = new ActivateEvent();
			// The lasting Game: a title scene opened again destroys its own copy.
			option.activateEvent.AddListener(() => Game.inst.SelectMode(multiplayer));
		}
	}

	static void CharacterSelect()
	{
		GameObject canvas = UI("CharacterSelectCanvas");
		Img("Background", canvas.transform, 0f, 0f, 1280f, 720f);
		global::CharacterSelect select = canvas.AddComponent<global::CharacterSelect>();
		select.m_ActivePlayers = 0;
		select.m_DarkMaterial = new Material("mat_dark");
		select.m_LightMaterial = new Material("mat_light");
		select.m_StartColour = new Color(0.8f, 0.8f, 0.8f);
		select.m_DoneColour = new Color(0.8f, 0.1f, 0.1f);
		select.m_AvailableSprites = new Sprite[4];
		select.m_Panels = new CharacterPanel[4];
		for (int i = 0; i < 4; i++)
		{
			select.m_AvailableSprites[i] = new Sprite("character_" + (i + 1), 256f, 384f);
			// x = -480 + 320 * i places the four panels at -480, -160, 160 and 480.
			Image bg = Img("Panel" + (i + 1), canvas.transform, -480f + 320f * i, 0f, 300f, 600f);
			CharacterPanel panel = select.m_Panels[i] = bg.gameObject.AddComponent<CharacterPanel>();
			Transform p = bg.transform;
			panel.m_Image = bg;
			panel.m_BloodSplat = Img("BloodSplat", p, 0f, 120f, 280f, 280f, false).gameObject;
			panel._portrait = Img("Portrait", p, 0f, 80f, 256f, 384f);
			panel._textBackdrop = Img("TextBackdrop", p, 0f, -220f, 280f, 120f);
			Tmp("Text", panel._textBackdrop.transform, 0f, 0f, "");
			panel._arrowsUDLR = new[] {
				Img("ArrowUp", p, 0f, -150f, 32f, 32f), Img("ArrowDown", p, 0f, -290f, 32f, 32f),
				Img("ArrowLeft", p, -130f, 80f, 32f, 32f), Img("ArrowRight", p, 130f, 80f, 32f, 32f)
			};
			// The two cursor stops line up with the portrait (y 80) and the team text backdrop (y
			// -220); the cursor starts on the portrait.
			panel.m_CursorPositions = new[] { UI("CursorCharacter", p, 0f, 80f).transform as RectTransform, UI("CursorTeam", p, 0f, -220f).transform as RectTransform };
			panel.m_Cursor = Img("Cursor", p, 0f, 80f, 48f, 48f).rectTransform;
		}
		select.m_PressStartText = Tmp("PressStart", canvas.transform, 0f, -320f, "Press start", null, false).gameObject;
	}

	static void LevelSelect()
	{
		GameObject canvas = UI("LevelSelectCanvas");
		LevelSelectionScreen screen = canvas.AddComponent<LevelSelectionScreen>();
		screen.m_BGPanel = Img("Background", canvas.transform, 0f, 0f, 1280f, 720f);
		// No texture is set here, so Screen lists this RawImage only once a texture is assigned.
		screen.m_StageImage = Comp<RawImage>("StageImage", canvas.transform, 0f, 60f);
		screen.m_StageName = Comp<Text>("StageName", canvas.transform, 0f, -200f);
		screen.m_DoneColour = new Color(0.8f, 0.1f, 0.1f);
		screen.m_LevelImages = new[] { new LevelSelectionScreen.LevelTemplate { m_LevelTexture = new Texture2D(640, 360) { name = "level1_preview" }, m_SceneName = "Level1" } };
		// The first button has focus, as the scene's event system selects it.
		Btn("Level1", canvas.transform, 0f, -280f, "Level 1", () => screen.SelectLevel("Level1")).Select();
	}

	static void Loader()
	{
		GameObject canvas = UI("LoaderCanvas");
		global::Loader loader = canvas.AddComponent<global::Loader>();
		loader._minTime = 1.5f;
		Img("Background", canvas.transform, 0f, 0f, 1280f, 720f);
		Tmp("Hint", canvas.transform, 0f, 200f, "Capture the flag to light or darken the level");
		// The loading bar and the hidden continue prompt share y -200; the prompt is built
		// inactive.
		loader.loadingBar = UI("LoadingBar", canvas.transform, 0f, -200f);
		Tmp("Loading", loader.loadingBar.transform, 0f, 0f, "Loading");
		Img("Spinner", loader.loadingBar.transform, 120f, 0f, 48f, 48f).gameObject.AddComponent<Spinner>()._rotationSpeed = 180f;
		loader.continueButton = UI("Continue", canvas.transform, 0f, -200f, false);
		Tmp("Text", loader.continueButton.transform, 0f, 0f, "Press jump to continue");
		loader.loaderObjects = new[] { canvas };
	}

	static void PauseMenu()
	{
		GameObject root = UI("PauseMenuCanvas");
		global::PauseMenu pause = root.AddComponent<global::PauseMenu>();
		pause.menuPanel = Img("PausePanel", root.transform, 0f, 0f, 600f, 500f).gameObject;
		Transform panel = pause.menuPanel.transform;
		Tmp("Title", panel, 0f, 180f, "PAUSED");
		// Resume, Restart and Quit sit under this CanvasGroup, apart from the confirmation group
		// below.
		pause._pauseMenu = Comp<CanvasGroup>("PauseButtons", panel);
		Transform buttons = pause._pauseMenu.transform;
		pause.defaultButton = Btn("Resume", buttons, 0f, 80f, "Resume", pause.Resume);
		// The listener is added after Btn returns because it passes the restart button itself to
		// RestartWithConfirmation.
		Button restart = Btn("Restart", buttons, 0f, 0f, "Restart");
		restart.onClick.AddListener(() => pause.RestartWithConfirmation(restart));
		Button quit = Btn("Quit", buttons, 0f, -80f, "Quit");
		quit.onClick.AddListener(() => pause.QuitWithConfirmation(quit));
		pause._confMenu = Comp<CanvasGroup>("ConfirmPanel", panel);
		// At alpha 0 Screen treats the confirm panel and its children as faded; with interactable
		// false, Unity's CanvasGroup makes its buttons non-interactable, so Click cannot reach Yes
		// or No.
		pause._confMenu.alpha = 0f;
		pause._confMenu.interactable = false;
		Tmp("Question", pause._confMenu.transform, 0f, 80f, "Are you sure?");
		Btn("Confirm", pause._confMenu.transform, -140f, -40f, "Yes", pause.Confirm);
		pause.cancelButton = Btn("Cancel", pause._confMenu.transform, 140f, -40f, "No", pause.Cancel);
	}
}
