/// <summary>
/// State and price of each kicker, kept in the player inventory, and its purchase with coins.
/// </summary>
public static class PurchasableKickers
{
	// Prices in coins by Kickers (the standard kickers are free)
	private static readonly int[] prices = new int[] {
		5, 50, 60, 70, 80, 90, 100, 110, 120, 130, 140, 150, 160, 170, 180, 190, 200, 210,
		0, 0, 0, 0 };

	public static KickerState GetKickerState(Kickers kicker)
	{
		return (KickerState) GameManager.Instance.PlayerInventory.data.kickers[(int) kicker];
	}

	public static void ChangeKickerState(Kickers kicker, KickerState state)
	{
		GameManager.Instance.PlayerInventory.data.kickers[(int) kicker] = (int) state;
		GameManager.Instance.SaveData();
	}

	public static int GetKickerPrice(Kickers kicker)
	{
		return prices[(int) kicker];
	}

	/// <summary>
	/// Buys a purchasable kicker with coins.
	/// </summary>
	/// <returns><c>true</c> if the kicker was bought; <c>false</c> if it cannot be bought or there are too few coins.</returns>
	public static bool PurchaseKicker(Kickers kicker)
	{
		if (kicker == Kickers.L_NONE || GetKickerState(kicker) != KickerState.Purchasable)
			return false;

		int price = GetKickerPrice(kicker);
		if (GameManager.Instance.PlayerInventory.data.coins < price)
			return false;

		GameManager.Instance.RemoveCoins(price);
		ChangeKickerState(kicker, KickerState.Available);
		return true;
	}
}
