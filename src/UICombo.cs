/*
 * Shows the combo count for a limited time, which Update counts down before hiding the object.
 * Each Show adds to the remaining time, writes the text to both labels and activates the object.
 */
using UnityEngine;

public class UICombo : MonoBehaviour
{
	public UILabel[] comboLabel;
	float currentActiveTime;
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(currentActiveTime > 0)
		{
			currentActiveTime -= Time.deltaTime;
			if(currentActiveTime < 0)
			{
				currentActiveTime = 0;
				Hide();
			}
		}
	}
	
	public void Show(int combo, float duration)
	{
		if(currentActiveTime < 0)
		{
			currentActiveTime = duration;
		}
		else
		{
			currentActiveTime += duration;
		}
		// Caps the display time at 3 seconds: 2.5 s remaining plus 1 s gives 3.
		currentActiveTime = Mathf.Clamp(currentActiveTime, 0, 3);
		comboLabel[0].text = GameManager.Instance.GetLocalizedString(LocalizedID.Combo) + "\nx" + combo.ToString();
		comboLabel[1].text = comboLabel[0].text;
		NGUITools.SetActiveSelf(this.gameObject, true);
	}
	
	public void Hide()
	{
		NGUITools.SetActiveSelf(this.gameObject, false);
		currentActiveTime = 0;
	}
}
