/*
 * Spins this object about its local z axis at one full turn per second.
 */
using UnityEngine;

public class RotateObject : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	    transform.Rotate(new Vector3(0, 0, 360*Time.deltaTime));
	}
}
