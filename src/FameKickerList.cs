/*
 * Fills the hall-of-fame grid each time it is enabled. It walks the kicker enum values from 0 to
 * 21 and skips the standard kickers, so the slots in kickerlist match the non-standard kickers in
 * enum order. Each slot shows the kicker's sprite and video target when the kicker is available or
 * achieved, adds a star only when achieved, and otherwise hides both.
 */
using UnityEngine;

public class FameKickerList : MonoBehaviour
{
	public Transform[] kickerlist;
	// Use this for initialization
    void Start()
    {
    }

    private void OnEnable()
    {
	    int count = 0;

	    // kickerlist needs one entry for each non-standard value among these 22, because count
	    // advances only for those.
	    for (int i = 0; i < 22; ++i)
	    {
		    if (!UIDraggableKicker.IsStandard((Kickers) i))	//Skip Standard Kickers
		    {
			    // Each slot must have children named "CHAR" and "STAR". The video component is
			    // looked up beneath the CHAR sprite.
			    UISprite HAL_sprite = kickerlist[count].FindChild("CHAR").GetComponent<UISprite>();
			    UISprite HAL_star = kickerlist[count].FindChild("STAR").GetComponent<UISprite>();

			    KickerState state = PurchasableKickers.GetKickerState((Kickers) i);

			    if (state == KickerState.Available || state == KickerState.Achieved)
			    {
				    NGUITools.SetActiveSelf(HAL_sprite.gameObject, true);
				    // The sprite name must equal the enum name.
				    HAL_sprite.spriteName = ((Kickers) i).ToString();
				    HAL_sprite.MakePixelPerfect();
				    ShowKickerVideo showKicker = HAL_sprite.gameObject.GetComponentInChildren<ShowKickerVideo>();
				    showKicker.kickerType = (Kickers) i;
                    HAL_star.gameObject.SetActive(state == KickerState.Achieved);
			    }
			    else
			    {
				    NGUITools.SetActiveSelf(HAL_sprite.gameObject, false);
                    HAL_star.gameObject.SetActive(false);
			    }
			    count++;
		    }	
	    }
    }
    // Update is called once per frame
	void Update () {
	
	}
}
