/*
 * Drives a PlayerController on the same object as a computer player. It writes hAxis/vAxis and
 * queues presses and releases in three eight-slot button arrays, which the public GetButtonDown,
 * GetButton and GetButtonUp methods then report and consume. A goal enum, switched in Update,
 * picks each frame's behaviour: patrol wanders and flips direction at random, follow walks the
 * latest Seeker path, attack releases the attack button once a dash ends, dead releases held
 * inputs, and wait keeps scanning. Start launches a coroutine chain that requests a new path to
 * locationTarget every m_AIUpdate seconds; OnPathComplete stores the result and resets the
 * waypoint index, and follow steps along it, jumping where points rise and detouring to tagged
 * jump triggers when the target is far above. ScanForTargets and RecalculateLongTermTarget choose
 * between the nearest enemy and the active flag, while coroutines add randomized reaction, turn
 * and attack delays taken from the current difficulty entry.
 */
using Pathfinding;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Needs a PlayerController, a Rigidbody2D and a Seeker on the same GameObject plus a live
/// Game.inst. Awake fetches only the controller; the rest is fetched in Start, so pathing and
/// targeting work only after Start has run.
/// </summary>
public class AI : MonoBehaviour
{
    public float screenBorderThreshold = 4;
    public bool drawDebug = true;

    public float m_AIUpdate = 0.3f;             //detemines how often the AI updates; avoids unnecessary Game.Update calls, refresh rate in seconds
    public float m_NextWayPointThreshold = 3f;  //when the distance between us an the current WayPoint is smaller than this value, then we go on towards the next waypoint in our path
    public float m_HeightTolerance = 2f;        //Tolerance height for platforms to jump onto
    public float m_DoneThreshold = 1f;          //Tolerance distance to end of path
    public float m_WallStick = 2f;              //distance to look check for walls
    /// <summary>
    /// Height in units the target must sit above the avatar's JumpStartPos before follow switches
    /// to jump-trigger detours; ScanForTargets also uses it to limit how far above an overlapping
    /// target may be and still be attacked.
    /// </summary>
    public float m_AscendTolerance = 10f;
    public float m_PlatformScanRange = 15f;      //distance that the AI will scan for platforms to jump to
    /// <summary>
    /// Number of candidate triggers GetMostAlignedObject keeps when not exploring; exploration
    /// keeps 3 instead.
    /// </summary>
    public int m_AlignmentThreshold = 2;
    /// <summary>
    /// These ranges are compared against squared distances, e.g. the default 4 becomes 16 against
    /// sqrMagnitude.
    /// </summary>
    public float m_DashAttackRange = 4f;
    public float m_AttackRange = 1f;
    /// <summary>
    /// When the AI does not defend flags, a living, unhidden nearest enemy inside this radius beats
    /// the active flag as a target.
    /// </summary>
    public float m_EnemyTargetRange = 15f;

    [HideInInspector]
    public float hAxis;
    [HideInInspector]
    public float vAxis;

    public bool DEBUG_DrawAttackRange;
    public bool DEBUG_DrawJumpInfo;

    private const float JUMP_THRESHOLD_PERCENTAGE = 0.8f;
    private const float ATTACK_RANGE_SQ = 9f;
    private const float ATTACK_TIME = 0.65f;
    private const float DIST_THRESHOLD = 0.125f;

    public LayerMask staticLayers;

    /// <summary>
    /// Start falls back to entry 0, so the list needs at least one entry unless
    /// SetDifficulty(DIfficulty) ran first.
    /// </summary>
    public List<DIfficulty> m_DifficultyLevels;

    /// <summary>
    /// Per-level timing: each min/max pair feeds a float Random.Range, which includes both ends;
    /// the booleans decide whether losing sight leads to follow or back to patrol.
    /// </summary>
    [System.Serializable]
    public class DIfficulty
    {
        public float m_MinAttackDelay = 0;
        public float m_MaxAttackDelay = 1f;
        public float m_AttackCooldown = 1f;
        public float m_MinChaseReactionDelay = 0;
        public float m_MaxChaseReactionDelay = 1f;
        public float m_MinTurnDelay;
        public float m_MaxTurnDelay = 0.5f;
        public bool m_CanChase = false;
        public bool m_DefendsFlags = false;
    }

    private PlayerController pAvatar;
    private DIfficulty m_CurrentDifficulty;

    private Vector3 m_OldTarget = new Vector3();

    private bool m_IsOnJumpTrigger = false;

    /// <summary>
    /// True only from the moment ExplorationTimer finishes until follow restarts it, which in
    /// practice is a short pulse every two seconds.
    /// </summary>
    private bool m_Exploration = false;
    private bool m_ExplorationClockRunning = false;

    private List<GameObject> m_LevelGeometry;

    enum goals
    {
        wait,
        follow,
        ascend,
        dead,
        patrol,
        attack,
    }

    private class PlatformTarget
    {
        public Platform platform;
        public Vector2 point;
        public int direction;
    }

    /// <summary>
    /// Destination read by each UpdatePath cycle; the start value stays until Start or a later scan
    /// sets a real target.
    /// </summary>
    private Vector3 locationTarget = new Vector3(0, -9999, 0);

    private bool m_IsPathEnded = false;
    /// <summary>
    /// True while follow steers toward a jump trigger rather than the target itself.
    /// </summary>
    private bool m_TargettingPlatform = false;

    /// <summary>
    /// Set by ReactionDelay after a random delay and cleared in wait when no flag is active, so the
    /// flag is noticed late.
    /// </summary>
    private bool m_HasNoticedFlag = false;

    goals goal = goals.patrol;

    private Rigidbody2D m_RigidBody;
    private Seeker m_Seeker;
    private Path m_Path;
    private Path m_ShortTermPath;
    private Vector3 m_LastTarget;
    /// <summary>
    /// Reset to 0 on every new path, then advanced by at most one per follow frame.
    /// </summary>
    private int m_CurrentWayPointIndex;
    private Vector3 m_Direction;
    private GameObject m_PlatformTarget;
    /// <summary>
    /// Gates AttackAction so only one attack sequence runs per cooldown, however often it is
    /// started.
    /// </summary>
    private bool m_IsAttackAvailable = true;
    private bool attackAvailable = true;
    private bool m_Capping;

    /// <summary>
    /// Tracks overlap with a trigger carrying this object's tag; it lets attacks go ahead without
    /// line of sight.
    /// </summary>
    private bool m_IsOnEnemy;

    /// <summary>
    /// False means patrol should start a new direction swap on its next frame.
    /// </summary>
    [HideInInspector]
    public bool m_IsPatrolling;
    private bool m_IsSwapCoroutineRunning;

    /// <summary>
    /// Slot 0 is used for jump, 1 for attack and 4 for flag capture, and 2 is held during patrol
    /// swaps. buttonDown queues a press, buttonPressed marks held and buttonUp queues a release.
    /// Indices must stay below 8.
    /// </summary>
    private bool[] buttonDown = new bool[8];
    private bool[] buttonPressed = new bool[8];
    private bool[] buttonUp = new bool[8];

    int staticDirection = 1;
    private Game m_GameRef;
    private Platform fallTarget;
    private Platform platformTarget;
    private GameObject playerTarget;
    private float maxHeight;
    private Vector3 lastCirclePos;
    private float lastCircleSize;
    private bool movementOverride;
    private Color debugColor;
    private PlatformTarget platTarget;
    private bool waitingToAttack;

    // Utility base

    private bool IsInLayerMask(int layer, LayerMask layerMask)
    {
        // Example: layer 8 gives bitmask 256; a mask whose value includes 256 leaves a nonzero
        // AND, so the layer is in it.
        int layerBitmask = 1 << layer;

        if ((layerMask.value & layerBitmask) > 0)  // AND the bitmask. If anything remains, its in the layermask
            return true;

        return false;
    }

    /// <summary>
    /// Consumes a queued press: returns true once, marks the button held and drops any queued
    /// release, so a press and a release queued together read as a press first and leave the
    /// release to be queued again.
    /// </summary>
    public bool GetButtonDown(int button)
    {
        if (button >= 0 && buttonDown[button])
        {
            buttonUp[button] = false;
            buttonDown[button] = false;
            buttonPressed[button] = true;
            return true;
        }
        return false;
    }

    public bool GetButton(int button)
    {
        // Reports the held state between a consumed press and a consumed release, or while code
        // sets a slot directly, as slot 2 is.
        return buttonPressed[button];
    }

    /// <summary>
    /// Consumes a queued release: returns true once and clears the held state. A press still
    /// queued is left for GetButtonDown.
    /// </summary>
    public bool GetButtonUp(int button)
    {
        if (button >= 0 && buttonUp[button])
        {
            buttonUp[button] = false;
            buttonPressed[button] = false;
            return true;
        }
        return false;
    }

    void Awake()
    {
        pAvatar = GetComponent<PlayerController>();
    }

    // Use this for initialization
    void Start()
    {
        m_GameRef = Game.inst;
        
        m_Direction = new Vector3();

        goal = goals.patrol;

        m_RigidBody = GetComponent<Rigidbody2D>();
        m_Seeker = GetComponent<Seeker>();

        // Keeps a level set through SetDifficulty before Start.
        if (m_CurrentDifficulty == null)
        {
            m_CurrentDifficulty = m_DifficultyLevels[0];
        }

        debugColor = pAvatar.playerSetup.selectionColor;


        buttonDown[0] = false;
        buttonUp[0] = false;
        // Picks an initial target so the first path request already heads toward it.
        playerTarget = RecalculateLongTermTarget();
        if (playerTarget != null)
        {
            locationTarget = playerTarget.transform.position;
            m_TargettingPlatform = false;
        }

        // Cached once, so GetNearbyPlatforms only sees objects in this layer that exist at Start.
        m_LevelGeometry = new List<GameObject>(Utils.FindGameObjectsInLayer("ShadowLayer"));
        StartCoroutine(UpdatePath());
    }

    /// <summary>
    /// Each cycle re-reads locationTarget, so destination changes made in Update take effect at the
    /// next request, up to m_AIUpdate seconds later.
    /// </summary>
    IEnumerator UpdatePath()
    {
        yield return StartCoroutine(UpdatePath(locationTarget));
    }

    IEnumerator UpdatePath(Vector3 target_pos)
    {
        m_LastTarget = target_pos;
        //Start a new path to the targetPosition, return the result to the OnPathComplete function

        m_Seeker.StartPath(transform.position, target_pos, OnPathComplete);

        yield return new WaitForSeconds(m_AIUpdate);
 
        // Each link starts the next and then finishes, so the chain keeps running without nesting
        // deeper.
        StartCoroutine(UpdatePath());

    }

    public void OnPathComplete(Path p)
    {
        // Failed searches are ignored, keeping the previous path and waypoint index.
        if (!p.error)
        {
            m_Path = p;
            m_CurrentWayPointIndex = 0;
            RecalculateDirection();            
        }

    }

    void OnDrawGizmos()
    {
        // Editor-only wire circles for the attack, dash and targeting ranges; jump info draws the
        // current heading scaled by 4.
        if (DEBUG_DrawAttackRange)
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireSphere(transform.position, m_AttackRange);

            Gizmos.color = Color.cyan;
            Gizmos.DrawWireSphere(transform.position, m_DashAttackRange);

            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(transform.position, m_EnemyTargetRange);
        }

        if (DEBUG_DrawJumpInfo)
        {
             Gizmos.color = Color.red;
             Gizmos.DrawWireSphere(transform.position, m_EnemyTargetRange);

             Gizmos.color = Color.red;
             Gizmos.DrawLine(transform.position, m_Direction*4 + transform.position);
        }
    }

    public void SetDifficulty(DIfficulty difficultyLevel)
    {
        m_CurrentDifficulty = difficultyLevel;
    }

    /// <summary>
    /// Maps a 0 to 1 value onto the list. Example with 4 levels: 0.5 gives 2, floor 2, minus 1,
    /// index 1; 1.0 gives index 3, the last; 0.1 gives -1, raised to 0.
    /// </summary>
    public void SetDifficulty(float difficulty_range)
    {
        float temp = difficulty_range * m_DifficultyLevels.Count;

        int index = Mathf.Max(Mathf.FloorToInt(temp) - 1,0);
        m_CurrentDifficulty = m_DifficultyLevels[index];
    }

	/// <summary>
	/// Turns the stored path into a flat unit heading. It runs after every new path and every
	/// follow frame, and follow uses its x as horizontal input.
	/// </summary>
	void RecalculateDirection()
	{
		Vector3 vec = new Vector3();
		Vector3 oldDir = m_Direction;
		int pointCount = 3;
		int count = 0;

		int it = 0;
		// Only paths with more than three points use the waypoint span; shorter ones aim straight
		// at playerTarget, and with neither the previous heading is only renormalized.
		if (m_Path.vectorPath.Count > pointCount)
		{
			// The averaging needs playerTarget; without one (no enemy and no flag) it is skipped.
			while (playerTarget != null && count < pointCount && it < m_Path.vectorPath.Count)
			{
				// A point counts only if it lies ahead in the target's direction, meaning the two
				// offsets from the avatar have a positive dot product.
				if(Vector3.Dot(m_Path.vectorPath[it] - transform.position, playerTarget.transform.position - transform.position) > 0)
				{
					count++;
					vec += m_Path.vectorPath[it];
				}
				it++;
			}

			Vector3 tempDir = vec/pointCount - transform.position;
			//direction is set after we've collected averaged the most optimal dots to look at
			//vec will be in the same direction
			if(Vector3.Angle(tempDir, oldDir) > 10) // manual smoothing
			{
				m_Direction = tempDir;
			}

			// The kept heading is the span from the current waypoint to the one pointCount later,
			// clamped to the end. Example: 7 points at index 5 gives points[6] minus points[5]; at
			// index 1 it gives points[4] minus points[1].
			m_Direction = m_Path.vectorPath[Mathf.Min(m_CurrentWayPointIndex + pointCount,m_Path.vectorPath.Count - 1)] - m_Path.vectorPath[m_CurrentWayPointIndex];
		}
		else if (playerTarget != null)
		{
			m_Direction = playerTarget.transform.position - transform.position;
		}

		m_Direction = Utils.FlattenVector(m_Direction);
		
		// Normalize leaves a near-zero vector at zero, so hAxis is then 0 in follow.
		m_Direction.Normalize();
		Debug.DrawRay(transform.position, m_Direction, Color.cyan);
	}

    void SetGoal(goals _goal)
    {
        goal = _goal;
    }

    // Update is called once per frame
    void Update()
    {        
        // Goals change both here and from coroutines finishing later, such as CaptureFlag and
        // AttackAction, so a goal set in one frame can be replaced a frame or more later.
        switch (goal)
        {
            // Releases jump and capture inputs and drops to wait; wait then stays idle until
            // IsDead clears and a scan picks a new goal.
            case goals.dead:

                //If were dead, then were done. Make sure the AI doesn't do anything but wait until
                //We respawn.
                StartCoroutine(Jump(0, false));
                StartCoroutine(CaptureFlag(false));
                SetGoal(goals.wait);
                
            break;

            case goals.wait:

                if (pAvatar.IsDead())
                {
                    goal = goals.dead;
                    break;
                }

                //Do flag stuff
                if (!m_GameRef.SpawnManager.IsFlagActive)
                {
                    // Forgetting the flag here means a flag that appears later must be noticed
                    // again through ReactionDelay.
                    m_HasNoticedFlag = false;
                    Game.inst.StopManagedCoroutine(ReactionDelay());
                }

                ScanForTargets();
               
                // While the controller reports active capping, horizontal input stays zero.
                if (pAvatar.m_ActiveCapping)
                {
                    hAxis = 0;
                }

                break;

            case goals.attack:

                //We want to keep an eye on our target so we can attack/dash when we are close to it.
                //I also think we should still double check for targets, because if it's in our attack
                // radius, we can swap our target to it
                if (!pAvatar.IsDashing)
                {
                    // Queues the attack release every frame once the dash ends; the scan may then
                    // move the AI out of attack.
                    buttonUp[1] = true;
                    ScanForTargets();
                }
                break;
 
			case goals.follow:

               

                if (pAvatar.IsDead())
                {  
                    goal = goals.dead;
                    break;
                }

                //Dont start running null paths
                if (playerTarget == null)
                {
                    // Picks a new target and waits a frame instead of steering with no target.
                    playerTarget = RecalculateLongTermTarget();
                    goal = goals.wait;
                    break;
                }

                if (m_Path == null)
                {
                    // No path yet, so aim the next request at the target and skip steering this
                    // frame.
                    locationTarget = playerTarget.transform.position;
                    m_TargettingPlatform = false;
                    break;
                }

                //If the target goes into hiding, we want to immediately kill our target, and go back to patrolling
                //until we have a new target
                if (playerTarget.GetComponent<PlayerController>() != null && playerTarget.GetComponent<PlayerController>().m_IsHidden)
                {
                    SetGoal(goals.patrol);
                    break;
                }


                /***************BEGIN FOLLOW LOGIC*************************/
                buttonPressed[2] = false;

                // The heading is already unit length, so the clamp only keeps hAxis within -1 to
                // 1; its sign gives the walking direction.
                RecalculateDirection();
                //targeting a player that we can attack
                hAxis = Mathf.Clamp(m_Direction.x, -1, 1);
        
                if (playerTarget.GetComponent<PlayerController>() != null)
                { 

                    // Releases the capture button whenever chasing a player. CaptureFlag also sets
                    // goal to wait one frame later, so follow is re-entered through wait's scan.
                    StartCoroutine(CaptureFlag(false));

                    if ((playerTarget.transform.position - transform.position).sqrMagnitude < m_DashAttackRange * m_DashAttackRange)
                    {
                        //Perfrom raycasts between the two characters to make sure we can see them before we do any of the following
                        BoxCollider2D pCol = playerTarget.GetComponent<BoxCollider2D>();

                        Vector3 toPoint = playerTarget.transform.position;
                        Vector3 raycastStart = transform.position + new Vector3(GetComponent<BoxCollider2D>().offset.x, GetComponent<BoxCollider2D>().offset.y);

                        // raycastsStartInColliders is a global Physics2D setting, so this affects
                        // every later 2D raycast in the scene, not just these.
                        Physics2D.raycastsStartInColliders = false;
                        RaycastHit2D hit = Physics2D.Raycast(raycastStart, toPoint + new Vector3(0, pCol.size.y) - raycastStart, m_DashAttackRange * 2);
                        RaycastHit2D hit2 = Physics2D.Raycast(raycastStart, toPoint - raycastStart, m_DashAttackRange * 2);
                        Debug.DrawRay(raycastStart, toPoint + new Vector3(0, pCol.size.y) - raycastStart);

                        // With line of sight, or while overlapping a same-tagged trigger, the AI
                        // turns and attacks and the rest of follow is skipped this frame.
                        bool targetCanSeeUs = pAvatar.CheckLineOfSight(toPoint - raycastStart) || m_IsOnEnemy;
                        if (targetCanSeeUs)
                        {
                            StartCoroutine(TurnReactionTime(true));
                            break;
                        }
                    }
    
                }
                else
                {
                    ScanForTargets();
                }

                bool platformBoundCheck = false;
                Vector3 nextPointMod = new Vector3();

                float cap_dist = m_DoneThreshold;
                // Targets on the Objects layer, such as the flag, count as reached within 1 unit.
                if (playerTarget.layer == LayerMask.NameToLayer("Objects"))
                {
                    cap_dist = 1.0f;
                }

                //At the end of our path?
                if ((m_Path.vectorPath.Count - m_CurrentWayPointIndex <= 2 || (m_Path.vectorPath[m_Path.vectorPath.Count - 1] - transform.position).sqrMagnitude < cap_dist* cap_dist)
                    && (pAvatar.GetState() == PlayerController.playerStates.isGrounded || pAvatar.GetState() == PlayerController.playerStates.isOnWall))
                {
                    // Example: with 10 path points and index 8, two remain, so the path counts as
                    // finished once the avatar is grounded or on a wall. The capture press is then
                    // queued and movement stops.
                    platformBoundCheck = true;
                    StartCoroutine(CaptureFlag(true));
                    hAxis = 0;
                    goal = goals.wait;
                }
                else
                {
                    //Starting a path there is usually a weird up/down jump, so he things hes jumping still.
                    //Setting this to just a slight offset to ignore the false jump
                    nextPointMod = m_Path.vectorPath[Mathf.Min(m_CurrentWayPointIndex + 2, m_Path.vectorPath.Count - 1)];  
                }

                /**************** CHECK IF PATH IS ASCENDING *******************/

                if (playerTarget.transform.position.y - pAvatar.JumpStartPos.y > m_AscendTolerance)
                {                  
                    // Measured from where the avatar last started a jump, so heights reached
                    // mid-jump do not lower the climb still needed.
                    if (platformBoundCheck)
                    {
                        if (m_PlatformTarget != null)
                        {
                            // A trigger carrying AINavTrigger supplies a fixed next destination
                            // instead of a new search.
                            if (m_PlatformTarget.GetComponent<AINavTrigger>() != null)
                            {
                                locationTarget = m_PlatformTarget.GetComponent<AINavTrigger>().m_ForcedNavTarget;
                                platformBoundCheck = false;
                            }
                            else
                            {
                                m_PlatformTarget = GetMostAlignedObject(GetNearbyAITriggers(m_PlatformScanRange),playerTarget.transform.position);

                                if (m_PlatformTarget != null)
                                {
                                    locationTarget = m_PlatformTarget.transform.position;
                                    m_TargettingPlatform = true;
                                    platformBoundCheck = false;
                                }
                            }

                        }
                    }
                    else
                    {
                        if (!m_TargettingPlatform)
                        {
                            // Once a trigger is chosen it is kept until it vanishes, falls out of
                            // scan range, or an exploration pulse picks again.
                            GameObject plat = GetMostAlignedObject(GetNearbyAITriggers(m_PlatformScanRange),playerTarget.transform.position);

                            
                            //WE KEEP TARGETTING A PLATFORM ONCE ONE IS FOUND
                            if (plat != null)
                            {
                                m_PlatformTarget = plat;
                                locationTarget = m_PlatformTarget.transform.position;
                                m_TargettingPlatform = true;

                            }
                        }
                        else
                        {
                            if (m_PlatformTarget == null)
                            {
                                m_TargettingPlatform = false;
                                break;
                            }

                            // During an exploration pulse GetMostAlignedObject picks at random
                            // among three candidates, which can move the AI off a trigger it keeps
                            // failing to reach.
                            if (m_Exploration || (m_PlatformTarget.transform.position - transform.position).sqrMagnitude > m_PlatformScanRange * m_PlatformScanRange)
                            {
                                m_PlatformTarget = GetMostAlignedObject(GetNearbyAITriggers(m_PlatformScanRange),playerTarget.transform.position);
                                //We've lost our longTerm platform, so go get a new one
                                if (m_PlatformTarget != null)
                                {
                                    locationTarget = m_PlatformTarget.transform.position;
                                    m_TargettingPlatform = true; 
                                }                         
                            }

                            if (!m_ExplorationClockRunning)
                            {
                                // Trace: the timer clears m_Exploration and runs for two seconds,
                                // then sets it. The next follow frame reselects at the check above
                                // and then restarts the timer here, clearing it again.
                                StartCoroutine("ExplorationTimer",m_PlatformTarget);
                            }

                            if (m_PlatformTarget != null)
                            {                                
                                if (pAvatar.GetState() == PlayerController.playerStates.isFalling || pAvatar.GetState() == PlayerController.playerStates.isJumping)
                                {
                                    // The offset is not normalized, so this dot product reads the
                                    // raw vertical part: the trigger must be more than half a unit
                                    // higher.
                                    if (Vector2.Dot(Utils.FlattenVector(m_PlatformTarget.transform.position - transform.position), Vector2.up) > 0.5f)
                                    {
                                        // The rays start m_HeightTolerance above the avatar and
                                        // steer it into any ShadowLayer wall within m_WallStick,
                                        // which keeps it against the wall while climbing.
                                        RaycastHit2D rightHit = Physics2D.Raycast(transform.position + new Vector3(0, m_HeightTolerance), new Vector2(1, 0), m_WallStick, LayerMask.GetMask("ShadowLayer"));
                                        if (rightHit.collider != null)
                                        {
                                            hAxis = 1;
                                        }

                                        // Checked after the right side, so when both sides hit,
                                        // left wins.
                                        RaycastHit2D leftHit = Physics2D.Raycast(transform.position + new Vector3(0, m_HeightTolerance), new Vector2(-1, 0), m_WallStick, LayerMask.GetMask("ShadowLayer"));
                                        if (leftHit.collider != null)
                                        {
                                            hAxis = -1;
                                        }
                                    }
                                }
                            }

                        }
                    }

                    if (DEBUG_DrawJumpInfo && m_PlatformTarget != null)
                        Debug.DrawLine(transform.position, m_PlatformTarget.transform.position, Color.magenta);
                }
                else
                {
                    locationTarget = playerTarget.transform.position;
                    m_TargettingPlatform = false;
                }

                // Skipped once the path end is reached. After this block the waypoint index
                // advances when the avatar is within m_NextWayPointThreshold of the current point,
                // but never past the last point.
                if (!platformBoundCheck)
                {
                    // Compares the point two ahead with the current one. Example: current y 0 and
                    // later y 3 gives 3, above the default tolerance 2, so a jump starts.
                    float heightDiff = nextPointMod.y - m_Path.vectorPath[m_CurrentWayPointIndex].y;

                    float totalDist = 4.5f;
                    
                    float jumpPercentage = 0;
                    if (heightDiff > totalDist * (0.75f))
                    {
                        jumpPercentage = heightDiff / totalDist;
                    }

                    bool isDoubleJumpable = false;
                    jumpPercentage = Mathf.Clamp(jumpPercentage, 0, JUMP_THRESHOLD_PERCENTAGE);


                    //If my node is significantly above me, I need to jump

                    if (heightDiff > m_HeightTolerance)
                    {
                        // In the air only a double jump is possible; on the ground or a wall a
                        // normal 0.1 second press is used. Other states do not jump.
                        if (pAvatar.IsFalling() && pAvatar.IsDoubleJumpAvailable)
                        {
                            isDoubleJumpable = true;
                            StartCoroutine(Jump(0.1f, isDoubleJumpable));
                        }
                        else if(pAvatar.GetState() == PlayerController.playerStates.isGrounded || pAvatar.GetState() == PlayerController.playerStates.isOnWall)
                        {
                            isDoubleJumpable = false;
                            StartCoroutine(Jump(0.1f, isDoubleJumpable)); 
                        }
                        
                    }

                }

                //check if the length between AI and PathNode is less or greater
                float distance = Vector3.Distance(transform.position, m_Path.vectorPath[m_CurrentWayPointIndex]);
                //if the distance is less that 'm_NextWayPointThreshold'
                if (distance < m_NextWayPointThreshold && m_CurrentWayPointIndex < m_Path.vectorPath.Count - 1)
                {
                    //we reached the next waypoint  
                    m_CurrentWayPointIndex++;        
                }

                break;

            case goals.patrol:

                if (pAvatar.IsDead())
                {
                    goal = goals.dead;
                    break;
                }

                ScanForTargets();

                // IsPointOnEdge returns 1 only when the avatar is above the platform's origin and
                // near an edge, which forces a new direction swap.
                if (IsPointOnEdge(transform.position, pAvatar.currentAttach) == 1)
                {
                    m_IsPatrolling = false;
                }

                if (!m_IsPatrolling)
                {
                    SwapDirection();                       
                }
                break;
        }
    }

    /// <summary>
    /// Only acts in patrol. Restarting the routine resets its random wait; a nonzero override_dir
    /// sets the direction at once.
    /// </summary>
    public void SwapDirection(float override_dir = 0)
    {
        if (goal == goals.patrol)
        {
            //Run immediately
            if (m_IsSwapCoroutineRunning)
            {
                StopCoroutine("SwapDirectionRoutine");
            }
            StartCoroutine("SwapDirectionRoutine", override_dir);
        }
    }

    /// <summary>
    /// While running it marks patrol as busy and holds slot 2. When it ends, m_IsPatrolling goes
    /// false, so the next patrol frame starts another swap, giving a new direction every one to
    /// four seconds.
    /// </summary>
    IEnumerator SwapDirectionRoutine(float override_dir = 0)
    {
        m_IsSwapCoroutineRunning = true;
        m_IsPatrolling = true;
        float delay = UnityEngine.Random.Range(1f, 4f);

        buttonPressed[2] = true;

        if (override_dir == 0)
        {
            yield return new WaitForSeconds(delay);

            hAxis = -1;
            // The integer Range excludes its upper bound and returns 1 or 2; 2 turns right and 1
            // keeps left, each about half the time.
            int r = UnityEngine.Random.Range(1, 3);
            if (r % 2 == 0)
            {
                hAxis = 1;
            }
        }
        else
        {
            hAxis = override_dir;
        }
        m_IsSwapCoroutineRunning = false;
        m_IsPatrolling = false;
        buttonPressed[2] = false;

        yield return 0;
    }

    /// <summary>
    /// Re-picks the target, then sets the goal from its kind, visibility and distance. It is called
    /// from wait, attack, patrol and, for flag targets, follow.
    /// </summary>
    void ScanForTargets()
    {
        playerTarget = RecalculateLongTermTarget();
        if (playerTarget != null)
        {
            // A target beyond scan range keeps the previous path destination.
            if ((playerTarget.transform.position - transform.position).sqrMagnitude < m_PlatformScanRange * m_PlatformScanRange)
            {
                locationTarget = playerTarget.transform.position;
            }            

            Vector2 targLocXY = Utils.FlattenVector(playerTarget.transform.position);
            Vector2 meLocXY = Utils.FlattenVector(transform.position);
            // Squared planar distance, used below against 1 for capping and against 3 for chasing.
            float locDist = (targLocXY - meLocXY).sqrMagnitude;

            if (playerTarget.GetComponent<PlayerController>() != null)
            {
                //Player is immediately invalid for an AI to target if the player is hiding
                if (playerTarget.GetComponent<PlayerController>().m_IsHidden)
                {
                    SetGoal(goals.patrol);
                    return;
                }
                else if(playerTarget.GetComponent<PlayerController>().IsDead())
                {
                    playerTarget = RecalculateLongTermTarget();
                    SetGoal(goals.patrol);
                    return;
                }

                // Measured from the avatar's collider centre, not its pivot.
                Vector2 offset = (Vector2)playerTarget.transform.position - ((Vector2)transform.position + pAvatar.colliderBox.offset);
                if (pAvatar.CheckLineOfSight(offset) || (m_IsOnEnemy && targLocXY.y - meLocXY.y < m_AscendTolerance))
                {
                    // Both ranges lead to the same turn and attack; out of range but visible falls
                    // through to the path check below.
                    if (((playerTarget.transform.position) - transform.position).sqrMagnitude < Mathf.Pow(m_AttackRange, 2))
                    {
                        StartCoroutine(TurnReactionTime(true));
                        return;
                    }
                    else if (((playerTarget.transform.position) - transform.position).sqrMagnitude < Mathf.Pow(m_DashAttackRange, 2))
                    {
                        StartCoroutine(TurnReactionTime(true));
                        return;
                    }
                }
                else
                {
                    // Out of sight, only difficulty levels that chase or defend flags follow;
                    // others go back to patrol.
                    SetGoal((m_CurrentDifficulty.m_CanChase || m_CurrentDifficulty.m_DefendsFlags) ? goals.follow : goals.patrol);
                }
            }
            else
            {
                // Within 1 unit of a non-player target, usually the flag, the capture press is
                // queued and movement stops.
                if (locDist < 1.0f && !m_Capping)
                {
                    //Is Capping
                    StartCoroutine(CaptureFlag(true));
                    hAxis = 0;
                    m_Capping = true;
                }
            }

            if (m_Path != null)
            {
                // Example: locDist 4 (2 units away) chooses follow or patrol even on a short path;
                // locDist 2 with a three-point path leaves the goal as it is.
                if (m_Path.vectorPath.Count > 3 || locDist > 3)
                {
                    SetGoal((m_CurrentDifficulty.m_CanChase || m_CurrentDifficulty.m_DefendsFlags) ? goals.follow : goals.patrol);
                }
            }
        }
        else
        {
            SetGoal(goals.patrol);
        }  
    }

    /// <summary>
    /// Uses playerTarget. It casts from this collider's centre toward the target's position and
    /// toward a point raised by the target's collider height, and succeeds if either ray first hits
    /// the target.
    /// </summary>
    bool CheckAttackLOS(RaycastHit2D[] hits, GameObject target)
    {
        BoxCollider2D pCol = playerTarget.gameObject.GetComponent<BoxCollider2D>();

        Vector3 toPoint = playerTarget.transform.position;
        Vector3 raycastStart = transform.position + new Vector3(GetComponent<BoxCollider2D>().offset.x, GetComponent<BoxCollider2D>().offset.y);
        Physics2D.raycastsStartInColliders = false;

        Debug.DrawRay(raycastStart + new Vector3(0, pCol.size.y), toPoint - raycastStart + new Vector3(0, pCol.size.y), Color.magenta);
        Debug.DrawRay(raycastStart, toPoint - raycastStart, Color.magenta);

        RaycastHit2D hit  = Physics2D.Raycast((raycastStart + new Vector3(0, pCol.size.y)), (toPoint - raycastStart + new Vector3(0, pCol.size.y)), m_DashAttackRange * 2);
        RaycastHit2D hit2 = Physics2D.Raycast(raycastStart, toPoint - raycastStart, m_DashAttackRange * 2);
        Debug.DrawRay(raycastStart, toPoint + new Vector3(0, pCol.size.y) - raycastStart);

        if (hit.collider.gameObject == playerTarget.gameObject || hit2.collider.gameObject == playerTarget.gameObject)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Gives a random turn delay from the difficulty before facing the target. Standing on a
    /// same-tagged trigger first stops horizontal movement.
    /// </summary>
    IEnumerator TurnReactionTime(bool attack)
    {
        if (m_IsOnEnemy)
        {
            hAxis = 0;
        }
        yield return new WaitForSeconds(UnityEngine.Random.Range(m_CurrentDifficulty.m_MinTurnDelay, m_CurrentDifficulty.m_MaxTurnDelay));

        // Faces the raw offset clamped per axis. Example: (3, -0.4) gives hAxis 1, vAxis -0.4;
        // (0.5, 2) gives 0.5, 1.
        hAxis = Mathf.Clamp((playerTarget.transform.position - transform.position).x, -1, 1);
        vAxis = Mathf.Clamp((playerTarget.transform.position - transform.position).y, -1, 1);

        if(attack)
        {
            StartCoroutine(AttackAction());           
        }

        yield break;
    }

    /// <summary>
    /// Waits a random attack delay, aims, queues the attack press and enters attack, then keeps the
    /// next attack blocked for the cooldown.
    /// </summary>
    IEnumerator AttackAction()
    {       

        if (m_IsAttackAvailable)
        {
            m_IsAttackAvailable = false;
            yield return new WaitForSeconds(UnityEngine.Random.RandomRange(m_CurrentDifficulty.m_MinAttackDelay, m_CurrentDifficulty.m_MaxAttackDelay));


            buttonPressed[2] = false;

            // Example: (1, -0.4) becomes about (0.93, -0.37), so the attack direction has unit
            // length.
            Vector2 attackDir = new Vector2(hAxis, vAxis).normalized;
            hAxis = attackDir.x;
            vAxis = attackDir.y;
            buttonDown[1] = true;
            goal = goals.attack;
            yield return new WaitForSeconds(m_CurrentDifficulty.m_AttackCooldown); 
            m_IsAttackAvailable = true;
        }
    }

    /// <summary>
    /// Queues a press or release of slot 4, then one frame later forces the goal back to wait,
    /// whatever goal was set in the meantime.
    /// </summary>
    IEnumerator CaptureFlag(bool _cap)
    {
        if (_cap)
        {
            buttonDown[4] = true;
        }
        else
        {
            buttonUp[4] = true;
        }
        yield return 0;
        goal = goals.wait;
    }

    /// <summary>
    /// A normal jump presses slot 0 and releases it after the delay. A double jump releases first,
    /// then presses again one frame later, so the controller sees a fresh press.
    /// </summary>
    IEnumerator Jump(float _delay, bool double_jump)
    {
        if(double_jump)
        {
            buttonUp[0] = true;
            yield return StartCoroutine(DoubleJump());            
        }
        else
        {
            buttonDown[0] = true;
            //Start the jump, and queue up our next goal node
            yield return new WaitForSeconds(_delay);
            buttonUp[0] = true;
        }
        
    }

    IEnumerator DoubleJump()
    {
        yield return 0;
        buttonDown[0] = true;
    }

    /// <summary>
    /// True when the target is more than m_AscendTolerance above the avatar's current position.
    /// </summary>
    bool CheckAscent()
    {
        if (((playerTarget.transform.position).y - transform.position.y) > m_AscendTolerance)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Delays noticing the flag by the difficulty's chase reaction range and reads the flag state
    /// only when the delay ends.
    /// </summary>
    IEnumerator ReactionDelay()
    {
        yield return new WaitForSeconds(UnityEngine.Random.Range(m_CurrentDifficulty.m_MinChaseReactionDelay, m_CurrentDifficulty.m_MaxChaseReactionDelay));
        m_HasNoticedFlag = m_GameRef.SpawnManager.IsFlagActive;
    }

    /// <summary>
    /// Starts a new ReactionDelay on each call, which happens on every scan. The choice: with no
    /// active flag, the nearest enemy or null. With a flag and a defender who has noticed it, an
    /// enemy within dash range, otherwise the flag. With a flag otherwise, an enemy within
    /// m_EnemyTargetRange, otherwise the flag.
    /// </summary>
    GameObject RecalculateLongTermTarget()
    {
        //Pick a longTermTarget base on where we currently align the most with
        Game.inst.StartManagedCoroutine(ReactionDelay());

        // Capping state is cleared on every re-pick, before the scan that follows checks it.
        m_Capping = false;
        GameObject nearestEnemy = PickNearestEnemy();
        if (m_GameRef.SpawnManager.IsFlagActive)
        {
            if (m_CurrentDifficulty.m_DefendsFlags  && m_HasNoticedFlag)
            {
                //If the nearest player is too far away from the flag, them the AI should always go to the flag instead.
                goal = goals.follow;

                // Example: dash range 4 with an enemy 3 units away, alive and not hidden, makes
                // the defender fight instead of going to the flag.
                if (nearestEnemy != null
                    && (Utils.FlattenVector(nearestEnemy.transform.position) - Utils.FlattenVector(transform.position) ).sqrMagnitude < (m_DashAttackRange * m_DashAttackRange) 
                    && !nearestEnemy.GetComponent<PlayerController>().IsDead() && !nearestEnemy.GetComponent<PlayerController>().m_IsHidden)
                {
                    return nearestEnemy;
                }

                return m_GameRef.ActiveFlag;
            }
            else
            {
                if (nearestEnemy != null && !nearestEnemy.GetComponent<PlayerController>().IsDead())
                {
                    // Example: with range 15, an enemy 12 units away (144 below 225) is chosen
                    // over the flag.
                    if ((Utils.FlattenVector(nearestEnemy.transform.position) - Utils.FlattenVector(transform.position)).sqrMagnitude < (m_EnemyTargetRange * m_EnemyTargetRange)
                        && !nearestEnemy.GetComponent<PlayerController>().m_IsHidden)
                    {
                        return nearestEnemy;
                    }
                }

                return m_GameRef.ActiveFlag;       
            }
        }
        else
        {
            return nearestEnemy;
        }
    }

    /// <summary>
    /// The argument is not read; only the two flags and the two-second wait matter.
    /// </summary>
    IEnumerator ExplorationTimer(GameObject _start)
    {
        m_Exploration = false;
        m_ExplorationClockRunning = true;

        yield return new WaitForSeconds(2);

        m_Exploration = true;
        m_ExplorationClockRunning = false;
    }

    /// <summary>
    /// Picks a jump trigger that leads toward target. Triggers with a positive dot against the
    /// target direction fill a small best-aligned list; outside exploration the nearest one beyond
    /// m_DoneThreshold is returned, and during exploration a random one. With no aligned candidate,
    /// the first object that is not the current platform is returned; null input gives null.
    /// </summary>
    GameObject GetMostAlignedObject(GameObject[] objects, Vector3 target)
    {
        GameObject mostAligned = null;
        GameObject curPlat = pAvatar.CurrentAttachedPlatform();
        List<GameObject> topNav = new List<GameObject>();

        Vector3 targetDir = target - transform.position;

        int navPathLen = m_AlignmentThreshold;

        if (m_Exploration)
        {
            navPathLen = 3;
        }

        //This code currently is storing an array of practical platforms that will take the AI in a direction towards the player
        if (!Utils.IsNullOrEmpty(objects))
        {
            for (int i = 0; i < objects.Length; i++)
            {
                if (objects[i].Equals(curPlat))
                {
                    continue;
                }

                // This fallback is replaced only when topNav yields a choice below.
                if (mostAligned == null)
                {
                    mostAligned = objects[i];
                }

                Vector3 objDir = objects[i].transform.position - transform.position;
                float dot = Vector3.Dot(targetDir.normalized, objDir.normalized);
                if (dot > 0)
                {
                    // Example with 2 slots and dots 0.9, 0.3 and 0.6: the list becomes [0.9, 0.3],
                    // then 0.6 beats the worst, 0.3, and replaces it, giving [0.9, 0.6].
                    if (topNav.Count == navPathLen)
                    {
                        int worstVal = 0;
                        float dotMax = 1.0f;

                        for (int temp = 0; temp < navPathLen; temp++)
                        {
                            float testDot = Vector3.Dot(targetDir.normalized, (topNav[temp].transform.position - transform.position).normalized);

                            if (testDot < dotMax)
                            {
                                worstVal = temp;
                                dotMax = testDot;
                            }
                        }

                        if (dot > dotMax)
                        {
                            topNav[worstVal] = objects[i];
                        }
                    }
                    else
                    {
                        topNav.Add(objects[i]);
                    }                    
                }
            }
        }

        float magMax = 1000000f;

        // Candidates within m_DoneThreshold are skipped so the AI does not pick a trigger it is
        // already standing on.
        if (!m_Exploration)
        {
            for (int j = 0; j < topNav.Count; j++)
            {
                Debug.DrawLine(transform.position, topNav[j].transform.position, Color.magenta);
                float mag = (topNav[j].transform.position - transform.position).sqrMagnitude;

                if (mag < magMax && mag > m_DoneThreshold* m_DoneThreshold)
                {
                    mostAligned = topNav[j];
                    magMax = mag;
                }
            }
        }
        //Choose at random
        else if(!Utils.IsNullOrEmpty(topNav.ToArray()))
        {
            // UnityEngine.Random's integer Range excludes the upper bound, so the index is always
            // valid.
            mostAligned = topNav[Random.Range(0, topNav.Count)];
        }

        if (mostAligned != null)
            Debug.DrawLine(transform.position, mostAligned.transform.position, Color.red);

        return mostAligned;
    }

    GameObject GetMostAlignedObject(GameObject[] objects, GameObject target)
    {
        return GetMostAlignedObject(objects, target.transform.position);
    }

    void ClearTargets()
    {
        fallTarget = null;
        platformTarget = null;
        playerTarget = null;
        locationTarget = Vector3.zero;
    }

    /// <summary>
    /// Draws the collider bounds of each non-null entry when drawDebug is set.
    /// </summary>
    void DebugDrawTargets(PlatformTarget[] pTargets)
    {
        if (drawDebug)
        {
            foreach (PlatformTarget plat in pTargets)
            {
                if (plat != null)
                {
                    DebugDrawHelper.DrawBounds2D(plat.platform.GetComponent<Collider2D>(), debugColor);
                }
            }
        }
    }

    Vector3 PickNewLocationTarget()
    {
        return new Vector3(10, 10, 10);
    }

    /// <summary>
    /// Picks uniformly from every player the game lists, including this avatar.
    /// </summary>
    PlayerController PickNewEnemyTarget()
    {
        return Game.inst.GetAllPlayers()[UnityEngine.Random.Range(0, Game.inst.GetAllPlayers().Count)];
    }

    /// <summary>
    /// The first player other than this avatar becomes the fallback, and later players may replace
    /// it by distance.
    /// </summary>
    PlayerController PickNearEnemyTarget()
    {
        float dist = 9;
        PlayerController target = null;
        foreach (PlayerController player in Game.inst.GetAllPlayers())
        {
            if (player != pAvatar)
            {
                if (target == null)
                {
                    target = player;
                }
                float tempDist = (player.transform.position - transform.position).sqrMagnitude;
                if (tempDist < dist * dist)
                {
                    dist = tempDist;
                    target = player;
                }
            }
        }
        return target;
    }

    /// <summary>
    /// Returns the closest player on another team, skipping this avatar, or null when none exist.
    /// </summary>
    GameObject PickNearestEnemy()
    {
        GameObject target = null;

        for (int i = 0; i < Game.inst.GetAllPlayers().Count; i++)
        { 
            if (!Game.inst.GetAllPlayers()[i].gameObject.Equals(pAvatar.gameObject) && Game.inst.GetAllPlayers()[i].GetComponent<PlayerController>().m_Team != pAvatar.m_Team)
            {
                if (target == null)
                {
                    target = Game.inst.GetAllPlayers()[i].gameObject;
                }
                float tempDist = (Game.inst.GetAllPlayers()[i].transform.position - transform.position).sqrMagnitude;
                float currentDist = (target.gameObject.transform.position - transform.position).sqrMagnitude;

                if (tempDist < currentDist)
                {
                    target = Game.inst.GetAllPlayers()[i].gameObject;
                }                
            }               
        }

        return target;
    }

    /// <summary>
    /// Collects level-geometry objects with a PolygonCollider2D whose transform lies within
    /// m_PlatformScanRange. The distance does not depend on the point, so an object in range is
    /// added once per collider point.
    /// </summary>
    GameObject[] GetNearbyPlatforms()
    {
        List<GameObject> _platforms = new List<GameObject>();

        foreach (GameObject obj in m_LevelGeometry)
        {
            PolygonCollider2D col = obj.GetComponent<PolygonCollider2D>();
            if (col != null)
            {
                Vector2[] points = col.points;

                for (int i = 0; i < points.Length; i++)
                {
                    float dist = (obj.transform.position - transform.position).sqrMagnitude;
                    
                    //Get all near possible platform positions, via the target point to destination.
                    if (dist < Mathf.Pow(m_PlatformScanRange,2 ))
                    {
                        _platforms.Add(obj);
                    }
                }        
            }
            
        }

        // Null rather than an empty array when no ShadowLayer objects were cached at Start.
        if (m_LevelGeometry.Count == 0)
        {
            return null;
        }

        return _platforms.ToArray();
    }

    /// <summary>
    /// Returns every AIJumpTrigger-tagged object whose planar distance lies between m_AttackRange
    /// and _tolerance, or null when none qualify.
    /// </summary>
    GameObject[] GetNearbyAITriggers(float _tolerance)
    {
        GameObject[] platforms = GetNearbyPlatforms();
        List<GameObject> jumpTriggers = new List<GameObject>();
        GameObject[] triggers = GameObject.FindGameObjectsWithTag("AIJumpTrigger");

        
        if (!Utils.IsNullOrEmpty(triggers))
        {
            for (int j = 0; j < triggers.Length; j++)
            {
                float distance = Vector2.Distance(Utils.FlattenVector(triggers[j].transform.position),Utils.FlattenVector(transform.position));
                // Example with tolerance 15 and attack range 1: a trigger 0.5 away is too close,
                // one 8 away is kept and one 20 away is dropped.
                if (!jumpTriggers.Contains(triggers[j]) &&  distance < _tolerance && distance > m_AttackRange)
                { 
                    jumpTriggers.Add(triggers[j]);
                }
            }
        }

        if (!Utils.IsNullOrEmpty(jumpTriggers.ToArray()))
        {           
            return jumpTriggers.ToArray();
        }

        return null;
    }

    /// <summary>
    /// Holds wait with movementOverride set for one second, then forces follow.
    /// </summary>
    IEnumerator MovementPause()
    {
        goal = goals.wait;
        movementOverride = true;
        yield return new WaitForSeconds(1);
        movementOverride = false;
        goal = goals.follow;
    }


    

    /// <summary>
    /// Queues both press and release of the attack slot in the same call and blocks further calls
    /// until something resets attackAvailable; "attackTimeOut" is invoked after ATTACK_TIME
    /// seconds.
    /// </summary>
    void Attack()
    {
        if (attackAvailable)
        {
            waitingToAttack = true;
            buttonDown[1] = true;
            buttonUp[1] = true;
            attackAvailable = false;
            Invoke("attackTimeOut", ATTACK_TIME);
        }
    }

    /// <summary>
    /// Returns 0 when not near an edge or with no platform; otherwise 1 above the platform's origin
    /// and -1 below it.
    /// </summary>
    int IsPointOnEdge(Vector3 point, Platform plat)
    {
        if (plat != null)
        {
            // Example: half-width 5 gives an offset of about 1; with bounds -5 to 5, x 4.2 is on
            // the edge (5.2 > 5) while x 3.5 is not.
            float boundOffset = plat.GetComponent<Collider2D>().bounds.extents.x * 0.19999999f;
            int mod = 1;
            if (point.y < plat.transform.position.y)
            {
                mod = -1;
            }

            if ((point.x + boundOffset > plat.GetComponent<Collider2D>().bounds.max.x) || (point.x - boundOffset < plat.GetComponent<Collider2D>().bounds.min.x))
            {
                return mod;
            }
        }
        return 0;
    }

    

    /// <summary>
    /// Sets hAxis to -1 or 1 toward targetPos and reports whether that differs from the current
    /// horizontal scale, which is then read as the facing.
    /// </summary>
    bool FaceTarget(Vector3 targetPos)
    {
        float oldAxis = transform.localScale.x;

        if (targetPos.x < transform.position.x)
        {
            hAxis = -1;
        }
        else
        {
            hAxis = 1;
        }

        if (!Mathf.Approximately(hAxis,oldAxis))
        {              
            return true;
        }
        return false;
    }   

    /// <summary>
    /// Any trigger overlap with an object of the same tag as this one counts; exit clears the flag
    /// even if another such overlap remains.
    /// </summary>
    void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.gameObject.CompareTag(this.gameObject.tag))
        {

            m_IsOnEnemy = true;
        }
    }

    void OnTriggerExit2D(Collider2D coll)
    {
        if (coll.gameObject.CompareTag(this.gameObject.tag))
        {

            m_IsOnEnemy = false;
        }
    }
}
