using System.Collections.Generic;
using UnityEngine;
using Pathfinding;

/// <summary>
/// The project's prefabs and assets built in code. Each is made on first use and made again once
/// Host.Reset has destroyed it. Art is blank placeholder sprites; sizes are world units.
/// </summary>
public static class Prefabs
{
	static GameObject s_Character, s_Caltrop, s_BloodEffect, s_BreakEffect, s_Light, s_BloodSplat;
	static GameObject[] s_Items;
	static BloodData s_BloodData;

	public static GameObject Character { get { return s_Character ? s_Character : (s_Character = MakeCharacter()); } }
	public static GameObject Caltrop { get { return s_Caltrop ? s_Caltrop : (s_Caltrop = MakeCaltrop()); } }
	public static GameObject BloodEffect { get { return s_BloodEffect ? s_BloodEffect : (s_BloodEffect = MakeBloodEffect()); } }
	public static GameObject BreakEffect { get { return s_BreakEffect ? s_BreakEffect : (s_BreakEffect = MakeBreakEffect()); } }
	public static GameObject Light { get { return s_Light ? s_Light : (s_Light = MakeLight()); } }
	public static GameObject BloodSplat { get { return s_BloodSplat ? s_BloodSplat : (s_BloodSplat = MakeBloodSplat()); } }

	/// <summary>
	/// The three item pickups, in Item.E_ITEM_TYPE order.
	/// </summary>
	public static GameObject[] Items
	{
		get
		{
			if (s_Items == null || !s_Items[0])
				s_Items = new[] { MakeItem(Item.E_ITEM_TYPE.SHURIKEN), MakeItem(Item.E_ITEM_TYPE.CALTROPS), MakeItem(Item.E_ITEM_TYPE.SMOKE_BOMB) };
			return s_Items;
		}
	}

	public static BloodData BloodData { get { return s_BloodData ?? (s_BloodData = MakeBloodData()); } }

	/// <summary>
	/// What BloodSplatter loads from Resources.
	/// </summary>
	public static void RegisterAssets()
	{
		Host.RegisterAsset("BloodSplat", BloodSplat);
		Host.RegisterAsset("Blood Data", BloodData);
	}

	// --- helpers ---

	/// <summary>
	/// A blank sprite of w by h units (100 pixels a unit), pivot in the centre or at the bottom.
	/// </summary>
	public static Sprite Blank(string name, float w, float h, bool bottomPivot = false)
	{
		Sprite s = new Sprite(name, w * 100f, h * 100f);
		if (bottomPivot)
			s.pivot = new Vector2(w * 50f, 0f);
		return s;
	}

	public static BoxCollider2D Box(GameObject go, float w, float h, float y = 0f, bool trigger = false)
	{
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(w, h);
		box.offset = new Vector2(0f, y);
		box.isTrigger = trigger;
		return box;
	}

	/// <summary>
	/// A controller of timed states, the first one the default.
	/// </summary>
	static Animator Anim(GameObject go, string name, float length, string next = null, params StateMachineBehaviour[] behaviours)
	{
		RuntimeAnimatorController c = new RuntimeAnimatorController { name = go.name };
		c.AddState(name, length, next, behaviours);
		Animator a = go.AddComponent<Animator>();
		a.runtimeAnimatorController = c;
		return a;
	}

	static GameObject Make(string name, string layer, float w, float h, bool bottomPivot = false)
	{
		GameObject go = Host.Prefab(name);
		go.layer = LayerMask.NameToLayer(layer);
		if (w > 0f)
			go.AddComponent<SpriteRenderer>().sprite = Blank(name.ToLower(), w, h, bottomPivot);
		return go;
	}

	// --- the prefabs ---

	/// <summary>
	/// The fighter, its position at its feet. Bodies of fighters do not collide with each other,
	/// so a trigger of the body's size lets a dash reach an enemy.
	/// </summary>
	static GameObject MakeCharacter()
	{
		GameObject go = Make("Character", "Characters", 0.8f, 1.6f, true);
		go.tag = "Player";
		go.AddComponent<Rigidbody2D>().gravityScale = 2f;
		Box(go, 0.8f, 1.6f, 0.8f);
		Box(go, 0.8f, 1.6f, 0.8f, true);

		Animator anim = Anim(go, "Idle", 1f);
		RuntimeAnimatorController c = anim.runtimeAnimatorController;
		c.AddState("DashAttack", 0.25f, "Idle", new DashAttack());
		c.AddState("Clash", 0.3f, "Idle", new ClashBehaviour(), new KillMovement());
		c.AddState("Death", 0.5f, null, new KillMovement(), new KillObjectTrigger());

		go.AddComponent<HealthManager>().startingHealth = 1f;
		go.AddComponent<Seeker>();

		GameObject display = new GameObject("ItemDisplay");
		display.transform.SetParent(go.transform, false);
		display.transform.localPosition = new Vector3(0f, 2.2f, 0f);
		PlayerController pc = go.AddComponent<PlayerController>();
		pc.m_ItemDisplay = display.AddComponent<SpriteRenderer>();
		pc.m_CaltropPrefab = Caltrop;

		AI ai = go.AddComponent<AI>();
		ai.drawDebug = false;
		ai.staticLayers = LayerMask.GetMask("Platforms", "ShadowLayer");
		ai.m_NextWayPointThreshold = 0.5f;
		ai.m_HeightTolerance = 1f;
		ai.m_AscendTolerance = 2f;
		ai.m_AttackRange = 1.5f;
		ai.m_DifficultyLevels = new List<AI.DIfficulty> {
			new AI.DIfficulty { m_MinAttackDelay = 0.4f, m_MaxAttackDelay = 1f, m_AttackCooldown = 1.5f, m_MinChaseReactionDelay = 0.5f, m_MaxChaseReactionDelay = 1.5f, m_MinTurnDelay = 0.3f, m_MaxTurnDelay = 0.8f, m_CanChase = true },
			new AI.DIfficulty { m_MinAttackDelay = 0.2f, m_MaxAttackDelay = 0.6f, m_AttackCooldown = 1f, m_MaxChaseReactionDelay = 1f, m_MinTurnDelay = 0.1f, m_MaxTurnDelay = 0.5f, m_CanChase = true, m_DefendsFlags = true },
			new AI.DIfficulty { m_MaxAttackDelay = 0.3f, m_AttackCooldown = 0.6f, m_MaxChaseReactionDelay = 0.5f, m_MaxTurnDelay = 0.2f, m_CanChase = true, m_DefendsFlags = true }
		};

		MotionShadow shadow = go.AddComponent<MotionShadow>();
		shadow._target = go.GetComponent<SpriteRenderer>();
		shadow._material = new Material("mat_shadow");
		shadow._count = 4;
		shadow._duration = 0.2f;
		shadow._startColor = new Color(1f, 1f, 1f, 0.6f);
		shadow._endColor = new Color(1f, 1f, 1f, 0f);
		return go;
	}

	/// <summary>
	/// A pickup floating at its spawn point, glinting now and then.
	/// </summary>
	static GameObject MakeItem(Item.E_ITEM_TYPE type)
	{
		GameObject go = Make(type.ToString(), "Objects", 0.6f, 0.6f);
		go.AddComponent<Item>().m_ItemType = type;
		Box(go, 0.6f, 0.6f, 0f, true);
		Anim(go, "Idle", 1f).runtimeAnimatorController.AddState("ItemBoxGlint", 0.4f, "Idle");
		PlayAnim glint = go.AddComponent<PlayAnim>();
		glint._minTime = 2f;
		glint._maxTime = 5f;
		return go;
	}

	/// <summary>
	/// A small solid box lands it; the larger trigger finds the enemy stepping on it.
	/// </summary>
	static GameObject MakeCaltrop()
	{
		GameObject go = Make("Caltrop", "Objects", 0.25f, 0.25f);
		go.AddComponent<Rigidbody2D>();
		Box(go, 0.2f, 0.2f);
		Box(go, 0.4f, 0.4f, 0f, true);
		global::Caltrop c = go.AddComponent<global::Caltrop>();
		c.m_SlowedSpeed = 2f;
		c.m_SlowTime = 2f;
		c.bloodEffect = BloodEffect;
		return go;
	}

	/// <summary>
	/// A blood spray: its particles splat on platforms (tag BloodSplat); back to the pool when its
	/// animation has played.
	/// </summary>
	static GameObject MakeBloodEffect()
	{
		GameObject go = Make("BloodEffect", "Default", 0.5f, 0.5f);
		go.tag = "BloodSplat";
		go.AddComponent<ParticleSystem>();
		Anim(go, "Spray", 0.5f);
		go.AddComponent<Effect>()._soundEffect = "sfx_kiru_blood";
		return go;
	}

	static GameObject MakeBreakEffect()
	{
		GameObject go = Make("BreakEffect", "Default", 0f, 0f);
		go.AddComponent<ParticleSystem>();
		go.AddComponent<DelayedDestroy>().m_Delay = 1f;
		return go;
	}

	static GameObject MakeLight()
	{
		GameObject go = Make("Light", "Default", 0f, 0f);
		go.AddComponent<DynamicLight>().lightRadius = 4f;
		return go;
	}

	static GameObject MakeBloodSplat()
	{
		GameObject go = Make("BloodSplat", "Default", 0f, 0f);
		go.AddComponent<SpriteRenderer>();
		return go;
	}

	/// <summary>
	/// Small, medium and large splats: two straight sprites and one corner sprite each.
	/// </summary>
	static BloodData MakeBloodData()
	{
		BloodData data = new BloodData();
		data.name = "Blood Data";
		string[] names = { "small", "medium", "large" };
		data.bloodSets = new BloodSet[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			float size = 0.25f * (1 << i);
			data.bloodSets[i] = new BloodSet {
				name = names[i],
				straight = new[] { Blank("blood_" + names[i] + "_1", size, size), Blank("blood_" + names[i] + "_2", size, size) },
				corner = new[] { Blank("blood_" + names[i] + "_corner", size, size) }
			};
		}
		return data;
	}
}
