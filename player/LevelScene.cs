/*
 * Builds a playable level scene in code from the LevelTable settings and reports its live state as
 * text. Build routes names starting with "Tutorial_" to TutorialScenes and parses the rest as a
 * level number for BuildLevel. BuildLevel fills a Scene step by step: camera and audio,
 * BuildField, the keeper, the LevelManager object, BuildUI (which ends by calling BuildStore and
 * BuildScore), the balls, the managers and the ads. Later steps read Scene fields set by earlier
 * ones, so the order matters. Show walks the running scene and appends one line per visible fact
 * to a StringBuilder, formatting numbers through Num and At.
 */
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using static Player.Prefabs;

namespace Player
{
	/// <summary>
	/// Builds the level scenes "Lvl_001".."Lvl_030" as their scene files would: the field and goal, the level's goalkeeper,
	/// terrain elements and power-ups, the game's managers and the level's UI, with the settings of LevelTable.
	/// </summary>
	public static class LevelScene
	{
		/// <summary>The objects of a built level that a tutorial or special level builder adds to.</summary>
		public class Scene
		{
			public LevelManager levelMgr;
			public UIManager ui;
			public InputManager input;
			public PowerUpManager powerUps;
			public GoalKeeperBehavior keeper;
			public LoadingWindow loading;
			public PwUpIcon icon;
			/// <summary>
			/// BuildField sets porteria, BuildUI sets uiRoot and hud, and BuildLevel sets setting
			/// and levelObject, the object that holds the LevelManager.
			/// </summary>
			public GameObject uiRoot, hud, porteria, setting, levelObject;
		}

		public static void Build(string sceneName)
		{
			// Any name that does not start with "Tutorial_" must be "Lvl_" followed by digits. For
			// example, "Lvl_007" becomes "007" after Replace and parses to 7. A name in another
			// form makes int.Parse throw a FormatException.
			if (sceneName.StartsWith("Tutorial_"))
			{
				TutorialScenes.Build(sceneName);
				return;
			}
			BuildLevel(int.Parse(sceneName.Replace("Lvl_", "")));
		}

		/// <summary>Builds the objects of level 1..30; called inside the engine's Batch, so fields are set before Awake.</summary>
		public static Scene BuildLevel(int level)
		{
			// Get indexes levels[level - 1], so a level outside 1..30 throws an
			// IndexOutOfRangeException before any object is made.
			LevelTable.Level settings = LevelTable.Get(level);
			Scene s = new Scene();

			GameObject cam = Go("Main Camera", null, 0, 1.6f, -7.5f);
			// Show reaches the ShakeCamera through Camera.main, which finds this camera by its
			// "MainCamera" tag.
			cam.tag = "MainCamera";
			cam.transform.localEulerAngles = new Vector3(8f, 0, 0);
			cam.AddComponent<Camera>().fieldOfView = 60f;
			cam.AddComponent<ShakeCamera>();

			GameObject audio = Go("AudioManager");
			// Each library gets one clip per name of its enum, in the order Enum.GetNames returns
			// them, so a name's position in that order is its clip's index in clipList.
			Library<AudioFXLibrary>(audio, typeof(AudioFXLibrary.SFX));
			Library<AudioVoiceLibrary>(audio, typeof(AudioVoiceLibrary.Voices));
			Library<AudioAmbienceLibrary>(audio, typeof(AudioAmbienceLibrary.Ambience));
			Library<AudioMusicLibrary>(audio, typeof(AudioMusicLibrary.Music));
			audio.AddComponent<AudioManager>();

			// BuildField must come before the keeper, because a Yeti keeper takes its blinkAnim
			// from s.porteria.
			BuildField(s);
			// A special level gets no keeper here even when the table names one. Level 12, for
			// example, lists "Keeper_M" but is special, so s.keeper stays null.
			if (settings.keeper != null && !settings.special)
			{
				// The prefab path is KeeperPath plus the table's name; for level 8 that name is
				// "Buzo".
				s.keeper = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load(KeeperPath + settings.keeper))).GetComponent<GoalKeeperBehavior>();
				s.keeper.Mode = settings.mode;
				// Only a Yeti keeper gets the Porteria's Animation. That Animation holds the
				// "YetiGoalBlink" clip that BuildField adds.
				Yeti yeti = s.keeper as Yeti;
				if (yeti != null)
					yeti.blinkAnim = s.porteria.animation;
			}

			// levelObject must be set before BuildUI, because BuildScore points the
			// OvertimeButton's "Overtime" message at it.
			GameObject lm = s.levelObject = Go("LevelManager");
			// BuildUI also sets s.hud and s.icon. The VirtualHand parent and pwUpIcon below depend
			// on them.
			BuildUI(s, level);

			Balones balones = Go("Balones", lm).AddComponent<Balones>();
			balones.stdBall = ((GameObject)Resources.Load(KickerPath + Kickers.L_Standard_1)).GetComponent<KickerBehavior>().ball;
			balones.specialBalls = new GameObject[] { GoldenBall };
			s.levelMgr = lm.AddComponent<LevelManager>();
			// The medal goals are cloned, so changes made through LevelManager.medals do not alter
			// the shared table entry.
			s.levelMgr.medals = (int[])settings.medals.Clone();
			s.levelMgr.LevelTime = settings.time;
			s.levelMgr.isSpecial = settings.special;
			s.levelMgr.windForce = 300f;
			s.levelMgr.arrowPrefab = Arrow.transform;
			s.levelMgr.goldenBall = GoldenBall;
			s.levelMgr.pwUpIcon = s.icon;
			Kickers reward = AchieveManager.GetKickerAchieve(level);
			// The five kicker types match the five team slots that BuildUI makes. The first is the
			// level's reward kicker unless GetKickerAchieve returns L_NONE, in which case it falls
			// back to L_Standard_1. The last slot repeats L_Standard_1.
			s.levelMgr.kickerTypes = new Kickers[] { reward != Kickers.L_NONE ? reward : Kickers.L_Standard_1,
				Kickers.L_Standard_2, Kickers.L_Standard_3, Kickers.L_Standard_4, Kickers.L_Standard_1 };

			s.input = Go("InputManager").AddComponent<InputManager>();
			GameObject hand = Go("VirtualHand", s.hud);
			Go("Hand", hand).AddComponent<UISprite>().spriteName = "handTutorialUp";
			// The hand starts inactive; InputManager gets it through goVirtualHand.
			hand.SetActive(false);
			s.input.goVirtualHand = hand;

			s.setting = Go("Setting");
			// A special level keeps an empty Setting object, with no environment prefab under it.
			if (!settings.special)
				((GameObject)UnityEngine.Object.Instantiate(Resources.Load(SettingPath + settings.setting))).transform.parent = s.setting.transform;
			// A special level gets three managers whether or not it has an element. Any other
			// level gets one manager when it names an element and none otherwise. Level 1 (no
			// element) gets none, level 5 ("CangrejoBase") gets "ElementsManager1", and level 12
			// (special, no element) gets three with no terrainElement set.
			int managers = settings.special ? 3 : settings.element != null ? 1 : 0;
			for (int i = 0; i < managers; i++)
			{
				ElementsManager em = Go("ElementsManager" + (i + 1)).AddComponent<ElementsManager>();
				em.areaCenter = new Vector3(0, 0.1f, -0.3f);
				em.areaSize = new Vector3(5f, 0, 3f);
				if (settings.element != null)
					em.terrainElement = (GameObject)Resources.Load(ElementPath + settings.element);
			}

			s.powerUps = Go("PowerUpManager").AddComponent<PowerUpManager>();
			// Entry 0 of PowerUps is skipped, so the spawn list is one shorter and PowerUps[p]
			// lands at index p - 1. Every listed power-up gets the same probability of 1.
			s.powerUps.powerUps = new PUPSpawnInfo[PowerUps.Length - 1];
			for (int p = 1; p < PowerUps.Length; p++)
				s.powerUps.powerUps[p - 1] = new PUPSpawnInfo { powerUp = PowerUps[p], spawnProbability = 1f };
			s.powerUps.interval1Min = 6f;
			s.powerUps.interval1Max = 10f;
			s.powerUps.areaCenter = new Vector3(0, 1f, 0f);
			s.powerUps.areaSize = new Vector3(4f, 1f, 2f);
			s.powerUps.hileraPrefab = BallRow;

			GameObject ads = Go("AdsManager");
			AdsManager am = ads.AddComponent<AdsManager>();
			// Two ad boards are placed at x -5 and 5, seven units down the field. Each gets an
			// "AdBoard" plane.
			am.adsObjects = new GameObject[] { Go("AdBoardLeft", ads, -5, 0.5f, 7), Go("AdBoardRight", ads, 5, 0.5f, 7) };
			foreach (GameObject board in am.adsObjects)
				Plane(board, "AdBoard", new Vector3(4, 1, 0.1f));
			// Every level gets the message box; only the special level also gets the slot machine.
			TutorialScenes.AddMessageBox(s);
			if (settings.special)
				TutorialScenes.AddSlotMachine(s);
			return s;
		}

		/// <summary>What a player sees on the field: the keeper, the goal, terrain elements, power-ups, balls and wind.</summary>
		public static void Show(StringBuilder o)
		{
			LevelManager lm = GameManager.Instance.levelMgr;
			// Before a level exists there is no LevelManager, so nothing is written.
			if (lm == null)
				return;
			foreach (GoalKeeperBehavior k in UnityEngine.Object.FindObjectsOfType<GoalKeeperBehavior>())
				o.AppendLine("keeper: " + k.name + " " + k.Mode + " at " + At(k.transform.position) + " scale " + Num(k.transform.localScale.x)
					+ (k.GetComponentsInChildren<DuendeSprite>().Length > 0 ? " children " + k.GetComponentsInChildren<DuendeSprite>().Length : ""));
			// Index 4 is the fifth kicker, the slot that BuildLevel fills with L_Standard_1.
			if (lm.kickers[4] != null)
				o.AppendLine("kicker 5: " + lm.kickers[4].name);
			foreach (ElementsManager em in lm.elementsManagers)
				if (em != null && em.terrainElement != null)
					o.AppendLine("terrain: " + em.terrainElement.name);
			GameObject goal = GameObject.FindGameObjectWithTag("Porteria");
			if (goal != null)
				o.AppendLine("goal: at " + At(goal.transform.position) + " width " + Num(goal.transform.localScale.x));
			foreach (TerrainElement te in UnityEngine.Object.FindObjectsOfType<TerrainElement>())
				o.AppendLine("element: " + te.name + " " + te.behaviour + "/" + te.hitBehaviour + " at " + At(te.transform.position) + (te.animation.isPlaying ? " hit" : ""));
			foreach (PowerUpTrigger p in UnityEngine.Object.FindObjectsOfType<PowerUpTrigger>())
				o.AppendLine("power-up: " + p.type + " at " + At(p.transform.position));
			foreach (Ball b in UnityEngine.Object.FindObjectsOfType<Ball>())
				o.AppendLine("ball: " + b.tag + (b.IsInvicibleBall() ? " invincible" : "") + (b.rigidbody.isKinematic ? " ready" : " flying") + " at " + At(b.transform.position));
			foreach (Fuego f in UnityEngine.Object.FindObjectsOfType<Fuego>())
				o.AppendLine("fire: at " + At(f.transform.position));
			// Spit has no component of its own to search for, so every Transform is checked for
			// the "Escupitajo" layer.
			foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
				if (t.gameObject.layer == LayerMask.NameToLayer("Escupitajo"))
					o.AppendLine("spit: at " + At(t.position));
			foreach (ElementsManager em in lm.elementsManagers)
				if (em != null && (em.isTodoDespejado || em.bOnPause))
					o.AppendLine("elements: " + (em.isTodoDespejado ? "cleared" : "frozen"));
			if (lm.pwUpIcon != null && lm.pwUpIcon.goSpriteContainer.activeSelf)
				o.AppendLine("icon: " + lm.pwUpIcon.sprite.spriteName + ", time left " + Num(lm.pwUpIcon.timeSprite.fillAmount));
			if (Camera.main.GetComponent<ShakeCamera>().Shaking)
				o.AppendLine("camera: shaking");
			if (lm.isWindy)
				o.AppendLine("wind: " + (lm.windDir > 0 ? "right" : "left"));
			if (lm.timerStopped)
				o.AppendLine("timer: stopped");
			if (lm.ballTrajectory != null && lm.ballTrajectory.isEnabled)
				o.AppendLine("trajectory: shown");
		}

		static string Num(float f)
		{
			// The invariant culture keeps "." as the decimal mark on any device locale. Values
			// round to two places, so 1.5f gives "1.50".
			return f.ToString("0.00", CultureInfo.InvariantCulture);
		}

		static string At(Vector3 p)
		{
			// For example, the camera's position (0, 1.6, -7.5) gives "(0.00, 1.60, -7.50)".
			return "(" + Num(p.x) + ", " + Num(p.y) + ", " + Num(p.z) + ")";
		}

		static void Library<T>(GameObject go, Type names) where T : AudioLibrary
		{
			string[] clips = Enum.GetNames(names);
			T lib = go.AddComponent<T>();
			// The clip array is sized by the enum's name count, and each slot is filled with the
			// Sound of that name.
			lib.clipList = new AudioClip[clips.Length];
			for (int i = 0; i < clips.Length; i++)
				lib.clipList[i] = Sound(clips[i]);
		}

		// Ground, stands, back wall and the goal: posts and crossbar, goal trigger, net; the GoalKeep with its sides.
		static void BuildField(Scene s)
		{
			GameObject field = Go("Field");
			// The ground is one unit thick and centred at y -0.5, so its top surface lies at y 0,
			// where the posts and nets start.
			Box(Go("Ground", field, 0, -0.5f, 0), new Vector3(200, 1, 200), Vector3.zero, false);
			Plane(Go("Grass", field), "Grass", new Vector3(40, 0.01f, 40));
			GameObject stands = Go("Stands", field, 0, 3, 11);
			stands.tag = "Background";
			Box(stands, new Vector3(200, 6, 1), Vector3.zero, true);
			Box(Go("BackWall", field, 0, 10, 13), new Vector3(200, 20, 1), Vector3.zero, false);

			s.porteria = Go("Porteria");
			s.porteria.tag = "Porteria";
			// The Porteria's Animation carries "Vibration" and "YetiGoalBlink". BuildLevel hands
			// this Animation to a Yeti keeper.
			Anim(s.porteria, Clip("Vibration", 0.5f), Clip("YetiGoalBlink", 1f));
			GameObject goal = Go("Goal", s.porteria);
			GameObject posts = Go("Posts", goal);
			// The posts stand at x ±3.72, and their 2.72-tall box is centred 1.36 up, so each post
			// rises from y 0. Posts and crossbar share the "Crossbar" tag.
			foreach (float x in new float[] { -3.72f, 3.72f })
				Box(Go(x < 0 ? "LeftPost" : "RightPost", posts, x, 0, 2.9f), new Vector3(0.12f, 2.72f, 0.12f), new Vector3(0, 1.36f, 0), false).tag = "Crossbar";
			// The crossbar spans 7.56 = 2 × 3.72 + 0.12, reaching the outer faces of both
			// 0.12-wide posts, at 2.66, just under the post tops.
			Box(Go("Crossbar", posts, 0, 2.66f, 2.9f), new Vector3(7.56f, 0.12f, 0.12f), Vector3.zero, false).tag = "Crossbar";
			// The 7.2-wide trigger fits inside the 7.32 gap between the posts' inner faces (7.44 −
			// 0.12). It sits behind the post line at z 3.2, and only it is tagged "Goal".
			Box(Go("GoalTrigger", goal), new Vector3(7.2f, 2.6f, 0.4f), new Vector3(0, 1.3f, 3.2f), true).tag = "Goal";
			// Back, top and side nets all carry "GoalNetBack"; the sides stand at x ±3.8, just
			// outside the posts.
			Box(Go("NetBack", goal, 0, 0, 3.9f), new Vector3(7.6f, 2.8f, 0.1f), new Vector3(0, 1.4f, 0), false).tag = "GoalNetBack";
			Box(Go("NetTop", goal, 0, 2.8f, 3.4f), new Vector3(7.6f, 0.1f, 1f), Vector3.zero, false).tag = "GoalNetBack";
			foreach (float x in new float[] { -3.8f, 3.8f })
				Box(Go("NetSide", goal, x, 0, 3.4f), new Vector3(0.1f, 2.8f, 1f), new Vector3(0, 1.4f, 0), false).tag = "GoalNetBack";
			Plane(Go("Net", goal, 0, 1.4f, 3.9f), "Net", new Vector3(7.6f, 2.8f, 0.01f));

			// The GoalKeep sits at z 2.7, just in front of the post line. Its sides at x ±3.4 lie
			// inside the posts.
			GameObject keep = Go("GoalKeep", s.porteria, 0, 0, 2.7f);
			Anim(keep);
			GoalKeep gk = keep.AddComponent<GoalKeep>();
			gk.LeftSide = Go("LeftSide", keep, -3.4f, 0, 0).transform;
			gk.RightSide = Go("RightSide", keep, 3.4f, 0, 0).transform;
		}

		static UILabel Label(string name, GameObject parent, float x, float y, string text = "")
		{
			UILabel l = Go(name, parent, x, y, 0).AddComponent<UILabel>();
			l.text = text;
			return l;
		}

		static UISprite Sprite(string name, GameObject parent, float x = 0, float y = 0)
		{
			return Go(name, parent, x, y, 0).AddComponent<UISprite>();
		}

		static GameObject Button(string name, GameObject parent, float x, float y, GameObject target, string function, string argument = null)
		{
			GameObject b = Go(name, parent, x, y, 0);
			// Every button gets the same 80×40 box with its sprite named after the button.
			Box(b, new Vector3(80, 40, 1), Vector3.zero, true);
			b.AddComponent<UISprite>().spriteName = name;
			// Callers pass a null target when they attach their own click component instead of a
			// message.
			if (target != null)
				Message(b, target, function, argument);
			return b;
		}

		static void Message(GameObject button, GameObject target, string function, string argument = null)
		{
			UIButtonMessage m = button.AddComponent<UIButtonMessage>();
			m.target = target;
			m.functionName = function;
			m.argument = argument;
		}

		// A button that shows the loading screen, then has the loading window load.
		static void LoadButton(string name, GameObject parent, float x, float y, LoadingWindow loading, string function, string argument = null)
		{
			// The activator turns on the loading window's parent, which BuildUI leaves inactive.
			// The message then calls the named function on the LoadingWindow. BuildScore uses
			// this, so s.loading must already exist.
			UIButtonActivate show = Button(name, parent, x, y, null, null).AddComponent<UIButtonActivate>();
			show.target = loading.transform.parent.gameObject;
			Message(show.gameObject, loading.gameObject, function, argument);
		}

		// The level's UI: HUD, team slots, power-up buttons, briefing, team store, score screen, pause and loading windows.
		static void BuildUI(Scene s, int level)
		{
			// The UI root sits at z -100, away from the field.
			s.uiRoot = Go("UI Root", null, 0, 0, -100);
			GameObject uiCam = Go("Camera", s.uiRoot);
			Camera c = uiCam.AddComponent<Camera>();
			c.orthographic = true;
			// An orthographic size of 240 gives a view 480 units tall, the height of the pause
			// region's 800×480 box.
			c.orthographicSize = 240f;
			// The culling mask keeps only the "UI" layer, so the field camera and the UI camera
			// draw separate objects.
			c.cullingMask = 1 << LayerMask.NameToLayer("UI");
			uiCam.AddComponent<UICamera>();
			UIManager ui = s.ui = s.uiRoot.AddComponent<UIManager>();
			GameObject hud = s.hud = Go("HUD", s.uiRoot);

			// The score starts as four zeros separated by spaces.
			ui.ScoreLabel = Label("Goals", hud, -300, 200, "0 0 0 0");
			ui.GoalLabel = Label("GoalLabel", hud, 0, 50, "GOAL!").gameObject;
			ui.CountDownLabel = Label("CountDown", hud, 0, 0);
			Anim(ui.CountDownLabel.gameObject, Clip("CountDown", 1f));
			LevelTimer timer = Go("Timer", hud, 300, 200, 0).AddComponent<LevelTimer>();
			timer.timerLabel = Label("Time", timer.gameObject, 0, 0);
			timer.timerBackground = Sprite("TimerBackground", timer.gameObject);

			GameObject team = Go("Team", hud, -300, -180, 0);
			UIKickerManager km = Go("Kickers", team).AddComponent<UIKickerManager>();
			km.background = Sprite("KickersBackground", team);
			km.disableColor = Color.gray;
			km.kickers = new UIDraggableKicker[5];
			// The five team slots are aligned slots 70 apart, at x 0 to 280 under "Kickers".
			for (int i = 0; i < 5; i++)
				km.kickers[i] = Slot("Slot" + (i + 1), km.gameObject, i * 70, 0, true);

			GameObject pwButtons = Go("PowerUpButtons", hud, 330, -60, 0);
			ui.pUpStore = pwButtons.AddComponent<StorePowerUps>();
			// Only these three power-up types get buttons. Each button is named by sPwUpNames at
			// the type's enum value and placed 60 lower than the one before.
			PowerUpType[] inGame = { PowerUpType.PARABOLA, PowerUpType.CONGELACION, PowerUpType.DESPEJADO };
			for (int i = 0; i < inGame.Length; i++)
			{
				GameObject b = Button(PowerUpTrigger.sPwUpNames[(int)inGame[i]], pwButtons, 0, -60 * i, null, null);
				UIPowerUpButton pb = b.AddComponent<UIPowerUpButton>();
				pb.buttonType = inGame[i];
				pb.Ammount = Label("Ammount", b, 20, -20);
			}
			PwUpIcon icon = s.icon = Go("PwUpIcon", hud, 300, 130, 0).AddComponent<PwUpIcon>();
			icon.goSpriteContainer = Go("Container", icon.gameObject);
			icon.sprite = Sprite("Icon", icon.goSpriteContainer);
			// The icon's atlas is made here, holding one 60×60 entry for each name in sPwUpNames.
			icon.sprite.atlas = new UIAtlas();
			foreach (string name in PowerUpTrigger.sPwUpNames)
				icon.sprite.atlas.spriteList.Add(new UISpriteData { name = name, width = 60, height = 60 });
			icon.timeSprite = Sprite("TimeLeft", icon.goSpriteContainer);
			// The icon container starts hidden; Show reports the icon only while it is active.
			icon.goSpriteContainer.SetActive(false);
			UICombo combo = ui.comboLabel = Go("Combo", hud, 0, 120, 0).AddComponent<UICombo>();
			// The shadow label sits 2 right and 2 down of the text label.
			combo.comboLabel = new UILabel[] { Label("ComboText", combo.gameObject, 0, 0), Label("ComboShadow", combo.gameObject, 2, -2) };
			combo.gameObject.SetActive(false);

			// Pause region: blocks the field while a window or the pause is up.
			ui.PauseRegion = Go("PauseRegion", s.uiRoot);
			Box(ui.PauseRegion, new Vector3(800, 480, 1), Vector3.zero, true);
			// The resume button lives inside the pause region, while the pause button, with
			// PauseGame set, lives in the HUD; both refer to the same region.
			PauseButton resume = Button("ResumeButton", ui.PauseRegion, 0, 0, null, null).AddComponent<PauseButton>();
			resume.pauseRegion = ui.PauseRegion;
			PauseButton pause = Button("PauseButton", hud, 360, 200, null, null).AddComponent<PauseButton>();
			pause.PauseGame = true;
			pause.pauseRegion = ui.PauseRegion;

			GameObject loadingScreen = ui.LoadingScreen = Go("LoadingScreen", s.uiRoot);
			s.loading = Go("LoadingWindow", loadingScreen).AddComponent<LoadingWindow>();
			Label("Loading", s.loading.gameObject, 0, 0, "Loading...");
			// The loading screen starts hidden; the LoadButton activators turn it on.
			loadingScreen.SetActive(false);

			BriefingScreen br = ui.briefing = Go("Briefing", s.uiRoot).AddComponent<BriefingScreen>();
			// The briefing reads the special flag from LevelTable itself, not from BuildLevel's
			// settings.
			br.IsSpecial = LevelTable.Get(level).special;
			br.LevelLabel = Label("Level", br.gameObject, 0, 150);
			br.GoalsObjective = Label("Objective", br.gameObject, 0, 100);
			br.TimerLabel = Label("Time", br.gameObject, 0, 60);
			br.medalLabels = new UILabel[] { Label("Bronze", br.gameObject, -100, 0), Label("Silver", br.gameObject, 0, 0), Label("Gold", br.gameObject, 100, 0) };
			br.PauseRegion = ui.PauseRegion;
			// Play sends "Hide" to the briefing itself, while Team sends "ShowTeam" to the UI
			// root, where the UIManager sits.
			Button("PlayButton", br.gameObject, 100, -150, br.gameObject, "Hide");
			Button("TeamButton", br.gameObject, -100, -150, s.uiRoot, "ShowTeam");

			// BuildStore needs the team's UIKickerManager, and BuildScore needs s.loading and
			// s.levelObject, so both must run last.
			BuildStore(s, km);
			BuildScore(s);
		}

		static UIDraggableKicker Slot(string name, GameObject parent, float x, float y, bool aligned)
		{
			GameObject slot = Go(name, parent, x, y, 0);
			Box(slot, new Vector3(60, 60, 1), Vector3.zero, true);
			UIDraggableKicker drag = slot.AddComponent<UIDraggableKicker>();
			drag.bAligned = aligned;
			Go("Sprite (char10)", Go("DraggableKicker", slot)).AddComponent<UISprite>();
			// Only team slots, where aligned is true, get the Selected sprite and a UIKicker whose
			// disabled sprite starts hidden. Store slots carry only the draggable and its sprite.
			if (aligned)
			{
				Go("Selected", slot).AddComponent<UISprite>();
				GameObject disabled = Go("Disabled", slot);
				UIKicker uk = slot.AddComponent<UIKicker>();
				uk.isEnabled = true;
				uk.disabledSprite = Sprite("Fill", disabled);
				disabled.SetActive(false);
			}
			return drag;
		}

		// The team and kicker store: every kicker to drag into the team, its name, price and the buy button.
		static void BuildStore(Scene s, UIKickerManager km)
		{
			GameObject go = Go("Store", s.uiRoot);
			StoreManager store = s.ui.Store = go.AddComponent<StoreManager>();
			store.kickerManager = km;
			store.storePanel = Go("StorePanel", go);
			store.kickerName = Label("KickerName", store.storePanel, 0, 150);
			store.kickerPrice = Label("KickerPrice", store.storePanel, 0, 120);
			Label("Coins", store.storePanel, 300, 200).gameObject.AddComponent<UpdateCoinsAmmount>();
			store.buyButton = Button("BuyButton", store.storePanel, 150, 120, null, null);
			store.buyButton.AddComponent<PurchaseKickerButton>().sm = store;
			store.goPlayButton = Button("StorePlayButton", store.storePanel, 300, -200, s.uiRoot, "HideStore");
			store.goReturnButton = Button("StoreReturnButton", store.storePanel, -300, -200, s.uiRoot, "HideStore");
			store.alignAssets = new GameObject[] { Go("AlignArrows", store.storePanel) };
			GameObject list = Go("StoreKickers", store.storePanel, -300, 50, 0);
			// There is one store slot for each Kickers value 0..21, named by the enum, in two rows
			// of 11. For example, k = 13 gives x (13 % 11) × 60 = 120 and y −(13 / 11) × 70 = −70.
			store.storeKickers = new UIDraggableKicker[22];
			for (int k = 0; k < 22; k++)
			{
				UIDraggableKicker sk = store.storeKickers[k] = Slot(((Kickers)k).ToString(), list, (k % 11) * 60, -(k / 11) * 70, false);
				sk.kickerType = (Kickers)k;
				// Each store slot gets an empty "LockIcon" child, stored on the slot's LockIcon.
				sk.LockIcon = Go("LockIcon", sk.gameObject);
			}
			// The store panel starts hidden; the Play and Return buttons both send "HideStore" to
			// the UI root.
			store.storePanel.SetActive(false);
		}

		// The score screen: goals counting up, medals, coins, reward kicker, share, rematch, overtime, next level and home.
		static void BuildScore(Scene s)
		{
			ScoreScreen sc = s.ui.Score = Go("Score", s.uiRoot).AddComponent<ScoreScreen>();
			GameObject g = sc.gameObject;
			sc.LevelLabel = Label("Level", g, 0, 200);
			sc.currentScoreLabel = Label("Score", g, -50, 150);
			sc.targetScoreLabel = Label("Target", g, 50, 150);
			sc.successMedals = new GameObject[3];
			sc.medalBackgrounds = new UISprite[3];
			string[] medalNames = { "Bronze", "Silver", "Gold" };
			for (int m = 0; m < 3; m++)
			{
				// The bronze, silver and gold backgrounds sit at x −100, 0 and 100. Each medal
				// label starts hidden inside its background.
				sc.medalBackgrounds[m] = Sprite(medalNames[m] + "Background", g, -100 + 100 * m, 80);
				sc.successMedals[m] = Label(medalNames[m] + "Medal", sc.medalBackgrounds[m].gameObject, 0, 0, medalNames[m]).gameObject;
				sc.successMedals[m].SetActive(false);
			}
			sc.resultLabels = new UILabel[0];
			sc.PauseRegion = s.ui.PauseRegion;
			// Index 0 is the won state and index 1 the lost state; only the lost state is made
			// inactive below.
			sc.scoreStates = new GameObject[] { Go("Won", g), Go("Lost", g) };
			// the coins earned show only in the won state
			sc.totalCoins = Label("Coins", sc.scoreStates[0], 0, 20);
			sc.bonusCoins = Label("BonusCoins", sc.scoreStates[0], 80, 20, "x2");
			// The x2 bonus label exists but starts disabled.
			sc.bonusCoins.enabled = false;
			// Next lives under the won state, so it shows only after a win.
			LoadButton("NextButton", sc.scoreStates[0], 150, -150, s.loading, "LoadNextLevel");
			s.ui.OvertimeButton = Button("OvertimeButton", g, 150, -100, s.levelObject, "Overtime");
			sc.scoreStates[1].SetActive(false);
			Button("RematchButton", g, 0, -150, g, "Rematch");
			// Home passes GameManager.MAIN_MENU as the argument of LoadLevel on the LoadingWindow.
			LoadButton("HomeButton", g, -150, -150, s.loading, "LoadLevel", GameManager.MAIN_MENU);

			FacebookShareLevel share = s.ui.facebookShare = Go("FacebookShare", g, 250, -150, 0).AddComponent<FacebookShareLevel>();
			share.buttonImg = Sprite("Image", share.gameObject);
			// The share button starts hidden.
			share.gameObject.SetActive(false);

			AchieveManager achieve = Go("Reward", g, 0, -60, 0).AddComponent<AchieveManager>();
			achieve.DraggableKickerPrefab = DraggableKicker.GetComponent<UIDraggableKicker>();
			achieve.framePosition = Go("Frame", achieve.gameObject).transform;
			achieve.achieveLabel = Label("RewardText", achieve.gameObject, 0, 40);
			// The video viewer hangs from the UI root, not the score screen, and starts inactive.
			// The reward's ShowKickerVideo refers to it.
			KickersViewer viewer = Go("KickersViewer", s.uiRoot).AddComponent<KickersViewer>();
			viewer.movieTexture = viewer.gameObject.AddComponent<MobileMovieTexture>();
			viewer.playButton = Go("PlayVideo", viewer.gameObject);
			Go("ReplayVideo", viewer.gameObject).AddComponent<ReplayKickerVideo>().mobileMovieTexture = viewer.movieTexture;
			viewer.gameObject.SetActive(false);
			Box(achieve.gameObject, new Vector3(80, 80, 1), Vector3.zero, true);
			achieve.gameObject.AddComponent<ShowKickerVideo>().kickerViewer = viewer;
			// The whole score screen starts hidden.
			g.SetActive(false);
		}
	}
}
