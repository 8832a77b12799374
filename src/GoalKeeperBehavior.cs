/*
 * Drives a goalkeeper sprite that patrols between the goal posts and then leaps toward where the
 * ball is predicted to arrive. Unity's Update handles stun timing and FixedUpdate runs the state
 * machine: SetState does the one-time entry work for each state (animations, sounds, jump setup)
 * and ProcessState does the per-step work (walking, jumping, falling, sliding). A kick calls
 * BallKicked, which picks the target and jump type, waits JumpDelay, and then waits for the
 * start-jump animation to finish. After that the keeper follows a straight or parabolic jump,
 * falls, lands, and Reset returns it to INACTIVE to start again. Positions are kept in the local
 * space of the goal object the keeper is re-parented to, except that walking and post checks use
 * world x.
 */
using UnityEngine;
using System.Collections;
using System;

public class GoalKeeperBehavior : MonoBehaviour {
    /// <summary>
    /// Chooses the patrol style: SIDE_SIMPLE and SIDE_ADVANCED bounce between the posts, RANDOM
    /// walks to random points, and FOLLOW tracks the ball's destination. SIDE_SIMPLE never jumps
    /// when kicked.
    /// </summary>
    public enum GkModes
    {
        SIDE_SIMPLE = 0,
        SIDE_ADVANCED = 1,
        RANDOM = 2,
        FOLLOW = 3,
    }

    /// <summary>
    /// States with no case in ProcessState (PREPARE_JUMP, START_JUMP, START_FALLING, FREEZE,
    /// SPECIAL_MOVE) do nothing per step. They only leave through a coroutine, an animation
    /// callback or an outside SetState call.
    /// </summary>
    public enum GkStates
    {
        INACTIVE = 0,
        IDLE,
        WALKING,
        PREPARE_JUMP,
        START_JUMP,
        JUMPING,
        START_FALLING,
        FALLING,
        LANDING,
        FREEZE,
        SPECIAL_MOVE
    }

    public enum GkVelocityType
    {
        SLOW = 0,
        FAST,
        ULTRA
    }

    public CharacterType GkType = CharacterType.STANDARD;
    public GkModes Mode;
    public GkVelocityType VelocityType = GkVelocityType.FAST;
    public float WalkingSpeed;
    /// <summary>
    /// Half-width of the box the target is clamped to around the keeper's current x. Awake caps it
    /// at half the distance between the posts.
    /// </summary>
    public float MaxDistanceX;
    public float MaxDistanceY;
    /// <summary>
    /// Scales elapsed time in the straight-up Jump; a larger value reaches the target sooner.
    /// </summary>
    public float JumpSpeed = 1;
    public float JumpDelay = 0.3f;
    /// <summary>
    /// Unlike the private gravity field, this only scales how fast Fall progresses after a straight
    /// jump.
    /// </summary>
    public float Gravity;
    /// <summary>
    /// Initial sideways slide speed after a side-jump landing. Slide clamps it to at most 1 after
    /// its first step.
    /// </summary>
    public float Friction;
    public float MinStuntForce = 2;
    public float StuntTime = 3;
    
    protected GkStates currentState = GkStates.IDLE;
    /// <summary>
    /// Either 1 or -1; it is also the sign passed to the animator's speed and the direction Slide
    /// moves in.
    /// </summary>
    protected int walkingDirection = 1;

    protected SpriteSheetAnimation spriteAnimator;
    /// <summary>
    /// Jump target in the goal's local space, set by GetlocalTargetPosition.
    /// </summary>
    protected Vector3 localTargetPos;
    private Vector3 worldTargetPos;
    protected Vector3 defaultPosition;
    /// <summary>
    /// Used only by the parabolic side jump. It is negative, so the square roots in
    /// ParabolicJumpCalculations get positive arguments when the vertex is above the start.
    /// </summary>
    private float gravity = -15;
    protected float currentFriction;
    private GoalKeep goalKeep;
    private float halfColliderWidth;
    private float colliderHeight;
    private float randomDestination;
    private float goalScale;
    /// <summary>
    /// Ten percent of the scaled distance between the posts; RANDOM mode walks at least this far
    /// before picking its range end.
    /// </summary>
    private float minDistance;
    private BallTrajectory ballTrayectory;
    /// <summary>
    /// Set by Stop. While true, Update holds idle or walking keepers in INACTIVE and blocks new
    /// jumps.
    /// </summary>
    protected bool stunned;
    private float currentStunnedTime;

    //Parabolic jump
    private float parabolaACoeff;
    private float parabolaHeight;
    private float parabolaStartPosX;
    private float parabolaStartPosY;
    private float parabolaVertexX;
    private float parabolaVertexY;
    private float parabolaTime;
    private float parabolaStartVel;
    private float targetOffsetY;

    protected bool isSideJump;
    protected float jumpStartTime;
    private Vector3 initialJumpPos;
    /// <summary>
    /// Local landing point: x is the jump start mirrored across the target x, and y is the default
    /// ground height.
    /// </summary>
    private Vector3 groundDestination;
    /// <summary>
    /// Last Fall fraction, kept so each step moves at least 0.05 further.
    /// </summary>
    protected float oldFrac;
    private Vector3 gizmoPos;
    private Vector3 targetGizmo;

    //Freeze timer
    public bool shouldFreeze
    {
        get; 
        set;
    }

    /// <summary>
    /// Caches collider size and scene references, then parents the keeper to the goal before
    /// reading defaultPosition. Because of that order, the stored default is in goal-local space,
    /// which all later local targets share.
    /// </summary>
    protected virtual void Awake()
    {
        spriteAnimator = GetComponentInChildren<SpriteSheetAnimation>();
        goalKeep = FindObjectOfType(typeof(GoalKeep)) as GoalKeep;
        BoxCollider _collider = GetComponentInChildren<BoxCollider>();
        halfColliderWidth = _collider.size.x * 0.5f;
        colliderHeight = _collider.size.y;

        transform.parent = goalKeep.transform;
        defaultPosition = transform.localPosition;

        //Clamp to better manage contraints of GK movement
        MaxDistanceX = Mathf.Clamp(MaxDistanceX, 0, (Vector3.Distance(goalKeep.LeftSide.position, goalKeep.RightSide.position))*0.5f);
        goalScale = goalKeep.RightSide.parent.parent.localScale.x;
        // Example: posts at local x -3 and 3 with goalScale 1 give (3 - (-3)) * 0.1 = 0.6.
        minDistance = ((goalKeep.RightSide.localPosition.x * goalScale) - (goalKeep.LeftSide.localPosition.x * goalScale)) * 0.1f;

        shouldFreeze = false;
        
        //Solve problem with big GK and parabolic ball
        if(GkType == CharacterType.BIG)
        {
            targetOffsetY = 0.75f;
        }
        else
        {
            targetOffsetY = 0.5f;
        }

    }

    protected virtual void Start()
    {
        ballTrayectory = FindObjectOfType(typeof(BallTrajectory)) as BallTrajectory;
       
        Reset();
    }

    /// <summary>
    /// Also used as the landing animation's end callback, so every jump ends back in INACTIVE with
    /// the sprite unmirrored and friction restored.
    /// </summary>
    protected virtual void Reset()
    {
        SetState(GkStates.INACTIVE);
        spriteAnimator.Play("Reset", OnResetEnd, true);
        
        Vector3 scale = spriteAnimator.transform.localScale;
        scale.x = Mathf.Abs(scale.x);
        spriteAnimator.transform.localScale = scale;

        currentFriction = Friction;
        // Integer Random.Range excludes the max, so this yields -1 or 0; Mathf.Sign maps 0 to 1,
        // giving an even choice between left and right.
        int dir = UnityEngine.Random.Range(-1, +1);
        SetWalkingDirection((int)Mathf.Sign(dir));
        if(Mode == GkModes.RANDOM)
        {
            GetRandomDestination();
        }
        SetWalkingDirection(walkingDirection);
    }

    /// <summary>
    /// Removes the keeper once the level finishes and runs the stun countdown. While stunned, a
    /// walking or idle keeper is parked in INACTIVE. When the timer expires, the animator resumes
    /// and ProcessState moves INACTIVE back to IDLE on the next physics step.
    /// </summary>
    protected virtual void Update()
    {
        if (GameManager.Instance.levelMgr.LevelFinished)
        {
            Destroy(gameObject);
        }

        if (stunned)
        {
            if(currentState == GkStates.WALKING || currentState == GkStates.IDLE)
            {
                SetState(GkStates.INACTIVE);
                spriteAnimator.Play("Idle");
            }

            currentStunnedTime -= Time.deltaTime;
            if (currentStunnedTime <= 0)
            {
                // Reloads the timer with the default stun length, although Stop overwrites it with
                // its own argument.
                currentStunnedTime = StuntTime;
                stunned = false;
                if(currentState == GkStates.IDLE)
                {
                    OnIdleEnd();
                }
                spriteAnimator.Pause(false);
            }
        }
    }
    
    //Movement update - Physics may interfere with Unity's Update function
    protected void FixedUpdate()
    {
        if (GameManager.Instance.levelMgr.LevelFinished)
        {
            return;
        }

        if (shouldFreeze && (currentState == GkStates.IDLE || currentState == GkStates.WALKING))
        {
            SetState(GkStates.FREEZE);
            shouldFreeze = false;
        }
        else
        {
            ProcessState();
        }
    }

    /// <summary>
    /// Base gap between idle voice lines; HandleIdleVoicePlay adds up to one second either way,
    /// giving 1 to 3 seconds.
    /// </summary>
    private static float TIME_BETWEEN_VOICES = 2.0f;

    public AudioVoiceLibrary.Voices idleVoice = AudioVoiceLibrary.Voices.GK_NoIdleVoice;
    public AudioVoiceLibrary.Voices jumpVoice = AudioVoiceLibrary.Voices.GK_NoJumpVoice;
    public AudioVoiceLibrary.Voices specialVoice = AudioVoiceLibrary.Voices.GK_NoSpecialSound;
    private float _time2nextIdleVoice = 0;
    
    
    /// <summary>
    /// Entry actions run before currentState is updated, so code inside a case still sees the
    /// previous state.
    /// </summary>
    public virtual void SetState(GkStates newState)
    {
        switch(newState)
        {
            case GkStates.IDLE:
                // A stunned keeper plays Idle without the end callback, so the idle animation
                // ending cannot restart walking during the stun.
                if(stunned)
                {
                    spriteAnimator.Play("Idle");
                }
                else
                {
                    spriteAnimator.Play("Idle", OnIdleEnd);
                }

                // In FOLLOW mode the walk animation replaces the idle one just started, so the
                // keeper keeps its walking pose while waiting.
                if (Mode == GkModes.FOLLOW)
                {
                    spriteAnimator.Play("Walk_Side"); 
                }
                break;
            case GkStates.FREEZE:
                spriteAnimator.Play("Idle", null, true);
                break;
            case GkStates.WALKING:
                spriteAnimator.Play("Walk_Side"); 
                SetWalkingDirection(walkingDirection);

                // Zeroing the timer makes the idle voice play on the first walking step.
                ResetIdleVoicePlay();
                break;
            case GkStates.PREPARE_JUMP:
                spriteAnimator.Play("Idle");
                break;
            case GkStates.START_JUMP:
                if (isSideJump)
                {
                    spriteAnimator.Play("Idle_JumpSide", OnStartJumpEnd);
                }
                else
                {
                    spriteAnimator.Play("Idle_JumpUp", OnStartJumpEnd);
                }
                break;
            case GkStates.JUMPING:
                // Marks the start of a straight jump; ParabolicJumpCalculations sets it again for
                // side jumps.
                jumpStartTime = Time.time;
                {
                    AudioManager am = GameManager.Instance.levelMgr.audioManager;
                    am.Play(am.GetVoiceClip((int)this.jumpVoice), transform, false);
                }
                    if (isSideJump)
                {
                    spriteAnimator.Play("JumpSide", null, false);
                    ParabolicJumpCalculations();
                }
                else
                {
                    spriteAnimator.Play("Jump_Up", null, false);
                }
                break;
            case GkStates.FALLING:
                oldFrac = 0;
                jumpStartTime = Time.time;
                break;
            case GkStates.START_FALLING:
                break;
            case GkStates.LANDING:
                // Snaps to ground height, since a parabolic landing can stop slightly below it.
                Vector3 newPos = transform.localPosition;
                newPos.y = defaultPosition.y;
                transform.localPosition = newPos;

                GameManager.Instance.levelMgr.audioManager.Play(GameManager.Instance.levelMgr.audioManager.GetSFX((int)AudioFXLibrary.SFX.GolpeSuelo1), transform.position, false);
                if (isSideJump)
                {
                    spriteAnimator.Play("Grounded");
                    spriteAnimator.Play("Grounded", null, false);
                    // Reset is passed as the end callback so the landing animation returns the
                    // keeper to INACTIVE.
                    spriteAnimator.Play("Grounded", Reset, false);
                }
                else
                {
                    spriteAnimator.Play("JumpUp_Idle", Reset);
                }
                break;
            case GkStates.SPECIAL_MOVE:
                if (this.specialVoice != AudioVoiceLibrary.Voices.GK_NoSpecialSound)
                {
                    AudioManager am = GameManager.Instance.levelMgr.audioManager;
                    am.Play(am.GetVoiceClip((int)this.specialVoice), transform, false);
                }
                break;
        }
        currentState = newState;
    }

    /// <summary>
    /// Called once per FixedUpdate. It performs the continuous work of the current state and any
    /// transitions that depend on position rather than animation events.
    /// </summary>
    protected void ProcessState()
    {
        switch (currentState)
        {
            case GkStates.INACTIVE:
                if(GameManager.Instance.levelMgr.LevelStarted && !stunned)
                {
                   SetState(GkStates.IDLE);
                }
                break;
            case GkStates.IDLE:
                // FOLLOW keepers re-read the ball destination each step and start walking only
                // once it is out of reach of their current x.
                if(!stunned && Mode == GkModes.FOLLOW)
                {
                    GetlocalTargetPosition();
                    if (!IsInTargetPosition())
                    {
                        SetState(GkStates.WALKING);
                    }
                }
            break;
            case GkStates.WALKING:
                if(Mode == GkModes.FOLLOW)
                {
                    GetlocalTargetPosition();
                }
                Walk();

                HandleIdleVoicePlay();
            break;
            case GkStates.JUMPING:
                if (isSideJump)
                {
                    ParabolicJump();
                }
                else
                {
                    Jump();
                }
            break;
            case GkStates.FALLING:
                Fall();
            break;
            case GkStates.LANDING:
                // After a side-jump landing the keeper keeps sliding in walkingDirection until
                // Reset ends the LANDING state.
                if (isSideJump)
                {
                    Slide();
                }
            break;
        }
    }

    /// <summary>
    /// Picks a side at random, then a target x between a point minDistance away in that direction
    /// and the post on that side. The clamp keeps the result between the posts. Example: posts at
    /// ±3, minDistance 0.6, x = 2.8 moving right gives a range of 3.4 to 3, and the clamp caps any
    /// value at 3.
    /// </summary>
    protected void GetRandomDestination()
    {
        int dir = UnityEngine.Random.Range(-1, +1);
        SetWalkingDirection((int)Mathf.Sign(dir));
        float limitX = 0;
        if(walkingDirection > 0)
        {
             limitX = goalKeep.RightSide.localPosition.x * goalScale;
        }
        else
        {
             limitX = goalKeep.LeftSide.localPosition.x * goalScale;
        }

        randomDestination = UnityEngine.Random.Range(transform.localPosition.x + (minDistance * walkingDirection), limitX);
        randomDestination = Mathf.Clamp(randomDestination, goalKeep.LeftSide.localPosition.x*goalScale, goalKeep.RightSide.localPosition.x * goalScale);
    }
 
    /// <summary>
    /// Also records the current position as initialJumpPos, which Jump, SetJumpSide and the landing
    /// point all measure from.
    /// </summary>
    private void GetlocalTargetPosition()
    {
        initialJumpPos = transform.localPosition;

        //Convert parent space to world space
        worldTargetPos = new Vector3(ballTrayectory.BallDestination.x, ballTrayectory.BallDestination.y, goalKeep.transform.position.z);
        Vector3 localBallDestination = transform.parent.transform.InverseTransformPoint(ballTrayectory.BallDestination);

        localTargetPos = transform.localPosition;
        // Example: MaxDistanceX 2, keeper at x 0 and ball at x 3.5 gives a target x of 2.
        localTargetPos.x = Mathf.Clamp(localBallDestination.x, transform.localPosition.x - MaxDistanceX, transform.localPosition.x + MaxDistanceX); 
        // The target is never below the keeper's current height or more than MaxDistanceY above
        // it, and is then lowered by targetOffsetY.
        localTargetPos.y = Mathf.Clamp(localBallDestination.y, transform.localPosition.y, transform.localPosition.y + MaxDistanceY) - targetOffsetY; 
    }

    private void SetJumpSide()
    {
        GetlocalTargetPosition();

        // A target within half the collider width of the start x gives a straight-up jump;
        // anything further out gives a side jump.
        if(initialJumpPos.x - halfColliderWidth < localTargetPos.x && initialJumpPos.x + halfColliderWidth > localTargetPos.x)
        {
            isSideJump = false;
        }
        else
        {
            isSideJump = true; 
        }

        groundDestination = defaultPosition;
        if (localTargetPos.x > initialJumpPos.x )
        {
            // Example: start x 0 and target x 1.5 give a landing x of 3.0, so the fall continues
            // past the target at the same horizontal rate.
            groundDestination.x = localTargetPos.x + (localTargetPos.x - initialJumpPos.x);
        }
        else
        {
            groundDestination.x = localTargetPos.x - (initialJumpPos.x - localTargetPos.x);
        }
    }

    /// <summary>
    /// Entry point for a kick. Non-simple modes start the jump sequence unless the keeper is
    /// stunned or doing a special move; SIDE_SIMPLE only resumes walking if frozen.
    /// </summary>
    public void BallKicked()
    {
        if (Mode != GkModes.SIDE_SIMPLE && !stunned && currentState != GkStates.SPECIAL_MOVE)
        {
            StartCoroutine(PrepareJump());
        }
        else if (Mode == GkModes.SIDE_SIMPLE && currentState == GkStates.FREEZE)
        {
            SetState(GkStates.WALKING);
        }
    }
    //Previene que el GK salga de los limites del arco, entre los postes
    private bool IsInTargetPosition()
    {
        // The keeper counts as arrived within 0.05 units of the target x. It also counts as
        // arrived when pressed against the post on its walking side with the target lying further
        // out.
        float offset = 0.05f;

        if (transform.localPosition.x + offset > localTargetPos.x && transform.localPosition.x - offset < localTargetPos.x ||
           (IsKeeperInGKBounds() && walkingDirection > 0 && localTargetPos.x > transform.localPosition.x) ||
           (IsKeeperInGKBounds() && walkingDirection < 0 && localTargetPos.x < transform.localPosition.x))
            return true;
        
        return false;
    }

    /// <summary>
    /// True when randomDestination lies within the collider's horizontal span.
    /// </summary>
    private bool isInRandomPosition()
    {
        if(transform.localPosition.x + (halfColliderWidth) > randomDestination)
        {
            if(transform.localPosition.x - (halfColliderWidth) < randomDestination)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns true when a proposed world x lies past the post in the current walking direction;
    /// Walk uses this to reverse before crossing.
    /// </summary>
    private bool IsKeeperInGKBounds(Vector3 newPosition)
    {
        if((walkingDirection > 0 && newPosition.x > goalKeep.RightSide.position.x) || walkingDirection < 0 && newPosition.x < goalKeep.LeftSide.position.x)
            return true;

        return false;
    }

    /// <summary>
    /// True when the collider's edge on the walking side touches or passes that post.
    /// </summary>
    private bool IsKeeperInGKBounds()
    {
        if ((walkingDirection > 0 && transform.position.x + halfColliderWidth >= goalKeep.RightSide.position.x) || (walkingDirection < 0 && transform.position.x - halfColliderWidth <= goalKeep.LeftSide.position.x))
            return true;

        return false;
    }

    /// <summary>
    /// The jump proceeds only if the world target is strictly between the posts and no lower than
    /// one collider height below the reference point.
    /// </summary>
    protected bool IsTargetWithinGoalKeep()
    {
        Vector3 nextPos = transform.TransformPoint(defaultPosition);
        if (worldTargetPos.x > goalKeep.LeftSide.position.x)
        {
            if (worldTargetPos.x < goalKeep.RightSide.position.x)
            {
                if (worldTargetPos.y >= nextPos.y - colliderHeight)
                {
                    return true;
                }
            }
        }


        return false;
    }

    /// <summary>
    /// Coroutine started by BallKicked. The target and jump type are fixed before the delay, so
    /// ball movement during JumpDelay is not tracked.
    /// </summary>
    IEnumerator PrepareJump()
    {
        SetJumpSide();
        SetState(GkStates.PREPARE_JUMP);
        yield return new WaitForSeconds(JumpDelay);

        SetState(GkStates.START_JUMP);
    }

    /// <summary>
    /// Fits the side-jump parabola from the current position. Example: a height of 1.2 with gravity
    /// -15 gives a start velocity of sqrt(36) = 6 and a rise time of sqrt(2.4 / 15) = 0.4 seconds.
    /// When the x positions match, no curve can be fitted, so the previous coefficients stay in
    /// place.
    /// </summary>
    protected void ParabolicJumpCalculations()
    {
        if (transform.localPosition.x != localTargetPos.x)
        {
            // A target at least 0.1 above the keeper becomes the apex. A lower target gets a
            // shallow arc whose apex is halfway across and 0.2 above the start.
            if (localTargetPos.y - transform.localPosition.y >= 0.1f)
            {
                //normal parabola
                parabolaVertexX = (localTargetPos.x);
                parabolaVertexY = localTargetPos.y;
            }
            else
            {
                //Diagonal parabola
                parabolaVertexX = (localTargetPos.x + transform.localPosition.x) * 0.5f;
                parabolaVertexY = transform.localPosition.y + 0.2f;
            }

            parabolaACoeff = ((transform.localPosition.y - parabolaVertexY) / ((transform.localPosition.x - parabolaVertexX) * (transform.localPosition.x - parabolaVertexX)));
            parabolaHeight = parabolaVertexY - transform.localPosition.y;
            parabolaStartPosX = transform.localPosition.x;
            parabolaStartPosY = transform.localPosition.y;
            parabolaStartVel = Mathf.Sqrt(-2 * gravity * parabolaHeight);
            parabolaTime = Mathf.Sqrt(-2 * parabolaHeight / gravity);
            jumpStartTime = Time.time;
        }
        else
        {
            Debug.LogWarning("can't do parabolic jump if x destination and x position are the same");
        }
    }

    /// <summary>
    /// Moves straight toward the target using a log2 ease-out. Example: distance 2, JumpSpeed 1, 1
    /// second elapsed gives 0.5, then log2(1.5) = 0.585. The fraction reaches 1 once elapsed *
    /// JumpSpeed covers the distance, and the keeper then switches to FALLING.
    /// </summary>
    private void Jump()
    {
        float count = (Time.time - jumpStartTime) * JumpSpeed;
        //Logarithmic equation to keep movement in 0-1 range
        //The division factor is used to make sure logarithm cValue doesn't reach 0
        float fracComplete = 0;

        fracComplete = count / Vector3.Distance(initialJumpPos, localTargetPos);
        fracComplete = Mathf.Clamp01(fracComplete);
        fracComplete = Mathf.Log((fracComplete + 1), 2);

        transform.localPosition = Vector3.Lerp(initialJumpPos, localTargetPos, fracComplete);

        if (transform.localPosition == localTargetPos)
        {
            SetState(GkStates.FALLING);
        }
    }

    /// <summary>
    /// Simulates y as projectile motion from the start velocity, then solves the parabola for x.
    /// The branch sign starts on the start side of the vertex and flips after the rise time, so the
    /// keeper crosses to the far side while descending. It lands when y reaches the ground height.
    /// </summary>
    private void ParabolicJump()
    {
        Vector3 localPos = transform.localPosition;
        float elapsed = Time.time - jumpStartTime;
        localPos.y = parabolaStartPosY + (parabolaStartVel * elapsed) + (gravity * elapsed * elapsed) * 0.5f;

        int dir = (parabolaVertexX < parabolaStartPosX) ? 1 : -1;
        if (elapsed > parabolaTime)
        {
            //assume simmetrical parabola
            dir *= -1;
        }

        localPos.x = dir * Mathf.Sqrt(Mathf.Abs((localPos.y - parabolaVertexY) / parabolaACoeff)) + parabolaVertexX;

        if (localPos.y <= groundDestination.y)
        {
            localPos.y = groundDestination.y;
            transform.localPosition = localPos;
            SetState(GkStates.LANDING);
        }
        transform.localPosition = localPos;
    }

    /// <summary>
    /// Eases from the target to groundDestination with fraction f squared, which accelerates like a
    /// drop. Each step advances at least 0.05, so the fall ends within 20 physics steps. Lerp
    /// clamps t at 1, which puts the keeper on groundDestination and triggers LANDING.
    /// </summary>
    private void Fall()
    {
        float count = (Time.time - jumpStartTime) * Gravity;
      
        float fracComplete = 0;
        fracComplete = count / Vector3.Distance(localTargetPos, groundDestination);
        fracComplete = Mathf.Clamp01(fracComplete);
        // Just map the numbers to match animation curve
        fracComplete = 1 - (-fracComplete * fracComplete + 1);
        if(fracComplete < oldFrac + 0.05f) fracComplete = oldFrac + 0.05f;
        transform.localPosition = Vector3.Lerp(localTargetPos, groundDestination, fracComplete);
        oldFrac = fracComplete;
        if (transform.localPosition == groundDestination)
        {
            SetState(GkStates.LANDING);
        }
    }

    /// <summary>
    /// Friction acts as both speed and remaining slide. It drops by one unit per second and is
    /// clamped to 0..1, so a slide stops after at most about one second.
    /// </summary>
    private void Slide()
    {
        Vector3 newPos = transform.localPosition;
        newPos.x += walkingDirection * currentFriction * Time.deltaTime;
        transform.localPosition = newPos;

        currentFriction = currentFriction - Time.deltaTime;
        currentFriction = Mathf.Clamp01(currentFriction);
    }

    /// <summary>
    /// Walks in world x. Non-FOLLOW modes reverse at the posts, and RANDOM instead rerolls its
    /// destination and goes idle on reaching it. FOLLOW goes idle at the target and reverses when
    /// the target is behind it or a post blocks the way. The position is only applied when no
    /// reversal happened that step.
    /// </summary>
    private void Walk()
    {
        Vector3 newPosition = transform.position;
        newPosition.x += walkingDirection * WalkingSpeed * Time.deltaTime;
        bool isOutside = false;

        if (Mode != GkModes.FOLLOW)
        {
            if (IsKeeperInGKBounds(newPosition))
            {
                isOutside = true;
            }

            if (Mode == GkModes.RANDOM && isInRandomPosition())
            {
                SetState(GkStates.IDLE);
                return;
            }
        }
        else
        {
            if (IsInTargetPosition())
            {
                SetState(GkStates.IDLE);
            }
            else if ((localTargetPos.x > transform.localPosition.x && walkingDirection < 0) || (localTargetPos.x < transform.localPosition.x && walkingDirection > 0) || (IsKeeperInGKBounds(newPosition) && !IsInTargetPosition()))
            {
                isOutside = true;
            }
        }
        

        if (isOutside)
        {
            // The new random direction may again point at the post; the next step then detects
            // that and rerolls.
            if (Mode == GkModes.RANDOM)
            {
                GetRandomDestination();
                SetWalkingDirection(walkingDirection);
            }
            else
            {
                SetWalkingDirection(-walkingDirection);
            }
        }
        else
        {
            transform.position = newPosition;
        }
        
    }

    
    /// <summary>
    /// Changes only on an actual direction change. It sets the animator speed to the global speed
    /// magnitude with the direction's sign.
    /// </summary>
    protected virtual void SetWalkingDirection(int newDirection)
    {
        if( newDirection != walkingDirection)
        {
            walkingDirection = newDirection;
            spriteAnimator.SetSpeed(walkingDirection * Mathf.Abs(spriteAnimator.GetGlobalSpeed()));
        }
 
    }

    /// <summary>
    /// Animation callback for the end of Idle: patrol modes resume walking, and RANDOM also picks a
    /// fresh destination.
    /// </summary>
    protected void OnIdleEnd()
    {
        if (Mode != GkModes.FOLLOW)
        {
            SetState(GkStates.WALKING);
        }
    
        if (Mode == GkModes.RANDOM)
        {
            //only for random mode
            GetRandomDestination();
            SetWalkingDirection(walkingDirection);
        }
        
    }

    /// <summary>
    /// Callback at the end of the start-jump animation. The sprite is mirrored to face the target
    /// and walkingDirection is set to match, which later steers the post-landing slide. If the
    /// target is outside the goal, the keeper goes back to idle.
    /// </summary>
    protected virtual void OnStartJumpEnd()
    {
        if (IsTargetWithinGoalKeep())
        {
            //update sprite rotation 
            Vector3 scale = spriteAnimator.transform.localScale;
            if (localTargetPos.x < transform.localPosition.x)
            {
                scale.x = -Mathf.Abs(scale.x);
                walkingDirection = -1;
            }
            else
            {
                scale.x = Mathf.Abs(scale.x);
                walkingDirection = 1;
            }
            spriteAnimator.transform.localScale = scale;

            SetState(GkStates.JUMPING);
        }
        else
        {
            Debug.Log("Out of bounds");
            //Back to idle
            SetState(GkStates.IDLE);
        }
    }

    void OnSteptAnimationEnd()
    {

    }

    protected void OnJumpAnimationEnd()
    {
        SetState(GkStates.FALLING);
    }

    protected void OnResetEnd()
    {
    }

    /// <summary>
    /// Any ball hit is checked for special kickers: one adds a second of level time and another
    /// stuns the keeper. A straight jump that touches the ball drops into FALLING immediately.
    /// </summary>
    protected void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Ball") || collision.gameObject.CompareTag("GoldenBall"))
        {
            Ball ball = collision.gameObject.GetComponent<Ball>();
            if (ball.owner == Kickers.L_Hada)
            {
                GameManager.Instance.levelMgr.LevelTime += 1;
                GameManager.Instance.levelMgr.FeedbackSecondsAdded(1);
            }
            else if (ball.owner == Kickers.L_Frankenstein)
            {
                //STOP ACTION GK 
                Stop(StuntTime);
            }

            if (currentState == GkStates.JUMPING && !isSideJump)
            {
                SetState(GkStates.FALLING);
            }
        }
    }

    /// <summary>
    /// Stuns the keeper for fTime seconds and freezes its animation. Update counts the timer down
    /// and resumes afterwards.
    /// </summary>
    public void Stop(float fTime)
    {        
        currentStunnedTime = fTime;
        stunned = true;
        spriteAnimator.Pause(true);    
    }

    /// <summary>
    /// Editor visuals: the yellow sphere is the landing point, green marks the world target, the
    /// red box shows the jump range, and a small sphere with a line shows the local target.
    /// </summary>
    protected virtual void OnDrawGizmos()
    {
        if (ballTrayectory != null)
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawSphere(transform.parent.transform.TransformPoint(groundDestination), .3f);
            
            Gizmos.color = Color.green;
            Gizmos.DrawSphere(worldTargetPos, .3f);
            Gizmos.DrawLine(ballTrayectory.transform.position, worldTargetPos);

            Gizmos.color = Color.red;
            Vector3 center = transform.position;
            // Adds 0.75 * y to y, so the box centre sits at 1.75 times the keeper's world y; y = 2
            // gives 3.5.
            center.y += (transform.position.y - (transform.position.y * 0.25f));
            Gizmos.DrawWireCube(center, new Vector3(MaxDistanceX * 2, MaxDistanceY + transform.position.y, 0.1f));
            if (transform.parent != null)
            {
                Gizmos.DrawSphere(transform.parent.transform.TransformPoint(localTargetPos), 0.1f);
                Gizmos.DrawLine(transform.position, transform.parent.transform.TransformPoint(localTargetPos));
            }
            else
            {
                Gizmos.DrawSphere(transform.TransformPoint(localTargetPos), 0.1f);
            }  
        }
    }

    protected void ResetIdleVoicePlay()
    {
        this._time2nextIdleVoice = 0;
    }

    /// <summary>
    /// Called every walking step: the voice plays when the timer runs out and is then rescheduled 1
    /// to 3 seconds ahead.
    /// </summary>
    protected void HandleIdleVoicePlay()
    {
        this._time2nextIdleVoice -= Time.deltaTime;
        if (this._time2nextIdleVoice <= 0)
        {
            AudioManager am = GameManager.Instance.levelMgr.audioManager;
            am.Play(am.GetVoiceClip((int)this.idleVoice), transform, false);
            this._time2nextIdleVoice = TIME_BETWEEN_VOICES + UnityEngine.Random.Range(-1f, 1f);
        }
    }
}
