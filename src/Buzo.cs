/*
 * Goalkeeper that spits every timerEscupitajo seconds while the level is running and it is walking
 * or idle. It plays the Spit animation in a special-move state. When that animation ends, it
 * spawns one of three spit prefabs and resumes walking in its previous direction.
 */
using UnityEngine;

public class Buzo : GoalKeeperBehavior {

    const float SPIT_Z_POS = -6.2f;

    public GameObject escupitajoPrefab1;
    public GameObject escupitajoPrefab2;
    public GameObject escupitajoPrefab3;

    public Vector2 center;
    public Vector2 size;

    private float lastSpitTime;
    public float timerEscupitajo=5;
    int     oldWalkDir = 1;

    override protected void Update()
    {
        base.Update();
        // Si no estamos empezados o terminados no hacemos nada

        if (!(GameManager.Instance.levelMgr.LevelStarted && !GameManager.Instance.levelMgr.LevelFinished))
        {
            return;
        }

        // Si está por primera vez establecemos la localizacion del anterior escupitajo
        if (lastSpitTime == 0.0f)
            lastSpitTime = Time.time;

        // lastSpitTime stays zero until the first running frame sets it, so the first spit comes
        // timerEscupitajo seconds later, which is 5 s with the default.
        if (lastSpitTime + timerEscupitajo < Time.time)
        {
            // Si está en posiciones validas
            if ((currentState == GkStates.WALKING) || (currentState == GkStates.IDLE))
            {
                spriteAnimator.Play("Spit", OnSpitAnimEnd, true);
                lastSpitTime = Time.time;

                // The walk direction is forced to 1 during the spit and restored in OnSpitAnimEnd.
                oldWalkDir = walkingDirection;
                walkingDirection = 1;
                SetState(GkStates.SPECIAL_MOVE);
            }
        }
	}

    void OnSpitAnimEnd()
    {
        Vector3 pos = new Vector3();
        Vector3 rot = new Vector3();

        // x moves size.x toward the centre and is then scaled by 0.7: at x = 2 with size.x = 1 it
        // gives 0.7, and at x = -2 it gives -0.7.
        pos.x = (gameObject.transform.position.x + size.x * (gameObject.transform.position.x >= 0 ? -1 : 1))*0.7f;
        pos.y = gameObject.transform.position.y + center.y;
        pos.z = SPIT_Z_POS;
        
        // Integer Random.Range excludes the max, so this is 0, 1 or 2, one per prefab.
        int escupitajo = Random.Range(0, 3);
        
        if(escupitajo == 0) {
            Instantiate(escupitajoPrefab1, pos, Quaternion.Euler(rot));
        }
        else if(escupitajo == 1) {                
            Instantiate(escupitajoPrefab2, pos, Quaternion.Euler(rot));
        }
        else {
            Instantiate(escupitajoPrefab3, pos, Quaternion.Euler(rot));
        }

        walkingDirection = oldWalkDir;
        SetState(GkStates.WALKING);
    }

    override protected void OnDrawGizmos()
    {
        base.OnDrawGizmos();

        // Dibujamos el centro
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(new Vector3(center.x , center.y, SPIT_Z_POS), new Vector3(size.x * 2, size.y * 2, 0));
    }
}
