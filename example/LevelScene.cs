using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// The level scene "Level1" as its scene file holds it. World units: the ground's top is y 0,
/// walls at x -12 and 12, a pit between x 8 and 9.5 drops onto the kill zone; UI in canvas pixels.
/// </summary>
public static class LevelScene
{
	public static void Build()
	{
		// Geometry: every solid is a Platform on the shadow layer
		Solid("Ground", -2f, -0.5f, 20f, 1f);
		Solid("Ledge", 10.75f, -0.5f, 2.5f, 1f);
		Solid("WallLeft", -12.5f, 5f, 1f, 12f);
		Solid("WallRight", 12.5f, 5f, 1f, 12f);
		Solid("PlatformLeft", -6f, 3f, 5f, 0.5f);
		Solid("PlatformRight", 5f, 3f, 5f, 0.5f);
		Solid("PlatformTop", 0f, 6f, 4f, 0.5f);

		// Markers the AI walks to when its goal is higher up, then on to the forced target on top
		NavTrigger("NavLeft", -2.5f, 0.5f, -5.5f, 4f);
		NavTrigger("NavRight", 1.5f, 0.5f, 4f, 4f);
		NavTrigger("NavTop", -4.5f, 3.75f, -1f, 7f);

		// The flag stands on the ground; its trigger, wider than the pole, is the capture zone
		Flag flag = Obj("Flag", 0f, 0f, "Objects").AddComponent<Flag>();
		flag.gameObject.AddComponent<SpriteRenderer>().sprite = Prefabs.Blank("flag", 1f, 2f, true);
		Prefabs.Box(flag.gameObject, 4f, 2f, 1f, true);
		// The wipe, in the capturing team's colour, shows inside the mask that grows up the flag
		flag.m_Mask = Obj("FlagMask", 0f, 0f, null, flag.transform);
		SpriteMask mask = flag.m_Mask.AddComponent<SpriteMask>();
		mask.type = SpriteMask.Type.Sprite;
		mask.sprite = Prefabs.Blank("flag_mask", 1f, 1f, true);
		flag.m_WipeScreen = Obj("FlagWipe", 0f, 0f, null, flag.transform);
		SpriteRenderer wipe = flag.m_WipeScreen.AddComponent<SpriteRenderer>();
		wipe.sprite = Prefabs.Blank("flag_wipe", 1f, 2f, true);
		wipe.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
		flag.m_MaskCompleteScale = 2f;

		SpawnManager spawns = Obj("SpawnManager", 0f, 0f).AddComponent<SpawnManager>();
		spawns.m_Flag = flag;
		spawns.m_FlagSpawnDelay = 3f;
		spawns.m_PlayerSpawnPoints = Points("FighterSpawn", spawns.transform, -9f, 0.5f, 6f, 0.5f, -6f, 4f, 5f, 4f);
		spawns.m_ItemSpawnPoints = Points("ItemSpawn", spawns.transform, -5f, 3.8f, 4.5f, 3.8f, 0f, 6.8f, -7f, 0.5f);

		// Four light groups lit in order, two at the start: three captures either way win
		LightProgression lights = Obj("LightProgression", 0f, 0f).AddComponent<LightProgression>();
		lights.m_LightExpandDuration = 0.5f;
		lights.m_LightPrefab = Prefabs.Light;
		lights.m_StartingLightCount = 2;
		lights.m_Layouts = new List<LightsLayout>();
		float[][] groups = { new[] { -10f, 8f }, new[] { -6f, 5f, -4f, 9f }, new[] { 5f, 5f, 3f, 9f }, new[] { 10f, 8f } };
		for (int g = 0; g < groups.Length; g++)
		{
			LightsLayout layout = new LightsLayout { _Lights = new List<LightInstance>() };
			for (int i = 0; i < groups[g].Length; i += 2)
			{
				GameObject light = Obj("Light" + (g + 1) + (char)('a' + i / 2), groups[g][i], groups[g][i + 1], null, lights.transform);
				light.AddComponent<DynamicLight>().lightRadius = 5f;
				layout._Lights.Add(new LightInstance { _light = light });
			}
			lights.m_Layouts.Add(layout);
		}

		ItemManager items = Obj("ItemManager", 0f, 0f).AddComponent<ItemManager>();
		items.m_ItemTypes = Prefabs.Items;
		items.m_MaxSpawnCount = 2;
		items.m_MinSpawnTime = 4f;
		items.m_MaxSpawnTime = 8f;

		// A crate on the left platform that a dash cuts
		GameObject crate = Obj("Crate", -7.9f, 3.75f, "Objects");
		Poly(crate, 0.8f, 1f);
		SpriteRenderer crateSprite = crate.AddComponent<SpriteRenderer>();
		crateSprite.sprite = Prefabs.Blank("crate", 0.8f, 1f);
		crateSprite.color = new Color(0.55f, 0.35f, 0.2f);
		Breakable breakable = crate.AddComponent<Breakable>();
		breakable.m_ParticleEffect = Prefabs.BreakEffect;
		breakable.m_OutwardForce = 30f;

		GameObject kill = Obj("KillZone", 0f, -6f);
		Prefabs.Box(kill, 40f, 1f);
		kill.AddComponent<KillTrigger>();

		GameObject cam = Obj("Main Camera", 0f, 3f);
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0f, 3f, -10f);
		cam.AddComponent<Camera>().orthographicSize = 8f;
		Obj("DebugDrawHelper", 0f, 0f).AddComponent<DebugDrawHelper>();

		// The score canvas the loader hides until the round starts
		GameObject score = Scenes.UI("ScoreCanvas");
		score.tag = "Canvas";
		CanvasGroup panels = Scenes.UI("ScorePanels", score.transform).AddComponent<CanvasGroup>();
		panels.alpha = 0f;
		Scenes.Tmp("LightTeam", panels.transform, -560f, 320f, "LIGHT");
		Scenes.Tmp("DarkTeam", panels.transform, 560f, 320f, "DARK");

		BuildResults(panels);
		BuildChallengeUI();
	}

	/// <summary>
	/// The multiplayer results screen, hidden (alpha 0) until a match ends.
	/// </summary>
	static void BuildResults(CanvasGroup scorePanels)
	{
		GameObject canvas = Scenes.UI("ResultsCanvas");
		MultiplayerUI ui = canvas.AddComponent<MultiplayerUI>();
		EndGameControl end = canvas.AddComponent<EndGameControl>();
		ui._scorePanels = scorePanels;
		ui.m_DarkFont = new TextMeshProFont { name = "font_dark" };
		ui.m_LightFont = new TextMeshProFont { name = "font_light" };
		ui.m_BGDark = new Color(0.1f, 0.1f, 0.15f);
		ui.m_BGLight = new Color(0.95f, 0.95f, 0.9f);
		Image bg = Scenes.Img("ResultsPanel", canvas.transform, 0f, 0f, 1280f, 720f);
		ui.m_BGPanel = bg.gameObject.AddComponent<CanvasGroup>();
		ui.m_BGPanel.alpha = 0f;
		Transform p = bg.transform;
		ui.m_WinningTeamName = Scenes.Tmp("WinningTeam", p, 0f, 280f, "");
		ui.m_WinsImage = Scenes.Img("Wins", p, 0f, 210f, 300f, 80f);
		ui.m_Line = Scenes.Img("Line", p, 0f, 160f, 1000f, 4f);
		ui.m_PlayerImages = new[] { Scenes.Img("Winner1", p, -520f, 240f, 200f, 300f), Scenes.Img("Winner2", p, 520f, 240f, 200f, 300f) };
		ui.m_Players = new PlayerResultGroup[4];
		for (int i = 0; i < 4; i++)
		{
			Image panel = Scenes.Img("Result" + (i + 1), p, -450f + 300f * i, -60f, 260f, 260f);
			panel.gameObject.AddComponent<CanvasGroup>();
			PlayerResultGroup group = panel.gameObject.AddComponent<PlayerResultGroup>();
			group._pIndex = Scenes.Tmp("Player", panel.transform, 0f, 100f, "");
			group._resultsArea = Scenes.Tmp("Results", panel.transform, 0f, -90f, "");
			ui.m_Players[i] = group;
		}
		ui.m_RematchButton = Scenes.Btn("Rematch", p, -150f, -300f, "Rematch", end.Rematch);
		ui.m_MainMenuButton = Scenes.Btn("MainMenu", p, 150f, -300f, "Main menu", end.LoadMainMenu);
	}

	/// <summary>
	/// The challenge screens: start (shown by the scene's animation, hidden here), clear/failed,
	/// game over with retry (ChallengeUI wires it) and the reminder pop-up.
	/// </summary>
	static void BuildChallengeUI()
	{
		GameObject canvas = Scenes.UI("ChallengeCanvas");
		ChallengeUI ui = canvas.AddComponent<ChallengeUI>();
		Transform t = canvas.transform;

		Image start = Scenes.Img("ChallengeStart", t, 0f, 0f, 900f, 400f);
		start.gameObject.AddComponent<CanvasGroup>().alpha = 0f;
		ui.m_BGPanel = start.gameObject;
		ui.m_ChallengeLevellabel = Scenes.Tmp("LevelLabel", start.transform, -100f, 120f, "CHALLENGE").gameObject;
		ui.m_ChallengeLevel = Scenes.Tmp("Level", start.transform, 100f, 120f, "").gameObject;
		ui.m_ChallengeName = Scenes.Tmp("Name", start.transform, 0f, 40f, "").gameObject;
		ui.m_ControlsHint = Scenes.Tmp("ControlsHint", start.transform, 0f, -60f, "Hold capture on the flag").gameObject;
		ui.m_ChallengeIntroHint = Scenes.Tmp("IntroHint", start.transform, 0f, -140f, "Press the reminder button to see the challenge").gameObject;

		GameObject complete = ui.m_ChallengeCompletePanel = Scenes.Img("ChallengeComplete", t, 0f, 0f, 900f, 500f, false).gameObject;
		Transform c = complete.transform;
		ui.m_ChallengeClear = Scenes.Tmp("Clear", c, 0f, 180f, "CHALLENGE CLEAR").gameObject;
		ui.m_ChallengeFailed = Scenes.Tmp("Failed", c, 0f, 180f, "CHALLENGE FAILED").gameObject;
		ui.m_ChallengeFailedBlood = Scenes.Img("FailedBlood", c, 0f, 180f, 600f, 160f).gameObject;
		ui.m_ChallengeCompleteLevel = Value("CompleteLevel", c, 40f, "LEVEL");
		ui.m_ChallengeCompleteScore = Value("CompleteScore", c, -40f, "SCORE");
		ui.m_Score = Scenes.UI("Score", c, 0f, -120f);

		GameObject over = ui.m_GameOver = Scenes.Img("GameOver", t, 0f, 0f, 900f, 600f, false).gameObject;
		Transform o = over.transform;
		ui.m_GameOverText = Scenes.Tmp("GameOverText", o, 0f, 220f, "GAME OVER").gameObject;
		ui.m_GameOverText.GetComponent<TextMeshProUGUI>().color = new Color(1f, 1f, 1f, 0f);
		ui.m_GameOverScore = Value("GameOverScore", o, 100f, "SCORE");
		ui.m_GameOverChallengeCount = Value("ChallengeCount", o, 20f, "CHALLENGES");
		ui.m_GameOverEnemiesCount = Value("EnemiesCount", o, -60f, "ENEMIES KILLED");
		ui.m_RetryButton = Scenes.Btn("Retry", o, 0f, -220f, "Retry");

		ui.m_Reminder = Scenes.UI("Reminder", t, 0f, 280f);
		Image reminderBG = Scenes.Img("ReminderBG", ui.m_Reminder.transform, 0f, 0f, 700f, 80f);
		reminderBG.gameObject.AddComponent<CanvasGroup>().alpha = 0f;
		ui.m_ReminderBG = reminderBG.gameObject;
		Scenes.Tmp("ReminderText", reminderBG.transform, 0f, 0f, "");
	}

	// --- helpers ---

	static GameObject Obj(string name, float x, float y, string layer = null, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		if (layer != null)
			go.layer = LayerMask.NameToLayer(layer);
		go.transform.SetParent(parent, false);
		go.transform.position = new Vector3(x, y, 0f);
		return go;
	}

	static PolygonCollider2D Poly(GameObject go, float w, float h)
	{
		PolygonCollider2D poly = go.AddComponent<PolygonCollider2D>();
		float x = w * 0.5f, y = h * 0.5f;
		poly.points = new[] { new Vector2(-x, -y), new Vector2(x, -y), new Vector2(x, y), new Vector2(-x, y) };
		return poly;
	}

	/// <summary>
	/// A w by h platform centred on x, y; Platform adds its blood collider, mask and 2D collision.
	/// </summary>
	static void Solid(string name, float x, float y, float w, float h)
	{
		GameObject go = Obj(name, x, y, "ShadowLayer");
		go.AddComponent<SpriteRenderer>().sprite = Prefabs.Blank(name.ToLower(), w, h);
		Poly(go, w, h);
		Platform platform = go.AddComponent<Platform>();
		platform._materialType = Platform.MaterialTypes.concrete;
		platform.quality = 1f;
	}

	static void NavTrigger(string name, float x, float y, float toX, float toY)
	{
		GameObject go = Obj(name, x, y);
		go.tag = "AIJumpTrigger";
		go.AddComponent<AINavTrigger>().m_ForcedNavTarget = new Vector3(toX, toY, 0f);
	}

	static Transform[] Points(string name, Transform parent, params float[] xy)
	{
		Transform[] points = new Transform[xy.Length / 2];
		for (int i = 0; i < points.Length; i++)
			points[i] = Obj(name + (i + 1), xy[2 * i], xy[2 * i + 1], null, parent).transform;
		return points;
	}

	/// <summary>
	/// A value text (found first by GetComponentInChildren) with its label to the left.
	/// </summary>
	static GameObject Value(string name, Transform parent, float y, string label)
	{
		GameObject value = Scenes.Tmp(name, parent, 150f, y, "").gameObject;
		Scenes.Tmp(name + "Label", parent, -150f, y, label);
		return value;
	}
}
