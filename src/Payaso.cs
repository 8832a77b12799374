using UnityEngine;

public class Payaso : KickerBehavior
{
    #region MonoBehaviour methods
    protected override void Start()
    {
        base.Start();
    }

    private bool tripleBallWasActive;

    private void OnDisable()
    {
    }
    #endregion
}
