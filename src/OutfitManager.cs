/*
 * Runs the outfit menu with two values: currentOutfit, the outfit that is worn and stored through
 * PurchasableOutfits, and tempOutfit, the outfit being previewed. Tapping an outfit calls
 * SetTempOutfit, which highlights its button and shows Select for an owned outfit or Buy with the
 * price for a purchasable one. Selecting or buying moves the preview into current through
 * SetCurrentOutfit.
 */
using UnityEngine;

public class OutfitManager : MonoBehaviour {
	public UISprite SelectedSprite;
	public GameObject BuyButton;
	public GameObject SelectButton;
	public UILabel costLabel;
	public UILabel totalCoins;
	
	private OutfitType currentOutfit;
	private OutfitType tempOutfit;
	
	// Use this for initialization
	void Start () 
	{
		// Sets the saved outfit as the preview before committing it, so current and temp match and
		// neither Select nor Buy shows.
		SetTempOutfit(PurchasableOutfits.GetSelectedOutfit(), null);
		SetCurrentOutfit();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void SetCurrentOutfit()
	{
		currentOutfit = tempOutfit;
		// Running the preview again with the new current hides both buttons and clears the
		// highlights.
		SetTempOutfit(currentOutfit, null);
		
		SelectedSprite.spriteName = currentOutfit.ToString();
		SelectedSprite.MakePixelPerfect();
		
		PurchasableOutfits.ChangeSelectedOutfit(currentOutfit);
	}
	
	public void SetTempOutfit(OutfitType newType, OutfitButton button)
	{
		tempOutfit = newType;
		
		DeselectOutfits();
		
		if(button != null)
			button.SelectButton();
		
		// Neither button applies to the outfit already worn.
		if(tempOutfit == currentOutfit)
		{
			NGUITools.SetActiveSelf(SelectButton, false);
			NGUITools.SetActiveSelf(BuyButton, false);
		}
		else 
		{
			// A blocked outfit can be neither selected nor bought.
			NGUITools.SetActiveSelf(SelectButton, false);
			NGUITools.SetActiveSelf(BuyButton, false);
			if(PurchasableOutfits.GetOutfitState(tempOutfit) == OutfitState.Available)
			{
				NGUITools.SetActiveSelf(SelectButton, true);
				NGUITools.SetActiveSelf(BuyButton, false);
			}
			
			if(PurchasableOutfits.GetOutfitState(tempOutfit) == OutfitState.Purchasable)
			{
				costLabel.text = PurchasableOutfits.GetOutfitPrice(tempOutfit).ToString();
				NGUITools.SetActiveSelf(SelectButton, false);
				NGUITools.SetActiveSelf(BuyButton, true);
			}
		}
	}
	
	public void BuySelected()
	{
		// When this returns true the outfit becomes current, the buttons refresh their bought look
		// and the coin label updates. When it returns false, the not-enough-money prompt runs.
		if(PurchasableOutfits.PurchaseOutfit(tempOutfit))
		{
			SetCurrentOutfit();
			

			SetBoughtOutfits();
			totalCoins.text = GameManager.Instance.PlayerInventory.data.coins.ToString(); 
		}
		else
		{
			InAppPurchase.NotEnoughMoney();
		}
	}
	
	public void DeselectOutfits()
	{
		OutfitButton[] buttons = gameObject.GetComponentsInChildren<OutfitButton>();
		
		for(int i =0; i < buttons.Length; i++)
		{
			buttons[i].DeselectButton();
		}
	}
	
	public void SetBoughtOutfits()
	{		
		OutfitButton[] buttons = gameObject.GetComponentsInChildren<OutfitButton>();
		
		for(int i =0; i < buttons.Length; i++)
		{
			buttons[i].SetBoughtOutfit();
		}
	}
}
