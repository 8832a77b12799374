/// <summary>
/// Outfits kept in the player inventory: the selected one, the state of each, prices and purchases with coins.
/// </summary>
public static class PurchasableOutfits
{
	// Prices in coins by OutfitType
	private static readonly int[] prices = new int[] { 0, 20, 40, 60, 80, 100, 130, 160, 200, 250, 300 };

	public static OutfitType GetSelectedOutfit()
	{
		return (OutfitType) GameManager.Instance.PlayerInventory.data.selectedOutfit;
	}

	public static void ChangeSelectedOutfit(OutfitType outfit)
	{
		if (GetOutfitState(outfit) != OutfitState.Available)
			return;

		GameManager.Instance.PlayerInventory.data.selectedOutfit = (int) outfit;
		GameManager.Instance.SaveData();
	}

	/// <summary>
	/// The first outfit is always owned; the others can be bought in order, one after the other.
	/// </summary>
	public static OutfitState GetOutfitState(OutfitType outfit)
	{
		if (outfit == OutfitType.Classic || GameManager.Instance.PlayerInventory.data.outFits[(int) outfit] == (int) OutfitState.Available)
			return OutfitState.Available;

		return GetOutfitState(outfit - 1) == OutfitState.Available ? OutfitState.Purchasable : OutfitState.Blocked;
	}

	public static int GetOutfitPrice(OutfitType outfit)
	{
		return prices[(int) outfit];
	}

	/// <summary>
	/// Buys a purchasable outfit with coins.
	/// </summary>
	/// <returns><c>true</c> if the outfit was bought; <c>false</c> if it cannot be bought or there are too few coins.</returns>
	public static bool PurchaseOutfit(OutfitType outfit)
	{
		if (GetOutfitState(outfit) != OutfitState.Purchasable)
			return false;

		int price = GetOutfitPrice(outfit);
		if (GameManager.Instance.PlayerInventory.data.coins < price)
			return false;

		GameManager.Instance.PlayerInventory.data.outFits[(int) outfit] = (int) OutfitState.Available;
		GameManager.Instance.RemoveCoins(price);
		return true;
	}
}
