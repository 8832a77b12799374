/*
 * Hides homeButton when this object is pressed and released without a drag in between.
 */
using UnityEngine;

///<summary>
///	Hide a special button when pressed If isn't dragging
///</summary>
public class HideHomeButton : MonoBehaviour {

	public GameObject homeButton;
	bool dragging;

	// Use this for initialization
	void Start () {}
	
	void OnPress(bool isPressed){
		if(!isPressed && !dragging){
			homeButton.SetActive(false); 
        }
		// The drag flag is cleared on every release, so the next press starts clean.
		dragging = false;
	}

	void OnDrag(Vector2 delta){
		dragging = true;
	}

}
