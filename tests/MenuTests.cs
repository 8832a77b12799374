/*
 * Drives the start program through a Session that takes text commands (wait, tap, drag, show,
 * alert, load, background) and returns what it printed, then checks that text together with the
 * GameManager singleton's state. Each test instance points PLAYER_DATA_PATH at a newly created
 * temporary folder and sets LANG to US English, so the player starts with no saved data and
 * English texts; Dispose puts LANG back. Calling Start again on the same instance stands for a
 * restart over the same saved data. Static switches and LANG are set before the session steps that
 * read them.
 */
using System;
using System.IO;
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The start and the main menu's jobs, tried through the start program as a new player would.
	/// </summary>
	public class MenuTests : IDisposable
	{
		/// <summary>
		/// Kept so Dispose can restore it, since each test overrides LANG for the whole process.
		/// </summary>
		readonly string lang = Environment.GetEnvironmentVariable("LANG");
		/// <summary>
		/// A fresh folder per test instance; xUnit builds a new instance for each test, so no test
		/// sees another's saved data.
		/// </summary>
		readonly string data = Directory.CreateTempSubdirectory("menu").FullName;

		public MenuTests()
		{
			Environment.SetEnvironmentVariable("PLAYER_DATA_PATH", data);
			Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
		}

		public void Dispose()
		{
			Environment.SetEnvironmentVariable("LANG", lang);
		}

		/// <summary>Starts the game and waits out the splash.</summary>
		static Session Start(out string printed)
		{
			Session s = new Session();
			// Three seconds outlast the splash: after one second it still covers the menu, after
			// three the menu buttons are shown, as the first test checks.
			printed = s.Run("wait 3");
			return s;
		}

		static GameManager Game { get { return GameManager.Instance; } }

		[Fact]
		public void StartShowsTheSplashThenTheMainMenuWithMusic()
		{
			Session s = new Session();
			// One second in, the splash is still up and the music has not started.
			string early = s.Run("wait 1", "show");
			Assert.Contains("scene: MainMenu", early);
			Assert.Contains("music: stopped", early);
			Assert.Contains("NOTIFICATION: in 604800 s", early);
			Assert.NotNull(Session.Find("Main Menu/Splash Anima"));
			// Two more seconds bring the menu with its music at volume 0.40 and remove the splash
			// object.
			string shown = s.Run("wait 2", "show");
			Assert.Contains("music: playing, volume 0.40", shown);
			Assert.Contains("buttons: Btn_Play, Btn_Options", shown);
			Assert.Null(Session.Find("Splash Anima"));
			Assert.Equal("Level", Game.GetLocalizedString(LocalizedID.Level));
			Assert.True(Game.IsLevelUnlocked(1));
			Assert.False(Game.IsLevelUnlocked(2));
		}

		[Fact]
		public void LevelSelectShowsRecordsAndLoadsAnOpenLevel()
		{
			Session s = Start(out _);
			// Record arrays are zero-based while level numbers start at 1, so index 0 is level 1,
			// as the level 1 line below shows.
			Game.PlayerInventory.data.levelGoals[0] = 7;
			Game.PlayerInventory.data.levelMedals[0] = (int)Medals.GOLD;
			Game.UnlockLevel(2);
			Game.UnlockLevel(3);
			PurchasableKickers.ChangeKickerState(Kickers.L_ChicaPollo, KickerState.Achieved);
			string shown = s.Run("tap Btn_Play", "show");
			Assert.Contains("level 1: open, record 7, Medal_Gold, kicker -", shown);
			Assert.Contains("level 2: open, record 0, -, kicker -", shown);
			// The trailing newline makes the kicker name match exactly, so a longer name beginning
			// with L_ChicaPollo would fail.
			Assert.Contains("level 3: last unlocked, record 0, Medal_Last, kicker L_ChicaPollo\n", shown);
			// A locked level shows its kicker under the _gray name.
			Assert.Contains("level 4: locked, record 0, Medal_Locked, kicker L_Vikingo_gray", shown);
			// Tapping locked level 4 must neither change the scene nor open the loading preview.
			s.Run("tap 4");
			Assert.Equal("MainMenu", Application.loadedLevelName);
			Assert.Null(Session.Find("LoadingPreview"));
			s.Run("tap 2");
			Assert.Equal("Lvl_002", Application.loadedLevelName);
			Assert.Equal(2, Game.CurrentLevel);
		}

		[Fact]
		public void NewPlayerStartsLevelOneWithItsTutorial()
		{
			Session s = Start(out _);
			s.Run("tap Btn_Play", "tap 1", "wait 1");
			Assert.Equal("Tutorial_Ball", Application.loadedLevelName);
		}

		[Fact]
		public void LevelButtonChoosesTheTutorialOfItsOwnLevel()
		{
			Session s = Start(out _);
			Game.UnlockLevel(2);
			Game.UnlockLevel(3);
			// With CurrentLevel at 3, level 1 opens directly while level 3 still leads to the
			// store tutorial, so the tutorial follows the tapped button.
			Game.CurrentLevel = 3;
			s.Run("tap Btn_Play", "tap 1", "wait 1");
			Assert.Equal("Lvl_001", Application.loadedLevelName);
			// Back in the menu, the same three-second wait as at a fresh start is needed before
			// the level buttons can be tapped.
			s.Run("load MainMenu", "wait 3", "tap Btn_Play", "tap 3", "wait 1");
			Assert.Equal("Tutorial_Store", Application.loadedLevelName);
		}

		[Fact]
		public void ScrollButtonsAndDragsPageTheLevels()
		{
			Session s = Start(out _);
			// Page 2 begins with level 6, so pages hold five levels and six pages give thirty; the
			// arrows are dim only on the first or last page.
			Assert.Contains("page: 2/6, dot 2, arrows lit/lit\nlevel 6:", s.Run("tap Btn_Play", "tap Btn_Next", "show"));
			Assert.Contains("page: 3/6", s.Run("tap Btn_Next", "show"));
			Assert.Contains("page: 2/6", s.Run("tap Btn_Prev", "show"));
			Assert.Contains("page: 1/6, dot 1, arrows dim/lit", s.Run("drag 1 6", "show"));
			Assert.Contains("page: 4/6, dot 4, arrows lit/lit", s.Run("drag 16 1", "show"));
			// the last page recenters on its fourth level, 29
			Assert.Contains("page: 6/6, dot 6, arrows lit/dim", s.Run("tap Btn_Next", "tap Btn_Next", "show"));
			// The centered object's name is the level number shown in the middle of the last page.
			Assert.Equal("29", UnityEngine.Object.FindObjectOfType<ScrollButton>().Center.centeredObject.name);
			Assert.Equal("MainMenu", Application.loadedLevelName);
		}

		[Fact]
		public void ContinuePlaysTheLastUnlockedLevel()
		{
			Session s = Start(out _);
			for (int level = 2; level <= 6; level++)
				Game.UnlockLevel(level);
			// Continue hides Btn_Home at once and a second later loads the highest unlocked level,
			// here 6, which also becomes CurrentLevel.
			s.Run("tap Btn_Play", "tap Btn_Continue");
			Assert.Null(Session.Find("Btn_Home"));
			s.Run("wait 1");
			Assert.Equal("Lvl_006", Application.loadedLevelName);
			Assert.Equal(6, Game.CurrentLevel);
		}

		[Fact]
		public void OptionsAreKeptOverARestart()
		{
			Session s = Start(out _);
			// Music and effects are both turned off; only the music icon is checked here.
			Assert.Contains("icons: Music Off\n", s.Run("tap Btn_Options", "tap Btn_Music", "tap Btn_Effects", "show"));
			Assert.False(Game.MusicsEnabled);
			// A second Start over the same data folder stands for a restart; the two volumes of
			// 0.00 show both settings were saved.
			s = Start(out _);
			Assert.Contains("music: playing, volume 0.00; ui sounds volume 0.00", s.Run("show"));
			Assert.Contains("icons: Music Off\n", s.Run("tap Btn_Options", "show"));
			Assert.Contains("music: playing, volume 0.40", s.Run("tap Btn_Music", "show"));
		}

		[Fact]
		public void OutfitsPreviewBuyAndSelect()
		{
			Session s = Start(out _);
			Game.AddCoins(50);
			// With 50 coins, previewing Red (price 20) offers Btn_Buy while the worn outfit stays
			// Classic.
			string shown = s.Run("tap Btn_Outfits", "tap Red", "show");
			Assert.Contains("Price: 20", shown);
			Assert.Contains("buttons: Btn_Buy, Btn_Back", shown);
			Assert.Contains("outfit worn: Classic, previewed: Red", shown);
			// Blue offers only Btn_Back because it stays Blocked until Red is owned.
			Assert.Contains("buttons: Btn_Back\n", s.Run("tap Blue", "show"));
			shown = s.Run("tap Red", "tap Btn_Buy", "show");
			Assert.Contains("outfit worn: Red, previewed: -", shown);
			// 50 - 20 = 30 coins remain; Blue then costs more than 30, so the alert appears and
			// Blue stays Purchasable.
			Assert.Contains("Coins: 30", shown);
			Assert.Contains("ALERT: Not enough coins", s.Run("tap Blue", "tap Btn_Buy"));
			Assert.Equal(OutfitState.Purchasable, PurchasableOutfits.GetOutfitState(OutfitType.Blue));
			Assert.Contains("buttons: Btn_Select", s.Run("alert Continue", "tap Classic", "show"));
			s.Run("tap Btn_Select");
			Assert.Equal(OutfitType.Classic, PurchasableOutfits.GetSelectedOutfit());
			s.Run("tap Red", "tap Btn_Select");
			// After Red is selected again, a restart keeps both the selected outfit and the 30
			// coins.
			s = Start(out _);
			Assert.Equal(OutfitType.Red, PurchasableOutfits.GetSelectedOutfit());
			Assert.Equal(30, Game.PlayerInventory.data.coins);
		}

		[Fact]
		public void KickersWearTheSelectedOutfitInALevel()
		{
			Session s = Start(out _);
			// Grants Red directly in the inventory array, indexed by the OutfitType value, instead
			// of buying it.
			Game.PlayerInventory.data.outFits[(int)OutfitType.Red] = (int)OutfitState.Available;
			s.Run("tap Btn_Outfits", "tap Red", "tap Btn_Select", "tap Btn_Back");
			string shown = s.Run("load Lvl_002", "wait 1", "tap PlayButton", "wait 5", "show");
			// The kicker's texture name carries the selected outfit.
			Assert.Contains("kicker: L_Standard_1, texture Red_004x004\n", shown);
		}

		[Fact]
		public void TrophyRoomCountsMedalsAndPlaysAchievedKickers()
		{
			Session s = Start(out _);
			Game.UnlockLevel(2);
			Game.UnlockLevel(3);
			// Gold, Bronze and Silver on levels 1 to 3 give Bronze 3, Silver 2 and Gold 1, so each
			// count includes the better medals.
			Game.PlayerInventory.data.levelMedals[0] = (int)Medals.GOLD;
			Game.PlayerInventory.data.levelMedals[1] = (int)Medals.BRONZE;
			Game.PlayerInventory.data.levelMedals[2] = (int)Medals.SILVER;
			Game.AddCoins(12);
			PurchasableKickers.ChangeKickerState(Kickers.L_Ninja, KickerState.Achieved);
			PurchasableKickers.ChangeKickerState(Kickers.L_Robot, KickerState.Available);
			string shown = s.Run("tap Btn_Trophies", "show");
			Assert.Contains("Bronze Medals: 3", shown);
			Assert.Contains("Silver Medals: 2", shown);
			Assert.Contains("Gold Medals: 1", shown);
			Assert.Contains("Coins: 12", shown);
			// Only the Achieved kicker gets the star, and only it plays its video when tapped; the
			// Available one shows nothing.
			Assert.Contains("hall of fame: L_Ninja (star), L_Robot\n", shown);
			Assert.Contains("VIDEO: Kickers/L_Ninja.mp4", s.Run("tap L_Ninja/CHAR"));
			Assert.DoesNotContain("VIDEO", s.Run("tap L_Robot/CHAR"));
		}

		[Fact]
		public void CoinStoreShowsBillingPricesAndAnUnpaidPurchaseAddsNothing()
		{
			Session s = Start(out _);
			// Without a connection the store refuses to open, so the rest can only run online.
			if (!NetCom.HasInternetConnection())
			{
				Assert.Contains("ALERT: Store | No Internet connection", s.Run("tap Btn_Coins"));
				Assert.Null(Session.Find("Coin Store"));
				return;
			}
			// Set before the store opens so pack amounts are doubled: Pack_100 shows 200 and
			// Pack_5000 shows 10000.
			NotificationsManager.doubleBoughtCoins = true;
			string shown = s.Run("tap Btn_Coins", "show");
			Assert.Contains("Pack_100/Price: $0.99\nPack_100/Amount: 200\nPack_100/Promo: x2", shown);
			Assert.Contains("Pack_5000/Amount: 10000", shown);
			Assert.Null(Session.Find("Home"));
			// Payments end cancelled unless TestPaymentsSucceed is set, so this purchase adds no
			// coins.
			Assert.Contains("BILLING: coins.c200 cancelled", s.Run("tap Pack_100", "wait 1"));
			Assert.Equal(0, Game.PlayerInventory.data.coins);
			// Reset in finally so a failing step cannot leave payments succeeding for later tests;
			// Pack_250 doubled gives 500 coins.
			Unibiller.TestPaymentsSucceed = true;
			try
			{
				s.Run("tap Pack_250", "wait 1");
			}
			finally
			{
				Unibiller.TestPaymentsSucceed = false;
			}
			Assert.Equal(500, Game.PlayerInventory.data.coins);
			Assert.Contains("Coins: 500", s.Run("show"));
		}

		[Fact]
		public void FacebookLogsInSharesTheTrophyRoomAndLogsOut()
		{
			Session s = Start(out _);
			Assert.Contains("FACEBOOK: logged in as 1000", s.Run("tap Btn_Facebook", "wait 1"));
			Assert.Equal(1000, NetCom.facebookUserID);
			// The auth PlayerPrefs key follows the login: 1 after login, 0 after logout.
			Assert.Equal(1, PlayerPrefs.GetInt("auth"));
			string shared = s.Run("tap Btn_Trophies", "tap Btn_Share", "wait 3");
			Assert.Contains("FACEBOOK: granted publish_actions", shared);
			Assert.Contains("FACEBOOK: picture posted by 1000", shared);
			Assert.Contains("ALERT: My trophy room | The picture was uploaded to Facebook.", shared);
			// Tapping Btn_Facebook while logged in asks for confirmation; alert Yes logs out, and
			// the next tap logs in again.
			s.Run("alert Continue", "tap Btn_Back", "tap Btn_Facebook");
			Assert.Contains("FACEBOOK: logged out", s.Run("alert Yes"));
			Assert.Equal(0, PlayerPrefs.GetInt("auth"));
			Assert.Contains("FACEBOOK: logged in", s.Run("tap Btn_Facebook"));
		}

		[Fact]
		public void NotificationsAreScheduledAgainWhenTheGameComesBack()
		{
			Session s = Start(out string started);
			Assert.Contains("Added notification: REMEMBER", started);
			// True when tomorrow is the 1st, that is on a month's last day; then
			// DOUBLE_BOUGHT_COINS is not added and doubleBoughtCoins is set instead.
			bool lastDay = DateTime.Now.AddDays(1).Day == 1;
			Assert.Equal(!lastDay, started.Contains("Added notification: DOUBLE_BOUGHT_COINS"));
			// the second notification does not cancel the first
			Assert.DoesNotContain("Cancel All", started.Substring(started.IndexOf("Added notification: REMEMBER")));
			Assert.Equal(lastDay, NotificationsManager.doubleBoughtCoins);
			// Going to the background and back clears received notifications and schedules
			// REMEMBER again.
			string back = s.Run("background", "wait 1");
			Assert.Contains("Clearing Received Notifications", back);
			Assert.Contains("Added notification: REMEMBER", back);
		}

		[Fact]
		public void LinksOpenAndTheImprintOnlyInGerman()
		{
			Session s = Start(out _);
			Assert.Contains("LINK: http://www.game.example/\n", s.Run("tap Btn_Web"));
			// The language is read at tap time: with LANG still English the imprint opens no link,
			// and switching LANG mid-session makes the same tap open it.
			Assert.DoesNotContain("LINK", s.Run("tap Btn_Impressum"));
			Environment.SetEnvironmentVariable("LANG", "de_DE.UTF-8");
			Assert.Contains("LINK: http://www.game.example/impressum", s.Run("tap Btn_Impressum"));
		}

		[Fact]
		public void TextsComeInTheSystemLanguage()
		{
			// LANG must be set before Start because the start texts are chosen then.
			Environment.SetEnvironmentVariable("LANG", "es_ES.UTF-8");
			Session s = Start(out string started);
			Assert.Contains("¡Los porteros te están esperando!", started);
			Assert.Contains("ALERT: Monedas insuficientes", s.Run("tap Btn_Outfits", "tap Red", "tap Btn_Buy"));
			Environment.SetEnvironmentVariable("LANG", "pt_BR.UTF-8");
			s = Start(out _);
			Assert.Contains("ALERT: Moedas insuficientes", s.Run("tap Btn_Outfits", "tap Red", "tap Btn_Buy"));
		}
	}
}
