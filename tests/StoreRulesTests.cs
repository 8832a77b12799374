/*
 * Checks the coin rules of kicker and outfit purchases through PurchasableKickers and
 * PurchasableOutfits on a fresh game: a purchase short of coins fails and changes nothing, one
 * with enough coins deducts the price, and outfits unlock one after another.
 */
using Xunit;

namespace Tests
{
	public class StoreRulesTests
	{
		[Fact]
		public void KickerIsBoughtOnlyWithEnoughCoins()
		{
			InventoryTests.NewGame();
			GameManager game = GameManager.Instance;
			int price = PurchasableKickers.GetKickerPrice(Kickers.L_Vikingo);
			game.AddCoins(price - 1);
			Assert.False(PurchasableKickers.PurchaseKicker(Kickers.L_Vikingo));
			Assert.Equal(KickerState.Purchasable, PurchasableKickers.GetKickerState(Kickers.L_Vikingo));
			Assert.Equal(price - 1, game.PlayerInventory.data.coins);

			// price - 1 + 3 = price + 2 coins; the purchase takes the price and leaves 2.
			game.AddCoins(3);
			Assert.True(PurchasableKickers.PurchaseKicker(Kickers.L_Vikingo));
			Assert.Equal(KickerState.Available, PurchasableKickers.GetKickerState(Kickers.L_Vikingo));
			Assert.Equal(2, game.PlayerInventory.data.coins);
			// An owned kicker is not sold again
			game.AddCoins(price);
			Assert.False(PurchasableKickers.PurchaseKicker(Kickers.L_Vikingo));
			// The refused repurchase leaves all price + 2 coins.
			Assert.Equal(price + 2, game.PlayerInventory.data.coins);
		}

		[Fact]
		public void OutfitsAreBoughtInOrderWithEnoughCoins()
		{
			InventoryTests.NewGame();
			GameManager game = GameManager.Instance;
			Assert.Equal(OutfitState.Available, PurchasableOutfits.GetOutfitState(OutfitType.Classic));
			Assert.Equal(OutfitState.Purchasable, PurchasableOutfits.GetOutfitState(OutfitType.Red));
			// Only Classic is owned at start; Red can be bought, and Blue stays Blocked until Red
			// is owned.
			Assert.Equal(OutfitState.Blocked, PurchasableOutfits.GetOutfitState(OutfitType.Blue));

			int price = PurchasableOutfits.GetOutfitPrice(OutfitType.Red);
			game.AddCoins(price - 1);
			Assert.False(PurchasableOutfits.PurchaseOutfit(OutfitType.Red));
			Assert.Equal(OutfitState.Purchasable, PurchasableOutfits.GetOutfitState(OutfitType.Red));
			Assert.Equal(price - 1, game.PlayerInventory.data.coins);

			game.AddCoins(1);
			Assert.True(PurchasableOutfits.PurchaseOutfit(OutfitType.Red));
			// Exactly the price in coins is enough, and it leaves 0.
			Assert.Equal(0, game.PlayerInventory.data.coins);
			Assert.Equal(OutfitState.Available, PurchasableOutfits.GetOutfitState(OutfitType.Red));
			Assert.Equal(OutfitState.Purchasable, PurchasableOutfits.GetOutfitState(OutfitType.Blue));

			// Only an owned outfit can be worn
			PurchasableOutfits.ChangeSelectedOutfit(OutfitType.Blue);
			// Selecting Blue, which is only Purchasable, keeps Classic worn.
			Assert.Equal(OutfitType.Classic, PurchasableOutfits.GetSelectedOutfit());
			PurchasableOutfits.ChangeSelectedOutfit(OutfitType.Red);
			Assert.Equal(OutfitType.Red, PurchasableOutfits.GetSelectedOutfit());
		}
	}
}
