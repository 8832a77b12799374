/*
 * A kicked ball: it moves under physics, is pushed by wind, and detects a goal, a stall, fire or
 * other hits. It reports its outcome to the level manager, or to its BallGroup when it belongs to
 * one. A goal or a stall starts ResetBall, which destroys the ball after one second. Two guards
 * keep the outcome to a single report per ball. bScored stops a scored ball from also reporting a
 * miss, and _bResolvedBall stops any second call to UpdateLevelManagerWithGoalInfo.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(Rigidbody))]
public class Ball : MonoBehaviour
{
	private Kickers	_owner;
	public Kickers owner
	{
		get { return _owner; }
		set { _owner = value; }
	}

    /// <summary>
    /// The ball's forward (z) speed from the previous Update, used to tell whether it is still
    /// slowing down. ResetBall zeroes it.
    /// </summary>
    private float oldVelZ;
    /// <summary>
    /// Set when ResetBall begins. It stops wind and stall checks in Update and blocks any further
    /// goal trigger during the one-second wait.
    /// </summary>
    private bool resettingBall;
    private Transform blob;
	
	public GameObject hitFX;
	
	public GameObject destroyByFireFX;
	public GameObject invincibleFX;
	
	private bool bScored;
	private bool _bResolvedBall;

	// When balls are in a group, need related BallGroup instance
	private BallGroup currentBallGroup;
	
	/// <summary>
	/// Shared by every Ball instance. The first Awake loads it, and later balls reuse the loaded
	/// prefab.
	/// </summary>
	private static GameObject _invincibleBallFXPrefab = null;
	private bool _bIsInvincible;
	private GameObject _invincibleBallFX;

    void Awake()
    {
        // Update does nothing while the body is kinematic, and this class never clears the flag
        // itself.
        rigidbody.isKinematic = true;
		if (transform.childCount > 0)
		{
			blob = transform.GetChild(0);
		}
		levelMgr = GameManager.Instance.levelMgr;
		
		currentBallGroup = null;
		_bResolvedBall = false;
		
		// Invincible ball property
		_bIsInvincible = false;
		LoadInvincibleBallFXPrefab();
    }

    void Start()
	{
		// The spawn height depends on who kicked the ball. For example, a ball spawned at y = 2
		// moves to y = 3 for L_Vikingo and to y = 1.5 for L_Ninja.
		if (owner == Kickers.L_Vikingo)
		{
			Vector3 v3 = transform.position;
			v3.y *= 1.5f;
			transform.position = v3;
		}
		else if (owner == Kickers.L_Ninja)
		{
			Vector3 v3 = transform.position;
			v3.y *= 0.75f;
			transform.position = v3;
		}
		
		// Set ball invincible property at start
		if (_bIsInvincible)
		{
			// This only runs when SetInvincibleProperty was called between Awake and Start, for
			// example right after the ball is instantiated.
			spawnParticle(invincibleFX, gameObject.transform.position);
		}
	}

    void Update()
    {
        if (!rigidbody.isKinematic && !resettingBall)
        {
			if (levelMgr.isWindy)
			{
				// The force is scaled by frame time, and the sign of windDir picks left or right
				// along x.
				rigidbody.AddForce(Vector3.right * levelMgr.windDir * levelMgr.windForce * Time.deltaTime);
			}

			// A stall means forward speed has fallen below 0.5 and is still lower than it was last
			// frame. A ball that is slow but speeding up is not reset.
			if (rigidbody.velocity.z < MIN_VEL)
			{
                if (rigidbody.velocity.z < oldVelZ)
                {
                    StartCoroutine(ResetBall());
					
					if(levelMgr.tutorialMgr != null)
					{
						levelMgr.tutorialMgr.GoalMissed();
					}
					// Returning here skips storing oldVelZ for this frame.
					return;
                }
            }

                oldVelZ = rigidbody.velocity.z;
        }
    }
	
	LevelManager levelMgr;
	
	void OnTriggerEnter(Collider c)
    {   
        {
            // A goal counts only while level time remains, the ball is moving forward (z > 0) and
            // no reset has started.
            if (c.CompareTag("Goal") && levelMgr.LevelTime > 0)
            {
                if (rigidbody.velocity.z > 0 && !resettingBall)
                {
                    // bScored must be set before ResetBall runs. ResetBall calls HandleMissedShot,
                    // and that call must find the flag set and return.
                    bScored = true;
                    HandleGoalLogic();
                    StartCoroutine(ResetBall());
                    
                    StartCoroutine(GameManager.Instance.levelMgr.uiManager.PlayGoalAnimation());
                    GameManager.Instance.levelMgr.audioManager.Play(GameManager.Instance.levelMgr.audioManager.GetSFX((int)AudioFXLibrary.SFX.Gol), Vector3.zero, false);
                }
            }
            else if (c.CompareTag("TerrainElement"))
            {
                c.gameObject.GetComponent<TerrainElement>().OnInvincibleBallHit();
            }
            else if (c.collider.CompareTag("Background"))
            {
                // Random.Range over ints excludes 100, so 34 of the 100 possible values are
                // multiples of 3. That gives about a one-in-three chance of playing the crowd
                // sound.
                int ran = Random.Range(0, 100);

                if (ran % 3 == 0)
                {
                    int idx = AudioLibrary.GetRandomClipIndex((int)AudioFXLibrary.SFX.OutBounds_Laught, (int)AudioFXLibrary.SFX.OutBounds_Noo);
                    GameManager.Instance.levelMgr.audioManager.Play(GameManager.Instance.levelMgr.audioManager.GetSFX(idx), transform.position, false);
                }
            }
        }
    }

    void OnCollisionEnter(Collision c)
    {
        int idx = AudioLibrary.GetRandomClipIndex((int)AudioFXLibrary.SFX.BallHit_01, (int)AudioFXLibrary.SFX.BallHit_03);
        GameManager.Instance.levelMgr.audioManager.Play(GameManager.Instance.levelMgr.audioManager.GetSFX(idx), transform.position, false);

        if (c.collider.CompareTag("Fuego"))
        {
            spawnParticle(destroyByFireFX, gameObject.transform.position);
            // The miss is reported before the ball is destroyed. OnDestroy then removes the blob
            // and the trail.
            HandleMissedShot();
            gameObject.SetActive(false);
            Destroy(gameObject);
        }
        else if (c.collider.CompareTag("GoalNetBack"))
        {
            // Hitting the back of the net keeps only 10% of the forward speed, so the ball drops
            // into the goal.
            rigidbody.velocity = new Vector3(rigidbody.velocity.x, rigidbody.velocity.y, rigidbody.velocity.z * 0.1f);
        }
        else if (c.collider.CompareTag("Crossbar"))
        {
            spawnParticle(hitFX, gameObject.transform.position);

            // Squared speed above 90 means a speed of about 9.49 or more. Only hits that hard
            // start the vibration, whose animation sits three parents above the crossbar collider.
            if (Vector3.SqrMagnitude(rigidbody.velocity) > 90f)
            {
                c.collider.transform.parent.parent.parent.animation.Play("Vibration");
            }
        }
        else if (c.collider.CompareTag("Portero") || c.collider.CompareTag("TerrainElement"))
        {
            spawnParticle(hitFX, gameObject.transform.position);
        }
    }

    /// <summary>
    /// Instantiates the effect prefab, then activates it and each direct child, so a prefab stored
    /// inactive still shows. It returns the placed instance.
    /// </summary>
    GameObject spawnParticle(GameObject instanceParticle, Vector3 position)
    {
        GameObject fx = Instantiate(instanceParticle) as GameObject;
        fx.SetActive(true);
        for (int i = 0; i < fx.transform.childCount; i++)
        {
            fx.transform.GetChild(i).gameObject.SetActive(true);
        }
        fx.transform.position = position;

        return fx;
    }

    void OnDestroy()
    {
        // blob is the first child found in Awake. The invincible trail is not a child of the ball,
        // so it must be destroyed explicitly too.
        if (blob != null)
        {
            Destroy(blob.gameObject);
        }

		if (_invincibleBallFX != null)
		{
			Destroy(_invincibleBallFX);
		}
    }

    static float RESET_WAITING_TIME = 1f;
    static float MIN_VEL = 0.5f;

    /// <summary>
    /// Reports a miss; if the ball already scored or is resolved, that report returns at once. It
    /// then destroys the ball after RESET_WAITING_TIME seconds.
    /// </summary>
    IEnumerator ResetBall()
    {
        oldVelZ = 0;
        resettingBall = true;
		
		HandleMissedShot();
		
        yield return new WaitForSeconds(RESET_WAITING_TIME);
        Destroy(gameObject);
    }
	
	/// <summary>
	/// Turns the kicker into a goal count and bonus seconds. For example, L_Angel gives 3 goals and
	/// a golden ball doubles that to 6. L_Minotauro gives 0 goals and 3 seconds, and doubling still
	/// leaves 0 goals.
	/// </summary>
	void HandleGoalLogic()
	{
		int	goalCount	= 1;
		int	addedTime	= 0;
		switch (owner)
        {
            case Kickers.L_Minotauro:
				// Bonus 3s and 0 goal
				goalCount	= 0;
				addedTime	= 3;
                break;
            case Kickers.L_Angel:
				// 3 goal
				goalCount	= 3;
                break;
            case Kickers.L_Pirata:
				// 2 goal
				goalCount	= 2;
                break;
            case Kickers.L_Frankenstein:
                break;
            case Kickers.L_Panda:
				// Bonus 2s and 1 goal
				addedTime	= 2;
                break;
            case Kickers.L_Bailarina:
				// Bonus 3s and 2 goal
				goalCount	= 2;
				addedTime	= 3;
                break;
            case Kickers.L_Cavernicola:
				GameManager.Instance.levelMgr.HandleCavernicolaComboModifier();
                break;
            case Kickers.L_Sumo:
				// 2 goal
				goalCount	= 2;
                break;
        }

		if (CompareTag("GoldenBall"))
		{
			goalCount *= 2;
		}
		
		UpdateLevelManagerWithGoalInfo(true, goalCount, addedTime);
        
	}
	
	void HandleMissedShot()
	{
		if (bScored)
		{
			return;
		}
		
		// No new goal got
		int goalCount	= 0;
		// No added time
		int	addedTime	= 0;
		
		UpdateLevelManagerWithGoalInfo(false, goalCount, addedTime);
	}
	
	/// <summary>
	/// Ungrouped balls get bonus goals from the level manager and add their bonus time directly.
	/// Grouped balls pass addedTime to the group and add whatever goals it returns. Goals are added
	/// and shown only when the total is positive.
	/// </summary>
	void UpdateLevelManagerWithGoalInfo(bool bScoredGoal, int goalCount, int addedTime)
	{
		if (_bResolvedBall)
		{
			return;
		}
		_bResolvedBall = true;
		
		// For balls not in a group
		if (currentBallGroup == null)
		{
			goalCount += GameManager.Instance.levelMgr.OnBallFinished(bScoredGoal);
			if (addedTime > 0)
			{
				GameManager.Instance.levelMgr.LevelTime += addedTime;
				GameManager.Instance.levelMgr.FeedbackSecondsAdded(addedTime);
			}
		}
		else
		{
			// For balls in a ball group
			goalCount += currentBallGroup.OnBallFinished(this, bScoredGoal, addedTime);
			// The group reference is dropped after its single report.
			currentBallGroup = null;
		}
		
		if (goalCount > 0)
		{
			GameManager.Instance.levelMgr.AddGoal(goalCount);
			GameManager.Instance.levelMgr.FeedbackGoalAchieved(transform.position, goalCount);
		}
	}
	
	public void SetBallGroup(BallGroup bg)
	{
		currentBallGroup = bg;
	}
	
	void LoadInvincibleBallFXPrefab()
	{
		if (_invincibleBallFXPrefab == null)
		{
			_invincibleBallFXPrefab = Resources.Load("Prefabs/Particles/InvincibleBallTrail", typeof(GameObject)) as GameObject;
		}
	}
	
	public void SetInvincibleProperty()
	{
		_bIsInvincible = true;
		if (_invincibleBallFXPrefab != null)
		{
			_invincibleBallFX = Instantiate(_invincibleBallFXPrefab, transform.position, Quaternion.identity) as GameObject;
			// The trail is not parented to the ball. FollowParent keeps it on the ball's
			// transform.
			_invincibleBallFX.GetComponent<FollowParent>().SetTarget(transform);
		}
	}
	
	public bool IsInvicibleBall()
	{
		return _bIsInvincible;
	}

}
