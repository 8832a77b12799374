using UnityEngine;

/// <summary>
/// Keeps an effect on its target, and removes it once the target is gone.
/// </summary>
public class FollowParent : MonoBehaviour
{
	private Transform target;

	public void SetTarget(Transform newTarget)
	{
		target = newTarget;
		transform.position = target.position;
	}

	void LateUpdate()
	{
		if (target == null)
			Destroy(gameObject);
		else
			transform.position = target.position;
	}
}
