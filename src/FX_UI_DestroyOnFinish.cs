/*
 * Plays the default animation, then destroys the parent 0.2 seconds after the clip ends.
 */
using UnityEngine;
using System.Collections;

public class FX_UI_DestroyOnFinish : MonoBehaviour {

    // Use this for initialization
	void Start () {
		
		StartCoroutine(PlayAnim());
		
	}

	IEnumerator PlayAnim(){
		animation.Play();
		
		yield return new WaitForSeconds(animation.clip.length + 0.2f);
        Destroy(transform.parent.gameObject);
	}
}
