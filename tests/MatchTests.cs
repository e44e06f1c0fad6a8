/*
 * Plays rounds through the same menus a player would, to check flag capture, light groups and the
 * win screen, the challenge run, and blood splats on platforms. Match goes from the title through
 * mode and character select to the Level1 button, keeping the second human's pad in s_Pad so
 * HoldCapture and Kill can drive that fighter later. OnFlag and Kill stage captures and kills by
 * moving fighters directly. Many checks call ShowLightProgression straight away in place of real
 * flag captures. The blood tests skip the menus, load Level1 alone and feed made-up particle hits
 * to a platform's BloodSplatter.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using InControl;
using TMPro;
using Xunit;

// The flag, lights and the win, challenges, blood on platforms.
public class MatchTests : TestHost
{
	/// <summary>
	/// Holds the pad made by the latest Match. HoldCapture and Kill drive every fighter past index
	/// 0 through it.
	/// </summary>
	static InputDevice s_Pad;

	public MatchTests()
	{
		Commands.Echo = false;
		// m_Awards is reached through the type, so it lives across test instances. xUnit makes one
		// instance per test, so clearing it here keeps an earlier test's trophies out of later
		// assertions.
		TrophyManager.m_Awards.Clear();
	}

	// Title (the lasting Game), the mode, character select publishing the first slots (keyboard,
	// then a pad), the focused Level1 button, the loader, jump: the round's fighters.
	static List<PlayerController> Match(bool multiplayer, int humans = 2)
	{
		Host.Load("TitleScreen");
		Application.LoadLevelAdditive("AudioController");
		Host.Frame();
		Game.inst.SelectMode(multiplayer);
		Host.Frames(2);
		CharacterSelect select = Object.FindObjectOfType<CharacterSelect>();
		InputManager.AttachDevice(s_Pad = new InputDevice("Pad 2"));
		for (int i = 0; i < humans; i++)
		{
			// Only the first humans slots are marked active and ready, each using its own index as
			// both character and ID.
			CharacterSelect.PlayerCharacter pc = select.m_SelectedCharacters[i];
			pc.m_IsActive = pc.m_IsReady = true;
			pc.m_CurrentCharacter = pc.m_ID = i;
			pc.m_InputDevice = i == 0 ? InputManager.Devices[0] : s_Pad;
		}
		Game.inst.PublishCharacters(select);
		Host.Frames(2);
		// Submit presses the selected Level1 button. After 95 frames of loading, Return is
		// pressed, as in the fighter tests.
		Host.Submit();
		Host.Frames(95);
		Press(KeyCode.Return);
		return Game.inst.GetAllPlayers();
	}

	static T Find<T>() where T : Object { return Object.FindObjectOfType<T>(); }

	// Fighter 1 holds the keyboard's Space, fighter 2 the pad's Action4.
	static void HoldCapture(PlayerController p, bool on)
	{
		// Every fighter past index 0 is driven through the same single pad.
		if (p.playerIndex > 0)
			s_Pad.SetControl(InputControlType.Action4, on);
		else if (on)
			Host.HoldKey(KeyCode.Space);
		else
			Host.ReleaseKey(KeyCode.Space);
	}

	static void OnFlag(PlayerController p, float x = 0f)
	{
		// Places the fighter at (x, 0.05) and starts the capture hold, which lasts until
		// HoldCapture(p, false).
		p.transform.position = new Vector3(x, 0.05f, 0f);
		HoldCapture(p, true);
	}

	// The attacker steps in front of the victim and dashes (Comma, or the pad's Action3).
	static void Kill(PlayerController attacker, PlayerController victim)
	{
		// With Direction 1 (facing right), the attacker lands 1.2 to the victim's left; with -1,
		// 1.2 to the right. Either way the dash runs into the victim.
		attacker.transform.position = victim.transform.position - new Vector3(1.2f * attacker.Direction, 0f);
		if (attacker.playerIndex == 0)
			Press(KeyCode.Comma);
		else
		{
			s_Pad.SetControl(InputControlType.Action3, true);
			Host.Frame();
			s_Pad.SetControl(InputControlType.Action3, false);
		}
		// Twenty frames let the dash land before the caller checks the result.
		Host.Frames(20);
	}

	static string Text(GameObject go) { return go.GetComponentInChildren<TextMeshProUGUI>().text; }

	[Fact]
	public void Flag_ComesUpAndOneTeamHoldingCaptureCaptures()
	{
		List<PlayerController> p = Match(true);
		Flag flag = Find<Flag>();
		SpawnManager spawns = Game.inst.SpawnManager;
		// The flag is still down at 170 frames and fully up, drawn and collidable, by 185.
		Host.Frames(170);
		Assert.False(spawns.IsFlagActive || flag.GetComponent<SpriteRenderer>().enabled);
		Host.Frames(15);
		Assert.True(spawns.IsFlagActive && flag.GetComponent<SpriteRenderer>().enabled && flag.GetComponent<BoxCollider2D>().enabled);

		OnFlag(p[0]);
		Host.Frames(90);
		Assert.True(p[0].m_ActiveCapping);
		// The clock starts at 3 s, so 90 frames (1.5 s) of holding leave about 1.5, with the
		// mask's y scale near 1.
		Assert.InRange(flag.CurrentTime(), 1.4f, 1.6f);
		Assert.InRange(flag.m_Mask.transform.localScale.y, 0.9f, 1.1f);
		Host.Frames(100);
		HoldCapture(p[0], false);
		// 190 frames on the flag capture it exactly once: a single capture sound, and the flag
		// goes down.
		Assert.Single(Log, "sound: sfx_kiru_captureflag");
		Assert.False(spawns.IsFlagActive || flag.GetComponent<SpriteRenderer>().enabled);
		LightProgression lights = Find<LightProgression>();
		Host.Frames(40);
		// Forty frames later only light group 0 is lit, and Light2a's radius is 0.
		Assert.Equal(1, lights.ActiveLights);
		Assert.True(lights.IsLightShining(0));
		Assert.False(lights.IsLightShining(1));
		Assert.Equal(0f, GameObject.Find("Light2a").GetComponent<DynamicLight>().lightRadius);
		// it comes up again for the next capture
		Host.Frames(150);
		Assert.True(spawns.IsFlagActive);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void Flag_LeavingOrDeathStopsCaptureAndNewTeamRestartsClock()
	{
		List<PlayerController> p = Match(true);
		Flag flag = Find<Flag>();
		Host.Frames(185);
		OnFlag(p[0]);
		Host.Frames(60);
		float clock = flag.CurrentTime();
		// leaving stops it and the clock climbs back; back on, the same team goes on from there
		p[0].transform.position = new Vector3(-9f, 0.05f, 0f);
		Host.Frames(30);
		Assert.False(p[0].m_ActiveCapping);
		// Thirty frames (0.5 s) off the flag let the clock climb back about 0.5. Thirty frames
		// back on bring the same team down to near where it stopped.
		Assert.InRange(flag.CurrentTime(), clock + 0.4f, clock + 0.55f);
		OnFlag(p[0]);
		Host.Frames(30);
		Assert.True(p[0].m_ActiveCapping);
		Assert.InRange(flag.CurrentTime(), clock, clock + 0.1f);
		// a rival strikes the capturer down: the capture stops
		Kill(p[1], p[0]);
		Assert.True(p[0].IsDead());
		float down = flag.CurrentTime();
		Host.Frames(10);
		// With the capturer dead, the clock rises again.
		Assert.True(flag.CurrentTime() > down);
		// the rival's team takes it: the clock restarts at full and the mask at zero
		OnFlag(p[1]);
		Host.Frames(2);
		// A different team resets the clock to the full 3 and the mask to 0. Sixty frames later
		// the clock reads about 2.
		Assert.Equal(3f, flag.CurrentTime());
		Assert.InRange(flag.m_Mask.transform.localScale.y, 0f, 0.02f);
		Host.Frames(60);
		Assert.True(p[1].m_ActiveCapping);
		Assert.InRange(flag.CurrentTime(), 1.95f, 2.1f);
		// Both holds end here, since OnFlag left them on.
		HoldCapture(p[0], false);
		HoldCapture(p[1], false);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void Lights_CapturesStepAndDarkWinShowsResultsThenRematch()
	{
		List<PlayerController> p = Match(true);
		// The kill gives P1 one kill and P2 one death, for the results text checked later.
		Kill(p[0], p[1]);
		LightProgression lights = Find<LightProgression>();
		// the captures as the flag reports them: one for LIGHT, then DARK down to zero lit groups
		lights.ShowLightProgression(true, false);
		Host.Frames(40);
		Assert.Equal(3, lights.ActiveLights);
		// One LIGHT step leaves three groups lit, and within 40 frames Light3a's radius reaches 5.
		Assert.Equal(5f, GameObject.Find("Light3a").GetComponent<DynamicLight>().lightRadius, 3);
		for (int i = 0; i < 3; i++)
			lights.ShowLightProgression(false, false);
		Host.Frames(40);
		Assert.Equal(0, lights.ActiveLights);
		Assert.True(Game.inst._isPlaying);
		Assert.Equal(0f, GameObject.Find("Light1a").GetComponent<DynamicLight>().lightRadius, 3);
		// driven below zero: DARK wins
		lights.ShowLightProgression(false, false);
		Host.Frames(60);
		MultiplayerUI ui = Find<MultiplayerUI>();
		Assert.False(Game.inst._isPlaying);
		Assert.Equal(0f, Time.timeScale);
		Assert.Contains("sound: sfx_kiru_win", Log);
		Assert.Equal(1f, ui.m_BGPanel.alpha);
		Assert.Equal("DARK", ui.m_WinningTeamName.text);
		// Each results row joins the player label with that player's kills and deaths text.
		Assert.Equal(new[] { "P1 KILLS: 1\nDEATHS: 0", "P2 KILLS: 0\nDEATHS: 1" }, ui.m_Players.Take(2).Select(g => g._pIndex.text + " " + g._resultsArea.text));
		// Only the winner's portrait shows: P1's portrait_1 is in the first image and the second
		// image is hidden.
		Assert.True(ui.m_PlayerImages[0].enabled);
		Assert.Equal("portrait_1", ui.m_PlayerImages[0].sprite.name);
		Assert.False(ui.m_PlayerImages[1].enabled);
		Assert.Same(ui.m_RematchButton, Selectable.Selected);
		// a capture went the other way: no perfect victory
		Assert.Empty(TrophyManager.m_Awards);

		Host.Submit();
		Host.Frames(2);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal("Loader", Application.loadedLevelName);
		// Level1 loads additively once for the match and once for the rematch, giving two entries
		// in the log.
		Assert.Equal(2, Log.Count(l => l == "scene: Level1 (additive)"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void Win_PerfectVictoryAwardsTrophyToWinnersThenMainMenu()
	{
		List<PlayerController> p = Match(true);
		LightProgression lights = Find<LightProgression>();
		lights.ShowLightProgression(true, false);
		// Two LIGHT steps, then a flag capture by the pad's LIGHT fighter, bring the win.
		lights.ShowLightProgression(true, false);
		// the winning capture on the flag by the pad's LIGHT fighter
		Host.Frames(185);
		OnFlag(p[1]);
		Host.Frames(190);
		HoldCapture(p[1], false);
		Host.Frames(60);
		MultiplayerUI ui = Find<MultiplayerUI>();
		Assert.Equal("LIGHT", ui.m_WinningTeamName.text);
		Assert.Equal("portrait_2", ui.m_PlayerImages[0].sprite.name);
		// Awards are keyed by playerIndex 1, which the log reports as player 2.
		Assert.Equal(new[] { 1 }, TrophyManager.m_Awards.Keys);
		Assert.Equal(new[] { TrophyManager.Trophy.NoLoseCapture }, TrophyManager.m_Awards[1]);
		Assert.Contains("Trophy NoLoseCapture awarded to player 2", Log);

		// Click finds MainMenu and reports success. It returns to the title with time running and
		// no selected characters left.
		Assert.True(Commands.Click("MainMenu"));
		Assert.Equal("TitleScreen", Application.loadedLevelName);
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(Game.inst.SelectedCharacters);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void Lights_OutsideMultiplayerPastEitherEndResetAndCountHumanCaptures()
	{
		Match(false, 1);
		LightProgression lights = Find<LightProgression>();
		// Outside multiplayer, steps passed with true as the second argument leave
		// m_ChallengeCounter at 0, while the step with false counts one.
		lights.ShowLightProgression(true, true);
		lights.ShowLightProgression(true, true);
		Assert.Equal(0, Game.inst.m_ChallengeCounter);
		lights.ShowLightProgression(true, false);
		Assert.Equal(2, lights.ActiveLights);
		Assert.Equal(1, Game.inst.m_ChallengeCounter);
		for (int i = 0; i < 3; i++)
			lights.ShowLightProgression(false, true);
		Host.Frames(40);
		// Three DARK steps from two lit groups run past zero without a win: the groups reset, and
		// groups 0 and 1 shine again.
		Assert.Equal(2, lights.ActiveLights);
		Assert.Equal(new[] { true, true, false, false }, Enumerable.Range(0, 4).Select(lights.IsLightShining));
		Assert.Equal(1, Game.inst.m_ChallengeCounter);
		Assert.True(Game.inst._isPlaying);
		Assert.Equal(1f, Time.timeScale);
		Assert.DoesNotContain("sound: sfx_kiru_win", Log);
		// three groups at random: the last group is among them at times
		lights.m_StartingLightCount = 3;
		bool last = false;
		// Up to 20 draws, stopping at the first that lights group 3.
		for (int i = 0; i < 20 && !last; i++)
		{
			lights.RandomLights();
			last = lights.IsLightShining(3);
		}
		Assert.True(last);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void Challenge_ReminderAndCountersClearItThenNextChallenge()
	{
		List<PlayerController> p = Match(false, 1);
		Game g = Game.inst;
		ChallengeUI ui = Find<ChallengeUI>();
		// Challenge mode with one human: the challenge is running, and GetAllPlayers holds the
		// human, then one computer fighter.
		Assert.True(g.m_ChallengeRunning && p.Count == 2 && p[1].m_IsAI && !p[0].m_IsAI);
		TextMeshProUGUI reminder = ui.m_Reminder.GetComponentInChildren<TextMeshProUGUI>();
		CanvasGroup reminderBG = ui.m_ReminderBG.GetComponent<CanvasGroup>();
		// Clearing the text lets the Q press below be seen to refill it. By 160 frames the
		// reminder's background has faded to 0.
		reminder.text = "";
		Host.Frames(160);
		Assert.Equal(0f, reminderBG.alpha);
		Press(KeyCode.Q);
		Host.Frames(15);
		Assert.Equal("Capture 2 flags", reminder.text);
		Assert.Equal(1f, reminderBG.alpha);

		// a caltrop hit does not count for a flag challenge; two captures clear it
		g.IncreaseChallengeCounter(Game.EChallengeTypes.HIT_X_WITH_CALTROPS);
		Assert.Equal(0, g.m_ChallengeCounter);
		LightProgression lights = Find<LightProgression>();
		// Two DARK steps, matching "Capture 2 flags", clear the challenge within 15 frames,
		// scoring 100 at level 1.
		lights.ShowLightProgression(false, false);
		lights.ShowLightProgression(false, false);
		Host.Frames(15);
		Assert.True(ui.m_ChallengeCompletePanel.activeSelf && ui.m_ChallengeClear.activeSelf);
		Assert.False(ui.m_ChallengeFailed.activeSelf || ui.m_ChallengeFailedBlood.activeSelf);
		Assert.Equal("1", Text(ui.m_ChallengeCompleteLevel));
		Assert.Equal("100", Text(ui.m_ChallengeCompleteScore));
		Assert.Equal(100, g.m_Score);

		// 180 frames later the panel closes and challenge 2 starts.
		Host.Frames(180);
		Assert.False(ui.m_ChallengeCompletePanel.activeSelf);
		Assert.Equal(2, g.ChallengeLevel);
		Assert.Equal("Hit 2 enemies with caltrops", reminder.text);
		// p is the same list GetAllPlayers returned earlier, now holding three live fighters, so
		// the new challenge added its enemy to it and Last is that enemy.
		Assert.Equal(3, p.Count(x => x));
		// a caltrop under an enemy counts; a flag capture now does not
		PlayerController enemy = p.Last();
		GameObject caltrop = ObjectPoolController.Instantiate(Prefabs.Caltrop, enemy.transform.position + Vector3.up * 0.5f, Quaternion.identity);
		caltrop.GetComponent<Caltrop>().SetStartValues(p[0].transform);
		Host.Frames(2);
		lights.ShowLightProgression(false, false);
		// The caltrop counted 1, and the DARK step after it adds nothing to a caltrop challenge.
		Assert.Equal(1, g.m_ChallengeCounter);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void Challenge_TimeOutFailsThenSummaryAndRetryStartsAgain()
	{
		List<PlayerController> p = Match(false, 1);
		Game g = Game.inst;
		ChallengeUI ui = Find<ChallengeUI>();
		Kill(p[0], p[1]);
		// A clock of 0.05 s is 3 frames, so five frames are enough for it to run out.
		g.m_ChallengeClock = 0.05f;
		Host.Frames(5);
		Assert.False(g._isPlaying || g.m_ChallengeRunning);
		Assert.True(ui.m_ChallengeCompletePanel.activeSelf && ui.m_ChallengeFailed.activeSelf && ui.m_ChallengeFailedBlood.activeSelf);
		Assert.False(ui.m_ChallengeClear.activeSelf || ui.m_GameOver.activeSelf);
		Host.Frames(190);
		Assert.False(ui.m_ChallengeCompletePanel.activeSelf);
		Assert.True(ui.m_GameOver.activeSelf);
		// The summary reads score 0, challenges 0 and one enemy killed, the kill made above.
		Assert.Equal(new[] { "0", "0", "1" }, new[] { ui.m_GameOverScore, ui.m_GameOverChallengeCount, ui.m_GameOverEnemiesCount }.Select(Text));
		Assert.Same(ui.m_RetryButton, Selectable.Selected);

		// the old round's computer fighter, on top of him, still reacts to him as Retry is pressed
		p[0].transform.position = p[1].transform.position;
		Host.Frames(60);
		Host.Submit();
		Host.Frames(95);
		Press(KeyCode.Return);
		// Retry restarts challenge 1 with a fresh clock between 89 and 90 and only two fighters.
		Assert.True(g._isPlaying && g.m_ChallengeRunning);
		Assert.Equal(1, g.ChallengeLevel);
		Assert.InRange(g.m_ChallengeClock, 89f, 90f);
		Assert.Equal(2, g.GetAllPlayers().Count);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void Challenge_LastClearedEndsRunWithSummary()
	{
		Match(false, 1);
		Game g = Game.inst;
		// Counting three flag captures at challenge 2 clears it. 200 frames later the run ends on
		// the summary, with score 100, three challenges and Retry selected.
		g.m_CurrentChallenge = 2;
		for (int i = 0; i < 3; i++)
			g.IncreaseChallengeCounter(Game.EChallengeTypes.CAPTURE_X_FLAGS);
		Host.Frames(200);
		ChallengeUI ui = Find<ChallengeUI>();
		Assert.False(g._isPlaying);
		Assert.True(ui.m_GameOver.activeSelf);
		Assert.Equal(new[] { "100", "3" }, new[] { ui.m_GameOverScore, ui.m_GameOverChallengeCount }.Select(Text));
		Assert.Same(ui.m_RetryButton, Selectable.Selected);
		Assert.Empty(Host.Exceptions);
	}

	// --- blood on platforms ---

	static Platform Ground()
	{
		// Level1 is loaded straight after the title, with no menus or fighters.
		Host.Load("TitleScreen");
		Host.Load("Level1");
		Host.Frame();
		return GameObject.Find("Ground").GetComponent<Platform>();
	}

	// n particle hits on the platform's front face at x, y, from a blood spray (tag BloodSplat).
	static void Hit(Platform platform, float x, float y, int n)
	{
		ParticleSystem spray = ObjectPoolController.Instantiate(Prefabs.BloodEffect, Vector3.zero, Quaternion.identity).GetComponent<ParticleSystem>();
		// The hit is at z -5, and the splat lands at z 0, as the first splat's position shows.
		ParticleCollisionEvent e = new ParticleCollisionEvent(new Vector3(x, y, -5f), Vector3.forward, Vector3.back);
		// The same event is repeated n times and delivered in one call, so n is the hit count of
		// one spray.
		spray.HostCollide(platform.GetComponentInChildren<BloodSplatter>().gameObject, Enumerable.Repeat(e, n).ToArray());
	}

	static SpriteRenderer Splat(Platform platform, int i)
	{
		// Splats are children of the platform's SpriteMask, indexed in the order they were made.
		return platform.GetComponentInChildren<SpriteMask>().transform.GetChild(i).GetComponent<SpriteRenderer>();
	}

	[Fact]
	public void Blood_PlatformGetsColliderMaskAndSplatsSizedByHitsGrowOlder()
	{
		Platform ground = Ground();
		// Level1 holds seven BloodSplatters, one of them under Ground.
		Assert.Equal(7, Object.FindObjectsOfType<BloodSplatter>().Length);
		BloodSplatter splatter = ground.GetComponentInChildren<BloodSplatter>();
		Assert.Equal(LayerMask.NameToLayer("BloodCollision"), splatter.gameObject.layer);
		// The splatter's 3D box is 20 by 1 by 10. A child copies the platform's 2D polygon points
		// onto the Platforms layer.
		Assert.Equal(new Vector3(20f, 1f, 10f), splatter.GetComponent<BoxCollider>().size);
		Assert.Same(ground.GetComponent<SpriteRenderer>().sprite, ground.GetComponentInChildren<SpriteMask>().sprite);
		PolygonCollider2D col = ground.GetComponentsInChildren<PolygonCollider2D>().Single(c => c.gameObject != ground.gameObject);
		Assert.Equal(LayerMask.NameToLayer("Platforms"), col.gameObject.layer);
		Assert.Equal(ground.GetComponent<PolygonCollider2D>().points, col.points);
		Assert.Equal(0.2f, ground.GetComponent<SpriteRenderer>().color.r, 3);

		Hit(ground, -2f, -0.5f, 1);
		SpriteRenderer first = Splat(ground, 0);
		Assert.StartsWith("blood_small", first.sprite.name);
		Assert.Equal(SpriteMaskInteraction.VisibleInsideMask, first.maskInteraction);
		Assert.Equal(new Vector3(-2f, -0.5f, 0f), first.transform.position);
		// four hits on it: a medium splat, and the one under it grows
		Hit(ground, -2f, -0.5f, 4);
		Assert.StartsWith("blood_medium", Splat(ground, 1).sprite.name);
		// One batch of four hits over the first splat grows it from scale 1 to 1.1.
		Assert.Equal(1.1f, first.transform.localScale.x, 3);
		// twenty hits elsewhere: large (capped at the last set, the buffer grown); the first stays
		Hit(ground, -8f, -0.5f, 20);
		Assert.StartsWith("blood_large", Splat(ground, 2).sprite.name);
		// Hits six units away leave the first splat's scale alone.
		Assert.Equal(1.1f, first.transform.localScale.x, 3);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void Blood_SplatGrownPastDoubleMovesUpASet()
	{
		Platform ground = Ground();
		Hit(ground, 0f, -0.5f, 1);
		for (int i = 0; i < 9; i++)
			Hit(ground, 0f, -0.5f, 4);
		SpriteRenderer first = Splat(ground, 0);
		Assert.StartsWith("blood_small", first.sprite.name);
		// Nine batches at 0.1 each take it from 1 to 1.9, still a small splat.
		Assert.Equal(1.9f, first.transform.localScale.x, 3);
		Hit(ground, 0f, -0.5f, 4);
		Hit(ground, 0f, -0.5f, 4);
		// Two more batches take it to 2.1, past double, so it becomes a medium splat with its
		// scale back near 1.
		Assert.StartsWith("blood_medium", first.sprite.name);
		Assert.InRange(first.transform.localScale.x, 1f, 1.15f);
		Assert.StartsWith("blood_large", Splat(ground, 1).sprite.name);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void Blood_SplatPastPlatformEdgeClampsToCorner()
	{
		Platform ground = Ground();
		Hit(ground, 7.9f, -0.5f, 9);
		SpriteRenderer splat = Splat(ground, 0);
		// Nine hits at x 7.9 give a large corner splat, moved to x 8 and mirrored by a negative x
		// scale.
		Assert.Equal("blood_large_corner", splat.sprite.name);
		Assert.Equal(8f, splat.transform.position.x, 3);
		Assert.True(splat.transform.localScale.x < 0f);
	}
}
