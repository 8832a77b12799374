/*
 * Drives a moving level obstacle. Start sets the element's direction toward the field centre from
 * its side and caches the arrow transform and hit-effect prefab that all instances share. With no
 * Update, motion happens only when UpdateElement is called. That method dispatches on behaviour to
 * lateral movement, a one-time random pause, sideways following of the arrow, or timed
 * disappearance. Collisions start stun or destroy animations, and leaving the camera view destroys
 * the object and notifies its ElementsManager.
 */
using UnityEngine;
using System.Collections;

public class TerrainElement : MonoBehaviour
{
	public enum Behaviour
	{
		INVALID,
		LATERAL,
		LATERAL_BOUNCE,
		LATERAL_PAUSE,
		ALTERNATE,
		FOLLOW
	};

	public enum Speed
	{
		INVALID,
		SLOW,
		MEDIUM,
		FAST
	}
	
	public enum HitBehaviour
	{
		INVALID
		, NONE
		, STUN
		, DESTROY
	}

	private const float PAUSE_TIME = 2.0f;
	private const float GO_UP_SPEED = 3.0f;

	static private Transform arrow = null;
	/// <summary>
	/// Indexed by the Speed enum's value, in units per second; INVALID maps to 0.
	/// </summary>
	static readonly float[] SPEEDS = { 0.0f, 0.75f, 1.0f, 1.25f };

	/// <summary>
	/// Loaded once in Start and shared by all instances.
	/// </summary>
	static private GameObject _invincibleBallHitFXPrefab = null;

	public int dir
	{
		get;
		set;
	}
	
	public float instantiateTime
	{
		get;
		set;
	}

	public Behaviour behaviour;
	public HitBehaviour hitBehaviour;
	public Speed speed;
	public float alternateTime = 5f;
	public bool shouldRotate = false;
	private bool stoppedAlready = false;
	private bool isMoving = true;
	private float randStopTime = -1f;

	private ElementsManager manager;

	private SpriteSheetAnimation spriteAnimator;

	private bool destroyed = false;

	public void Pause(bool bPause)
	{
		spriteAnimator.Pause( bPause );
	}

	void Start( )
	{
		spriteAnimator = GetComponentInChildren <SpriteSheetAnimation> ();

		if ( arrow == null )
		{

			arrow = GameObject.FindGameObjectWithTag( "Arrow").transform;
		}
		// Points toward x 0: an element at x 3 gets -1 and one at x -2 gets 1; Mathf.Sign returns
		// 1 at 0, giving -1.
		dir = -(int) Mathf.Sign( transform.position.x );
		
		if ( behaviour == Behaviour.ALTERNATE )
		{
 
		}
		
		switch ( behaviour )
		{
		 case Behaviour.ALTERNATE:
		 
			  break;

		case Behaviour.LATERAL:
		case Behaviour.LATERAL_BOUNCE:
		case Behaviour.LATERAL_PAUSE:

			Transform sprite = transform.Find( "Sprite" );
			Vector3 scale = sprite.localScale;
			// Mirrors the sprite horizontally when dir is 1 and leaves it unchanged when dir is
			// -1.
			scale.x *= -dir;
			sprite.localScale = scale;

		break;

			 
		}

		if ( _invincibleBallHitFXPrefab == null )
		{
			_invincibleBallHitFXPrefab = Resources.Load( "Prefabs/2DFX/TerrainElementExplosionFX", typeof(GameObject) ) as GameObject;
		}
	}

	public void UpdateElement( )
	{
		
		switch ( behaviour )
		{
			case Behaviour.ALTERNATE:
				Alternate();
				break;

			case Behaviour.LATERAL_PAUSE:
			 	CheckForRandomStop();
				UpdateLateralMove();
		        break;

			case Behaviour.LATERAL:
			case Behaviour.LATERAL_BOUNCE:
				UpdateLateralMove();
				break;

			case Behaviour.FOLLOW:
				Follow();
				break;
			
			case Behaviour.INVALID:
				Debug.LogError( "Terrain element has invalid behaviour" );
				break;
		}

		// Spins at 100 degrees per second in a sense set by dir; spinning stops at the first
		// collision until StopStun clears gotHit.
		if ( shouldRotate && !gotHit)
		{
			Vector3 rotation = spriteAnimator.transform.rotation.eulerAngles;
			rotation.z -= Time.deltaTime * 100.0f * dir;
			spriteAnimator.transform.rotation = Quaternion.Euler(rotation);
		}
    }

	void OnCollisionEnter( Collision c )
	{
		if ( collider.isTrigger )
		{
			Debug.Log( "Colision con un trigger" );
		}

		// Every hit behaviour, NONE included, sets gotHit, so only the first collision counts
		// until StopStun resets it.
		if ( gotHit == true )
			return;

		gotHit = true;		

		switch ( hitBehaviour )
		{
			case HitBehaviour.STUN:
				animation.Play("Stun");
				break;
				
			case HitBehaviour.DESTROY:
				// Halts lateral movement while the Destroy animation plays.
				stop = true;
				animation.Play("Destroy");
				break;

			case HitBehaviour.INVALID:
				Debug.LogError( "Terrain element has invalid hitBehaviour" );
				break;
		}
	}
	private bool gotHit = false;
	
	private bool stop = false;

	void OnBecameVisible()
	{
		if( behaviour == Behaviour.LATERAL_PAUSE) {
		SetRandomStopTime();
		}
	}

	void OnBecameInvisible()
	{
		Destroy(gameObject);
	}

	void OnDestroy()
	{
		// Skipped while the manager's isTodoDespejado is set, so elements removed then do not
		// report individually.
		if ( manager != null && !manager.isTodoDespejado )
		{
			manager.ElementDestroyed( );
		}		
	}

	public void SetRandomStopTime()
	{
		// Distance from x to its mirror -x: x 3 at MEDIUM gives 6 units over 6 seconds, so the
		// stop falls at a random moment within the next 6 seconds.
		float dist = 2.0f * Mathf.Abs( transform.position.x );
		float pathTime = dist / SPEEDS[ (int) speed ];
		randStopTime = Random.Range( 0.0f, pathTime ) + Time.time;

	}

	void UpdateLateralMove()
	{
		if ( isMoving && !stop)
		{
			Vector3 pos = transform.position;
			pos.x += dir * SPEEDS[ (int) speed ] * Time.deltaTime;
			
			if ( behaviour == Behaviour.LATERAL_BOUNCE )
			{
				// Hop height is |sin x| scaled by π/2, so y runs from 0 to about 1.57 and returns
				// to 0 every π units of x.
				pos.y = Mathf.PI / 2 * Mathf.Abs(Mathf.Sin(pos.x));
			}

			transform.position = pos;
		}
	}

	void CheckForRandomStop()
	{
		if ( stoppedAlready )
			return;

		// randStopTime stays -1 until SetRandomStopTime runs, so no pause happens before the
		// element becomes visible.
		if ( isMoving && randStopTime > 0.0f && randStopTime < Time.time )
		{
			isMoving = false;
			spriteAnimator.Play("Salto", null, true);
			spriteAnimator.Play("Action", null, false);
			spriteAnimator.Play("ActionIdle", null, false);
		} else if ( !isMoving && randStopTime + PAUSE_TIME < Time.time)
		{
			isMoving = true;
			stoppedAlready = true;
			spriteAnimator.Play("Giro", null, true);
			spriteAnimator.Play("Walk", null, false);
		}
	}
	
	void Follow(  )
	{
		Vector2 pos2d = new Vector2( transform.position.x, transform.position.z );

		Vector2 arrow2d = new Vector2( arrow.position.x, arrow.position.z );
		// Works in the XZ plane: the dot product of the direction from the arrow with the arrow's
		// right vector tells which side the element is on.
		Vector2 dirFrom = pos2d - arrow2d;
		dirFrom.Normalize( );

		Vector2 right = new Vector2( arrow.right.x, arrow.right.z );

		float angle = Vector2.Dot( dirFrom, right );
		// When |dot| is 0.1 or less, within about 6 degrees of the arrow's forward-back axis, the
		// element holds still.
		if( Mathf.Abs(angle) > 0.1f)
		{
			// An element on the arrow's right (positive dot) moves toward -x, and one on its left
			// moves toward +x.
			dir = (Mathf.Sign(angle) > 0)? - 1: 1;
			UpdateLateralMove();
		}
	}

	void Alternate()
	{
		// Once alternateTime seconds have passed since instantiateTime, plays AppearUp backwards
		// and the Down sprite animation, whose end destroys the object; destroyed limits this to
		// one run.
		if( instantiateTime + alternateTime <= Time.time )
		{
			if(!destroyed )
			{
				animation["AppearUp"].speed = -1;
				animation.Play("AppearUp");
				spriteAnimator.Play( "Down", OnBecameInvisible, true );
				destroyed = true;
			}
		
		}
	}

	void StartStun()
	{
		this.stop = true;
	}

	void StopStun()
	{
		this.stop = false;
		// Clearing gotHit lets the next collision start a hit behaviour again.
		this.gotHit = false;
		
	}

	void DestroyElement( )
	{
		if ( !destroyed )
		{
			Destroy( gameObject );
			destroyed = true;
		}
	}

	IEnumerator GoUp()
	{
		Vector3 pos = transform.position;
		// Rises from y -0.5 to 0.5 at GO_UP_SPEED, which takes about a third of a second.
		pos.y = -0.5f;
		transform.position = pos;
		
		while ( transform.position.y < 0.5f )
		{
			pos.y += Time.deltaTime * GO_UP_SPEED;
			transform.position = pos;
			yield return 0;
		}
	}

	public void SetManager(ElementsManager em)
	{
		this.manager = em;
	}

	public void SetInvincibleBallInteractionMode( bool bActive )
	{
		//level element invincible ball interaction
		if ( bActive )
		{
			// As a trigger the collider no longer raises OnCollisionEnter, so the invincible ball
			// passes through without starting the hit behaviours.
			this.collider.isTrigger = true;
		} else
		{
			this.collider.isTrigger = false;
		}
	}

	public void OnInvincibleBallHit( )
	{
		//level element invincible ball interaction

		if ( _invincibleBallHitFXPrefab != null )
		{
			// The effect appears only if the Resources load in Start found the prefab; the element
			// is destroyed either way.
			Instantiate( _invincibleBallHitFXPrefab, spriteAnimator.transform.position, Quaternion.identity );
		}

		DestroyElement( );
	}
}
