/*
 * Helpers and tests for playing a level through a Session. NewGame points PLAYER_DATA_PATH at a
 * folder, builds the Session with a seed and waits 6 seconds. Play sets CurrentLevel, loads the
 * scene named from the level number, taps PlayButton and waits 3 seconds before running the
 * caller's commands. Goals repeats straight swipes and joins their outputs. LevelJobsTests imports
 * these helpers statically, and Lm reads the manager again on each access.
 */
using System;
using System.IO;
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>Playing a level through the start program: briefing, shots, combo, end, overtime, rematch, next level, pause, kicker switch.</summary>
	public class LevelTests
	{
		internal static LevelManager Lm { get { return GameManager.Instance.levelMgr; } }

		// A new player's game, past the splash
		internal static Session NewGame(string dataPath = null, int seed = 1)
		{
			if (dataPath == null)
				dataPath = Directory.CreateTempSubdirectory("level-").FullName;
			Environment.SetEnvironmentVariable("PLAYER_DATA_PATH", dataPath);
			// The seed is passed to the Session; every test here uses the default of 1.
			Session s = new Session(seed);
			s.Run("wait 6");
			return s;
		}

		// Loads the level as its button does, hides the briefing and waits out the countdown
		internal static string Play(Session s, int level, params string[] then)
		{
			GameManager.Instance.CurrentLevel = level;
			// The number is padded to three digits, so level 7 loads "Lvl_007".
			s.Run("load Lvl_" + level.ToString("000"), "wait 1", "tap PlayButton", "wait 3");
			return s.Run(then);
		}

		internal static string Goals(Session s, int n)
		{
			string o = "";
			for (int i = 0; i < n; i++)
				o += s.Run("swipe 0 0", "wait 2.5");
			return o;
		}

		[Fact]
		public void BriefingCountdownThenStraightSwipeScoresAndWideSwipeMisses()
		{
			Session s = NewGame();
			string brief = s.Run("load Lvl_001", "wait 1", "show");
			Assert.Contains("Objective: 03", brief);
			Assert.Contains("Briefing/Time: 01:00", brief);
			string count = s.Run("tap PlayButton", "wait 1", "show");
			// One second into the countdown it shows 2 and the level has not started. Two more
			// seconds start it.
			Assert.Contains("CountDown: 2", count);
			Assert.False(Lm.LevelStarted);
			s.Run("wait 2");
			Assert.True(Lm.LevelStarted);

			s.Run("swipe 0 0", "wait 2.5");
			Assert.Equal(1, Lm.GoalCount);
			// The kicker ID moves on after each shot, whether it scores or misses.
			Assert.Equal(1, Lm.currentKickerID);
			s.Run("swipe 200 0", "wait 4");
			Assert.Equal(1, Lm.GoalCount);
			Assert.Equal(2, Lm.currentKickerID);
		}

		[Fact]
		public void FiveGoalsInARowGiveTheComboBonusAndAnInvincibleBall()
		{
			Session s = NewGame();
			Play(s, 1);
			Goals(s, 4);
			Assert.Equal(4, Lm.GoalCount);
			Assert.False(Lm.currentBall.GetComponent<Ball>().IsInvicibleBall());
			string o = Goals(s, 1) + s.Run("show");
			// The fifth goal in a row counts 5 plus a combo bonus of 2, making 7.
			Assert.Equal(5 + 2, Lm.GoalCount);
			Assert.Contains("ComboText: Combo x5", o);
			Assert.True(Lm.currentBall.GetComponent<Ball>().IsInvicibleBall());
		}

		[Fact]
		public void TimeUpGivesMedalCoinsNextLevelAndRecordKeptAfterRestart()
		{
			Session s = NewGame();
			string data = Environment.GetEnvironmentVariable("PLAYER_DATA_PATH");
			Play(s, 1);
			Goals(s, 3);
			string o = s.Run("wait 60", "show");
			Assert.Contains("medal: BRONZE", o);
			Assert.Contains("Score: 03", o);
			// Three goals at level 1 give 3 coins.
			Assert.Contains("coins: 3", o);
			Assert.True(GameManager.Instance.IsLevelUnlocked(2));

			NewGame(data);
			Assert.Equal(3, GameManager.Instance.GetLevelGoalRecord(1));
			Assert.Equal((int)Medals.BRONZE, GameManager.Instance.GetLevelMedalRecord(1));
			Assert.Equal(3, GameManager.Instance.PlayerInventory.data.coins);
			Assert.Equal(2, GameManager.Instance.GetLastUnlockedLevel());
		}

		[Fact]
		public void OvertimeAfterALossPlaysTenMoreSeconds()
		{
			Session s = NewGame();
			Play(s, 1, "wait 60");
			Assert.False(Lm.LevelWon);
			s.Run("tap OvertimeButton");
			// Overtime gives the clock about ten seconds.
			Assert.True(Lm.LevelTime > 9.9f);
			s.Run("swipe 0 0", "wait 2");
			Assert.Equal(1, Lm.GoalCount);
			string shown = s.Run("wait 9", "show");
			Assert.Contains("medal: FAIL", shown);
			Assert.DoesNotContain("Coins:", shown);
			Assert.Equal(0, Lm.LevelTime);
		}

		[Fact]
		public void NoOvertimeFarFromTheGoalNorAfterAWin()
		{
			Session s = NewGame();
			Play(s, 26, "wait 80");
			// At level 26, after the time runs out, no overtime button exists and Find returns
			// null.
			Assert.Null(Session.Find("OvertimeButton"));
			Play(s, 1);
			Goals(s, 3);
			s.Run("wait 60");
			Assert.Null(Session.Find("OvertimeButton"));
		}

		[Fact]
		public void RematchReplaysTheLevel()
		{
			Session s = NewGame();
			Play(s, 1);
			Goals(s, 3);
			s.Run("wait 60", "tap RematchButton", "wait 1");
			Assert.Equal("Lvl_001", Application.loadedLevelName);
			Assert.False(Lm.LevelFinished);
			Assert.Equal(0, Lm.GoalCount);
		}

		[Fact]
		public void NextLevelShowsTheCachedAdThenLoadsLevelTwo()
		{
			Session s = NewGame();
			Play(s, 1);
			Goals(s, 3);
			string o = s.Run("wait 60", "tap NextButton", "wait 1");
			Assert.Contains("AD: interstitial Next Level", o);
			Assert.Equal("Lvl_002", Application.loadedLevelName);
			Assert.Equal(2, GameManager.Instance.CurrentLevel);
		}

		[Fact]
		public void PauseStopsTheClockAndResumeGoesOn()
		{
			Session s = NewGame();
			Play(s, 1, "tap PauseButton");
			float left = Lm.LevelTime;
			s.Run("wait 2", "swipe 0 0", "wait 2");
			// While paused, the clock does not move and a swipe scores nothing.
			Assert.Equal(left, Lm.LevelTime);
			Assert.Equal(0, Lm.GoalCount);
			s.Run("tap ResumeButton", "wait 2");
			Assert.True(Lm.LevelTime < left - 1.9f);
			Assert.False(GameManager.Instance.IsGamePaused);
		}

		[Fact]
		public void TappingATeamSlotSwitchesTheKickerThenWaitsTheCooldown()
		{
			Session s = NewGame();
			Play(s, 1, "tap Slot3", "wait 0.5");
			Assert.Equal(Kickers.L_Standard_3, Lm.currentKicker.lanzador);
			s.Run("tap Slot2", "wait 0.5");
			// A Slot2 tap inside the cooldown is refused, so the ID stays 2, the zero-based index
			// of Slot3.
			Assert.Equal(2, Lm.currentKickerID);
			s.Run("wait 10", "tap Slot2", "wait 0.5");
			Assert.Equal(Kickers.L_Standard_2, Lm.currentKicker.lanzador);
		}
	}
}
