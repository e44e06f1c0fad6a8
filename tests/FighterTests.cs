/*
 * Drives whole matches frame by frame to check fighters, computer fighters, items, breakables,
 * hazards, animation states and effects. Most tests start with Match, which loads the title and
 * audio scenes, fills the lasting Game's mode and character list, loads Level1 and returns the
 * fighters, humans first and then computer ones. The keyboard fighter is driven with Press and
 * held keys, and the others with Pad or SetControl on their InputDevice. Until advances frames
 * until a condition holds, and each test ends by asserting that Host recorded no exceptions.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using InControl;
using Xunit;

// Fighters, computer fighters, items, breakables, hazards, animation states, effects.
public class FighterTests : TestHost
{
	// Title (the lasting Game), the mode and the joined players (keyboard, then pads), then Level1
	// through the Loader; whileLoading runs once the loading bar shows.
	public static List<PlayerController> Match(bool multiplayer, int humans = 2, int challenge = 0, System.Action whileLoading = null)
	{
		Host.Load("TitleScreen");
		Application.LoadLevelAdditive("AudioController");
		Host.Frame();
		Game g = Game.inst;
		g.m_IsMultiplayer = multiplayer;
		g.m_CurrentChallenge = challenge;
		for (int i = 0; i < humans; i++)
		{
			// Slot 0 reuses the first device already known to InputManager, and every later slot
			// gets a fresh pad named "Pad 2", "Pad 3" and so on. Each device is attached before
			// the level loads.
			InputDevice d = i == 0 ? InputManager.Devices[0] : new InputDevice("Pad " + (i + 1));
			InputManager.AttachDevice(d);
			// The team comes from _playerSetups by slot, so with three humans slot 2 shares slot
			// 0's team, as the dash test asserts.
			g.SelectedCharacters.Add(new CharacterSelect.PlayerCharacter { m_IsActive = true, m_ID = i, m_CurrentCharacter = i, m_Team = g._playerSetups[i].team, m_InputDevice = d });
		}
		g.LoadLevel("Level1");
		Host.Frames(30);
		// Any frames whileLoading spends come on top of the 95 loading frames; the spinner check
		// spends ten.
		whileLoading?.Invoke();
		Host.Frames(65);
		Press(KeyCode.Return);
		return g.GetAllPlayers();
	}

	/// <summary>
	/// Returns how many frames it advanced before done held, so a condition already true gives 0
	/// with no frame run. After max checks it has advanced max frames and throws; the frame after
	/// the last check is never tested.
	/// </summary>
	static int Until(System.Func<bool> done, int max)
	{
		for (int i = 0; i < max; i++, Host.Frame())
			if (done())
				return i;
		throw new Xunit.Sdk.XunitException("timed out");
	}

	/// <summary>
	/// Holds the control for the given frames, then releases it and runs one more frame so the
	/// release is read before the caller goes on.
	/// </summary>
	static void Pad(PlayerController p, InputControlType c, int frames = 1)
	{
		p.m_InputDevice.SetControl(c, true);
		Host.Frames(frames);
		p.m_InputDevice.SetControl(c, false);
		Host.Frame();
	}

	static Vector2 Vel(Component c) { return c.GetComponent<Rigidbody2D>().velocity; }
	/// <summary>
	/// Inactive objects, such as picked-up items or pooled ones, are left out, so counts reflect
	/// only what is in play.
	/// </summary>
	static T[] All<T>() where T : Component { return Object.FindObjectsOfType<T>().Where(x => x.gameObject.activeInHierarchy).ToArray(); }
	/// <summary>
	/// Vector3 converts to Vector2 here, so z is ignored and only x and y must lie within d.
	/// </summary>
	static bool Near(Vector3 a, Vector3 b, float d = 0.1f) { return Vector2.Distance(a, b) < d; }

	[Fact]
	public void Fighter_MovesJumpsDoubleJumpsClingsHidesAndCaps()
	{
		PlayerController me = Match(true)[0];
		Host.Frames(20);
		Press(KeyCode.A, 10);
		// Ten frames of A must end within 0.2 of x -10. Facing left shows as Direction -1 and a
		// negative x scale.
		Assert.InRange(me.transform.position.x, -10.2f, -9.8f);
		Assert.Equal(-1, me.Direction);
		Assert.True(me.transform.localScale.x < 0f);

		// Pressing Return on the ground starts a jump at exactly 12 upward.
		Host.HoldKey(KeyCode.Return); Host.Frame();
		Assert.Equal(PlayerController.playerStates.isJumping, me.GetState());
		Assert.Equal(12f, Vel(me).y);
		Host.ReleaseKey(KeyCode.Return); Host.Frame();
		Assert.True(Vel(me).y <= 4.8f);	// let go early: a short hop
		Host.Frames(8);
		// A second press eight frames later, still airborne, gives a full 12 again and uses up the
		// double jump.
		Host.HoldKey(KeyCode.Return); Host.Frame();
		Assert.Equal(12f, Vel(me).y);
		Assert.False(me.IsDoubleJumpAvailable);
		Host.ReleaseKey(KeyCode.Return); Host.Frames(8);
		Host.HoldKey(KeyCode.Return); Host.Frame();
		Assert.True(Vel(me).y < 4.8f);	// no third jump
		Host.ReleaseKey(KeyCode.Return);
		// Landing, within 120 frames, gives the double jump back.
		Until(() => me.GetState() == PlayerController.playerStates.isGrounded, 120);
		Assert.True(me.IsDoubleJumpAvailable);

		// Pushing into the left wall while falling slides down it slowly
		Host.HoldKey(KeyCode.A);
		Press(KeyCode.Return, 5);
		// The wait ends on either a wall slide at -2 or a fall faster than -2.5, so a fighter that
		// never clings fails the assertions below instead of timing out.
		Until(() => Vel(me).y < -2.5f || me.GetState() == PlayerController.playerStates.isOnWall && Vel(me).y <= -2f, 120);
		Assert.Equal(PlayerController.playerStates.isOnWall, me.GetState());
		// The 3 makes the comparison to three decimal places.
		Assert.Equal(-2f, Vel(me).y, 3);
		Host.ReleaseKey(KeyCode.A);
		Host.Frames(60);

		// Shift and Space together in one frame both hide and cap. Hiding sets the sprite's alpha
		// to m_HiddenAlpha, and letting go restores full alpha in one frame.
		Host.HoldKey(KeyCode.LeftShift); Host.HoldKey(KeyCode.Space); Host.Frame();
		Assert.True(me.m_IsHidden && me.m_IsCapping);
		Assert.Equal(me.m_HiddenAlpha, me.GetComponent<SpriteRenderer>().color.a);
		Host.ReleaseKey(KeyCode.LeftShift); Host.ReleaseKey(KeyCode.Space); Host.Frame();
		Assert.False(me.m_IsHidden || me.m_IsCapping);
		Assert.Equal(1f, me.GetComponent<SpriteRenderer>().color.a);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void Fighter_DashKillsEnemyNotTeammate_KillsAndDeathsCounted_DeadRespawn()
	{
		List<PlayerController> p = Match(true, 3);
		PlayerController me = p[0], foe = p[1], mate = p[2];
		Assert.Equal(me.m_Team, mate.m_Team);
		Press(KeyCode.D, 110);
		mate.transform.position = new Vector3(4f, 0f, 0f);	// in the dash's way, before the enemy
		Press(KeyCode.Comma);
		// Until polls foe.IsDead once a frame, for at most 20 frames.
		Until(foe.IsDead, 20);
		Assert.False(mate.IsDead());
		Assert.Equal(1, me.m_Kills);
		Assert.Equal(1, foe.m_Deaths);
		// Neither my deaths nor the foe's kills moved: the dash credits one side only.
		Assert.Equal(0, me.m_Deaths + foe.m_Kills);
		Assert.Contains("sound: sfx_kiru_death", Log);
		Until(() => !foe.IsDead(), 130);
		// The foe returns within 130 frames, within 0.6 of spawn point 1 (its slot) and with
		// health back at 1.
		Assert.True(Near(foe.transform.position, Game.inst.SpawnManager.GetPlayerSpawnPoint(1), 0.6f));
		Assert.Equal(1f, foe.GetComponent<HealthManager>().Health());
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void AI_PatrolsClimbsToEnemyAttacksAndCapturesFlag()
	{
		List<PlayerController> p = Match(false, 1);
		PlayerController me = p[0], bot = p[1];
		AI ai = bot.GetComponent<AI>();
		Assert.True(bot.m_IsAI && bot.m_Team != me.m_Team);
		// Nobody in sight and no flag yet: it patrols, with no target at all while it has no enemy
		Host.HoldKey(KeyCode.LeftShift);
		// For 40 frames the human is put on the bot's team, so the bot has no enemy at all. That
		// case must run without exceptions before the team is restored.
		PlayerSetup.ETEAM team = me.m_Team;
		me.m_Team = bot.m_Team;
		Host.Frames(40);
		Assert.Empty(Host.Exceptions);
		me.m_Team = team;
		Host.Frames(50);
		Assert.True(ai.m_IsPatrolling);
		Host.ReleaseKey(KeyCode.LeftShift);
		// In sight on the left platform: it follows its path, jumps up and dash-attacks in range
		me.transform.position = new Vector3(-4f, 3.3f, 0f);
		float top = 0f;
		// While waiting up to 900 frames for the human to die, this tracks the highest y the bot
		// reaches. Above 3.25 means it got up to the human's height of 3.3.
		Until(() => { top = Mathf.Max(top, bot.transform.position.y); return me.IsDead(); }, 900);
		Assert.True(top > 3.25f);
		Assert.Equal(1, bot.m_Kills);
		// Hidden again: it goes for the flag and captures it
		Host.HoldKey(KeyCode.LeftShift);
		// Holding Shift hides the human again. The bot then has up to 1500 frames to capture, and
		// must be within 2 units of ActiveFlag.
		Until(() => Log.Contains("sound: sfx_kiru_captureflag"), 1500);
		Assert.True(Near(bot.transform.position, Game.inst.ActiveFlag.transform.position, 2f));
		// Struck down: the controller takes its queued capture release
		bot.SendMessage("Msg_Strike");
		Host.Frames(5);
		// Button 4 must read as released five frames after the strike.
		Assert.False(ai.GetButton(4));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void Items_SpawnAtFreePoints_PickedUp_CaltropsSlowFirstEnemy()
	{
		List<PlayerController> p = Match(true);
		PlayerController me = p[0], foe = p[1];
		ItemManager im = Object.FindObjectOfType<ItemManager>();
		// The override makes every spawn a caltrop, so the type check below does not depend on
		// chance.
		im.OverrideSpawnItem = Item.E_ITEM_TYPE.CALTROPS;
		Until(() => All<Item>().Length == 2, 500);
		// Three hundred more frames show the count stays at two once reached.
		Host.Frames(300);
		Item[] items = All<Item>();
		Assert.Equal(2, items.Length);	// m_MaxSpawnCount
		Assert.All(items, i => Assert.Equal(Item.E_ITEM_TYPE.CALTROPS, i.m_ItemType));
		Vector3[] points = Game.inst.SpawnManager.m_ItemSpawnPoints.Select(t => t.position).ToArray();
		// Each item sits exactly on one of the SpawnManager's item points, and the two items use
		// different points.
		Assert.All(items, i => Assert.Contains(i.transform.position, points));
		Assert.NotEqual(items[0].transform.position, items[1].transform.position);

		me.transform.position = items[0].transform.position;
		Host.Frames(2);
		// Moving onto the item picks it up within two frames. It becomes his only held item and is
		// deactivated rather than destroyed, and SpawnCount reads 1.
		Assert.Same(items[0], me.m_Items.Single());
		Assert.False(items[0].gameObject.activeSelf);
		Assert.Equal(1, im.SpawnCount);
		Assert.Contains("sound: sfx_kiru_pickup", Log);

		me.transform.position = new Vector3(-3f, 0f, 0f);
		Host.Frames(2);
		Press(KeyCode.Slash);
		// Using the item with Slash lays three caltrops at once and destroys the held item, so
		// Unity's bool test on items[0] is false.
		Caltrop[] caltrops = All<Caltrop>();
		Assert.Equal(3, caltrops.Length);
		Assert.Empty(me.m_Items);
		Assert.False(items[0]);
		Assert.Contains("sound: sfx_kiru_caltrops", Log);
		Host.Frames(40);
		// After 40 frames the three caltrops rest at three different x positions.
		Assert.Equal(3, caltrops.Select(c => c.transform.position.x).Distinct().Count());

		foe.m_InputDevice.SetControl(InputControlType.DPadLeft, true);
		// The foe walks left until its speed falls below the base 6. One caltrop is used up, the
		// thrower keeps his 6, and 125 frames later the foe is back at 6.
		Until(() => foe.movementSpeed < 6f, 400);
		foe.m_InputDevice.SetControl(InputControlType.DPadLeft, false);
		Assert.Equal(2f, foe.movementSpeed);
		Assert.Equal(2, All<Caltrop>().Length);
		Assert.Equal(6f, me.movementSpeed);
		Assert.Contains("sound: sfx_kiru_blood", Log);
		Host.Frames(125);
		Assert.Equal(6f, foe.movementSpeed);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void Items_FreeSpawnPoints_PickupIgnoredWhileHolding_ShurikenHitsEnemy_SmokeHides()
	{
		List<PlayerController> p = Match(true);
		PlayerController me = p[0], foe = p[1];
		// Each spawn takes a free point until none is left; a freed point is the only free one
		SpawnManager sm = Game.inst.SpawnManager;
		// Four draws with none freed must give each index 0 to 3 once, in some order, so a taken
		// point is never handed out again.
		Assert.Equal(new[] { 0, 1, 2, 3 }, Enumerable.Range(0, 4).Select(i => sm.RandomItemSpawnPointIndex()).OrderBy(i => i));
		sm.FreeSpawnLocation(2);
		Assert.Equal(2, sm.RandomItemSpawnPointIndex());
		// All four points are freed so the two SpawnItem calls below have points to use.
		for (int i = 0; i < 4; i++)
			sm.FreeSpawnLocation(i);

		ItemManager im = Object.FindObjectOfType<ItemManager>();
		im.SpawnItem(Item.E_ITEM_TYPE.SHURIKEN);
		im.SpawnItem(Item.E_ITEM_TYPE.SMOKE_BOMB);
		Host.Frame();
		// Exactly one shuriken and one other item must be active; Single throws otherwise.
		Item star = All<Item>().Single(i => i.m_ItemType == Item.E_ITEM_TYPE.SHURIKEN), smoke = All<Item>().Single(i => i != star);
		star.transform.position = me.transform.position;
		Host.Frames(2);
		smoke.transform.position = me.transform.position;
		Host.Frames(2);
		// Stepping onto the smoke bomb while holding the shuriken leaves the bomb on the ground
		// and visible, with SpawnCount still at 1.
		Assert.Same(star, me.m_Items.Single());
		Assert.True(smoke.gameObject.activeSelf && smoke.GetComponent<SpriteRenderer>().enabled);
		Assert.Equal(1, im.SpawnCount);

		Press(KeyCode.D, 50);	// 10 units short of the enemy: inside the shuriken's range
		Press(KeyCode.Slash);
		// The throw kills within the Press itself, with no extra frames run.
		Assert.True(foe.IsDead());
		Assert.Equal(1, me.m_Kills);

		smoke.transform.position = me.transform.position;
		Host.Frames(2);
		Press(KeyCode.Slash);
		Assert.True(me.m_IsHidden);
		// His hands are empty again, so the smoke bomb is picked up and used. m_SmokeTime seconds
		// are turned into frames at 60 a second, plus two frames to spare.
		Host.Frames((int)(me.m_SmokeTime * 60f) + 2);
		Assert.False(me.m_IsHidden);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void Caltrop_SparesOwnerAndTeammates_EnemyHitCountsForChallenge()
	{
		List<PlayerController> p = Match(false, 1, 1);	// "Hit 2 enemies with caltrops"
		// One human plus challenge 1 gives two computer fighters, which the first drop treats as
		// teammates of each other.
		PlayerController me = p[0], bot1 = p[1], bot2 = p[2];
		// Spawns a pooled caltrop half a unit above one fighter, owned by another, and runs two
		// frames. Whether it is still active afterwards shows whether it struck.
		GameObject Drop(PlayerController owner, PlayerController on)
		{
			GameObject c = ObjectPoolController.Instantiate(Prefabs.Caltrop, on.transform.position + Vector3.up * 0.5f, Quaternion.identity);
			c.GetComponent<Caltrop>().SetStartValues(owner.transform);
			Host.Frames(2);
			return c;
		}
		Assert.True(Drop(bot1, bot2).activeSelf);
		Assert.True(Drop(me, me).activeSelf);
		Assert.Equal(6f, bot2.movementSpeed);
		Assert.Equal(6f, me.movementSpeed);
		Assert.Equal(0, Game.inst.m_ChallengeCounter);
		// Only an enemy of the owner sets it off: the caltrop is used up, bot2 slows to 2 and the
		// challenge counts one.
		Assert.False(Drop(me, bot2).activeSelf);
		Assert.Equal(2f, bot2.movementSpeed);
		Assert.Equal(1, Game.inst.m_ChallengeCounter);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void Breakable_DashSlicesCrateIntoFlyingColouredBreakablePieces_BreakObjectLeavesEffect()
	{
		PlayerController me = Match(true)[0];
		GameObject crate = GameObject.Find("Crate");
		// The colour is read before the break so the pieces can be compared with it.
		Color colour = crate.GetComponent<SpriteRenderer>().color;
		// Standing against it, he dashes to the left: the pieces fly apart all the same
		me.transform.position = new Vector3(-6f, 3.3f, 0f);
		// Placed at (-6, 3.3), thirty frames of A turn him to face left before he dashes.
		Press(KeyCode.A, 30);
		Press(KeyCode.Comma);
		Host.Frames(2);
		Assert.False(crate.activeSelf);
		Assert.Contains("sound: sfx_kiru_break_wood_01", Log);
		Breakable[] pieces = All<Breakable>();
		Assert.Equal(2, pieces.Length);
		Assert.All(pieces, b => Assert.Equal(colour, b.GetComponent<Renderer>().material.color));
		Assert.All(pieces, b => Assert.Equal(30f, b.m_OutwardForce));
		// The dot product of relative velocity and relative position is positive only when the
		// pieces move apart. With piece 0 to the right of piece 1, its velocity relative to piece
		// 1 must point right.
		Assert.True(Vector2.Dot(Vel(pieces[0]) - Vel(pieces[1]), pieces[0].transform.position - pieces[1].transform.position) > 0f);

		Vector3 at = pieces[0].transform.position;
		pieces[0].BreakObject();
		Host.Frame();
		// Unity's bool test is false once the piece is destroyed. A BreakEffect must appear within
		// 0.1 of where the piece was.
		Assert.False(pieces[0]);
		Assert.Contains(Host.SceneObjects, g => g.name.StartsWith("BreakEffect") && Near(g.transform.position, at));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void KillTrigger_StrikesDownFighter_HealthClampsAtZeroAndResets()
	{
		List<PlayerController> p = Match(true);
		PlayerController foe = p[1];
		HealthManager health = foe.GetComponent<HealthManager>();
		// Holding DPadRight for 25 frames walks the foe into the pit. The kill zone is what kills
		// him, so nobody is credited with a kill.
		Pad(foe, InputControlType.DPadRight, 25);	// into the pit, onto the kill zone
		Until(foe.IsDead, 120);
		Assert.Equal(1, foe.m_Deaths);
		Assert.Equal(0, p[0].m_Kills);
		Assert.Equal(0f, health.Health());
		Assert.True(health.IsDead());
		// Damage on a dead fighter returns 0, so health stays at zero rather than going negative.
		Assert.Equal(0f, health.Damage(5f));
		Until(() => !foe.IsDead(), 130);
		// Respawn restores health to 1 without counting another death.
		Assert.Equal(1f, health.Health());
		Assert.False(health.IsDead());
		Assert.Equal(1, foe.m_Deaths);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void AnimationStates_ClashKnocksBack_DashRestoresSpeed_DeathStopsMovementAndResetsTrigger()
	{
		List<PlayerController> p = Match(true);
		PlayerController me = p[0], foe = p[1];
		Press(KeyCode.D, 60);
		// Both walk toward each other for 60 frames, then dash in the same frame: Comma for me and
		// Action3 on the foe's pad.
		Pad(foe, InputControlType.DPadLeft, 60);
		Host.HoldKey(KeyCode.Comma);
		foe.m_InputDevice.SetControl(InputControlType.Action3, true);
		Host.Frame();
		Host.ReleaseKey(KeyCode.Comma);
		foe.m_InputDevice.SetControl(InputControlType.Action3, false);
		Until(() => me.GetState() == PlayerController.playerStates.isKnockBack, 15);
		Assert.Contains("sound: sfx_kiru_clash", Log);
		Assert.Equal(PlayerController.playerStates.isKnockBack, foe.GetState());
		// Each is pushed away from the other: me to the left with -1, the foe to the right with 1.
		Assert.Equal(-1, me.KnockDirection);
		Assert.Equal(1, foe.KnockDirection);
		Assert.True(me.killMovement && !me.IsDashing);
		Assert.Equal(6f, me.movementSpeed);
		Host.Frame();
		// One frame later my x velocity is -6, which is the knock direction -1 times the unchanged
		// movementSpeed of 6.
		Assert.Equal(-6f, Vel(me).x);
		Host.Frames(20);
		Assert.NotEqual(PlayerController.playerStates.isKnockBack, me.GetState());
		Assert.False(me.killMovement || foe.IsDead() || me.IsDead());

		// A slowed fighter dashes at full speed and is slowed again after
		me.DoSlowed(2f, 10f);
		Press(KeyCode.Comma);
		Assert.True(me.IsDashing);
		Assert.Equal(me.m_DashSpeed, me.movementSpeed);
		Until(foe.IsDead, 20);
		Host.Frames(15);
		Assert.False(me.IsDashing);
		Assert.Equal(2f, me.movementSpeed);

		Animator anim = foe.GetComponent<Animator>();
		Assert.True(foe.killMovement);
		// objectTrigger is set while the foe is dead. One frame after respawn it must be false,
		// and killMovement must be cleared.
		anim.SetBool("objectTrigger", true);
		Until(() => !foe.IsDead(), 130);
		Host.Frame();
		Assert.False(anim.GetBool("objectTrigger"));
		Assert.False(foe.killMovement);

		// A slow that ends during a dash, or starts during one, lasts its time and ends at base speed
		me.DoSlowed(2f, 0.1f);
		Press(KeyCode.Comma);
		Until(() => !me.IsDashing, 30);
		Host.Frame();
		Assert.Equal(6f, me.movementSpeed);
		Press(KeyCode.Comma);
		// A 1 s slow begun mid-dash shows once the dash ends, and 60 frames later speed is back to
		// 6.
		me.DoSlowed(2f, 1f);
		Until(() => !me.IsDashing, 30);
		Host.Frames(2);
		Assert.Equal(2f, me.movementSpeed);
		Host.Frames(60);
		Assert.Equal(6f, me.movementSpeed);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void HideOnComplete_HidesUIRootWhenStateEnds()
	{
		// The root carries RectTransform and Transitions, and the Animator sits on a child panel,
		// yet the root is what gets deactivated.
		GameObject root = new GameObject("Popup", typeof(RectTransform));
		root.AddComponent<Transitions>();
		GameObject panel = new GameObject("Panel");
		panel.transform.SetParent(root.transform);
		RuntimeAnimatorController c = new RuntimeAnimatorController();
		c.AddState("Out", 0.5f, "Hidden", new HideOnComplete());
		c.AddState("Hidden", 1f);
		panel.AddComponent<Animator>().runtimeAnimatorController = c;
		// Out lasts 0.5 s, which is 30 frames: the root is still active at 25 frames and hidden by
		// 35.
		Host.Frames(25);
		Assert.True(root.activeSelf);
		Host.Frames(10);
		Assert.False(root.activeSelf);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void Effects_SpinnerGlintBloodPoolBreakEffectAndMotionShadows()
	{
		// spin is the start angle minus the angle ten loading frames later, so it is positive when
		// the spinner turns clockwise.
		float spin = 0f;
		List<PlayerController> p = Match(true, 2, 0, () =>
		{
			Transform spinner = GameObject.Find("Spinner").transform;
			spin = spinner.eulerAngles.z;
			Host.Frames(10);
			spin -= spinner.eulerAngles.z;
		});
		// At 180 degrees a second, 10 frames at 60 a second give 30 degrees.
		Assert.Equal(180f * 10 / 60f, spin, 2);	// clockwise, degrees a second

		// Effect: sound at start, back to the pool when its animation has played
		GameObject blood = ObjectPoolController.Instantiate(Prefabs.BloodEffect, Vector3.zero, Quaternion.identity);
		Host.Frame();
		Assert.Contains("sound: sfx_kiru_blood", Log);
		Host.Frames(28);
		// At 29 frames the effect is still playing. By 32 it is back in the pool and inactive, and
		// the next Instantiate returns that same object.
		Assert.True(blood.activeSelf);
		Host.Frames(3);
		Assert.False(blood.activeSelf);
		Assert.Same(blood, ObjectPoolController.Instantiate(Prefabs.BloodEffect, Vector3.one, Quaternion.identity));
		Host.Frame();
		Assert.Equal(2, Log.Count(l => l == "sound: sfx_kiru_blood"));	// it starts again, sound and all

		// This BreakEffect is made with plain Object.Instantiate rather than the pool, and is
		// destroyed between frames 55 and 63.
		GameObject effect = (GameObject)Object.Instantiate(Prefabs.BreakEffect);
		Host.Frames(55);
		Assert.True(effect);
		Host.Frames(8);
		Assert.False(effect);

		// PlayAnim: an item glints at random times, again and again
		Object.FindObjectOfType<ItemManager>().SpawnItem(Item.E_ITEM_TYPE.SMOKE_BOMB);
		Host.Frame();
		Animator item = All<Item>().First().GetComponent<Animator>();
		// Until returns the frames waited, so the first glint must come between 115 and 305 frames
		// after the item appears.
		int first = Until(() => item.GetCurrentAnimatorStateInfo(0).IsName("ItemBoxGlint"), 310);
		Assert.InRange(first, 115, 305);
		Until(() => item.GetCurrentAnimatorStateInfo(0).IsName("Idle"), 30);
		Until(() => item.GetCurrentAnimatorStateInfo(0).IsName("ItemBoxGlint"), 310);

		// MotionShadow: clones of the dashing fighter along its path, faded and gone after
		PlayerController me = p[0];
		Press(KeyCode.D, 5);
		Press(KeyCode.Comma);
		Host.Frames(4);
		// Shadows are picked out by name among active scene objects four frames into the dash.
		SpriteRenderer[] shadows = Host.SceneObjects.Where(g => g.name.StartsWith("ShadowClone") && g.activeSelf).Select(g => g.GetComponent<SpriteRenderer>()).ToArray();
		Assert.InRange(shadows.Length, 2, 4);
		// He dashes right, so each shadow lies behind him: between x -9 and his own x, with alpha
		// under 0.6 and his current sprite.
		Assert.All(shadows, s => Assert.True(s.transform.position.x > -9f && s.transform.position.x <= me.transform.position.x && s.color.a < 0.6f));
		Assert.All(shadows, s => Assert.Equal(me.GetComponent<SpriteRenderer>().sprite, s.sprite));
		Host.Frames(30);
		Assert.DoesNotContain(Host.SceneObjects, g => g.name.StartsWith("ShadowClone") && g.activeSelf);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void Effects_StaggeredStartFramesThenNormalSpeed_TrailResetRestartsTrail()
	{
		Animator[] anims = new Animator[2];
		for (int i = 0; i < 2; i++)
		{
			RuntimeAnimatorController c = new RuntimeAnimatorController();
			c.AddState("Logo", 10f);
			GameObject go = new GameObject("Logo" + i);
			(anims[i] = go.AddComponent<Animator>()).runtimeAnimatorController = c;
			go.AddComponent<StaggeredStartFrame>();
		}
		Host.Frames(2);
		// Two frames in, each Animator runs faster than 1, at different speeds. By eight frames
		// both are at 1, yet their normalized times stay apart.
		Assert.True(anims[0].speed > 1f && anims[0].speed != anims[1].speed);
		Host.Frames(6);
		Assert.All(anims, a => Assert.Equal(1f, a.speed));
		Assert.NotEqual(anims[0].GetCurrentAnimatorStateInfo(0).normalizedTime, anims[1].GetCurrentAnimatorStateInfo(0).normalizedTime);

		GameObject trailObject = new GameObject("Trail");
		TrailRenderer trail = trailObject.AddComponent<TrailRenderer>();
		trail.time = 0.4f;
		// Reset drops time to 0 at once, and the next frame puts 0.4 back.
		trail.Reset(trailObject.AddComponent<Transitions>());
		Assert.Equal(0f, trail.time);
		Host.Frame();
		Assert.Equal(0.4f, trail.time);
		Assert.Empty(Host.Exceptions);
	}
}
