/*
 * Turns a touch drag into an aimed kick. Update first raycasts each new touch against the
 * "Escupitajo" layer; a hit object is destroyed once the drag is long enough. Otherwise it grabs
 * the current ball while that ball is kinematic and the kicker animation is idle. While the ball
 * is held, the drag sets the arrow's yaw and pitch, and releasing it runs ShootingCoroutine, which
 * hands the shot to the LevelManager. The virtual hand tutorial feeds a scripted drag and release
 * through the same path.
 */
using UnityEngine;
using System.Collections;

public partial class InputManager : MonoBehaviour {
	
	/// <summary>
	/// The shot strength is power times this value, and a shot fires only above 1.5, so a power of
	/// 0.1 gives 2.0 and fires, while 0.05 gives 1.0 and is dropped.
	/// </summary>
	public  float  shootingCoeff 	= 20;
    /// <summary>
    /// A horizontal drag of 56 pixels gives 0.5 of full deflection, which is -30 degrees of yaw;
    /// drags past 112 clamp at ±60.
    /// </summary>
    public  float  maxDragDistance  = 112;
    public	bool   invertAxisX      = false;
    public  bool   invertAxisY      = false;
	private Vector2 mousePressPos   = new Vector2();
    private Transform  arrow;
    private Transform  arrowSprite;
    private Transform  arrowShadow;
	/// <summary>
	/// -1 means no finger is tracked; HasTouchEnded resets it to -1 when the tracked finger lifts.
	/// </summary>
	private int   fingerID          = -1;
    private bool  isBallPressed     = false;
	private bool  pressedEscupitajo = false;
	GameObject	  escupitajo;
	
	/// <summary>
	/// A fraction of screen height: on a 1000-pixel-high screen, a drag beyond 100 pixels destroys
	/// the touched object.
	/// </summary>
	const float ESCUPITAJO_DRAG = 0.1f;
	/// <summary>
	/// The resting pitch value; UpdateArrowPitchFromHeightBar(0.4) gives 300 + 0.6 × 60 = 336
	/// degrees.
	/// </summary>
	const float ARROW_HEIGHT    = 0.4f;
	
    float invScreenHeight;

    void Start() {


        arrow = GameManager.Instance.levelMgr.arrow.transform.Find("Arrow");
        arrowSprite = arrow.Find("Sprite");
        arrowShadow = GameManager.Instance.levelMgr.arrow.transform.Find("Shadow");
        levelManager = GameManager.Instance.levelMgr;
		goalKeeper = FindObjectOfType(typeof(GoalKeeperBehavior)) as GoalKeeperBehavior;
		shotStrength = 0;
		power = 0;
        // The object starts inactive, so Update runs only after something reactivates it, for
        // example ResumeGameAndInput.
        gameObject.SetActive(false);
        UpdateArrowPitchFromHeightBar(ARROW_HEIGHT);
        invScreenHeight = 1 / (float)Screen.height;
    }

    public GameObject ball {
        get;
        set;
    }

    public float shotStrength {
        get;
        set;
    }

    public float power {
        get;
        set;
    }

    LevelManager levelManager;
    public GoalKeeperBehavior goalKeeper {
        get;
        set;
    }

	public bool bLockHeight = false;

	/// <summary>
	/// Dropping the press means the next release does not fire a shot.
	/// </summary>
	public void ResetInput() {
		isBallPressed = false;
	}

	private bool bVirtualHandDown = false, bVirtualHandUp = false;

	public GameObject goVirtualHand;
	Vector2 vVirtualHandPosition = new Vector2(0, 100);
	float fVirtualHandTimeToTarget = VIRTUAL_HAND_ORIGINAL_TIME_TO_TARGET;
	const float VIRTUAL_HAND_ORIGINAL_TIME_TO_TARGET = 2f;
	/// <summary>
	/// After 1.5 s, sets bVirtualHandDown so that Update animates the hand and uses its position as
	/// the drag delta.
	/// </summary>
	public IEnumerator StartVirtualHandTutorial() {

		yield return new WaitForSeconds(1.5f);
		goVirtualHand.GetComponentInChildren<UISprite>().spriteName = "handTutorialDown";
		bVirtualHandDown = true;
		yield break;
	}

	/// <summary>
	/// After 1 s, marks the current ball as pressed and sets bVirtualHandUp, so the next Update
	/// fires the shot as if a touch had been released.
	/// </summary>
	public IEnumerator FinishVirtualHandTutorial() {
		
		bVirtualHandDown = false;
		yield return new WaitForSeconds(1f);
		ball = GameManager.Instance.levelMgr.currentBall.gameObject;
		isBallPressed = true;
		bVirtualHandUp = true;
		goVirtualHand.GetComponentInChildren<UISprite>().spriteName = "handTutorialUp";
		yield break;
	}
    
	void Update() {
		
		Vector2 screenTouchPos;
		if (IsValidTouch( out screenTouchPos )) {
			mousePressPos = screenTouchPos;
			RaycastHit hit;
			Ray ray = Camera.main.ScreenPointToRay(screenTouchPos);
			int escupitajoLayer = 1 << LayerMask.NameToLayer("Escupitajo");
			if(Physics.Raycast (ray, out hit, 100, escupitajoLayer)){
				pressedEscupitajo = true;
				escupitajo = hit.collider.gameObject;
			}
			else if (GameManager.Instance.levelMgr.currentBall.rigidbody.isKinematic) {
				if (GameManager.Instance.levelMgr.currentKicker != null && !GameManager.Instance.levelMgr.currentKicker.animation.isPlaying) {
					isBallPressed = true;
					ball = GameManager.Instance.levelMgr.currentBall.gameObject;
				}
			}
		}

        // The scripted release counts the same as a real finger lift.
        if (HasTouchEnded() || bVirtualHandUp) {
            if (isBallPressed) {
                StartCoroutine(ShootingCoroutine());
				bVirtualHandUp = false;
            } else {
				// A release with no ball held ends any drag on an Escupitajo object.
				pressedEscupitajo = false;
				escupitajo = null;
			}
		} else {
			if (isBallPressed || bVirtualHandDown) {

				Vector2 delta = Vector2.zero;
				if (bVirtualHandDown) {	// mimic touch behavior
					fVirtualHandTimeToTarget -= Time.deltaTime;
					if (fVirtualHandTimeToTarget <= 0) {
						fVirtualHandTimeToTarget = 0;
						StartCoroutine(FinishVirtualHandTutorial());
					}
					// t runs from 0 to 1 over 2 s. x moves linearly to -124, and y follows t to
					// the sixth power toward -140, so at t = 0.5 the y offset is only about -2.2.
					float fTimeToTargetNorm = 1f - (fVirtualHandTimeToTarget / VIRTUAL_HAND_ORIGINAL_TIME_TO_TARGET);
					Vector2 vVirtualTarget = new Vector2(0, 100) + new Vector2(-124 * fTimeToTargetNorm, -140 * fTimeToTargetNorm * fTimeToTargetNorm * fTimeToTargetNorm * fTimeToTargetNorm * fTimeToTargetNorm * fTimeToTargetNorm);
					goVirtualHand.transform.localPosition -= new Vector3(vVirtualTarget.x - vVirtualHandPosition.x, vVirtualTarget.y - vVirtualHandPosition.y, 0);
					vVirtualHandPosition = vVirtualTarget;
					// The absolute target, starting at (0,100), is used as the delta, not its
					// distance from a press point.
					delta = vVirtualHandPosition;
				} else
					delta = mousePressPos - screenTouchPos;

				power = levelManager.GetCurrentKickerPower();
				shotStrength = power * shootingCoeff;
				float angle = -Mathf.Clamp(delta.x / maxDragDistance, -1, 1) * 60;
				if (invertAxisX)
					angle *= -1;
				
				if (!bLockHeight) {
					float pitch;
					if (invertAxisY) {
						pitch = ARROW_HEIGHT + Mathf.Clamp(delta.y / maxDragDistance, -1, 1) * 0.5f;
					}
					else {
						// A delta.y of 56 gives 0.4 - 0.25 = 0.15, which becomes a pitch of 351
						// degrees.
						pitch = ARROW_HEIGHT - Mathf.Clamp(delta.y / maxDragDistance, -1, 1) * 0.5f;
					}
					// Clamping to 0..1 keeps the pitch between 300 and 360 degrees.
					pitch = Mathf.Clamp01 (pitch);
					
					UpdateArrowPitchFromHeightBar(pitch);
				}

                UpdateArrowYaw(angle);
                arrowSprite.renderer.material.SetFloat("_Power", power);

			} else if (pressedEscupitajo) {
				float delta = (mousePressPos - screenTouchPos).magnitude;
				delta *= invScreenHeight;
				
				if (delta > ESCUPITAJO_DRAG && escupitajo != null){
					Destroy(escupitajo);
					pressedEscupitajo = false;
				}
			}
		}
	}

	/// <summary>
	/// Checks whether the last touch ended
	/// </summary>
	/// <returns><c>true</c>, if the last touch ended, <c>false</c> otherwise.</returns>
    private bool HasTouchEnded() {
		// Only the finger stored in fingerID is checked; other touches are ignored.
		for (int i = 0; i < Input.touches.Length; i++) {
			if (Input.touches[i].fingerId == fingerID) {
				if (Input.touches[i].phase == TouchPhase.Ended || 
					Input.touches[i].phase == TouchPhase.Canceled) {
					fingerID = -1;
					return true;
				}
			}
		}
		return false;
	}
    
    private IEnumerator ShootingCoroutine() {

		// The flag is cleared first so that later releases do not start a second shot.
		isBallPressed = false;
        if (!levelManager.currentKicker.animation.isPlaying) {
			// Lanzar siempre y cuando no se haya cancelado el disparo
			// Este flag se activa si la pelota se sale o cae en portería
			levelManager.shotCancelled = false;
			if (shotStrength > 1.5f) {

                float alpha = 0.5f;
                while (alpha < 1)
                {
                    // Rising from 0.5 to 1 at 5 per second, the fade takes about 0.1 s.
                    alpha = Mathf.Clamp01(alpha + 5 * Time.deltaTime);
                    levelManager.currentKicker.renderer.material.SetFloat("_Alpha", alpha);
                    yield return 0;
                }

                levelManager.PlayShootAnim();
                
                yield return new WaitForSeconds (0.5f);
				// The LevelManager can set shotCancelled during the 0.5 s wait; the shot is then
				// skipped and the flag is cleared.
				if (!levelManager.shotCancelled) {
					// Three balls are launched when the triple-ball state is active or the kicker
					// is L_CantanteRock.
					if ((levelManager.tripleBallActive) || (levelManager.currentKicker.lanzador == Kickers.L_CantanteRock)) {
						levelManager.TripleBall(ball, arrow.forward, shotStrength);
					} else {
						levelManager.SingleBall(ball, arrow.forward, shotStrength);
					}
					
					int sound = AudioLibrary.GetRandomClipIndex((int)AudioFXLibrary.SFX.Disparo1, (int)AudioFXLibrary.SFX.Disparo2);
					levelManager.audioManager.Play(levelManager.audioManager.GetSFX(sound), 
							        				ball.transform.position, false);
					if (goalKeeper != null) goalKeeper.BallKicked();
				} else {
					levelManager.shotCancelled = false;
				}
				shotStrength = 0;
				arrowSprite.renderer.material.SetFloat("_Power", shotStrength);
				
				yield return new WaitForSeconds (0.5f);

			}
			else {
				shotStrength = 0;
			}
			// The arrow returns to zero yaw and the resting pitch even when no shot fired.
			UpdateArrowYaw(0);
            UpdateArrowPitchFromHeightBar(ARROW_HEIGHT);
        }
    }

    void UpdateArrowYaw(float angle) {
        Vector3 euler = arrow.eulerAngles;
        euler.y = angle;
        arrow.eulerAngles = euler;

        euler = arrowShadow.eulerAngles;
        euler.y = angle;
        arrowShadow.eulerAngles = euler;
    }
    
    void UpdateArrowPitch(float angle) {
        Vector3 euler = arrow.eulerAngles;
        euler.x = angle;
        arrow.eulerAngles = euler;
    }


    public void UpdateArrowPitchFromHeightBar(float height) {
        if (arrow != null) {
            Vector3 euler = arrow.eulerAngles;
            // A height of 1 maps to 300 degrees (60 degrees upward), and 0 maps to 360, which is
            // level.
            euler.x = 300 + ((1-height) * 60);
            arrow.eulerAngles = euler;
        }
    }
}
