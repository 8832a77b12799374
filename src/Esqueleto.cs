/*
 * Start shrinks the goalkeeper and each non-null terrain element, marking every elements manager
 * with esqueleto; OnDisable undoes this. The shrunk flag makes the terrain restore happen once per
 * Start.
 */
using UnityEngine;

public class Esqueleto : KickerBehavior {

	GoalKeeperBehavior goalKeeper;
	Vector3 originalScale;
	bool shrunk;

	protected override void Start ()
	{

		base.Start ();

		// 70% size of original
		float newScale = ElementsManager.SCALE_COEFF;

		goalKeeper = GameManager.Instance.levelMgr.inputMgr.goalKeeper;
		// Saved before scaling so OnDisable can restore it exactly rather than dividing.
		originalScale = goalKeeper.transform.localScale;


		goalKeeper.transform.localScale = goalKeeper.transform.localScale * newScale;

		for (int i = 0; i < GameManager.Instance.levelMgr.elementsManagers.Length; i++) {

			GameManager.Instance.levelMgr.elementsManagers [i].esqueleto = true;

			for (int k = 0; k < GameManager.Instance.levelMgr.elementsManagers [i].terrainElements.Length; k++) {
				if (GameManager.Instance.levelMgr.elementsManagers [i].terrainElements [k] != null) {
					GameManager.Instance.levelMgr.elementsManagers [i].terrainElements [k].transform.localScale *= newScale;
				}
			}
		}
		// Set last, so OnDisable rescales terrain only after Start has run.
		shrunk = true;

	}

	void OnDisable(){

		// Cleared on every disable, even if Start never ran.
		GameManager.Instance.levelMgr.timerStopped = false;

		if (goalKeeper != null) {
			goalKeeper.transform.localScale = originalScale;
		}

		// Returns early when already restored, so a repeated disable does not enlarge terrain
		// again.
		if (!shrunk)
			return;
		shrunk = false;

		for (int i = 0; i < GameManager.Instance.levelMgr.elementsManagers.Length; i++) {
			if (GameManager.Instance.levelMgr.elementsManagers [i] != null) {
				
				GameManager.Instance.levelMgr.elementsManagers [i].esqueleto = false;

				for (int k = 0; k < GameManager.Instance.levelMgr.elementsManagers [i].terrainElements.Length; k++) {
					if (GameManager.Instance.levelMgr.elementsManagers [i].terrainElements [k] != null) {
						GameManager.Instance.levelMgr.elementsManagers [i].terrainElements [k].transform.localScale *= 1.4142f;
					}
				}
			}
		}

	}
}
