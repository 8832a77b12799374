/*
 * Behaviour with empty Start and Update methods; it does nothing.
 */
using UnityEngine;


public class ScaleAnim : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
