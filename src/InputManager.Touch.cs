using UnityEngine;

public partial class InputManager
{
	private Vector2 lastTouchPos = new Vector2();

	/// <summary>
	/// Checks whether a touch began this frame on the screen; that finger is then followed until
	/// HasTouchEnded. A finger whose end was missed (input disabled meanwhile) gives way to a new touch.
	/// </summary>
	/// <returns><c>true</c>, if a touch began this frame, <c>false</c> otherwise.</returns>
	/// <param name="screenTouchPos">The followed finger's position, or the last one known.</param>
	private bool IsValidTouch(out Vector2 screenTouchPos) {
		bool followedPresent = false;
		for (int i = 0; i < Input.touches.Length; i++) {
			if (Input.touches[i].fingerId == fingerID)
				followedPresent = true;
		}

		bool began = false;
		for (int i = 0; i < Input.touches.Length; i++) {
			Touch touch = Input.touches[i];
			if (!began && touch.phase == TouchPhase.Began &&
				(fingerID == -1 || touch.fingerId == fingerID || !followedPresent) &&
				touch.position.x >= 0 && touch.position.x <= Screen.width &&
				touch.position.y >= 0 && touch.position.y <= Screen.height) {
				fingerID = touch.fingerId;
				began = true;
			}
			if (touch.fingerId == fingerID)
				lastTouchPos = touch.position;
		}
		screenTouchPos = lastTouchPos;
		return began;
	}
}
