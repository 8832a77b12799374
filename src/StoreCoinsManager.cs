/*
 * Shows the coin total in the store and fills each child CoinsPacket's price label once in-app
 * prices are known. Update polls GetPurchasableItems until it returns entries, then stops polling.
 * Purchase registers the UI callback before starting the purchase. On success, the label either
 * counts up through IncrementMoney or jumps straight to the new total. Every UpdateCoinsAmmount in
 * the scene is then refreshed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StoreCoinsManager : MonoBehaviour 
{	
	private bool initialized = false;
	public UILabel totalCoins;
	
	void Start ()
	{
	}

	public void Initialize()
	{
		totalCoins.text = GameManager.Instance.PlayerInventory.data.coins.ToString();	
	}	
	
	void Update()
	{
		if (!initialized)
		{	
			Dictionary<InAppPurchase.EProductType,string> prices = InAppPurchase.GetPurchasableItems();
			if (prices.Count > 0)
			{
				CoinsPacket[] packets = gameObject.GetComponentsInChildren<CoinsPacket>();
				for (int i = 0 ; i < packets.Length; i++)
					packets[i].priceLabel.text = prices[packets[i].productType];

				initialized = true;
			}
		}
	}
	

	
	public void Purchase(InAppPurchase.EProductType productType)
	{
		InAppPurchase.RegisterUICallback(new InAppPurchase.DUICallBack(UIPurchaseCallBack));
		InAppPurchase.PurchaseItem(productType);
	}
	
	void UIPurchaseCallBack(InAppPurchase.EPurchaseResult result, InAppPurchase.EProductType productType, string description)
	{
		if (result == InAppPurchase.EPurchaseResult.SUCCESS)
		{
			// WaitForSeconds runs on scaled time, so with timeScale at 0 the counting coroutine
			// would never advance; paused purchases update the label directly.
			if (Time.timeScale > 0) {
				StartCoroutine(IncrementMoney(InAppPurchase.GetCoinsByProduct(productType)));
			}
			else {
				totalCoins.text = (int.Parse(totalCoins.text) + InAppPurchase.GetCoinsByProduct(productType)).ToString();				
				GameObject[] objs = FindObjectsOfType(typeof(GameObject)) as GameObject[];
				foreach (GameObject go in objs)
	            {
					UpdateCoinsAmmount[] ucas = go.GetComponentsInChildren<UpdateCoinsAmmount>(true);
	                foreach (UpdateCoinsAmmount uca in ucas)
	                    uca.UpdateAmmount();
	            }
			}
		}
	}

	IEnumerator IncrementMoney(int coins)
	{
		int addedCoins = 0;
		float sleepTime = 0.02f;
		// Example: 100 coins gives a step of 6; the loop runs 16 times, to 96, then the label is
		// set to the exact total.
		int increment =  coins / 15;
		int beforeCoins = int.Parse(totalCoins.text);
		AudioSource coinsFX = GameManager.Instance.AudioManager.Play(GameManager.Instance.AudioManager.GetSFX((int)AudioFXLibrary.SFX.Coin), Vector3.zero, true);
		while (addedCoins + increment < coins)
		{
			addedCoins += increment;
			totalCoins.text = (int.Parse(totalCoins.text) + increment).ToString ();	
			yield return new WaitForSeconds(sleepTime);
		}
		// The final total is recomputed from the starting value, so any remainder from the integer
		// steps is added here.
		totalCoins.text = (beforeCoins + coins).ToString ();
		GameManager.Instance.AudioManager.Stop(coinsFX);
		// Blinks the label three times, 0.05 s off and 0.05 s on.
		for (int i = 0; i < 3; i++)
		{	
			totalCoins.alpha = 0;
			yield return new WaitForSeconds (0.05f);
			totalCoins.alpha = 1;
			yield return new WaitForSeconds (0.05f);
		}
		GameObject[] objs = FindObjectsOfType(typeof(GameObject)) as GameObject[];
		foreach (GameObject go in objs)
        {
			UpdateCoinsAmmount[] ucas = go.GetComponentsInChildren<UpdateCoinsAmmount>(true);
            foreach (UpdateCoinsAmmount uca in ucas)
                uca.UpdateAmmount();
        }
	}
}
