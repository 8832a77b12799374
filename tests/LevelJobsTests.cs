/*
 * Tests of what happens inside a level: the team store, each kicker's special ability, keeper
 * movement, terrain elements, power-ups and level rewards. They drive a Session with text commands
 * such as load, wait, tap, swipe, drag, show and alert, then check scene objects and LevelManager
 * state through Lm. NewGame, Play and Goals come from LevelTests through the static import.
 * PlayWith puts a kicker first in the team before the level loads, LowShotAt turns a field point
 * into a swipe, and Track samples where a terrain element is over time. Time checks compare
 * LevelTime against the Time.time that passed between two points of the test.
 */
using System;
using System.Linq;
using System.Reflection;
using Player;
using UnityEngine;
using Xunit;
using static Tests.LevelTests;

namespace Tests
{
	/// <summary>In-level jobs: team store, kickers' specials, goalkeepers, terrain elements, power-ups and rewards.</summary>
	public class LevelJobsTests
	{
		/// <summary>
		/// The keeper is looked up again on every access, so after Play loads another level it
		/// returns that level's keeper.
		/// </summary>
		static GoalKeeperBehavior Keeper { get { return UnityEngine.Object.FindObjectOfType<GoalKeeperBehavior>(); } }

		/// <summary>
		/// Returns every loaded active component of that type, which the tests count or filter.
		/// </summary>
		static T[] All<T>() where T : Component { return UnityEngine.Object.FindObjectsOfType<T>(); }

		// A swipe that sends the ball low along the ground towards that point of the field
		static string LowShotAt(Session s, Vector3 target)
		{
			// The angle from the shot origin to the target is computed in degrees. A target at x 0
			// gives 0; a target with x equal to z + 3.09 gives 45.
			double angle = Math.Atan2(target.x, target.z + 3.09f) * 180 / Math.PI;
			// The angle is scaled so that 60 degrees becomes a swipe x of 112, so 45 degrees gives
			// 84 and the command "swipe 84 -112". The invariant culture keeps the decimal point a
			// dot under any locale.
			return s.Run("swipe " + (angle / 60 * 112).ToString(System.Globalization.CultureInfo.InvariantCulture) + " -112");
		}

		// Plays with this kicker first in the team
		static Session PlayWith(Kickers kicker, int level, params string[] then)
		{
			Session s = NewGame();
			// The kicker is written into slot 0 of the team before Play loads the level.
			GameManager.Instance.kickers[0] = kicker;
			Play(s, level, then);
			return s;
		}

		[Fact]
		public void TeamStoreShowsBuysAndPutsTheKickerInTheTeam()
		{
			Session s = NewGame();
			// The store detail for L_Vikingo is expected to use the localized kicker ID that comes
			// right after Kicker_Chica_Pollo.
			string o = s.Run("load Lvl_001", "wait 1", "tap TeamButton", "wait 0.5", "tap L_Vikingo", "show");
			Assert.Contains("KickerName: " + GameManager.Instance.GetLocalizedString(LocalizedID.Kicker_Chica_Pollo + 1), o);
			Assert.Contains("KickerPrice: 50", o);
			// A new game has 0 coins, so Buy raises an alert instead of buying. The alert is
			// answered with the localized Continue label.
			Assert.Contains("ALERT: ", s.Run("tap BuyButton"));
			s.Run("alert " + GameManager.Instance.GetLocalizedString(LocalizedID.Continue));
			Assert.Equal(KickerState.Purchasable, PurchasableKickers.GetKickerState(Kickers.L_Vikingo));

			// 60 coins minus the price of 50 leaves the 10 that the test checks below.
			GameManager.Instance.AddCoins(60);
			s.Run("tap BuyButton", "drag L_Vikingo Slot2", "tap StoreReturnButton", "wait 0.5");
			Assert.Equal(KickerState.Available, PurchasableKickers.GetKickerState(Kickers.L_Vikingo));
			Assert.Equal(10, GameManager.Instance.PlayerInventory.data.coins);
			// Slot names count from 1 and team indices from 0, so the drop on Slot2 lands in
			// team[1].
			Assert.Equal((int)Kickers.L_Vikingo, GameManager.Instance.PlayerInventory.data.team[1]);
			s.Run("tap PlayButton", "wait 3", "swipe 0 0", "wait 2");
			// After one shot, the second team member becomes the current kicker, and that member
			// is the one just bought.
			Assert.Equal(Kickers.L_Vikingo, Lm.currentKicker.lanzador);
		}

		/// <summary>
		/// Each row gives the goals and bonus seconds that one straight shot at level 1 yields with
		/// that kicker.
		/// </summary>
		[Theory]
		[InlineData(Kickers.L_Minotauro, 0, 3)]
		[InlineData(Kickers.L_Angel, 3, 0)]
		[InlineData(Kickers.L_Pirata, 2, 0)]
		[InlineData(Kickers.L_Panda, 1, 2)]
		[InlineData(Kickers.L_Bailarina, 2, 3)]
		[InlineData(Kickers.L_Sumo, 2, 0)]
		[InlineData(Kickers.L_Cavernicola, 1 + 2, 0)]
		public void SpecialBallsScoreTheirGoalsAndSeconds(Kickers kicker, int goals, int seconds)
		{
			Session s = PlayWith(kicker, 1);
			float left = Lm.LevelTime, start = Time.time;
			s.Run("swipe 0 0", "wait 2");
			Assert.Equal(goals, Lm.GoalCount);
			// Expected LevelTime is the time left before the shot, minus the game time that
			// passed, plus the bonus. For example, 57 left, 2 s passed and Minotauro's 3 give 58,
			// compared to 2 decimals.
			Assert.Equal(left - (Time.time - start) + seconds, Lm.LevelTime, 2);
		}

		[Fact]
		public void GrandmaStopsTheTimer()
		{
			PlayWith(Kickers.L_Anciana, 1, "wait 2");
			Assert.True(Lm.timerStopped);
			// The stopped timer still shows the full 60 seconds after the countdown and 2 more
			// seconds.
			Assert.Equal(60f, Lm.LevelTime);
		}

		[Fact]
		public void AstronautWidensTheGoalAndNarrowsTheKeeper()
		{
			PlayWith(Kickers.L_Astronauta, 1, "wait 0.1");
			Assert.Equal(1.2f, GameObject.FindGameObjectWithTag("Porteria").transform.localScale.x, 3);
			// The goal is widened to 1.2 and the keeper narrowed to 0.833, which is 1/1.2 rounded
			// to three decimals.
			Assert.Equal(0.833f, Keeper.transform.localScale.x, 3);
		}

		[Theory]
		[InlineData(Kickers.L_Sumo, 1.414f)]
		[InlineData(Kickers.L_Skeleton, 0.707f)]
		public void SumoAndSkeletonResizeTheKeeper(Kickers kicker, float scale)
		{
			Session s = PlayWith(kicker, 5, "wait 0.1");
			// 1.414 and 0.707 are each other's reciprocal to three decimals.
			Assert.Equal(scale, Keeper.transform.localScale.y, 3);
			Assert.Equal(kicker == Kickers.L_Skeleton, Lm.elementsManagers[0].esqueleto);
			if (kicker != Kickers.L_Skeleton)
				return;
			// a Skeleton taken away before its Start leaves the sizes as they are
			s.Run("wait 2");
			// Destroyed elements compare equal to null under Unity's equality, so the first one
			// still alive is taken.
			Transform element = Lm.elementsManagers[0].terrainElements.First(e => e != null).transform;
			Vector3 size = element.localScale;
			((GameObject)UnityEngine.Object.Instantiate(Lm.kickers[0])).SetActive(false);
			Assert.Equal(size, element.localScale);
		}

		[Fact]
		public void ChickenGirlFreezesTheKeeper()
		{
			Session s = PlayWith(Kickers.L_ChicaPollo, 1, "wait 0.5");
			float x = Keeper.transform.position.x;
			s.Run("wait 2");
			// A frozen keeper keeps the same x over 2 seconds, to 3 decimals.
			Assert.Equal(x, Keeper.transform.position.x, 3);
		}

		[Fact]
		public void RobotShowsTheTrajectory()
		{
			PlayWith(Kickers.L_Robot, 1);
			Assert.True(Lm.ballTrajectory.isEnabled);
		}

		[Fact]
		public void RockSingerShootsThreeBalls()
		{
			Session s = PlayWith(Kickers.L_CantanteRock, 5);
			Assert.True(Lm.elementsManagers[0].cantanteRock);
			s.Run("swipe 0 0", "wait 0.9");
			// Balls that are not kinematic are the ones in flight, so three kicked balls count 3.
			Assert.Equal(3, All<Ball>().Count(b => !b.rigidbody.isKinematic));
		}

		[Fact]
		public void ClownShootsThreeBallsAndTheTriplePowerUpEndsForTheOthers()
		{
			Session s = PlayWith(Kickers.L_Payaso, 1, "swipe 0 0", "wait 0.9");
			Assert.Equal(3, All<Ball>().Count(b => !b.rigidbody.isKinematic));
			s.Run("wait 4");
			// The spawn index is the enum value minus one, the same offset used wherever power-ups
			// are spawned in these tests.
			UnityEngine.Object.FindObjectOfType<PowerUpManager>().SpawnPwUp((int)PowerUpType.TRIPLE_BALON - 1);
			// The trigger is placed at x 0, where the next straight shot passes.
			All<PowerUpTrigger>().First(t => t.type == PowerUpType.TRIPLE_BALON).transform.position = new Vector3(0, 1.3f, 0);
			s.Run("swipe 0 0", "wait 2");
			Assert.True(Lm.tripleBallActive);
			// After 11 seconds with the clown back in slot 1, the triple ball is still active.
			s.Run("tap Slot1", "wait 11");
			Assert.Equal(Kickers.L_Payaso, Lm.currentKicker.lanzador);
			Assert.True(Lm.tripleBallActive);
			s.Run("tap Slot2", "wait 1");
			// Switching to another kicker ends it, so the next shot launches a single ball.
			Assert.NotEqual(Kickers.L_Payaso, Lm.currentKicker.lanzador);
			s.Run("swipe 0 0", "wait 0.9");
			Assert.Equal(1, All<Ball>().Count(b => !b.rigidbody.isKinematic));
		}

		[Theory]
		[InlineData(Kickers.L_Vikingo, 0.3f)]
		[InlineData(Kickers.L_Ninja, 0.15f)]
		public void VikingAndNinjaBallsStartHigherAndLower(Kickers kicker, float y)
		{
			PlayWith(kicker, 1);
			Assert.Equal(y, Lm.currentBall.transform.position.y, 3);
		}

		[Fact]
		public void FairyBallHittingTheKeeperAddsASecond()
		{
			Session s = PlayWith(Kickers.L_Hada, 6);
			float left = Lm.LevelTime, start = Time.time;
			// The shot is aimed at the keeper's position so the fairy ball hits him. That gives no
			// goal and one extra second.
			LowShotAt(s, Keeper.transform.position);
			s.Run("wait 1.5");
			Assert.Equal(0, Lm.GoalCount);
			Assert.Equal(left - (Time.time - start) + 1, Lm.LevelTime, 2);
		}

		[Fact]
		public void FrankensteinBallHittingTheKeeperStunsHim()
		{
			Session s = PlayWith(Kickers.L_Frankenstein, 6);
			LowShotAt(s, Keeper.transform.position);
			s.Run("wait 1.5");
			float x = Keeper.transform.position.x;
			// A second shot is kicked while the keeper is stunned, and his x must not change.
			s.Run("wait 1", "swipe 100 0", "wait 1");
			Assert.False(Lm.currentBall.rigidbody.isKinematic);
			Assert.Equal(x, Keeper.transform.position.x, 3);
		}

		[Theory]
		[InlineData(1)]
		[InlineData(4)]
		public void KeeperWalksBetweenThePosts(int level)
		{
			Session s = NewGame();
			Play(s, level);
			// The starting min and max lie outside the field, so the first sample replaces both.
			float min = 9, max = -9;
			for (int i = 0; i < 40; i++)
			{
				s.Run("wait 0.2");
				min = Math.Min(min, Keeper.transform.position.x);
				max = Math.Max(max, Keeper.transform.position.x);
			}
			// The keeper must cover more than 2 units and stay within plus or minus 3.9.
			Assert.True(max - min > 2f);
			Assert.InRange(min, -3.9f, 3.9f);
			Assert.InRange(max, -3.9f, 3.9f);
		}

		[Fact]
		public void FollowingKeeperStandsWhereTheShotAims()
		{
			Session s = NewGame();
			Play(s, 6, "wait 4");
			Assert.InRange(Keeper.transform.position.x, -0.5f, 0.5f);
		}

		[Theory]
		[InlineData(6, false)]
		[InlineData(4, true)]
		public void KeeperJumpsForTheShotThenLands(int level, bool side)
		{
			// the following keeper stands where the shot aims and jumps up; the walking one jumps to the side
			Session s = NewGame();
			Play(s, level, "wait 2");
			float x = Keeper.transform.position.x;
			// For a side jump, the aim is 2.5 towards the centre from the keeper, e.g. x 1 gives
			// -1.5; otherwise the aim is straight at 0.
			float aim = side ? (x > 0 ? x - 2.5f : x + 2.5f) : 0;
			// The angle is scaled as in LowShotAt, but with a fixed depth of 5.8 and a swipe y of
			// 0.
			double angle = Math.Atan2(aim, 5.8f) * 180 / Math.PI;
			s.Run("swipe " + (angle / 60 * 112).ToString(System.Globalization.CultureInfo.InvariantCulture) + " 0");
			float top = 0, left = 9, right = -9;
			for (int i = 0; i < 40; i++)
			{
				s.Run("wait 0.05");
				Vector3 p = Keeper.transform.localPosition;
				top = Math.Max(top, p.y);
				// Horizontal extent is measured only while the keeper is off the ground, so
				// walking before the jump doesn't count.
				if (p.y > 0.05f) { left = Math.Min(left, p.x); right = Math.Max(right, p.x); }
			}
			s.Run("wait 2");
			Assert.True(top > 0.2f);
			Assert.Equal(0f, Keeper.transform.localPosition.y, 3);
			// Only the walking keeper must move sideways by more than 0.3 while airborne.
			Assert.Equal(side, right - left > 0.3f);
		}

		[Fact]
		public void DiverSpitCoversTheBallUntilASwipeWipesItAway()
		{
			Session s = NewGame();
			Play(s, 8, "wait 6");
			int spitLayer = LayerMask.NameToLayer("Escupitajo");
			// At level 8, exactly one object is on the spit layer after 6 seconds.
			Assert.Single(All<Transform>(), t => t.gameObject.layer == spitLayer);
			s.Run("swipe 0 100", "wait 1");
			Assert.DoesNotContain(All<Transform>(), t => t.gameObject.layer == spitLayer);
			// The upward swipe only wipes the spit; the ball stays kinematic, so it was not
			// kicked.
			Assert.True(Lm.currentBall.rigidbody.isKinematic);
		}

		[Fact]
		public void DemonFireBurnsTheBall()
		{
			Session s = NewGame();
			Play(s, 25, "tap Slot2");
			// The private streak counter is reached by reflection and set to 4 before the fire
			// appears.
			FieldInfo inARow = typeof(LevelManager).GetField("_goalsInARow", BindingFlags.NonPublic | BindingFlags.Instance);
			inARow.SetValue(Lm, 4);
			Fuego fire = null;
			// Polls in steps of 0.1 s for at most 10 seconds until a Fuego exists.
			for (int i = 0; i < 100 && fire == null; i++)
			{
				s.Run("wait 0.1");
				fire = UnityEngine.Object.FindObjectOfType<Fuego>();
			}
			GameObject ball = Lm.currentBall;
			s.Run("tap p_Despejado");
			LowShotAt(s, fire.transform.position);
			s.Run("wait 1");
			// Unity's equality makes a destroyed object equal null, which Assert.Null would not
			// detect.
			Assert.True(ball == null);
			Assert.Equal(0, Lm.GoalCount);
			// the burnt ball was a miss: it ends the goals in a row
			Assert.Equal(0, inARow.GetValue(Lm));
		}

		[Fact]
		public void ElfKeeperGetsMoreChildren()
		{
			Session s = NewGame();
			Play(s, 16, "wait 6");
			// The elf keeper must have between 2 and 5 active children, with one DuendeSprite
			// fewer than that count.
			Assert.InRange(((Duende)Keeper).activeChildren, 2, 5);
			Assert.Equal(((Duende)Keeper).activeChildren - 1, All<DuendeSprite>().Length);
		}

		[Fact]
		public void MummyWindPushesTheBall()
		{
			Session s = NewGame();
			Play(s, 13, "wait 5.5");
			Assert.True(Lm.isWindy);
			GameObject ball = Lm.currentBall;
			s.Run("swipe 0 0", "wait 0.9");
			// A straight shot ends with a nonzero x, to 2 decimals, only if the wind moved it.
			Assert.NotEqual(0f, ball.transform.position.x, 2);
		}

		[Fact]
		public void YetiMovesTheGoal()
		{
			Session s = NewGame();
			Play(s, 19, "wait 10.5");
			Assert.NotEqual(0f, GameObject.FindGameObjectWithTag("Porteria").transform.position.x);
			// score power-ups stand in the moved goal
			Bounds goal = GameObject.FindGameObjectWithTag("Goal").collider.bounds;
			// Five SUMA3 power-ups are spawned, and each must land within the goal collider's x
			// range after the goal has moved.
			for (int i = 0; i < 5; i++)
				UnityEngine.Object.FindObjectOfType<PowerUpManager>().SpawnPwUp((int)PowerUpType.SUMA3 - 1);
			s.Run("wait 0.1");
			PowerUpTrigger[] score = All<PowerUpTrigger>().Where(p => p.type == PowerUpType.SUMA3).ToArray();
			Assert.True(score.Length >= 5);
			Assert.All(score, p => Assert.InRange(p.transform.position.x, goal.center.x - goal.extents.x, goal.center.x + goal.extents.x));
		}

		[Fact]
		public void SpriteSheetPlaysItsFirstAnimationInItsAtlasOnAwake()
		{
			NewGame();
			GameObject go = new GameObject("Sheet");
			// Deactivated first, so the sheet's fields are all set before its Awake runs on
			// SetActive(true).
			go.SetActive(false);
			SpriteSheetAnimation sheet = Prefabs.Sheet(go, "Keeper", "Idle");
			sheet.AtlasList = new[] { new Material(Shader.Find("Unlit/Transparent")) };
			sheet.AtlasList[0].mainTexture = Prefabs.Tex("Atlas_008x002");
			sheet.UseFirstAnimOnAwake = true;
			go.SetActive(true);
			// The test expects the 8 and 2 in the texture name to come out as columns and rows.
			Assert.Equal(8, sheet.sheetCols);
			Assert.Equal(2, sheet.sheetRows);
		}

		// The first terrain element: where it is every 0.1 s for that long
		static Vector3[] Track(Session s, float seconds)
		{
			TerrainElement te = UnityEngine.Object.FindObjectOfType<TerrainElement>();
			// Ten samples per second, so 1 second gives 10 and 10 seconds give 100.
			Vector3[] path = new Vector3[(int)(seconds * 10)];
			for (int i = 0; i < path.Length; i++)
			{
				s.Run("wait 0.1");
				// A destroyed element is recorded as (99, 99, 99) so later checks can tell it
				// apart from a real position.
				path[i] = te == null ? new Vector3(99, 99, 99) : te.transform.position;
			}
			return path;
		}

		[Fact]
		public void TerrainElementsMoveByTheirBehaviour()
		{
			Session s = NewGame();
			Play(s, 5, "wait 1.5");
			Vector3[] lateral = Track(s, 1);
			// Over samples 0 to 9, the element moves about 0.9 in x, to 1 decimal, and not at all
			// in y.
			Assert.Equal(0.9f, Math.Abs(lateral[9].x - lateral[0].x), 1);
			Assert.Equal(lateral[0].y, lateral[9].y);

			// Play loads another level on the same session, so Track then follows that level's
			// first element.
			Play(s, 7, "wait 1.5");
			Vector3[] bounce = Track(s, 1);
			// At level 7, height follows x as π/2 times |sin x|, to 3 decimals.
			Assert.All(bounce, p => Assert.Equal(Mathf.PI / 2 * Math.Abs(Math.Sin(p.x)), p.y, 3));

			Play(s, 19, "wait 1.5");
			Vector3[] pause = Track(s, 10);
			// Some sample from 0 to 84 must match the one 15 samples (1.5 s) later. With 100
			// samples, i + 15 stays within range.
			Assert.Contains(Enumerable.Range(0, 85), i => pause[i].x != 99 && pause[i] == pause[i + 15]);

			Play(s, 14, "wait 1.5");
			TerrainElement first = UnityEngine.Object.FindObjectOfType<TerrainElement>();
			s.Run("wait 7");
			// The first element is gone after 7 seconds while another one exists.
			Assert.True(first == null);
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<TerrainElement>());
		}

		[Theory]
		[InlineData(5, TerrainElement.HitBehaviour.STUN)]
		[InlineData(11, TerrainElement.HitBehaviour.DESTROY)]
		public void ABallHittingATerrainElementStunsOrDestroysIt(int level, TerrainElement.HitBehaviour hit)
		{
			Session s = NewGame();
			Play(s, level, "wait 1.5", "tap p_Congelado");
			TerrainElement te = UnityEngine.Object.FindObjectOfType<TerrainElement>();
			Assert.Equal(hit, te.hitBehaviour);
			LowShotAt(s, te.transform.position);
			s.Run("wait 2");
			if (hit == TerrainElement.HitBehaviour.STUN)
				Assert.True(te.animation.isPlaying);
			else
				Assert.True(te == null);
		}

		[Fact]
		public void InvincibleBallGoesThroughAndBlowsUpTerrainElements()
		{
			Session s = PlayWith(Kickers.L_Cavernicola, 5, "swipe 0 0", "wait 2", "tap p_Congelado");
			// The caveman's first shot leaves the next ball invincible.
			Assert.True(Lm.currentBall.GetComponent<Ball>().IsInvicibleBall());
			TerrainElement te = UnityEngine.Object.FindObjectOfType<TerrainElement>();
			// Against an invincible ball, the element's collider becomes a trigger, so the ball
			// passes through and an Explosion effect remains.
			Assert.True(te.collider.isTrigger);
			LowShotAt(s, te.transform.position);
			s.Run("wait 0.8");
			Assert.True(te == null);
			Assert.Contains(All<Fx2D>(), fx => fx.FxName == "Explosion");
		}

		[Theory]
		[InlineData(PowerUpType.TRIPLE_BALON)]
		[InlineData(PowerUpType.BALON_ORO)]
		[InlineData(PowerUpType.PARABOLA)]
		[InlineData(PowerUpType.CONGELACION)]
		[InlineData(PowerUpType.DESPEJADO)]
		[InlineData(PowerUpType.HILERA)]
		[InlineData(PowerUpType.SUMA3)]
		[InlineData(PowerUpType.RESTA)]
		[InlineData(PowerUpType.SUMA5)]
		public void FieldPowerUpWorksWhenTheBallHitsIt(PowerUpType type)
		{
			Session s = NewGame();
			Play(s, 1);
			UnityEngine.Object.FindObjectOfType<PowerUpManager>().SpawnPwUp((int)type - 1);
			UnityEngine.Object.FindObjectOfType<PowerUpTrigger>().transform.position = new Vector3(0, 1.3f, 0);
			int[] stock = GameManager.Instance.PlayerInventory.data.powerUps;
			int before = stock[(int)type];
			s.Run("swipe 0 0", "wait 2");
			Assert.Null(UnityEngine.Object.FindObjectOfType<PowerUpTrigger>());
			// The goal thresholds are 4 for SUMA3, 6 for SUMA5 and 1 otherwise. Only HILERA must
			// push the count past its threshold.
			int goals = type == PowerUpType.SUMA3 ? 4 : type == PowerUpType.SUMA5 ? 6 : 1;
			Assert.Equal(type == PowerUpType.HILERA, Lm.GoalCount > goals);
			// Only PARABOLA, CONGELACION and DESPEJADO add one to the stock when hit.
			Assert.Equal(type == PowerUpType.PARABOLA || type == PowerUpType.CONGELACION || type == PowerUpType.DESPEJADO, stock[(int)type] == before + 1);
			Assert.Equal(type == PowerUpType.TRIPLE_BALON, Lm.tripleBallActive);
			Assert.Equal(type == PowerUpType.BALON_ORO, Lm.currentBall.CompareTag("GoldenBall"));
			Assert.Equal(type == PowerUpType.TRIPLE_BALON || type == PowerUpType.BALON_ORO, Lm.pwUpIcon.goSpriteContainer.activeSelf);
		}

		[Fact]
		public void InGameButtonsSpendTheStockOnlyWhilePlaying()
		{
			Session s = NewGame();
			int[] stock = GameManager.Instance.PlayerInventory.data.powerUps;
			s.Run("load Lvl_005", "wait 1", "tap p_Congelado");
			// A tap on the briefing, before PlayButton, spends nothing, so the new game's stock of
			// 2 is kept.
			Assert.Equal(2, stock[(int)PowerUpType.CONGELACION]);
			string o = s.Run("tap PlayButton", "wait 4.5", "tap p_Congelado", "tap p_Parabola", "tap p_Despejado", "show");
			// Skip and Take read the three stock entries from PARABOLA's index onward; after one
			// tap each, they must be 1 each.
			Assert.Equal(new[] { 1, 1, 1 }, stock.Skip((int)PowerUpType.PARABOLA).Take(3));
			Assert.Contains("p_Congelado/Ammount: 1", o);
			Assert.True(Lm.parabolaEnabled);
			Assert.True(Lm.elementsManagers[0].isTodoDespejado);
			Assert.True(Lm.pwUpIcon.goSpriteContainer.activeSelf);
			s.Run("wait 11");
			// After 11 more seconds, the parabola has ended and the icon is hidden.
			Assert.False(Lm.parabolaEnabled);
			Assert.False(Lm.pwUpIcon.goSpriteContainer.activeSelf);
			stock[(int)PowerUpType.PARABOLA] = 0;
			s.Run("tap p_Parabola");
			// With the stock set to 0, a tap turns nothing on.
			Assert.False(Lm.parabolaEnabled);
		}

		[Fact]
		public void GoldWithTheRewardKickerAchievesIt()
		{
			Session s = NewGame();
			Play(s, 3);
			// Level 3's reward kicker is the first of its kicker types.
			Assert.Equal(Kickers.L_ChicaPollo, Lm.kickerTypes[0]);
			Goals(s, 10);
			string o = s.Run("wait 40", "show");
			Assert.Contains("medal: GOLD", o);
			Assert.Equal(KickerState.Achieved, PurchasableKickers.GetKickerState(Kickers.L_ChicaPollo));
			Assert.Contains("RewardText: " + GameManager.Instance.GetLocalizedString(LocalizedID.Achieve_Achieved).Replace("%KICKER%", GameManager.Instance.GetLocalizedString(LocalizedID.Kicker_Chica_Pollo)), o);
			// After going home, the level list must include an entry for level 3.
			Assert.Contains("level 3: ", s.Run("tap HomeButton", "wait 2", "tap Btn_Play", "wait 1", "show"));
		}
	}
}
