/*
 * Power-up pickup that reacts only to the first object entering its trigger. Outside the tutorial
 * it removes itself after lifetime seconds, and the score-changing types are first moved to a
 * random point inside the goal. On pickup it plays a sound. For the three shop power-ups it then
 * adds one to the player's stored count; for the others it shows score feedback and reports the
 * hit to its PowerUpManager. Finally it destroys itself.
 */
using UnityEngine;
using System.Collections;

public class PowerUpTrigger : MonoBehaviour
{
	public PowerUpType type;
	public static string[] sPwUpNames = new string[] {	string.Empty,
														"p_triple",
														"p_Gold",
														"p_Parabola",
														"p_Congelado",
														"p_Despejado",
														"p_hilera",
														"p_mas",
														"p_menos",
														string.Empty };

	/// <summary>
	/// Assigned from outside; while it is null, the non-shop types do nothing on pickup beyond the
	/// sound.
	/// </summary>
	public PowerUpManager pupManager
	{
		get;
		set;
	}

	private bool hit = false;
	public float lifetime = 5f;

	private void Awake()
	{
		if ( GameManager.Instance.levelMgr.tutorialMgr == null )
		{
			// The wait length is read when the coroutine starts here, so changing lifetime after
			// Awake has no effect.
			StartCoroutine( HandleDestruction() );
		}

		// type is read in Awake, so it must already be set on the prefab or instance.
		if ( type == PowerUpType.SUMA3 || type == PowerUpType.SUMA5 || type == PowerUpType.RESTA )
		{
			PositionInGoal();
		}
	}

	void OnTriggerEnter( Collider other )
	{
		if ( !hit )
		{
			hit = true;
			GameManager.Instance.levelMgr.audioManager.Play( GameManager.Instance.levelMgr.audioManager.GetSFX( (int)AudioFXLibrary.SFX.PowerUpHit ), Vector3.zero, false, 0.5f );

			if ( type == PowerUpType.CONGELACION || type == PowerUpType.DESPEJADO || type == PowerUpType.PARABOLA )
			{					
				//shop inventory
				GameManager.Instance.PlayerInventory.data.powerUps[ (int) type ]++;
				GameManager.Instance.levelMgr.uiManager.pUpStore.UpdateLabels();
			} else
			{
				if ( pupManager != null )
				{
					switch( type )
					{
					case PowerUpType.SUMA3:
						GameManager.Instance.levelMgr.FeedbackGoalAchieved( transform.position, 3 );
						break;
					case PowerUpType.RESTA:
						GameManager.Instance.levelMgr.FeedbackGoalAchieved( transform.position, -3 );
						break;
					case PowerUpType.SUMA5:
						GameManager.Instance.levelMgr.FeedbackGoalAchieved( transform.position, 5 );
						break;
					}

					pupManager.OnHittingPowerUp( type );
					if ( GameManager.Instance.levelMgr.tutorialMgr != null )
					{
						GameManager.Instance.levelMgr.tutorialMgr.PwUpPicked();
					}
				}
			}
			// Cancels the pending timed destruction before the object is destroyed.
			StopAllCoroutines();


			NGUITools.Destroy(this.gameObject);
			Destroy( gameObject );


		}
	}

	IEnumerator HandleDestruction()
	{
		yield return new WaitForSeconds( lifetime );
		// Unity's overloaded comparison makes this false once the object has been destroyed.
		if ( this != null )
		{
			Destroy( gameObject );
		}
	}

	void PositionInGoal()
	{
		GameObject goal = GameObject.FindGameObjectWithTag( "Goal" );
		Vector3 posG = goal.collider.bounds.center;
		Vector3 posTrigger = transform.position;
		// Inset by 0.25 from each side: a goal centred at x 0 with extent 3 gives x between -2.75
		// and 2.75. z is left unchanged.
		posTrigger.x = UnityEngine.Random.Range( posG.x - goal.collider.bounds.extents.x + 0.25f, posG.x + goal.collider.bounds.extents.x - 0.25f );
		posTrigger.y = UnityEngine.Random.Range( posG.y - goal.collider.bounds.extents.y + 0.25f, posG.y + goal.collider.bounds.extents.y - 0.25f );
		transform.position = posTrigger;
	}
}
