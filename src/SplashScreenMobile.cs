/*
 * Loads the main menu behind a splash screen. The scene switch waits until the load reaches its
 * 0.9 hold point and a short counter then runs up to 1.
 */
using UnityEngine;
using System.Collections;

public class SplashScreenMobile : MonoBehaviour
{
	
	public UITweener SplashImage;
	public TweenTransform Wheel;
	private AsyncOperation lod = null;
	
	// Use this for initialization
	void Start ()
	{
		StartCoroutine(LoadLevel());
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	IEnumerator LoadLevel()
	{
		lod = GameManager.LoadLevel("MainMenu", true, true);

		lod.allowSceneActivation = false;

		float progress = 0.0f;
		float prev_progress = 0.0f;

		while (lod != null && lod.progress < 0.9f)
		{
			prev_progress = progress;
			progress = lod.progress / 0.9f;
			yield return null;
		}
		// The counter resumes from the previous frame's value and adds 0.03 per frame; from 0.9 it
		// needs four frames to reach 1.
		progress = prev_progress;
		while (progress < 1.0f)
		{
			progress += 0.03f;
			yield return null;
		}
		lod.allowSceneActivation = true;
		yield return lod;
	}
	
	public void End()
	{
		SplashImage.Play(true);
		Wheel.Play(false);
	}

	void FadeOver()
	{
		Destroy (this.gameObject);
	}
}
