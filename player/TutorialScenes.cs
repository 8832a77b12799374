using UnityEngine;
using static Player.Prefabs;
using S = TutorialManager.ETutorialStates;
using L = LocalizedID;

namespace Player
{
	/// <summary>
	/// The tutorial scenes "Tutorial_Ball", "Tutorial_Store" and "Tutorial_PwUps": the level of that tutorial with its
	/// TutorialSettings (steps, messages, skips, one kicker or not, keeper or not); the message box every level holds;
	/// the special level's slot machine.
	/// </summary>
	public static class TutorialScenes
	{
		public static void Build(string name)
		{
			LevelScene.Scene s;
			TutorialSettings t;
			switch (name)
			{
				case "Tutorial_Ball":
					s = LevelScene.BuildLevel(1);
					t = s.levelMgr.gameObject.AddComponent<TutorialSettings>();
					t.eStates = new S[] { S.MESSAGE, S.VIRTUAL_HAND, S.BALL_DIRECTION, S.MESSAGE, S.BALL_HEIGHT, S.MESSAGE, S.COMBOS_GOALS, S.MESSAGE };
					t.eTutorialMessages = new L[] { L.Tut_Ball_Direction, L.Tut_Ball_Height, L.Tut_Combos, L.Tut_End };
					t.skipToSteps = new int[] { -1, -1, -1, -1, -1, 2, -1, -1 };
					t.bOnlyOneKicker = true;
					t.bWithGoalKeeper = false;
					s.input.goVirtualHand.SetActive(true);
					// the hand's drag of 124 pixels aims about 25 degrees, into the goal
					s.input.maxDragDistance = 300;
					break;
				case "Tutorial_Store":
					s = LevelScene.BuildLevel(3);
					t = s.levelMgr.gameObject.AddComponent<TutorialSettings>();
					t.eStates = new S[] { S.MESSAGE, S.SHOW_TEAM, S.MESSAGE, S.SELECT_CHICKEN_GIRL, S.MESSAGE, S.BUY_CHICKEN_GIRL, S.MESSAGE, S.SPECIAL_BALL, S.MESSAGE };
					t.eTutorialMessages = new L[] { L.Tut_Store_Team, L.Tut_Store_Select, L.Tut_Store_Buy, L.Tut_Special_Ball, L.Tut_End };
					t.skipToSteps = new int[] { 6, -1, -1, -1, -1, -1, -1, -1, -1 };
					break;
				case "Tutorial_PwUps":
					s = LevelScene.BuildLevel(4);
					t = s.levelMgr.gameObject.AddComponent<TutorialSettings>();
					t.eStates = new S[] { S.MESSAGE, S.GET_POWER_UP, S.USE_POWER_UP, S.GET_POWER_UP, S.USE_POWER_UP, S.GET_POWER_UP, S.USE_POWER_UP, S.MESSAGE, S.MESSAGE };
					t.eTutorialMessages = new L[] { L.Tut_PwUps_Get, L.Tut_PwUps_Use, L.Tut_End };
					t.skipToSteps = new int[] { 7, -1, -1, -1, -1, -1, -1, -1, -1 };
					t.bOnlyOneKicker = true;
					t.bWithGoalKeeper = false;
					// the power-ups the steps spawn in turn, in the middle of a straight shot
					PowerUpType[] spawned = { PowerUpType.TRIPLE_BALON, PowerUpType.BALON_ORO, PowerUpType.HILERA };
					s.powerUps.powerUps = new PUPSpawnInfo[spawned.Length];
					for (int i = 0; i < spawned.Length; i++)
						s.powerUps.powerUps[i] = new PUPSpawnInfo { powerUp = PowerUps[(int)spawned[i]], spawnProbability = 0f };
					s.powerUps.areaCenter = new Vector3(0, 0.8f, 0);
					s.powerUps.areaSize = Vector3.zero;
					break;
				default:
					Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
					return;
			}
		}

		/// <summary>The TutorialManager with its message box, skip button and score tween; it disables itself in a plain level.</summary>
		public static TutorialManager AddMessageBox(LevelScene.Scene s)
		{
			TutorialManager tm = Go("TutorialManager", s.uiRoot).AddComponent<TutorialManager>();
			tm.loadingWindow = s.loading;
			GameObject box = tm.tutorialMessageObj = Go("TutorialMessage", s.uiRoot, 0, 400, 0);
			Box(box, new Vector3(600, 160, 1), Vector3.zero, true).enabled = false;
			box.AddComponent<UISprite>().spriteName = "MessageBox";
			tm.sTutorialLabel = Go("Text", box).AddComponent<UILabel>();
			TweenPosition tw = tm.twMsgPos = box.AddComponent<TweenPosition>();
			tw.from = new Vector3(0, 400, 0);
			tw.to = new Vector3(0, 120, 0);
			tw.duration = 0.3f;
			tw.enabled = false;
			TouchScreenDelegate mb = box.AddComponent<TouchScreenDelegate>();
			mb.tutorial = tm;
			mb.ui = s.ui;
			tw.onFinished = mb.Finished;

			GameObject skip = tm.skipButtonObj = Go("SkipButton", box, 220, -60, 0);
			Box(skip, new Vector3(100, 40, 1), Vector3.zero, true);
			skip.AddComponent<UISprite>().spriteName = "SkipButton";
			UIButtonMessage m = skip.AddComponent<UIButtonMessage>();
			m.target = tm.gameObject;
			m.functionName = "SkipTutorialStep";
			skip.AddComponent<UIButtonActivate>().target = skip;
			skip.GetComponent<UIButtonActivate>().state = false;
			skip.SetActive(false);
			box.SetActive(false);

			// the score moves aside while a message is up (idle: the score stays in place)
			tm.twScore = s.ui.ScoreLabel.gameObject.AddComponent<TweenTransform>();
			tm.twScore.enabled = false;
			return tm;
		}

		/// <summary>The special level's slot machine window: reels for the kicker (6), terrain element (15) and goalkeeper (6).</summary>
		public static void AddSlotMachine(LevelScene.Scene s)
		{
			SlotMachineWindow w = Go("SlotMachineWindow", s.uiRoot).AddComponent<SlotMachineWindow>();
			SlotMachine m = w.machine = Go("SlotMachine", w.gameObject).AddComponent<SlotMachine>();
			string[] names = { "KickerReel", "TerrainReel", "KeeperReel" };
			int[,] grid = { { 6, 3, 2 }, { 15, 4, 4 }, { 6, 3, 2 } };
			for (int i = 0; i < 3; i++)
			{
				GameObject reel = Go(names[i], m.gameObject);
				Plane(reel, "Slot_" + names[i], new Vector3(150, 150, 1));
				reel.transform.localPosition = new Vector3(-200 + 200 * i, 0, 0);
				SlotAnim a = m.slots[i] = reel.AddComponent<SlotAnim>();
				a.numOfOptions = grid[i, 0];
				a.numOfCols = grid[i, 1];
				a.numOfRows = grid[i, 2];
			}
			w.gameObject.SetActive(false);
			s.ui.briefing.slotMachine = w;
		}
	}
}
