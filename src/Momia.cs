/*
 * Goalkeeper variant that adds wind to the level: once play starts, it flips the level's windy
 * flag every windTime seconds, picks a left or right direction, and shows a particle object
 * rotated to match. Wind is forced off while parabola mode is enabled, either at a toggle or at
 * any step in between.
 */
using UnityEngine;
using System;

public class Momia : GoalKeeperBehavior 
{
	public float windTime = 5f;

	private float lastTimeChange = 0;

	private GameObject windObject;

	public  GameObject windParticles;

	protected override void Start ()
	{
		base.Start();

		windObject = Instantiate(windParticles) as GameObject;
		windObject.SetActive(false);	
	}

	protected override void Update()
	{
		base.Update();
		if (GameManager.Instance.levelMgr.LevelFinished)
		{
			return;
		}
		
		// A zero lastTimeChange marks that timing has not begun; the first started frame records
		// the time instead of toggling.
		if (lastTimeChange == 0  && GameManager.Instance.levelMgr.LevelStarted)
		{
			lastTimeChange = Time.time;			
		}
		else if (GameManager.Instance.levelMgr.LevelStarted && lastTimeChange + windTime < Time.time)
		{
		
			GameManager.Instance.levelMgr.isWindy = !GameManager.Instance.levelMgr.isWindy;
		
			float windDir = UnityEngine.Random.Range(-1f,1f);
			
			// The random float is reduced to -1 or 1, which rotates the particles by -90 or 90
			// degrees about y.
			GameManager.Instance.levelMgr.windDir = windDir < 0? -1:1;
			lastTimeChange = Time.time;
	
			if (GameManager.Instance.levelMgr.isWindy && !GameManager.Instance.levelMgr.parabolaEnabled)
			{
				windObject.SetActive(true);
				Vector3 v = new Vector3();
				v.y = (90)*GameManager.Instance.levelMgr.windDir;
				windObject.transform.eulerAngles = v;
			}
			else
			{
				GameManager.Instance.levelMgr.isWindy = false;
				windObject.SetActive(false);
			}
				
		}
	    else if (GameManager.Instance.levelMgr.isWindy && GameManager.Instance.levelMgr.parabolaEnabled)
		{
			GameManager.Instance.levelMgr.isWindy = false;
			windObject.SetActive(false);
		}
		
	}  
}
