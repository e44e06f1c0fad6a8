using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using InControl;

/// <summary>
/// The fighter on the character prefab. A human fighter reads ControlBindings on its own device,
/// an AI fighter reads its AI component; both press the same buttons (the indices of
/// ControlBindings.aiActions). Moves, jumps (once more in the air), clings to walls, dash attacks
/// through the animator's DashAttack state, hides, caps the flag and uses the one item it holds.
/// </summary>
public class PlayerController : MonoBehaviour
{
    public enum playerStates
    {
        isGrounded,
        isJumping,
        isFalling,
        isOnWall,
        isKnockBack,
    }

    //Set by Game after the fighter is spawned, before Start
    [HideInInspector]
    public PlayerSetup.ETEAM m_Team;
    [HideInInspector]
    public bool m_IsAI;
    [HideInInspector]
    public int playerIndex;
    [HideInInspector]
    public PlayerSetup playerSetup;
    [HideInInspector]
    public InputDevice m_InputDevice;

    [HideInInspector]
    public int m_Kills;
    [HideInInspector]
    public int m_Deaths;

    [HideInInspector]
    public bool m_IsHidden;
    [HideInInspector]
    public bool m_IsCapping;
    [HideInInspector]
    public bool m_ActiveCapping;               //set by the Flag while this fighter drains its clock
    [HideInInspector]
    public List<Item> m_Items = new List<Item>();
    [HideInInspector]
    public bool killMovement;                  //set by the KillMovement animator behaviour
    [HideInInspector]
    public Platform currentAttach;             //the platform stood on, null on other ground
    [HideInInspector]
    public BoxCollider2D colliderBox;          //the body: the first BoxCollider2D

    public float movementSpeed = 6f;
    public float m_JumpSpeed = 12f;
    public float m_WallSlideSpeed = 2f;        //fastest fall while pushing into a wall
    public float m_DashSpeed = 20f;
    public float m_KnockBackSpeed = 6f;
    public float m_KnockBackTime = 0.3f;
    public float m_AttackDamage = 1f;
    public float m_AttackForce = 8f;
    public float m_RespawnTime = 2f;
    public float m_HiddenAlpha = 0.3f;
    public float m_SmokeTime = 3f;
    public float m_ShurikenRange = 12f;
    public int m_CaltropCount = 3;
    public GameObject m_CaltropPrefab;
    public SpriteRenderer m_ItemDisplay;       //child renderer that Show Item fills

    private const int JUMP = 0, ATTACK = 1, STEALTH = 2, USE = 3, CAPTURE = 4, REMINDER = 5, PING = 6, SHOW_ITEM = 7;

    private playerStates m_State = playerStates.isFalling;
    private Rigidbody2D m_Body;
    private Animator m_Animator;
    private HealthManager m_Health;
    private SpriteRenderer m_Renderer;
    private MotionShadow m_Shadow;
    private ControlBindings m_Controls;
    private AI m_AI;

    private bool[] m_Down = new bool[8];
    private bool[] m_Held = new bool[8];
    private float m_H, m_V;

    private int m_Direction = 1;
    private int m_KnockDirection;
    private bool m_IsDashing;
    private bool m_DoubleJump;
    private bool m_Dead;
    private bool m_Smoked;
    private bool m_HasSliced;
    private Vector3 m_JumpStartPos;
    private Vector2 m_Aim;
    private Vector2 m_DashVelocity;
    private float m_BaseSpeed;
    private Coroutine m_SlowRoutine;
    private List<PlayerController> m_HitThisDash = new List<PlayerController>();

    //contacts gathered by the physics step, read in Update
    private bool m_GroundContact;
    private int m_WallContact;                 //-1 wall on the left, 1 on the right, 0 none
    private Platform m_ContactPlatform;
    private int m_WallSide;                    //the wall contact of the last step

    public int Direction { get { return m_Direction; } }
    public int KnockDirection { get { return m_KnockDirection; } set { m_KnockDirection = value; } }
    public bool IsDashing { get { return m_IsDashing; } }
    public bool IsDoubleJumpAvailable { get { return m_DoubleJump; } }
    public Vector3 JumpStartPos { get { return m_JumpStartPos; } }

    void Awake()
    {
        m_Body = GetComponent<Rigidbody2D>();
        m_Animator = GetComponent<Animator>();
        m_Health = GetComponent<HealthManager>();
        m_Renderer = GetComponent<SpriteRenderer>();
        m_Shadow = GetComponent<MotionShadow>();
        colliderBox = GetComponent<BoxCollider2D>();
    }

    void Start()
    {
        m_BaseSpeed = movementSpeed;
        m_JumpStartPos = transform.position;
        if (m_IsAI)
        {
            m_AI = GetComponent<AI>();
        }
        else
        {
            m_Controls = ControlBindings.CreateWithDefaultBindings();
            m_Controls.Device = m_InputDevice;
        }
        if (m_ItemDisplay != null)
            m_ItemDisplay.enabled = false;
    }

    public void SetState(playerStates state)
    {
        m_State = state;
    }

    public playerStates GetState()
    {
        return m_State;
    }

    public bool IsFalling()
    {
        return m_State == playerStates.isFalling;
    }

    public bool IsDead()
    {
        return m_Dead;
    }

    public GameObject CurrentAttachedPlatform()
    {
        return currentAttach != null ? currentAttach.gameObject : null;
    }

    /// <summary>
    /// True when no platform or level geometry lies between the body centre and the end of offset.
    /// </summary>
    public bool CheckLineOfSight(Vector2 offset)
    {
        Vector2 origin = (Vector2)transform.position + colliderBox.offset;
        RaycastHit2D hit = Physics2D.Raycast(origin, offset.normalized, offset.magnitude, LayerMask.GetMask("Platforms", "ShadowLayer"));
        return hit.collider == null;
    }

    void ReadInput()
    {
        // Presses and releases are consumed before the held state is read: the AI moves a queued
        // press to held in GetButtonDown and a queued release out of it in GetButtonUp.
        bool playing = Game.inst._isPlaying;
        for (int i = 0; i < m_Down.Length; i++)
        {
            if (m_IsAI)
            {
                m_Down[i] = m_AI.GetButtonDown(i) && playing;
                m_Held[i] = !m_AI.GetButtonUp(i) && m_AI.GetButton(i) && playing;
            }
            else
            {
                m_Down[i] = playing && m_Controls.aiActions[i].WasPressed;
                m_Held[i] = playing && m_Controls.aiActions[i].IsPressed;
            }
        }
        m_H = !playing ? 0 : m_IsAI ? m_AI.hAxis : m_Controls.xAxis.Value;
        m_V = !playing ? 0 : m_IsAI ? m_AI.vAxis : m_Controls.yAxis.Value;
    }

    void Update()
    {
        ReadInput();
        UpdateState();

        if (m_Dead)
            return;

        Vector2 vel = m_Body.velocity;
        if (m_State == playerStates.isKnockBack)
        {
            vel.x = m_KnockDirection * m_KnockBackSpeed;
        }
        else if (m_IsDashing)
        {
            vel = m_DashVelocity;
        }
        else if (!killMovement)
        {
            vel.x = m_H * movementSpeed;
            Face(m_H);

            // Pushing into a wall while falling slides down it slowly
            if (m_State == playerStates.isOnWall && m_H * m_WallSide > 0)
                vel.y = Mathf.Max(vel.y, -m_WallSlideSpeed);

            if (m_Down[JUMP])
                vel = Jump(vel);
            // Letting go of jump early cuts the rise short
            else if (!m_Held[JUMP] && m_State == playerStates.isJumping)
                vel.y = Mathf.Min(vel.y, m_JumpSpeed * 0.4f);

            if (m_Down[ATTACK])
                Attack();
        }
        m_Body.velocity = vel;

        m_IsHidden = m_Held[STEALTH] || m_Smoked;
        m_IsCapping = m_Held[CAPTURE];
        if (m_Renderer != null)
        {
            Color c = m_Renderer.color;
            c.a = m_IsHidden ? m_HiddenAlpha : 1f;
            m_Renderer.color = c;
        }

        if (m_Down[USE] && m_Items.Count > 0)
            UseItem(m_Items[0]);

        if (m_Down[PING])
            AudioController.Play("sfx_kiru_taunt", transform);

        if (m_Down[REMINDER] && !Game.inst.m_IsMultiplayer)
            Game.inst.ShowReminder();

        if (m_ItemDisplay != null)
        {
            bool show = m_Held[SHOW_ITEM] && m_Items.Count > 0;
            if (show && !m_ItemDisplay.enabled)
                m_ItemDisplay.sprite = FindObjectOfType<ItemManager>().GetSprite(m_Items[0].m_ItemType);
            m_ItemDisplay.enabled = show;
        }
    }

    /// <summary>
    /// The state follows the contacts of the last physics step: ground, then a wall, then the
    /// direction of flight. Knock-back is left alone until the clash (or the hit) ends it.
    /// </summary>
    void UpdateState()
    {
        bool grounded = m_GroundContact;
        int wall = m_WallContact;
        m_GroundContact = false;
        m_WallContact = 0;

        if (m_State == playerStates.isKnockBack)
            return;

        if (grounded)
        {
            currentAttach = m_ContactPlatform;
            m_DoubleJump = true;
            SetState(playerStates.isGrounded);
        }
        else if (wall != 0)
        {
            SetState(playerStates.isOnWall);
        }
        else
        {
            SetState(m_Body.velocity.y < 0 ? playerStates.isFalling : playerStates.isJumping);
        }
        m_WallSide = wall;
    }

    Vector2 Jump(Vector2 vel)
    {
        if (m_State == playerStates.isGrounded || m_State == playerStates.isOnWall)
        {
            // Off a wall the jump pushes away from it
            if (m_State == playerStates.isOnWall)
            {
                vel.x = -m_WallSide * movementSpeed;
                Face(vel.x);
            }
            m_JumpStartPos = transform.position;
            m_DoubleJump = true;
        }
        else if (m_DoubleJump)
        {
            m_DoubleJump = false;
        }
        else
        {
            return vel;
        }
        vel.y = m_JumpSpeed;
        SetState(playerStates.isJumping);
        return vel;
    }

    void Face(float x)
    {
        if (Mathf.Abs(x) < 0.1f)
            return;
        m_Direction = x > 0 ? 1 : -1;
        Vector3 scale = transform.localScale;
        scale.x = Mathf.Abs(scale.x) * m_Direction;
        transform.localScale = scale;
    }

    /// <summary>
    /// Aims along the input (or the facing when there is none) and starts the DashAttack state,
    /// whose behaviour calls DoDashAttack and EndDash.
    /// </summary>
    void Attack()
    {
        Vector2 aim = new Vector2(m_H, m_V);
        m_Aim = aim.sqrMagnitude > 0.04f ? aim.normalized : new Vector2(m_Direction, 0);
        Face(m_Aim.x);
        m_Animator.Play("DashAttack");
    }

    public void DoDashAttack()
    {
        if (m_Aim == Vector2.zero)
            m_Aim = new Vector2(m_Direction, 0);
        movementSpeed = m_DashSpeed;
        m_DashVelocity = m_Aim * movementSpeed;
        m_IsDashing = true;
        m_HasSliced = false;
        m_HitThisDash.Clear();
        if (m_Shadow != null)
            m_Shadow.active = true;
        AudioController.Play("sfx_kiru_dash", transform);
    }

    public void EndDash()
    {
        if (m_IsDashing)
            m_Body.velocity = m_Aim * movementSpeed;
        m_IsDashing = false;
        m_Aim = Vector2.zero;
        if (m_Shadow != null)
            m_Shadow.active = false;
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        ReadContacts(coll);
        Slice(coll.collider);
    }

    void OnCollisionStay2D(Collision2D coll)
    {
        ReadContacts(coll);
        Slice(coll.collider);
    }

    void ReadContacts(Collision2D coll)
    {
        // Normals point out of the surface towards this body
        for (int i = 0; i < coll.contacts.Length; i++)
        {
            Vector2 n = coll.contacts[i].normal;
            if (n.y > 0.5f)
            {
                m_GroundContact = true;
                m_ContactPlatform = coll.collider.GetComponentInParent<Platform>();
            }
            else if (Mathf.Abs(n.x) > 0.5f)
            {
                m_WallContact = n.x > 0 ? -1 : 1;
            }
        }
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        Reach(coll);
        Slice(coll);
    }

    void OnTriggerStay2D(Collider2D coll)
    {
        Reach(coll);
        Slice(coll);
    }

    /// <summary>
    /// A dash reaching an enemy hits it once per dash; two dashing enemies meeting clash instead.
    /// </summary>
    void Reach(Collider2D coll)
    {
        PlayerController other = coll.GetComponent<PlayerController>();
        if (!m_IsDashing || m_Dead || other == null || other == this || other.m_Team == m_Team || other.IsDead() || m_HitThisDash.Contains(other))
            return;

        if (other.IsDashing)
        {
            AudioController.Play("sfx_kiru_clash", transform);
            m_Animator.Play("Clash");
            other.GetComponent<Animator>().Play("Clash");
            return;
        }
        m_HitThisDash.Add(other);
        other.SendMessage("Msg_Hit", new Attack(m_Aim * m_AttackForce, m_AttackDamage, this));
    }

    /// <summary>
    /// The first Breakable a dash touches is cut along the dash line through the body centre,
    /// given left to right: Breakable pushes the pieces apart across the cut in that direction.
    /// </summary>
    void Slice(Collider2D coll)
    {
        Breakable b = coll.GetComponent<Breakable>();
        if (!m_IsDashing || m_HasSliced || b == null)
            return;
        m_HasSliced = true;
        Vector2 centre = (Vector2)transform.position + colliderBox.offset;
        float reach = coll.bounds.size.magnitude + 1f;
        Vector2 cut = m_Aim.x < 0 ? -m_Aim : m_Aim;
        Vector2 start = b.transform.InverseTransformPoint(centre - cut * reach);
        Vector2 end = b.transform.InverseTransformPoint(centre + cut * reach);
        b.SliceObject(start, end, false);
    }

    void Msg_Hit(Attack attack)
    {
        if (m_Dead)
            return;
        if (m_Health.Damage(attack.damage) <= 0f)
        {
            Die(attack.attacker);
            return;
        }
        AudioController.Play("sfx_kiru_hit", transform);
        m_KnockDirection = attack.force.x < 0 ? -1 : 1;
        m_Body.velocity = attack.force;
        StartCoroutine(KnockBack());
    }

    IEnumerator KnockBack()
    {
        SetState(playerStates.isKnockBack);
        yield return new WaitForSeconds(m_KnockBackTime);
        if (m_State == playerStates.isKnockBack)
            SetState(playerStates.isFalling);
    }

    //Sent by KillTrigger: struck down with no attacker
    void Msg_Strike()
    {
        if (m_Dead)
            return;
        m_Health.Damage(m_Health.Health());
        Die(null);
    }

    void Die(PlayerController attacker)
    {
        m_Dead = true;
        m_Deaths++;
        if (attacker != null && attacker != this)
            attacker.m_Kills++;
        m_IsHidden = false;
        m_IsCapping = false;
        m_Body.velocity = Vector2.zero;
        AudioController.Play("sfx_kiru_death", transform);
        m_Animator.Play("Death");
        StartCoroutine(Respawn());
    }

    IEnumerator Respawn()
    {
        yield return new WaitForSeconds(m_RespawnTime);
        transform.position = Game.inst.SpawnManager.GetPlayerSpawnPoint(playerIndex);
        m_JumpStartPos = transform.position;
        m_Body.velocity = Vector2.zero;
        m_Health.Reset();
        m_Dead = false;
        SetState(playerStates.isFalling);
        m_Animator.Play("Idle");
    }

    /// <summary>
    /// Movement speed drops to speed for time seconds; a new slow replaces a running one. A dash
    /// saves and restores the speed around itself, so the slow waits for it before each change.
    /// </summary>
    public void DoSlowed(float speed, float time)
    {
        if (m_SlowRoutine != null)
            StopCoroutine(m_SlowRoutine);
        m_SlowRoutine = StartCoroutine(Slowed(speed, time));
    }

    IEnumerator Slowed(float speed, float time)
    {
        while (m_IsDashing)
            yield return null;
        movementSpeed = speed;
        yield return new WaitForSeconds(time);
        while (m_IsDashing)
            yield return null;
        movementSpeed = m_BaseSpeed;
        m_SlowRoutine = null;
    }

    /// <summary>
    /// Holds the picked up item. The item object is kept (inactive) until it is used.
    /// </summary>
    public void UpdateInventory(Item item)
    {
        m_Items.Clear();
        m_Items.Add(item);
        item.gameObject.SetActive(false);
    }

    void UseItem(Item item)
    {
        m_Items.Clear();
        switch (item.m_ItemType)
        {
            case Item.E_ITEM_TYPE.CALTROPS:
                AudioController.Play("sfx_kiru_caltrops", transform);
                for (int i = 0; i < m_CaltropCount; i++)
                {
                    GameObject caltrop = ObjectPoolController.Instantiate(m_CaltropPrefab, transform.position, Quaternion.identity);
                    caltrop.GetComponent<Caltrop>().SetStartValues(transform, true);
                }
                break;

            case Item.E_ITEM_TYPE.SMOKE_BOMB:
                AudioController.Play("sfx_kiru_smoke", transform);
                StartCoroutine(SmokeBomb());
                break;

            case Item.E_ITEM_TYPE.SHURIKEN:
                AudioController.Play("sfx_kiru_shuriken", transform);
                // Thrown straight along the facing from just outside the body; the first
                // character or wall in the way stops it
                Vector2 dir = new Vector2(m_Direction, 0);
                Vector2 origin = (Vector2)transform.position + colliderBox.offset + dir * (colliderBox.size.x * 0.5f + 0.05f);
                RaycastHit2D hit = Physics2D.Raycast(origin, dir, m_ShurikenRange, LayerMask.GetMask("Characters", "Platforms", "ShadowLayer"));
                PlayerController target = hit.collider != null ? hit.collider.GetComponent<PlayerController>() : null;
                if (target != null && target.m_Team != m_Team)
                    target.SendMessage("Msg_Hit", new Attack(dir * m_AttackForce, m_AttackDamage, this));
                break;
        }
        Destroy(item.gameObject);
    }

    IEnumerator SmokeBomb()
    {
        m_Smoked = true;
        yield return new WaitForSeconds(m_SmokeTime);
        m_Smoked = false;
    }
}
