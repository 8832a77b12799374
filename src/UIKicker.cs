/*
 * Runs the cooldown for one kicker slot. While the slot is disabled, a timer counts down from the
 * manager's inactiveTime, and the overlay's fill shrinks with it. When the timer reaches zero, the
 * slot enables itself again.
 */
using UnityEngine;

public class UIKicker : MonoBehaviour {
	public UISprite disabledSprite;
	public bool isEnabled;
	/// <summary>
	/// Static, so every UIKicker shares the manager of whichever slot starts first.
	/// </summary>
	static UIKickerManager manager;
	float timeToEnable;

	void Start(){
		if(!manager) manager = transform.parent.GetComponent<UIKickerManager>();
	}

	void Update(){
		if(!isEnabled){
			// The countdown freezes while the level timer is stopped. A cooldown therefore only
			// runs during active play.
			if(!GameManager.Instance.levelMgr.timerStopped){
				timeToEnable -= Time.deltaTime;
				// Example: with inactiveTime 10 and 4 seconds left, the overlay is 0.4 full.
				disabledSprite.fillAmount = timeToEnable / manager.inactiveTime;
				if(timeToEnable <= 0){
					SetState(true);
				}
			}
		}
	}

	public void SetState(bool enable){
		// The overlay's parent is shown only while the slot is disabled.
		NGUITools.SetActiveSelf(disabledSprite.transform.parent.gameObject, !enable);
		isEnabled = enable;
		if(!enable){
			// Restarting the timer here requires manager to be set already, so Start must have run
			// first.
			timeToEnable = manager.inactiveTime;
		}
	}
}
