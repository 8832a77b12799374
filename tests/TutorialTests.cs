/*
 * Runs the tutorials of levels 1, 3 and 4 and the slot machine of level 12 through a Session from
 * a fresh game, reading the tutorial message and level state after each step. Message returns the
 * label text only while the message box is active and asserts the game is paused at time scale 0;
 * Tap checks that text against the localized string and dismisses it. Tutorial sets CurrentLevel
 * before loading the level scene, and the game swaps in the tutorial scene, which is checked
 * before any step.
 */
using Player;
using UnityEngine;
using Xunit;
using static Tests.LevelTests;

namespace Tests
{
	/// <summary>The three tutorials, step by step from their settings, and the special level's slot machine.</summary>
	public class TutorialTests
	{
		// The message on screen (null when the box is away) while the game waits paused for a tap
		static string Message()
		{
			TutorialManager tm = Lm.tutorialMgr;
			// Null when there is no tutorial manager or its box is hidden, so a test can assert
			// that no message waits.
			if (tm == null || !tm.tutorialMessageObj.activeInHierarchy)
				return null;
			Assert.Equal(0f, Time.timeScale);
			return tm.sTutorialLabel.text;
		}

		static string Text(LocalizedID id)
		{
			return GameManager.Instance.GetLocalizedString(id);
		}

		// A new player taps the level's button: the game swaps in the tutorial of that level
		static Session Tutorial(int level, string scene, int coins = 0)
		{
			Session s = NewGame();
			GameManager.Instance.AddCoins(coins);
			GameManager.Instance.CurrentLevel = level;
			// Formats the level as three digits, e.g. 3 becomes Lvl_003.
			GameManager.LoadLevel("Lvl_" + level.ToString("000"));
			s.Run("wait 1");
			Assert.Equal(scene, Application.loadedLevelName);
			return s;
		}

		static void Tap(Session s, LocalizedID shown)
		{
			Assert.Equal(Text(shown), Message());
			s.Run("wait 0.5", "tap TutorialMessage", "wait 1");
		}

		[Fact]
		public void BallTutorialHandShotsRetryAndSkipThenLevelOne()
		{
			Session s = Tutorial(1, "Tutorial_Ball");
			Assert.Null(GameObject.FindObjectOfType<BriefingScreen>());
			Assert.Null(GameObject.FindObjectOfType<GoalKeeperBehavior>());
			Tap(s, LocalizedID.Tut_Ball_Direction);
			s.Run("wait 1");
			// A virtual hand plays the first shot; seven seconds later it has scored one goal and
			// no message waits.
			Assert.Equal("handTutorialDown", Lm.inputMgr.goVirtualHand.GetComponentInChildren<UISprite>().spriteName);
			s.Run("wait 7");
			Assert.Equal(1, Lm.GoalCount);
			Assert.Null(Message());
			// Height is locked at this step; the wide swipe then brings the direction failure
			// message.
			Assert.True(Lm.inputMgr.bLockHeight);
			s.Run("swipe 250 0", "wait 4");
			Tap(s, LocalizedID.Tut_Ball_Dir_Fail);
			s.Run("swipe 0 0", "wait 3");
			Tap(s, LocalizedID.Tut_Ball_Height);
			s.Run("swipe 0 300", "wait 4");
			Tap(s, LocalizedID.Tut_Ball_Hgt_Fail);
			s.Run("swipe 0 20", "wait 3");
			Assert.Equal(Text(LocalizedID.Tut_Combos), Message());
			// SkipButton jumps from the combos message straight to the end message.
			s.Run("tap SkipButton");
			Tap(s, LocalizedID.Tut_End);
			s.Run("wait 2");
			Assert.Equal("Lvl_001", Application.loadedLevelName);
			Assert.Null(Lm.tutorialMgr);
		}

		[Fact]
		public void StoreTutorialShowsTeamSelectsAndBuysChickenGirl()
		{
			// Five coins are exactly what the tutorial purchase takes, leaving 0.
			Session s = Tutorial(3, "Tutorial_Store", 5);
			Tap(s, LocalizedID.Tut_Store_Team);
			Assert.True(Lm.uiManager.Store.isActive);
			s.Run("tap StoreReturnButton");
			Tap(s, LocalizedID.Tut_Store_Select);
			// The return button is hidden while L_ChicaPollo must be picked.
			Assert.False(Lm.uiManager.Store.goReturnButton.activeSelf);
			s.Run("tap L_ChicaPollo", "wait 0.5");
			Tap(s, LocalizedID.Tut_Store_Buy);
			s.Run("tap BuyButton", "wait 1.5");
			Assert.Equal(KickerState.Available, PurchasableKickers.GetKickerState(Kickers.L_ChicaPollo));
			Assert.Equal(0, GameManager.Instance.PlayerInventory.data.coins);
			s.Run("tap StoreReturnButton");
			Tap(s, LocalizedID.Tut_Special_Ball);
			s.Run("swipe 0 0", "wait 3");
			Tap(s, LocalizedID.Tut_End);
			s.Run("wait 2");
			Assert.Equal("Lvl_003", Application.loadedLevelName);
			// bought: level 3 no longer leads to the tutorial
			Assert.Equal("", GameManager.Instance.GetTutorialName("Lvl_003"));
		}

		[Fact]
		public void PowerUpTutorialSpawnsPicksAndUsesThree()
		{
			Session s = Tutorial(4, "Tutorial_PwUps");
			Tap(s, LocalizedID.Tut_PwUps_Get);
			string picked = "";
			// Six shots are enough to hit all three power-ups the tutorial puts up.
			for (int i = 0; i < 6; i++)
				picked += s.Run("swipe 0 0", "wait 3");
			Assert.Contains("PowerUp Hit=TRIPLE_BALON", picked);
			Assert.Contains("PowerUp Hit=BALON_ORO", picked);
			Assert.Contains("PowerUp Hit=HILERA", picked);
			Tap(s, LocalizedID.Tut_PwUps_Use);
			Tap(s, LocalizedID.Tut_End);
			s.Run("wait 2");
			Assert.Equal("Lvl_004", Application.loadedLevelName);
		}

		[Fact]
		public void SpecialLevelSlotMachinePicksKickerTerrainAndKeeperThenPlays()
		{
			Session s = NewGame();
			Play(s, 12);
			SlotMachineWindow w = GameObject.FindObjectOfType<SlotMachineWindow>();
			Assert.NotNull(w);
			Assert.False(Lm.LevelStarted);
			s.Run("wait 9");
			// After nine seconds the first reel still turns; pressing A and waiting again lets the
			// reels finish and closes the window.
			Assert.False(w.machine.slots[0].finished);
			s.Run("key A", "wait 9");
			Assert.Null(GameObject.FindObjectOfType<SlotMachineWindow>());
			// each reel's result indexes SlotMachine's path table
			Assert.Equal("L_Frankenstein L_Minotauro L_Payaso L_Pirata L_Robot L_Skeleton".Split(' ')[w.machine.slots[0].result], Lm.kickers[4].name);
			string element = ("BirdBase CakeBase FrogBase FrostyBase Kangaroo MoleBase PenguinBase PizzaBase PlantBase RabbitBase ScareCrowBase "
				+ "Sheep TennisBallbase ToiletBase TombBase").Split(' ')[w.machine.slots[1].result];
			Assert.Contains(Lm.elementsManagers, e => e.terrainElement.name == element);
			// The Clone suffix is stripped so the keeper's name matches its list entry.
			Assert.Equal("Alien G_Buzo G_Dancer G_Frankenstein G_Mummy G_Wizard".Split(' ')[w.machine.slots[2].result], Lm.inputMgr.goalKeeper.name.Replace("(Clone)", ""));
			s.Run("wait 4");
			Assert.True(Lm.LevelStarted);
			s.Run("swipe 0 0", "wait 3");
			// A shot in the started level sets a current kicker id above 0.
			Assert.True(Lm.currentKickerID > 0);
		}
	}
}
