/*
 * Cycles advertisement textures across a set of renderers while a level is running. The texture
 * list, the current index and the countdown are static, so a new instance picks up the rotation
 * where the last one left off. Start shows the current texture, or the next non-null one, at once.
 * Update then advances every 15 seconds: the first change is instant and later ones go through a
 * short fade.
 */
using UnityEngine;
using System.Collections;

public class AdsManager : MonoBehaviour {

	private static int currentAd = -1;
	public static Texture2D[] adsTextures = null;
	public GameObject[] adsObjects;
	private static float timeToChange = 15;
	private static float changeTime = timeToChange;

	private LevelManager levelManager;
	// Use this for initialization
	void Start () {
		levelManager = GameManager.Instance.levelMgr;
		// Both Start and Update do nothing with a null or empty texture array.
		if(adsTextures == null || adsTextures != null && adsTextures.Length ==0)
		{
			return;
		}
		// Mathf.Max turns the initial index of -1 into 0; null slots are skipped, so the first
		// non-null texture from the current index onward is shown.
		for (int i = Mathf.Max(0,currentAd); i < adsTextures.Length; i++) {
			Texture2D ad = adsTextures[i];
			if(ad!=null)
			{
				for (int j = 0; j < adsObjects.Length; j++) {
					adsObjects[j].renderer.material.mainTexture = adsTextures[i];
				}
				break;
			}

		}
	}
	
	// Update is called once per frame
	void Update () {
		if(adsTextures == null || adsTextures != null && adsTextures.Length ==0)
		{
			return;
		}
		if( levelManager.LevelStarted && levelManager.LevelTime > 0 && !levelManager.timerStopped)
		{
			if(currentAd == -1 && adsTextures.Length>0)
			{
				ChangeAds(false);
				changeTime = timeToChange;
			}else
			{
				changeTime -= Time.deltaTime;
				// If ChangeAds lands on a null slot it returns false and the timer stays at or
				// below zero, so the next frame tries the following index.
				if(changeTime <= 0 && ChangeAds(true))
				{
					changeTime = timeToChange;
				}
			}
		}
	}

	bool ChangeAds(bool fade)
	{
		currentAd++;
		// Wraps around: with 3 textures, index 2 advances to 3 and is reset to 0.
		if(currentAd >= adsTextures.Length)
		{
			currentAd = 0;
		}
		Texture2D ad = adsTextures[currentAd];
		if(ad!=null)
		{
			if(fade)
			{
				StartCoroutine(FadeOutIn());
			}else
			{
				for (int j = 0; j < adsObjects.Length; j++) {
					adsObjects[j].renderer.material.mainTexture = ad;
				}
			}
			return true;
		}
		return false;
	}

	private IEnumerator FadeOutIn()
	{
		// Fades out in four steps (alpha 1, 0.75, 0.5, 0.25) of 0.03 seconds each, swaps the
		// texture, then fades in through 0, 0.25, 0.5 and 0.75; the last loop sets full white
		// because the fade-in stops short of 1.
		for (float alpha = 1f; alpha > 0; alpha-=(0.25f)) 
		{
			for (int j = 0; j < adsObjects.Length; j++) {
				adsObjects[j].renderer.material.SetColor("_Color", new Color(alpha,alpha,alpha));
			}
			yield return new WaitForSeconds(0.03f);
		}
		Texture2D ad = adsTextures[currentAd];
		for (int j = 0; j < adsObjects.Length; j++) {
			adsObjects[j].renderer.material.mainTexture = ad;
		}
		for (float alpha = 0f; alpha < 1; alpha+=(0.25f)) 
		{
			for (int j = 0; j < adsObjects.Length; j++) {
				adsObjects[j].renderer.material.SetColor("_Color", new Color(alpha,alpha,alpha));
			}
			yield return new WaitForSeconds(0.03f);
		}
		for (int j = 0; j < adsObjects.Length; j++) {
			adsObjects[j].renderer.material.SetColor("_Color", new Color(1,1,1));
		}
	}
}
