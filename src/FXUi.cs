using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FXUi : MonoBehaviour {

	// Use this for initialization
	void Start () {

		StartCoroutine(PlayAnim());

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	IEnumerator PlayAnim(){



		animation.Play();

		yield return new WaitForSeconds(animation.clip.length + 0.2f);



	}
}
