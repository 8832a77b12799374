/*
 * A goalkeeper that moves the goal (tag "Porteria") to the other side every timerDesaparecer
 * seconds, but only while walking or idle. The blink starts one second earlier, so with the
 * default of 10 it blinks at 9 seconds. If the keeper is busy at the deadline, both steps wait
 * until it is free.
 */
using UnityEngine;
public class Yeti : GoalKeeperBehavior
{

	private const float BOUND = 4.0f;

	float lastTransportTime;
	GameObject porteria;
	bool bBlinking = false;

	public float timerDesaparecer = 10;

	int dir = 1;
	int oldWalkDir = 1;
	public Animation blinkAnim;

	protected override void Start()
	{
		base.Start();
		porteria = GameObject.FindGameObjectWithTag("Porteria");
	}

	protected override void Update()
	{
		base.Update();

		if(!GameManager.Instance.levelMgr.LevelStarted || GameManager.Instance.levelMgr.LevelFinished)
		{
			return;
		}

		// The timer starts on the first frame the level is running, not at spawn.
		if(lastTransportTime == 0)
		{
			lastTransportTime = Time.time;
		}

		if(!bBlinking && (lastTransportTime + timerDesaparecer - 1) < Time.time)
		{
			if(currentState == GkStates.WALKING || currentState == GkStates.IDLE)
			{
				blinkAnim.Play("YetiGoalBlink");
				bBlinking = true;
			}
		}

		if((lastTransportTime + timerDesaparecer) < Time.time)
		{

			if(currentState == GkStates.WALKING || currentState == GkStates.IDLE)
			{
				float f = Random.Range(0.0f,BOUND);
				
				Vector3 pos = porteria.transform.position;

				// A goal on the left moves to a random x in 0 to 4, and one on the right to -4 to
				// 0. A goal at exactly 0 goes to 3.
				if(pos.x < 0)
				{
					pos.x = f;
				}
				else if(pos.x > 0)
				{
					pos.x = -f;
				}
				else
				{
					pos.x = 3.0f;
				}

				porteria.transform.position = pos;

				lastTransportTime = Time.time;
				bBlinking = false;
				
			}
		}
	}
	
}
