/*
 * Moves a sprite along x to a target through a fixed sequence: play Up, idle for a second, travel
 * at speed units per second, wait a second, play Down, then destroy itself. Each stage starts the
 * next through an animation callback or a coroutine, and the move flag gates Update.
 */
using UnityEngine;
using System.Collections;

public class Fuego : MonoBehaviour {

	private SpriteSheetAnimation spriteAnimator;
	private int dir = 1;
	private bool move = false;

	public float speed = 1f;

	public float destination
	{
		get;
		set;
	}

	void Start ()
	{
		spriteAnimator = GetComponentInChildren <SpriteSheetAnimation> ();

		spriteAnimator.Play( "Up", OnUpAnimEnd, true );

		// destination must be set before Start runs, because the travel direction is fixed here
		// and never recomputed.
		dir = (destination > transform.position.x)? 1: -1;
	}
	
	void Update ()
	{
		if ( move )
		{
			Vector3 t = transform.position;
			t.x += dir * speed * Time.deltaTime;
			transform.position = t;
			// Movement stops only once the target is passed, so the sprite can overshoot by up to
			// one frame's step.
			if ((transform.position.x > destination && dir == 1) || (transform.position.x < destination && dir == -1))
			{
				move = false;
				StartCoroutine( IdleAfterMoving() );
			}
		}
	}

	void OnUpAnimEnd()
	{
		spriteAnimator.Play( "Idle", null, true );
		StartCoroutine( IdleBeforeMoving() );
	}

	IEnumerator IdleBeforeMoving()
	{
		yield return new WaitForSeconds( 1.0f );
		move = true;
	}

	IEnumerator IdleAfterMoving()
	{
		yield return new WaitForSeconds( 1.0f );
		spriteAnimator.Play( "Down", OnDownAnimEnd, true );
	}
	
	void OnDownAnimEnd()
	{
		gameObject.SetActive( false );
		Destroy( gameObject );
	}
}
