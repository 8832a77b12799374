/*
 * Holds editor-set references to the standard ball and the special balls.
 */
using UnityEngine;

public class Balones : MonoBehaviour {
	
	public GameObject stdBall;
	public GameObject[] specialBalls;

}
