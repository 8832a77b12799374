/*
 * Plays the assigned movie texture each time a press on this object is released.
 */
using UnityEngine;

public class ReplayKickerVideo : MonoBehaviour {

	public MobileMovieTexture mobileMovieTexture;
	
	void Start () {
		
	}
	
	void Update () {
		
	}	
	void OnPress(bool pressed){
		if(!pressed){
			mobileMovieTexture.Play();
		}
	}
}
