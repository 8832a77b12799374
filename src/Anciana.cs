using UnityEngine;

public class Anciana : KickerBehavior {

    protected override void Start() {
        base.Start();

        // Pausamos el timer de la fase
        GameManager.Instance.levelMgr.timerStopped = true;
    }

    private void OnDisable() {
        if (GameManager.Instance.levelMgr != null) {
            // De-Pausamos el timer de la fase
            GameManager.Instance.levelMgr.timerStopped = false;
        }
    }
}
