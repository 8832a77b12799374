/*
 * On the first trigger contact, launches each child as its own ball and then destroys itself.
 */
using UnityEngine;

public class Hilera : MonoBehaviour
{
	private bool gotHit = false;

	void OnTriggerEnter( Collider other )
	{

		if ( gotHit == false )
		{
			gotHit = true;
			// Children inherit the hitter's speed; a speed of zero is replaced by 10.
			float vel = other.rigidbody.velocity.magnitude;

			if ( vel == 0f )
			{
				Debug.Log( "Adjusting automatically velocity" );
				vel = 10f;
			}

			while( transform.childCount > 0 )
			{
				// The integer overload of Random.Range is used, so pitch and yaw are whole degrees
				// from -45 to 44.
				float dX = UnityEngine.Random.Range( -45, 45 );
				float dY = UnityEngine.Random.Range( -45, 45 );
				Quaternion q = Quaternion.Euler( dX, dY, 0f );
				Vector3 initFwd = q * Vector3.forward;

				Transform child = transform.GetChild(0);
				GameManager.Instance.levelMgr.SingleBall( child.gameObject, initFwd, vel);
				// Detaching the child lowers childCount, which ends the loop.
				child.parent = null;
			}

			Destroy( gameObject );
		}
	}
}
