/*
 * A button in the outfit list. It shows its outfit's shirt sprite, fades it out while the outfit
 * is blocked, and on a tap without a drag passes its type and itself to
 * OutfitManager.SetTempOutfit.
 */
using UnityEngine;

public class OutfitButton : MonoBehaviour 
{
	public OutfitType type;
	public UISprite shirtSprite;
	public UISprite background;

	Color origBgColor;
	public OutfitManager manager;
	
	bool dragging;

	// Use this for initialization
	void Awake () 
	{
		// The original colour is saved here so that DeselectButton can restore it.
		origBgColor = background.color;
	}

	void Start () 
	{
		// The sprite name must match the OutfitType name.
		shirtSprite.spriteName = type.ToString();
		shirtSprite.MakePixelPerfect();

		SetBoughtOutfit();
	}
	
	// Update is called once per frame
	void Update () {

	}

	void OnDrag()
	{
		dragging = true;
	}

	void OnPress(bool isPressed)
	{
		if(!isPressed)
		{
			if(!dragging)
				SetState();
			// Every release clears the drag flag, so only a clean tap selects.
			dragging = false;
		}
	}

	void SetState()
	{
		manager.SetTempOutfit(type, this);
	}

	public void DeselectButton(){
		background.color = origBgColor;
	}

	public void SelectButton(){
		background.color = new Color(1f, 0.815f, 0f);
	}

	public void SetBoughtOutfit(){
		// Blocked outfits are drawn at 0.2 alpha and all others fully opaque.
		if(PurchasableOutfits.GetOutfitState(type) == OutfitState.Blocked)
			shirtSprite.alpha = 0.2f;
		else
			shirtSprite.alpha = 1.0f;
	}
}
