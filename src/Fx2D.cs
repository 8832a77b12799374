/*
 * Waits waitToStart seconds, then plays FxName on a child SpriteSheetAnimation. Each time the
 * animation ends, PlayCount drops by one. The object is destroyed when PlayOnce is set or
 * PlayCount reaches zero, and otherwise the animation replays. For example, with PlayOnce false
 * and PlayCount 3 it plays three times.
 */
using UnityEngine;
using System.Collections;

public class Fx2D : MonoBehaviour {

    public string FxName;
    public float waitToStart;
    SpriteSheetAnimation animationController;

	public int PlayCount = 1;
	public bool PlayOnce = true;
	
	void Start () {
        StartCoroutine(StartAnim());
	}

    IEnumerator StartAnim()
    {
        yield return new WaitForSeconds(waitToStart);
        animationController = GetComponentInChildren<SpriteSheetAnimation>();
        animationController.Play(FxName, new OnAnimationEndCallback(OnFxEnd), true);
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnFxEnd()
    {
		PlayCount--;
		if (PlayOnce || PlayCount <= 0)
			Destroy (gameObject);
		else
			animationController.Play(FxName, new OnAnimationEndCallback(OnFxEnd), false);
    }

    public void SetPlayCount(int i)
	{
		PlayCount = i;
	}
}
