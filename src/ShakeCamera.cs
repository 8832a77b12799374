/*
 * Jitters the object's local x and y by random offsets up to amount for duration seconds after
 * DoShake, then returns it to its rest position.
 */
using UnityEngine;

/// <summary>
/// Shakes the camera for a while around its position.
/// </summary>
public class ShakeCamera : MonoBehaviour
{
	public float duration = 0.5f;
	public float amount = 0.1f;

	private float timeLeft = 0f;
	private Vector3 originalPosition;

	public bool Shaking {
		get { return timeLeft > 0f; }
	}

	public void DoShake()
	{
		// A call during a shake only restarts the timer, so the rest position is never taken from
		// a jittered one.
		if (!Shaking)
			originalPosition = transform.localPosition;
		timeLeft = duration;
	}

	void Update()
	{
		if (!Shaking)
			return;

		timeLeft -= Time.deltaTime;
		if (timeLeft > 0f)
			transform.localPosition = originalPosition + new Vector3(Random.Range(-amount, amount), Random.Range(-amount, amount), 0f);
		else
		{
			timeLeft = 0f;
			transform.localPosition = originalPosition;
		}
	}
}
