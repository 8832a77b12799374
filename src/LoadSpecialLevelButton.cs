/*
 * Loads the level that a LoadLevelButton marked as special stored in nextLevel, on a press
 * released without a drag.
 */
using UnityEngine;

///<summary>
///	Handle Button to load special level
///</summary>
public class LoadSpecialLevelButton : MonoBehaviour {
	
	public string nextLevel;
	bool dragging;

	void Awake(){
		// Replaces GameManager's LoadingPreview with whichever active LoadingWindow is found
		// first, and keeps it when none is active.
		GameManager.Instance.LoadingPreview = (FindObjectOfType(typeof(LoadingWindow)) as LoadingWindow) ?? GameManager.Instance.LoadingPreview;
	}

	// Use this for initialization
	void Start () {
	
	}

	void OnDrag (Vector2 delta) {
		if(!dragging)
			dragging = true;
	}

	void OnPress (bool IsPressed) {
		if(!IsPressed && this.enabled){
			if(!dragging) {
				GameManager.Instance.Resume();
				GameManager.Instance.LoadingPreview.LoadLevel(nextLevel);
				Debug.Log (nextLevel);
			}else{
				// A drag-ended release only resets the flag.
				dragging = false;
			}
		}
	}

	
}
