/*
 * Counts how many unlocked levels reached each medal tier and shows the totals next to the
 * player's coin count. Counts are rebuilt from zero on every enable.
 */
using UnityEngine;

public class MedalRecords : MonoBehaviour
{
    public UILabel[] RecordLabels;
    private int[] aRecordCount;
	public UILabel totalCoins;

	private int bronceMedals;
	private int silverMedals;
	private int goldMedals;

    private void Awake()
    {
        // One counter per label, so this array is sized in Awake, before OnEnable uses it.
        aRecordCount = new int[RecordLabels.Length];
    }

    private void OnEnable()
    {
        int medalRecord = 0;

        for (int i = 0; i < aRecordCount.Length; ++i)
            aRecordCount[i] = 0;

        for (int i = 1; i <= GameManager.Instance.GetLastUnlockedLevel(); ++i)
        {
            // The record is capped at (int)Medals.GOLD, so the inner loop never indexes past that
            // tier.
            medalRecord = Mathf.Min((int)Medals.GOLD, GameManager.Instance.GetLevelMedalRecord(i));

            // A record counts for every tier up to it: a level whose record is 2 adds one to slot
            // 0 and slot 1.
            for (int j = 0; j < medalRecord; ++j)
                aRecordCount[j]++;
        }

        for (int i = 0; i < RecordLabels.Length; ++i)
        {
            RecordLabels[i].text = aRecordCount[i].ToString();
        }

		totalCoins.text = GameManager.Instance.PlayerInventory.data.coins.ToString();
    }
}
