/*
 * Goalkeeper that periodically enters a special move while the level runs and plays its jump
 * animation three times. It then launches a fire shot from one side of the area toward the other
 * before resuming its walk in the saved direction.
 */
using UnityEngine;

public class Demonio : GoalKeeperBehavior {

    public GameObject FuegoPrefab;

    private float lastFireTime;
    public float timerFuego=5;

    /// <summary>
    /// The spawn points mirror each other on x; each shot's destination is the x of the opposite
    /// point, so a shot from +2 heads to -2 and vice versa.
    /// </summary>
    private Vector3 pos1 = new Vector3(+2.0f, 0, 2.0f);
    private Vector3 pos2 = new Vector3(-2.0f, 0, 2.0f);

    int     oldWalkDir = 1;

    override protected void Update()
    {
        base.Update();
        // Si no estamos empezados o terminados no hacemos nada

        if (!(GameManager.Instance.levelMgr.LevelStarted && !GameManager.Instance.levelMgr.LevelFinished))
        {
            return;
        }

        // Si está por primera vez establecemos el momento del anterior fuego
        if (lastFireTime == 0.0f)
            lastFireTime = Time.time;

        if (lastFireTime + timerFuego < Time.time)
        {
            // Si está en posiciones validas
            if ((currentState == GkStates.WALKING) || (currentState == GkStates.IDLE))
            {
                SetState(GkStates.SPECIAL_MOVE);
                spriteAnimator.Play("Idle_JumpUp", null, true);
                // The first Play clears the queue with a null callback, and the next two are
                // queued behind it with OnFireAnimEnd on the last. The callbacks dequeue as null,
                // null, then OnFireAnimEnd, so the fire comes after three full passes.
                spriteAnimator.Play("Idle_JumpUp", null, false);
                spriteAnimator.Play("Idle_JumpUp", OnFireAnimEnd, false);
                lastFireTime = Time.time;

                oldWalkDir = walkingDirection;
                walkingDirection = 1;
            }
        }
 
	}

    void OnFireAnimEnd()
    {
        int fuego = Random.Range(0, 2);

        if(fuego == 0) {
            GameObject fireShot = Instantiate(FuegoPrefab, pos1, Quaternion.identity) as GameObject;
            Fuego fire = fireShot.GetComponent<Fuego>();
            fire.destination = pos2.x;
        }
        else {                
            GameObject fireShot = Instantiate(FuegoPrefab, pos2, Quaternion.identity) as GameObject;
            Fuego fire = fireShot.GetComponent<Fuego>();
            fire.destination = pos1.x;
        }
        
        walkingDirection = oldWalkDir;
        SetState(GkStates.WALKING);
    }


}
