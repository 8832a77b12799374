/*
 * Tests for the player's saved inventory: coins, unlocked levels, per-level goal and medal
 * records, power-up stock, the team of kickers, and bought kickers and outfits. NewGame points
 * PLAYER_DATA_PATH at a folder and then builds a Session, so calling it again with the same folder
 * starts a second game that reads what the first one left there. Each test calls NewGame before
 * touching GameManager.Instance or the static PurchasableKickers and PurchasableOutfits.
 */
using System;
using System.IO;
using Player;
using Xunit;

namespace Tests
{
	public class InventoryTests
	{
		// A fresh game: its own PlayerPrefs folder, then the start program
		internal static Session NewGame(string dataPath = null)
		{
			if (dataPath == null)
			{
				// A folder named with a fresh GUID is empty, so the new game has no earlier
				// progress to load.
				dataPath = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));
				Directory.CreateDirectory(dataPath);
			}
			// This is set before the Session is built, and the restart test reads it back to reuse
			// the same folder.
			Environment.SetEnvironmentVariable("PLAYER_DATA_PATH", dataPath);
			return new Session();
		}

		[Fact]
		public void InventoryIsKeptAcrossRestart()
		{
			NewGame();
			string dataPath = Environment.GetEnvironmentVariable("PLAYER_DATA_PATH");
			GameManager game = GameManager.Instance;
			game.AddCoins(100);
			game.UnlockLevel(2);
			// Records are stored at zero-based indices but read by level number, so index 0 comes
			// back through GetLevelGoalRecord(1).
			game.PlayerInventory.data.levelGoals[0] = 17;
			game.PlayerInventory.data.levelMedals[0] = (int) Medals.SILVER;
			game.PlayerInventory.data.powerUps[(int) PowerUpType.PARABOLA] = 7;
			game.kickers[0] = Kickers.L_Standard_3;
			game.kickers[2] = Kickers.L_ChicaPollo;
			// Only the team is saved by an explicit call here; the purchases below must be kept by
			// the purchase calls themselves.
			game.SaveKickers();
			Assert.True(PurchasableKickers.PurchaseKicker(Kickers.L_ChicaPollo));
			Assert.True(PurchasableOutfits.PurchaseOutfit(OutfitType.Red));
			PurchasableOutfits.ChangeSelectedOutfit(OutfitType.Red);

			NewGame(dataPath);
			game = GameManager.Instance;
			// The expected balance is computed from the two prices rather than fixed, so it holds
			// for any prices that both fit within 100 coins.
			Assert.Equal(100 - PurchasableKickers.GetKickerPrice(Kickers.L_ChicaPollo) - PurchasableOutfits.GetOutfitPrice(OutfitType.Red),
				game.PlayerInventory.data.coins);
			Assert.Equal(2, game.GetLastUnlockedLevel());
			Assert.Equal(17, game.GetLevelGoalRecord(1));
			Assert.Equal((int) Medals.SILVER, game.GetLevelMedalRecord(1));
			Assert.Equal(7, game.PlayerInventory.data.powerUps[(int) PowerUpType.PARABOLA]);
			// The team has five slots, and the slots that were never assigned read back as L_NONE.
			Assert.Equal(new[] { Kickers.L_Standard_3, Kickers.L_NONE, Kickers.L_ChicaPollo, Kickers.L_NONE, Kickers.L_NONE }, game.kickers);
			Assert.Equal(KickerState.Available, PurchasableKickers.GetKickerState(Kickers.L_ChicaPollo));
			Assert.Equal(OutfitType.Red, PurchasableOutfits.GetSelectedOutfit());
		}

		[Fact]
		public void FreshGameOpensLevelOneWithTheStandardKickers()
		{
			NewGame();
			GameManager game = GameManager.Instance;
			Assert.Equal(1, game.GetLastUnlockedLevel());
			Assert.False(game.IsLevelUnlocked(2));
			Assert.Equal(0, game.PlayerInventory.data.coins);
			Assert.All(game.kickers, k => Assert.Equal(Kickers.L_NONE, k));
			Assert.Equal(KickerState.Available, PurchasableKickers.GetKickerState(Kickers.L_Standard_4));
			Assert.Equal(KickerState.Purchasable, PurchasableKickers.GetKickerState(Kickers.L_Bailarina));
		}

		[Fact]
		public void UnlockingFollowsTheLevelsInOrder()
		{
			NewGame();
			GameManager game = GameManager.Instance;
			game.UnlockLevel(2);
			game.PlayerInventory.data.levelGoals[1] = 12;
			// Unlocking a level that is already open must leave its goal record of 12 untouched.
			game.UnlockLevel(2);
			Assert.Equal(12, game.GetLevelGoalRecord(2));
			// Level 4 is refused while level 2 is the last one open, because level 3 would be
			// skipped.
			game.UnlockLevel(4);
			Assert.Equal(2, game.GetLastUnlockedLevel());
			game.UnlockLevel(3);
			Assert.Equal(4, game.GetLastUnlockedLevel());
			// A level past MAX_LEVELS is ignored and leaves the last unlocked level at 4.
			game.UnlockLevel(GameManager.MAX_LEVELS + 1);
			Assert.Equal(4, game.GetLastUnlockedLevel());
		}

		[Fact]
		public void CoinsNeverGoBelowZero()
		{
			NewGame();
			GameManager game = GameManager.Instance;
			game.AddCoins(10);
			// Removing 25 from 10 stops at 0 instead of going to -15.
			game.RemoveCoins(25);
			Assert.Equal(0, game.PlayerInventory.data.coins);
			// With 0 coins, both purchases fail and spend nothing.
			Assert.False(PurchasableKickers.PurchaseKicker(Kickers.L_ChicaPollo));
			Assert.False(PurchasableOutfits.PurchaseOutfit(OutfitType.Red));
			Assert.Equal(0, game.PlayerInventory.data.coins);
		}
	}
}
