/*
 * Drives the row of five kicker slots. UpdateKickers assigns each child slot a kicker type from
 * the LevelManager and stores the slots. Start then wires their clicks to ChoosePlayer. A
 * successful pick changes the kicker, moves the "Selected" marker, starts that slot's own cooldown
 * and tints the background. For inactiveTime seconds after a pick, every further click is refused.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIKickerManager : MonoBehaviour {
	public UIDraggableKicker[] kickers;
	LevelManager _levelManager;
	public UISprite background;
	public Color disableColor;
	Color defaultColor;

	/// <summary>
	/// Holds -1 while no lockout is active; otherwise it holds the slot that was just picked.
	/// </summary>
	public int inactiveKickerID{get;set;}

	UIKicker[] currentKickers = new UIKicker[5];
	List<GameObject> markerList = new List<GameObject>();
	float timeOfLastChange = -100;
	public float inactiveTime = 10;

	/// <summary>
	/// Finds the LevelManager in the scene on first use and reuses it after that.
	/// </summary>
	LevelManager levelManager{
		get{
			if(_levelManager == null)
				_levelManager = FindObjectOfType(typeof(LevelManager)) as LevelManager;
			return _levelManager;
		}
		set{
			_levelManager = value;
		}
	}

	void Awake(){
		defaultColor = background.color;
		inactiveKickerID = -1;

		// Each child must have a "Selected" child. Only the first child's marker stays visible at
		// start.
		for(int i = 0; i < transform.childCount; i++){
			markerList.Add(transform.GetChild(i).FindChild("Selected").gameObject);
			if(i!=0)
				NGUITools.SetActiveSelf(markerList[i], false);
		}
	}

	public void UpdateKickers(){
		for(int i = 0; i< transform.childCount; i++){
            UpdateKicker(i);
		}
	}

    public void UpdateKicker(int i){
        UIDraggableKicker kicker = transform.GetChild(i).GetComponent<UIDraggableKicker>();
        kicker.kickerType = levelManager.kickerTypes[i];
        
        // currentKickers is filled only here. UpdateKickers must therefore run before Start, which
        // reads slots 0 to 4.
        currentKickers[i] = transform.GetChild(i).GetComponent<UIKicker>();
        kicker.bAligned = true;
        kicker.InitializeThumbnail();
    }

	void Start(){
		UIEventListener.Get(currentKickers[0].gameObject).onClick = ChoosePlayer;
		UIEventListener.Get(currentKickers[1].gameObject).onClick = ChoosePlayer;
		UIEventListener.Get(currentKickers[2].gameObject).onClick = ChoosePlayer;
		UIEventListener.Get(currentKickers[3].gameObject).onClick = ChoosePlayer;
		UIEventListener.Get(currentKickers[4].gameObject).onClick = ChoosePlayer;
	}

	public void SetCurrentKicker(int currentKicker){
        UnselectKickers();
        NGUITools.SetActiveSelf(markerList[currentKicker], true);
	}

	public void UnselectKickers(){
		for(int m = 0;m < markerList.Count; m++)
			NGUITools.SetActiveSelf(markerList[m], false);
	}

	void ChoosePlayer(GameObject go){
		// Clicks are ignored during the lockout and before the level starts.
		if(inactiveKickerID > -1 || !levelManager.LevelStarted) return;
		for(int i = 0; i < currentKickers.Length; i++){
			if(currentKickers[i].gameObject == go && currentKickers[i].isEnabled){
				// Clicking the kicker already in use does nothing and starts no cooldown.
				if(levelManager.currentKickerID != i){
					levelManager.ChangeKicker(i);
					inactiveKickerID = i;
					SetCurrentKicker(i);
					currentKickers[i].SetState(false);
					inactiveKickerID = i;
					background.color = disableColor;
					StartCoroutine(inactiveDelay());
				}
			}
		}
	}

	/// <summary>
	/// WaitForSeconds uses scaled game time. This lockout can therefore end on a different schedule
	/// from the slot's own countdown, which pauses whenever the level timer stops.
	/// </summary>
	IEnumerator inactiveDelay(){
		yield return new WaitForSeconds(inactiveTime);
		inactiveKickerID = -1;
		background.color = defaultColor;
	}

}
