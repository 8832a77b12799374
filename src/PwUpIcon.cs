/*
 * Shows a timed power-up icon. Show sets and scales the sprite and starts a countdown. Update
 * drains the timeSprite fill until the time runs out, then hides the icon.
 */
using UnityEngine;

public class PwUpIcon:MonoBehaviour{

    public UISprite sprite;
    public UISprite timeSprite;
    public GameObject goSpriteContainer;
    /// <summary>
    /// A negative value means no power-up is running, so Update skips its work.
    /// </summary>
    private float fRemainTime= -1;
    private float fTotalTime;

    public void Show(string sSprite, float fTime)
    {
        sprite.spriteName = sSprite;
        UISpriteData sd = sprite.GetAtlasSprite();

        // The scale is chosen so that width plus height comes to 2.5. Example: a 60×40 sprite
        // gives a scale of 0.025, so the icon is 1.5 by 1.0.
        float XYscale = 2.5f / (sd.width+sd.height);        
        float scaleWidth = sd.width * XYscale;
        float scaleheight = sd.height * XYscale;

        // The offset grows with the sprite's size. Example: 60×40 gives (15.75, -11.6).
        sprite.transform.localPosition = new Vector3(sd.width*0.2625f, -sd.height*0.29f);

        sprite.transform.localScale = new Vector3(scaleWidth, scaleheight);

        fTotalTime = fTime;
        fRemainTime = fTime;
        sprite.gameObject.SetActive(true);
        goSpriteContainer.SetActive(true);
    }

    private void Update()
    {
        if(fRemainTime<0)return;
        fRemainTime -= Time.deltaTime;
		if(fRemainTime<0){ 
			sprite.gameObject.SetActive(false);
        	goSpriteContainer.SetActive(false);
		}
        // The fill is the share of time left. Example: 3 seconds left of 12 gives 0.25.
        timeSprite.fillAmount = fRemainTime/fTotalTime;
    }
}
