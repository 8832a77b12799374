/*
 * Kicker that, on start, finds a goalkeeper in the scene and sets its shouldFreeze flag.
 */
using UnityEngine;

public class ChicaPollo : KickerBehavior {

    /* Powers */
    GoalKeeperBehavior goalKeeper;

    protected override void Start() {
        base.Start();

        /* Powers */
        goalKeeper = FindObjectOfType(typeof(GoalKeeperBehavior)) as GoalKeeperBehavior;

        goalKeeper.shouldFreeze = true;
    }
}
