using UnityEngine;
using System.Collections;

/// <summary>
/// Base of the UI windows. Showing plays the tweens of the window's tree forward and calls OnFinish
/// when they end; hiding plays them in reverse and then disables the window.
/// </summary>
public class UIWindow : MonoBehaviour
{
	private UITweener[] windowTweens = new UITweener[0];
	private bool hiding = false;
	private int playCount = 0;

	void Awake()
	{
		windowTweens = GetComponentsInChildren<UITweener>(true);
		Initialize();
	}

	void OnEnable()
	{
		PlayTweens(true);
	}

	/// <summary>
	/// Prepares the window once it is created.
	/// </summary>
	public virtual void Initialize()
	{
	}

	public virtual void Show()
	{
		NGUITools.SetActiveSelf(gameObject, true);
		PlayTweens(true);
	}

	public virtual void Hide()
	{
		PlayTweens(false);
	}

	public virtual void Disable()
	{
		hiding = false;
		NGUITools.SetActiveSelf(gameObject, false);
	}

	/// <summary>
	/// Called when the window has been shown.
	/// </summary>
	public virtual void OnFinish()
	{
	}

	private void PlayTweens(bool forward)
	{
		hiding = !forward;
		for (int i = 0; i < windowTweens.Length; i++)
		{
			if (windowTweens[i] != null)
				windowTweens[i].Play(forward);
		}

		playCount++;
		if (gameObject.activeInHierarchy)
			StartCoroutine(WaitForTweens(playCount));
		else if (hiding)
			Disable();
	}

	// Waits until every tween reaches its end, then finishes the show or the hide
	private IEnumerator WaitForTweens(int play)
	{
		do
		{
			yield return null;
			if (play != playCount)
				yield break;
		} while (!TweensFinished());

		if (hiding)
			Disable();
		else
			OnFinish();
	}

	private bool TweensFinished()
	{
		float end = hiding ? 0f : 1f;
		for (int i = 0; i < windowTweens.Length; i++)
		{
			if (windowTweens[i] != null && windowTweens[i].gameObject.activeInHierarchy && windowTweens[i].tweenFactor != end)
				return false;
		}
		return true;
	}
}
