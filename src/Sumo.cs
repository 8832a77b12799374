/*
 * Kicker that enlarges the scene's goalkeeper on every axis by 1.4142 while it is the active
 * kicker and restores the original scale when disabled.
 */
using UnityEngine;

public class Sumo : KickerBehavior
{
    #region Private Data
    private GoalKeeperBehavior goalKeeper;
    private Vector3 originalScale;
    #endregion

    #region MonoBehaviour methods
    protected override void Start()
    {
        base.Start();

        goalKeeper = GameManager.Instance.levelMgr.inputMgr.goalKeeper;
        // The scale is captured before enlarging so OnDisable can restore it exactly.
        originalScale = goalKeeper.transform.localScale;
        goalKeeper.transform.localScale *= 1.4142f; 
    }

    private void OnDisable()
    {
        if (goalKeeper != null)
        {
            goalKeeper.transform.localScale = originalScale;
        }
    }
    #endregion
}
