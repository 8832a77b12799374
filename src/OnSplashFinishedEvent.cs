/*
 * Passes the OnSplashFinished message on to GameManager.
 */
using UnityEngine;

public class OnSplashFinishedEvent : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnSplashFinished(){
        GameManager.Instance.OnSplashFinished();
	}
}
