/*
 * Spawns power-ups at random points in a box and applies their effects during a level. Awake turns
 * each positive spawnProbability into a running total, so the array holds rising thresholds and
 * totalSpawnRange holds their sum. Update schedules a random spawn time from the interval1 range
 * and calls SpawnPowerUp when that time passes. SpawnPowerUp draws a number and takes the first
 * entry whose threshold reaches it. Each spawned prefab's PowerUpTrigger gets a reference to this
 * manager. OnHittingPowerUp dispatches on the power-up type and logs an analytics event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PUPSpawnInfo
{
    public GameObject powerUp;
    /// <summary>
    /// Set as a relative weight in the inspector; after Awake it holds the cumulative threshold
    /// instead.
    /// </summary>
    public float spawnProbability;
}

public class PowerUpManager : MonoBehaviour
{
    [HideInInspector]
    [SerializeField]
    public float interval1Min;
    [HideInInspector]
    [SerializeField]
    public float interval1Max;

    [SerializeField]
    [HideInInspector]
    public float interval2Min;
    [HideInInspector]
    [SerializeField]
    public float interval2Max;
	/// <summary>
	/// Sum of all positive weights; the upper bound of the random draw in SpawnPowerUp.
	/// </summary>
	float totalSpawnRange;
	
	public PUPSpawnInfo[] powerUps;
	
	public Vector3 areaSize;
	public Vector3 areaCenter;
	
	public GameObject hileraPrefab;
	
	/// <summary>
	/// Absolute Time.time of the next spawn; zero means none is scheduled yet.
	/// </summary>
	float spawnTime1;
	float spawnTime2;
	
	GameObject hilera;
	
	void Awake()
	{
		// Example: weights 2, 0, 3 become thresholds 2, 0, 5, with a total of 5; the zero weight
		// stays 0.
		for (int i = 0; i < powerUps.Length; i++)
		{
			if (powerUps[i].spawnProbability > 0)
			{
				totalSpawnRange += powerUps[i].spawnProbability;
				powerUps[i].spawnProbability = totalSpawnRange;
			}
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		// Nothing spawns on a timer while a tutorial manager exists; the tutorial spawns power-ups
		// itself through SpawnPwUp.
		if ((powerUps.Length == 0) || (GameManager.Instance.levelMgr.tutorialMgr != null))
			return;
		// Before the level starts, spawnTime1 is 0, so the else branch comes due; SpawnPowerUp
		// then returns early and a fresh time is set anyway.
		if ((spawnTime1 == 0) && GameManager.Instance.levelMgr.LevelStarted)
		{
			spawnTime1 = UnityEngine.Random.Range(interval1Min, interval1Max) + Time.time;
		}
		else if(Time.time >= spawnTime1)
		{
			SpawnPowerUp();
			spawnTime1 = UnityEngine.Random.Range(interval1Min, interval1Max) + Time.time;
		}
	}
	
	void OnDrawGizmos()
	{
		Gizmos.color = Color.white;
		Gizmos.DrawWireCube(areaCenter, areaSize);
	}
	
	void SpawnPowerUp()
	{
        if (!GameManager.Instance.levelMgr.LevelStarted || GameManager.Instance.levelMgr.LevelFinished)
            return;

		// With thresholds 2, 0, 5: a draw of 1.3 picks index 0, and a draw of 3.7 skips 2 and 0
		// and picks index 2.
		float random = UnityEngine.Random.Range(0, totalSpawnRange);
		for (int i = 0; i < powerUps.Length; i++)
		{
			if (powerUps[i].spawnProbability >= random)
			{
                SpawnPwUp(i);
				break;
			}
		}
	}

    /// <summary>
    /// Called with a fixed index by the tutorial as well as by SpawnPowerUp; the prefab must carry
    /// a PowerUpTrigger.
    /// </summary>
    public void SpawnPwUp(int iIndex) {
            GameObject pUp = Instantiate(powerUps[iIndex].powerUp, GetInstantiatePos(), Quaternion.identity) as GameObject;
            PowerUpTrigger trigger = pUp.GetComponent<PowerUpTrigger>();

            trigger.pupManager = this;
    }

    public void OnHittingPowerUp(PowerUpType type)
    {
        switch (type)
        {
            case PowerUpType.TRIPLE_BALON:
                GameManager.Instance.levelMgr.ShowPwUpIcon(PowerUpType.TRIPLE_BALON, GameManager.Instance.levelMgr.powerupTimer);
                StartCoroutine(GameManager.Instance.levelMgr.StartTripleBall());
                break;
            case PowerUpType.BALON_ORO:
                GameManager.Instance.levelMgr.GoldenBall();
                break;
            case PowerUpType.PARABOLA:
                GameManager.Instance.levelMgr.Parabola();
                break;
            case PowerUpType.CONGELACION:
                Freeze();
                break;
            case PowerUpType.DESPEJADO:
                Despejado();
                break;
            case PowerUpType.HILERA:
                Hilera();
                break;
            case PowerUpType.SUMA3:
                GameManager.Instance.levelMgr.AddGoal(3);
                break;
            case PowerUpType.SUMA5:
                GameManager.Instance.levelMgr.AddGoal(5);
                break;
            case PowerUpType.RESTA:
                // RESTA takes three goals away from the count.
                GameManager.Instance.levelMgr.AddGoal(-3);
                break;
            default:
                break;
        }

        // Logged for every type, including those the switch ignores, under an event named after
        // the current level.
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("PowerUp Hit", type.ToString());
        FlurryAgent.LogEvent("Level " + GameManager.Instance.CurrentLevel, parameters);
    }
	
	Vector3 GetInstantiatePos()
	{
		Vector3 pos = Vector3.zero;
		// Half-extents, so positions fall uniformly inside the same box that OnDrawGizmos draws.
		float boundX = areaSize.x * 0.5f;
		float boundY = areaSize.y * 0.5f;
		float boundZ = areaSize.z * 0.5f;
		
		pos.x = UnityEngine.Random.Range(areaCenter.x - boundX, areaCenter.x + boundX);
		pos.y = UnityEngine.Random.Range(areaCenter.y - boundY, areaCenter.y + boundY);
		pos.z = UnityEngine.Random.Range(areaCenter.z - boundZ, areaCenter.z + boundZ);
		
		return pos;
	}
	
	/// <summary>
	/// Starts ClearField on every elements manager and returns the longest timerTodoDespejado,
	/// which also sets how long the icon shows.
	/// </summary>
	public float Despejado()
	{
        GameManager.Instance.levelMgr.audioManager.Play(GameManager.Instance.levelMgr.audioManager.GetSFX((int)AudioFXLibrary.SFX.Explosion), Vector3.zero, false);

        Camera.main.GetComponent<ShakeCamera>().DoShake();
		
		float maxDespejadoTimer = 0.0f;
		for (int i = 0; i < GameManager.Instance.levelMgr.elementsManagers.Length; i++)
		{
			StartCoroutine(GameManager.Instance.levelMgr.elementsManagers[i].ClearField());
			if (GameManager.Instance.levelMgr.elementsManagers[i].timerTodoDespejado > maxDespejadoTimer)
				maxDespejadoTimer = GameManager.Instance.levelMgr.elementsManagers[i].timerTodoDespejado;
		}
        GameManager.Instance.levelMgr.ShowPwUpIcon(PowerUpType.DESPEJADO, maxDespejadoTimer);
		return maxDespejadoTimer;
	}
	
	/// <summary>
	/// Freezes every elements manager, then stops the goalkeeper for the longest timerCongelacion
	/// found among them.
	/// </summary>
	public float Freeze()
	{
		float maxTimer = 0.0f;
		for (int i = 0; i < GameManager.Instance.levelMgr.elementsManagers.Length; i++)
		{
			GameManager.Instance.levelMgr.elementsManagers[i].Freeze();
			if (GameManager.Instance.levelMgr.elementsManagers[i].timerCongelacion > maxTimer)
				maxTimer = GameManager.Instance.levelMgr.elementsManagers[i].timerCongelacion;
		}
        GameManager.Instance.levelMgr.ShowPwUpIcon(PowerUpType.CONGELACION, maxTimer);
        GameManager.Instance.levelMgr.inputMgr.goalKeeper.Stop(maxTimer);
		return maxTimer;
	}

    void Hilera() {
        // Only one row exists at a time; a hit while it is still alive does nothing.
        if (hilera == null) {
            hilera = Instantiate(hileraPrefab, new Vector3(0, 1, 0), Quaternion.identity) as GameObject;
        }
    }
}
