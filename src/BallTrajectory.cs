using UnityEngine;

/// <summary>
/// The path of the next shot. While enabled (parabola power-up, robot kicker) the path is drawn;
/// BallDestination, where the shot would cross the goal line, is what the goalkeeper jumps to.
/// </summary>
public class BallTrajectory : MonoBehaviour
{
	private bool trajectoryEnabled = false;
	private GoalKeep goalKeep;

	public bool isEnabled {
		get { return trajectoryEnabled; }
		set {
			trajectoryEnabled = value;
			if (renderer != null)
				renderer.enabled = value;
		}
	}

	/// <summary>
	/// Gets where the ball kicked along the arrow with the current kicker's power crosses the goal line.
	/// </summary>
	public Vector3 BallDestination {
		get {
			LevelManager levelMgr = GameManager.Instance.levelMgr;
			Transform aim = levelMgr.arrow.Find("Arrow");
			Vector3 start = aim.position;
			float mass = 1f;
			if (levelMgr.currentBall != null)
			{
				start = levelMgr.currentBall.transform.position;
				mass = levelMgr.currentBall.rigidbody.mass;
			}

			// The kick is an impulse of power * shootingCoeff along the arrow
			Vector3 velocity = aim.forward * (levelMgr.GetCurrentKickerPower() * levelMgr.inputMgr.shootingCoeff / mass);
			if (goalKeep == null)
				goalKeep = FindObjectOfType(typeof(GoalKeep)) as GoalKeep;
			if (goalKeep == null || velocity.z <= 0f)
				return start;

			float time = (goalKeep.transform.position.z - start.z) / velocity.z;
			return start + velocity * time + Physics.gravity * (0.5f * time * time);
		}
	}
}
