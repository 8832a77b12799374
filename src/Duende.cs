using UnityEngine;

public class Duende : GoalKeeperBehavior
{

	// Sprites
	public GameObject DuendeSpritePrefab;
	private SpriteSheetAnimation[] sprites = new SpriteSheetAnimation[MAX_COUNT];

	// Control Spawn Time
	public float lastSpawnTime{ get; set;}

	// Caps for Quantity of Kids
	private const int MAX_COUNT = 5;

	// Time between spawn
	private const float SPAWN_TIME = 5f;

	// Current quantity of kids
	public int activeChildren{ get; set;}

	protected override void Awake ()
	{

		base.Awake ();

		// New gameobject spawn time
		lastSpawnTime = 0f;

		// Initializing count of children
		activeChildren = 1;

		// Adding animator base to the lists of sprite animations
		sprites [0] = spriteAnimator;

		// Root is the duende itself
		DuendeSprite.duendeRoot = this;

	}

	protected override void Update ()
	{

		base.Update ();

		if (activeChildren < MAX_COUNT && lastSpawnTime + SPAWN_TIME < Time.time) {

			GameObject go = Instantiate (DuendeSpritePrefab, transform.position, Quaternion.identity) as GameObject;
			go.transform.parent = this.transform;
			activeChildren++;

			//Set the position of the sprite relative to its total amount
			SetSpritePosition (go.GetComponent<SpriteSheetAnimation>());

			// Last spawn
			lastSpawnTime = Time.time;

		}

	}

	// Sets the position according to how the sprite list is being filled
	private void SetSpritePosition(SpriteSheetAnimation s){

		Vector3 v = new Vector3(0f, 0.5f, 0f);

		for (int i = 0; i < sprites.Length; i++) {
			
			if (i % 2 == 1) {
				v.x += 0.7f;
				v.x *= -1f;
			} else if (i > 0) {
				v.x *= -1f;
			}

			if (sprites [i] == null) {
				sprites [i] = s;
				s.Play("Idle");
				s.transform.localPosition = v;
				break;
			}
		}

	}

	// Alternative way to animate all the existing spritesheets that make the sprite alive
	private void AnimateSprites(string anim, OnAnimationEndCallback callBack, bool inmediate){

		for (int i = 0; i < sprites.Length; i++) {
			if (sprites [i] != null) {
				sprites [i].Play (anim, i == 0 ? callBack : null, inmediate);
			}
		}

	}

	// Override resets the new group of sprites 
	protected override void Reset ()
	{

		SetState (GkStates.INACTIVE);

		AnimateSprites ("Reset", OnResetEnd, true);

		Vector3 currentScale = spriteAnimator.transform.localScale;
		currentScale.x = Mathf.Abs (currentScale.x);

		for (int i = 0; i < sprites.Length; i++) {
			if (sprites [i] != null) {
				sprites [i].transform.localScale = currentScale;
			}
		}

		currentFriction = Friction;

		int sign = Random.Range (-1, 1);
		SetWalkingDirection ((int)Mathf.Sign (sign));

		if (Mode == GkModes.RANDOM)
			GetRandomDestination ();

		SetWalkingDirection (walkingDirection);
	}

	// Override set the walking direction for all sprites
	protected override void SetWalkingDirection (int newDirection)
	{

		if (newDirection != walkingDirection) {

			walkingDirection = newDirection;

			for (int i = 0; i < sprites.Length; i++) {
				if (sprites [i] != null) {
					sprites[i].SetSpeed (walkingDirection * Mathf.Abs (sprites[i].GetGlobalSpeed ()));
				}
			}

		}

	}

	// Sets new state with SetState
	public override void SetState (GkStates newState)
	{

		switch (newState) {

		case GkStates.IDLE:

			if (!stunned) {
				AnimateSprites ("Idle", OnIdleEnd, true);
			} 
			else {
				AnimateSprites ("Idle", null, true);

			}
			break;

		case GkStates.FREEZE:

			AnimateSprites ("Idle",null, true);
			break;

		case GkStates.WALKING:

			AnimateSprites ("Walk_Side", null, true);
			SetWalkingDirection (walkingDirection);
			ResetIdleVoicePlay ();
			break;

		case GkStates.PREPARE_JUMP:

			AnimateSprites ("Idle",null, true);
			break;

		case GkStates.START_JUMP:

			if (isSideJump)
				AnimateSprites ("Idle_JumpSide", OnStartJumpEnd, true);
			else
				AnimateSprites ("Idle_JumpUp", OnStartJumpEnd, true);
			break;

		case GkStates.JUMPING:
			jumpStartTime = Time.time;
			if (isSideJump) {
				AnimateSprites ("JumpSide", null, false);
				ParabolicJumpCalculations ();
			} else {
				AnimateSprites ("Jump_Up", null, false);
			}
			break;

		case GkStates.FALLING:
			oldFrac = 0f;
			jumpStartTime = Time.time;
			break;

		case GkStates.START_FALLING:
			break;

		case GkStates.LANDING:

			Vector3 pos = transform.localPosition;
			pos.y = defaultPosition.y;
			transform.localPosition = pos;

			GameManager.Instance.levelMgr.audioManager.Play(GameManager.Instance.levelMgr.audioManager.GetSFX((int)AudioFXLibrary.SFX.GolpeSuelo1), transform.position, false);

			if (isSideJump) {
				AnimateSprites ("Grounded", null, true);
				AnimateSprites ("Grounded", null, false);
				AnimateSprites ("Grounded", Reset, false);
			} else {
				AnimateSprites ("JumpUp_Idle", Reset, true);
			}

			break;


		}

		currentState = newState;
	}

	//Animate the spritesheets once trigger jump down
	protected override void OnStartJumpEnd ()
	{

		if (IsTargetWithinGoalKeep ()) {
			if (localTargetPos.x < transform.localPosition.x) {

				Vector3 newScale = spriteAnimator.transform.localScale;
				newScale.x *= -1f;
				walkingDirection = -1;

				for (int i = 0; i < sprites.Length; i++) {
					if (sprites [i] != null) {
						sprites [i].transform.localScale = newScale;
					}
				}

			} else {
				walkingDirection = 1;

			}

			SetState (GkStates.JUMPING);
		} else {
			Debug.Log ("Out of bounds");
			SetState (GkStates.IDLE);
		}
	}
}
