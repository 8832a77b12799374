/*
 * Asks StoreManager to buy the kicker on show.
 */
using UnityEngine;

public class PurchaseKickerButton : MonoBehaviour {

	public StoreManager sm;

	void OnPress(bool isPressed)
	{
		// Unlike the other buttons, this one acts when the press goes down, not on release.
		if(isPressed) 
			sm.PurchaseShowedKicker();
	}
}
