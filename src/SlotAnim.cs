/*
 * Animates one slot reel by shifting the material's texture offset across a grid atlas of
 * numOfCols by numOfRows cells. Flip shows random cells for 8 seconds, then stores the last pick
 * in result and sets finished, which callers poll.
 */
using UnityEngine;
using System.Collections;

public class SlotAnim : MonoBehaviour
{
	public int numOfOptions = 5;
	public int numOfCols = 4;
	public int numOfRows = 3;
	
	float colSize;
	float rowSize;
	
	public bool finished{
		set;
		get;
	}
	
	public int result{
		set;
		get;
	}
	
	public float roundedOffset{
		set; 
		get;
	}
	
	void Start ()
	{
		colSize = 1f / numOfCols;
		rowSize = 1f / numOfRows;
		
		finished = false;
		result = -1;
	}
	
	public IEnumerator Flip ()
	{
		float startTime = Time.time;
		int oldRand, rand;
		oldRand = rand = -1;
        while (Time.time < startTime + 8)
		{
            // Rerolls until the cell differs from the last one, so every tick changes the picture.
            // numOfOptions must be at least 2.
            do
            {
                rand = UnityEngine.Random.Range(0, numOfOptions);
            }
            while (rand == oldRand);

            oldRand = rand;

            // Cells count left to right, top row first. With 4 columns and 3 rows, cell 5 gives
            // col 1, row 1, offset (0.25, 0.333).
            int col = rand % numOfCols;
            int row = rand / numOfCols;

            renderer.material.SetTextureOffset("_MainTex", new Vector2(col * colSize, 1 - (row + 1) * rowSize));

            if (Time.time < startTime + 5)
				yield return new WaitForSeconds(0.2f);
			else
				yield return new WaitForSeconds(0.4f);
        }

        result = rand;
        finished = true;
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	float Slerp (float startTime, float origin, float end, float duration)
	{
		// Calculate how far through the animation we are
		float v = (Time.time - startTime) / duration;
		// Clamp t to 100%
		v = Mathf.Min (v, 1);
		// Use cosine to vary between -1 and 1
		float t = Mathf.Cos (v * Mathf.PI);
		// Covert to be between 0 and 1 Where 1 is the target position
		t = 1 - (t + 1) * 0.5f;
		if (t > 0.9)
			t = 1;
		
		// Calculate the new absolute postition
		return origin + t * (end - origin);
	}
}
