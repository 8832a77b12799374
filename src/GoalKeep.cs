using UnityEngine;

public class GoalKeep : MonoBehaviour
{
	public Transform LeftSide;
	public Transform RightSide;


	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
