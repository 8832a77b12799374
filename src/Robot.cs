/*
 * Kicker that shows the ball trajectory while active, unless the level is in parabola mode, and
 * hides it again when disabled.
 */
using UnityEngine;

public class Robot : KickerBehavior
{
    #region MonoBehaviour methods

    protected override void Start()
    {
        base.Start();

        if (!GameManager.Instance.levelMgr.parabolaEnabled)
        {
            GameManager.Instance.levelMgr.ballTrajectory.isEnabled = true;
        }
    }

    private void OnDisable()
    {
        if (!GameManager.Instance.levelMgr.parabolaEnabled)
        {
            GameManager.Instance.levelMgr.ballTrajectory.isEnabled = false;
        }
    }

    #endregion
}
