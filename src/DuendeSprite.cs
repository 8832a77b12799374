using UnityEngine;

public class DuendeSprite : MonoBehaviour {

	public static Duende duendeRoot{ get; set;}

	void OnCollisionEnter () {

		if (duendeRoot.activeChildren > 1) {
			Destroy (gameObject);

			duendeRoot.activeChildren--;

			// If the duende had the maximum number of sprites
			if (duendeRoot.activeChildren == 4)
				duendeRoot.lastSpawnTime = Time.time;
		}
	}

}
