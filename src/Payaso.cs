/*
 * Kicker that turns on the level's triple-ball option while it exists and restores the previous
 * setting when disabled.
 */
using UnityEngine;

public class Payaso : KickerBehavior
{
    #region MonoBehaviour methods
    protected override void Start()
    {
        base.Start();

        // Tira el triple balon mientras es el lanzador
        tripleBallWasActive = GameManager.Instance.levelMgr.tripleBallActive;
        GameManager.Instance.levelMgr.tripleBallActive = true;
    }

    public bool tripleBallWasActive;

    private void OnDisable()
    {
        if (GameManager.Instance.levelMgr != null)
        {
            GameManager.Instance.levelMgr.tripleBallActive = tripleBallWasActive;
        }
    }
    #endregion
}
