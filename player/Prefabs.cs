/*
 * Builds the level's prefabs and blank art, registers the ones loaded by path in Resources, and
 * keeps the others in static fields. RegisterAll builds the effects, spits, fire, elf sprite and
 * wind before the balls and keepers whose builders read those fields. The kickers, keepers and
 * elements tables each yield one prefab per row, registered under their path prefix plus the row's
 * name. The public helpers at the end (Go, Plane, Sheet, Clip, Anim, Box, Sound) assemble every
 * object here, and MenuAssets uses Sound for its clips.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Player
{
	/// <summary>
	/// The prefabs and assets of a level, built as the editor's prefab files would hold them: the ones the code loads through
	/// Resources.Load are registered under those paths; the others (balls, keepers' spawns, effects, power-ups, the arrow)
	/// are kept here for the level scenes to reference. Art is blank: placeholder textures, clips and sounds with the names the code reads.
	/// </summary>
	public static class Prefabs
	{
		/// <summary>
		/// Keys are prefix plus name, e.g. KickerPath + Kickers.L_STANDAR uses the enum's name and
		/// gives "Prefabs/Characters/Kickers/L_STANDAR".
		/// </summary>
		public const string KickerPath = "Prefabs/Characters/Kickers/", KeeperPath = "Prefabs/Characters/GoalKeepers/";
		public const string ElementPath = "Prefabs/Elementos del terreno/", SettingPath = "Prefabs/Environment Settings/";

		/// <summary>
		/// Null until RegisterAll has run.
		/// </summary>
		public static GameObject Arrow, GoldenBall, DraggableKicker, BallRow;
		public static GameObject[] PowerUps;
		/// <summary>
		/// Not registered in Resources; handed to balls and keepers as they are built.
		/// </summary>
		static GameObject hitFX, fireFX, invincibleFX, fuego, duendeSprite, wind;
		static GameObject[] spits;

		/// <summary>
		/// Each name becomes one 8-frame animation; KeeperSprite then picks loop or clamp from
		/// keeperLoops.
		/// </summary>
		static readonly string[] keeperAnims = { "Reset", "Idle", "Walk_Side", "Idle_JumpSide", "Idle_JumpUp", "JumpSide", "Jump_Up", "Grounded", "JumpUp_Idle", "Spit" };
		static readonly string[] keeperLoops = { "Idle", "Walk_Side" };

		// Kicker: its script, build and voice, in the order of Kickers (0..21).
		static readonly object[,] kickers = {
			{ typeof(ChicaPollo), CharacterType.THIN, AudioVoiceLibrary.Voices.Kicker_Chick },
			{ typeof(KickerBehavior), CharacterType.BIG, AudioVoiceLibrary.Voices.Kicker_Viking },
			{ typeof(KickerBehavior), CharacterType.THIN, AudioVoiceLibrary.Voices.Kicker_Ninja },
			{ typeof(Robot), CharacterType.STANDARD, AudioVoiceLibrary.Voices.Kicker_Robot },
			{ typeof(Payaso), CharacterType.STANDARD, AudioVoiceLibrary.Voices.Kicker_Clown },
			{ typeof(Esqueleto), CharacterType.THIN, AudioVoiceLibrary.Voices.Kicker_Skeleton },
			{ typeof(KickerBehavior), CharacterType.BIG, AudioVoiceLibrary.Voices.Kicker_Caveman },
			{ typeof(KickerBehavior), CharacterType.BIG, AudioVoiceLibrary.Voices.Kicker_Frankenstein },
			{ typeof(Astronauta), CharacterType.STANDARD, AudioVoiceLibrary.Voices.Kicker_Astronaut },
			{ typeof(KickerBehavior), CharacterType.THIN, AudioVoiceLibrary.Voices.Kicker_Fairy },
			{ typeof(Anciana), CharacterType.THIN, AudioVoiceLibrary.Voices.Kicker_Grandma },
			{ typeof(Sumo), CharacterType.BIG, AudioVoiceLibrary.Voices.Kicker_Sumo },
			{ typeof(KickerBehavior), CharacterType.STANDARD, AudioVoiceLibrary.Voices.Kicker_Pirate },
			{ typeof(KickerBehavior), CharacterType.THIN, AudioVoiceLibrary.Voices.Kicker_Angel },
			{ typeof(CantanteRock), CharacterType.STANDARD, AudioVoiceLibrary.Voices.Kicker_Rockstar },
			{ typeof(KickerBehavior), CharacterType.BIG, AudioVoiceLibrary.Voices.Kicker_Minotaur },
			{ typeof(KickerBehavior), CharacterType.BIG, AudioVoiceLibrary.Voices.Kicker_Panda },
			{ typeof(KickerBehavior), CharacterType.THIN, AudioVoiceLibrary.Voices.Kicker_Dancer },
			{ typeof(KickerBehavior), CharacterType.STANDARD, AudioVoiceLibrary.Voices.Kicker_Standard_M },
			{ typeof(KickerBehavior), CharacterType.THIN, AudioVoiceLibrary.Voices.Kicker_Standard_S },
			{ typeof(KickerBehavior), CharacterType.BIG, AudioVoiceLibrary.Voices.Kicker_Standard_L },
			{ typeof(KickerBehavior), CharacterType.STANDARD, AudioVoiceLibrary.Voices.Kicker_Standard_M },
		};

		// Goalkeeper prefab: its script, build, idle and jump voices. The first eight stand in the levels, the rest are the slot machine's.
		static readonly object[,] keepers = {
			{ "Keeper_S", typeof(GoalKeeperBehavior), CharacterType.THIN, "GK_Standard_S" },
			{ "Keeper_M", typeof(GoalKeeperBehavior), CharacterType.STANDARD, "GK_Standard_M" },
			{ "Keeper_L", typeof(GoalKeeperBehavior), CharacterType.BIG, "GK_Standard_L" },
			{ "Buzo", typeof(Buzo), CharacterType.STANDARD, "GK_Diver" },
			{ "Demonio", typeof(Demonio), CharacterType.BIG, "GK_Demon" },
			{ "Duende", typeof(Duende), CharacterType.THIN, "GK_Elf" },
			{ "Momia", typeof(Momia), CharacterType.STANDARD, "GK_Mummy" },
			{ "Yeti", typeof(Yeti), CharacterType.BIG, "GK_Yeti" },
			{ "Alien", typeof(GoalKeeperBehavior), CharacterType.THIN, "GK_Standard_S" },
			{ "G_Buzo", typeof(Buzo), CharacterType.STANDARD, "GK_Diver" },
			{ "G_Dancer", typeof(GoalKeeperBehavior), CharacterType.THIN, "GK_Standard_S" },
			{ "G_Frankenstein", typeof(GoalKeeperBehavior), CharacterType.BIG, "GK_Standard_L" },
			{ "G_Mummy", typeof(Momia), CharacterType.STANDARD, "GK_Mummy" },
			{ "G_Wizard", typeof(GoalKeeperBehavior), CharacterType.STANDARD, "GK_Standard_M" },
		};

		// Terrain element: behaviour, hit behaviour, speed, rotating sprite. LevelManager's fifteen, then the slot machine's others.
		static readonly object[,] elements = {
			{ "CalaveraBase", TerrainElement.Behaviour.ALTERNATE, TerrainElement.HitBehaviour.DESTROY, TerrainElement.Speed.SLOW, false },
			{ "CangrejoBase", TerrainElement.Behaviour.LATERAL, TerrainElement.HitBehaviour.STUN, TerrainElement.Speed.MEDIUM, false },
			{ "Diablillo", TerrainElement.Behaviour.FOLLOW, TerrainElement.HitBehaviour.STUN, TerrainElement.Speed.FAST, false },
			{ "FrostyBase", TerrainElement.Behaviour.LATERAL_PAUSE, TerrainElement.HitBehaviour.STUN, TerrainElement.Speed.SLOW, false },
			{ "HeladoBase", TerrainElement.Behaviour.LATERAL, TerrainElement.HitBehaviour.DESTROY, TerrainElement.Speed.SLOW, false },
			{ "MatojoBase", TerrainElement.Behaviour.LATERAL_BOUNCE, TerrainElement.HitBehaviour.NONE, TerrainElement.Speed.MEDIUM, true },
			{ "MoleBase", TerrainElement.Behaviour.ALTERNATE, TerrainElement.HitBehaviour.STUN, TerrainElement.Speed.MEDIUM, false },
			{ "Ovni", TerrainElement.Behaviour.FOLLOW, TerrainElement.HitBehaviour.NONE, TerrainElement.Speed.MEDIUM, false },
			{ "PelotaPlayaBase", TerrainElement.Behaviour.LATERAL_BOUNCE, TerrainElement.HitBehaviour.NONE, TerrainElement.Speed.FAST, true },
			{ "PenguinBase", TerrainElement.Behaviour.LATERAL_PAUSE, TerrainElement.HitBehaviour.STUN, TerrainElement.Speed.MEDIUM, false },
			{ "RabbitBase", TerrainElement.Behaviour.LATERAL_BOUNCE, TerrainElement.HitBehaviour.STUN, TerrainElement.Speed.FAST, false },
			{ "SarcofagoBase", TerrainElement.Behaviour.ALTERNATE, TerrainElement.HitBehaviour.DESTROY, TerrainElement.Speed.SLOW, false },
			{ "SombrillaBase", TerrainElement.Behaviour.LATERAL, TerrainElement.HitBehaviour.NONE, TerrainElement.Speed.SLOW, false },
			{ "TenisBallbase", TerrainElement.Behaviour.LATERAL_BOUNCE, TerrainElement.HitBehaviour.NONE, TerrainElement.Speed.FAST, true },
			{ "TombBase", TerrainElement.Behaviour.ALTERNATE, TerrainElement.HitBehaviour.NONE, TerrainElement.Speed.SLOW, false },
			{ "BirdBase", TerrainElement.Behaviour.FOLLOW, TerrainElement.HitBehaviour.STUN, TerrainElement.Speed.FAST, false },
			{ "CakeBase", TerrainElement.Behaviour.LATERAL, TerrainElement.HitBehaviour.DESTROY, TerrainElement.Speed.SLOW, false },
			{ "FrogBase", TerrainElement.Behaviour.LATERAL_BOUNCE, TerrainElement.HitBehaviour.STUN, TerrainElement.Speed.MEDIUM, false },
			{ "Kangaroo", TerrainElement.Behaviour.LATERAL_BOUNCE, TerrainElement.HitBehaviour.STUN, TerrainElement.Speed.FAST, false },
			{ "PizzaBase", TerrainElement.Behaviour.LATERAL, TerrainElement.HitBehaviour.DESTROY, TerrainElement.Speed.MEDIUM, true },
			{ "PlantBase", TerrainElement.Behaviour.ALTERNATE, TerrainElement.HitBehaviour.NONE, TerrainElement.Speed.SLOW, false },
			{ "ScareCrowBase", TerrainElement.Behaviour.LATERAL_PAUSE, TerrainElement.HitBehaviour.STUN, TerrainElement.Speed.SLOW, false },
			{ "Sheep", TerrainElement.Behaviour.LATERAL_PAUSE, TerrainElement.HitBehaviour.STUN, TerrainElement.Speed.MEDIUM, false },
			{ "TennisBallbase", TerrainElement.Behaviour.LATERAL_BOUNCE, TerrainElement.HitBehaviour.NONE, TerrainElement.Speed.FAST, true },
			{ "ToiletBase", TerrainElement.Behaviour.ALTERNATE, TerrainElement.HitBehaviour.DESTROY, TerrainElement.Speed.SLOW, false },
		};

		/// <summary>Registers every prefab and asset under the Resources paths the game loads.</summary>
		public static void RegisterAll()
		{
			// Hit, burn and shine are kept for BallObject; the explosion is only registered.
			hitFX = Effect("Prefabs/2DFX/BallHitFX", "Hit");
			fireFX = Effect("Prefabs/2DFX/BallFireFX", "Burn");
			invincibleFX = Effect("Prefabs/2DFX/InvincibleBallFX", "Shine");
			Effect("Prefabs/2DFX/TerrainElementExplosionFX", "Explosion");
			Resources.Register("Prefabs/Particles/InvincibleBallTrail", EngineLoop.MakePrefab(() => {
				GameObject trail = Go("InvincibleBallTrail");
				trail.AddComponent<ParticleSystem>();
				trail.AddComponent<FollowParent>();
				return trail;
			}));
			// A root holding a Label child that carries the label, a one-second clip and the
			// component that destroys it when finished.
			Resources.Register("Prefabs/2DFX/FX_TempLabel", EngineLoop.MakePrefab(() => {
				GameObject fx = Go("FX_TempLabel");
				GameObject label = Go("Label", fx);
				label.AddComponent<UILabel>();
				Anim(label, Clip("TempLabel", 1f));
				label.AddComponent<FX_UI_DestroyOnFinish>();
				return fx;
			}));
			// Built like a kicker's ball, but tagged "GoldenBall" instead of "Ball".
			GoldenBall = EngineLoop.MakePrefab(() => BallObject("GoldenBall", "GoldenBall"));
			// Array indices 0..2 hold spits 1..3; Keeper gives them to Buzo in that order.
			spits = new GameObject[] { Spit(1), Spit(2), Spit(3) };
			// The box is 3 high with its centre 1.5 up, so it rises from the object's origin.
			fuego = EngineLoop.MakePrefab(() => {
				GameObject fire = Go("Fuego");
				fire.tag = "Fuego";
				Box(fire, new Vector3(0.8f, 3f, 0.5f), new Vector3(0, 1.5f, 0), false);
				Sheet(Go("Sprite", fire, 0, 1.5f, 0), "Fuego", "Up", "Idle", "Down");
				fire.AddComponent<Fuego>().speed = 1f;
				return fire;
			});
			// Tagged "Portero" like the keepers themselves.
			duendeSprite = EngineLoop.MakePrefab(() => {
				GameObject child = Go("DuendeSprite");
				child.tag = "Portero";
				Box(child, new Vector3(0.6f, 1f, 0.4f), Vector3.zero, false);
				KeeperSprite(child);
				child.AddComponent<DuendeSprite>();
				return child;
			});
			wind = EngineLoop.MakePrefab(() => {
				GameObject w = Go("WindParticles", null, 0, 1, 0);
				w.AddComponent<ParticleSystem>();
				return w;
			});
			// The row index is cast to Kickers, so the table's rows must follow the enum's values
			// in order.
			for (int k = 0; k < kickers.GetLength(0); k++)
				RegisterKicker((Kickers)k);
			// Resources.Load here finds the L_Standard_1 prefab registered by the loop just above,
			// so both paths return the same object.
			Resources.Register(KickerPath + Kickers.L_STANDAR, Resources.Load(KickerPath + Kickers.L_Standard_1));
			// For each outfit, L_Standard_1..3 get 4x4 atlases and L_Standard_4 a 5x4 one, e.g.
			// "ShooterTextures/L_Standard_1/<outfit>_004x004"; the inner loop counts on those
			// three enum values being consecutive.
			foreach (OutfitType outfit in Enum.GetValues(typeof(OutfitType)))
			{
				for (Kickers k = Kickers.L_Standard_1; k <= Kickers.L_Standard_3; k++)
					Resources.Register("ShooterTextures/" + k + "/" + outfit + "_004x004", Tex(outfit + "_004x004"));
				Resources.Register("ShooterTextures/" + Kickers.L_Standard_4 + "/" + outfit + "_005x004", Tex(outfit + "_005x004"));
			}
			for (int g = 0; g < keepers.GetLength(0); g++)
			{
				// A C# for-loop variable is shared across iterations, so each lambda needs its own
				// copy; otherwise a later call would see g at keepers.GetLength(0), past the last
				// row.
				int i = g;
				Resources.Register(KeeperPath + keepers[i, 0], EngineLoop.MakePrefab(() => Keeper(i)));
			}
			for (int e = 0; e < elements.GetLength(0); e++)
			{
				// Same per-iteration copy as for the keepers.
				int i = e;
				Resources.Register(ElementPath + elements[i, 0], EngineLoop.MakePrefab(() => Element(i)));
			}
			// settings and ambiences pair up by index, so the two arrays must keep the same order
			// and length.
			string[] settings = { "Beach", "Desert", "Fire", "Ice", "Standard" };
			AudioAmbienceLibrary.Ambience[] ambiences = { AudioAmbienceLibrary.Ambience.Playa, AudioAmbienceLibrary.Ambience.Desierto,
				AudioAmbienceLibrary.Ambience.Infierno, AudioAmbienceLibrary.Ambience.Hielo, AudioAmbienceLibrary.Ambience.Estadio };
			for (int s = 0; s < settings.Length; s++)
			{
				int i = s;
				Resources.Register(SettingPath + settings[i], EngineLoop.MakePrefab(() => {
					GameObject setting = Go(settings[i]);
					setting.AddComponent<AmbienceSoundSettings>().ambience = ambiences[i];
					// The stands are a 60-wide quad 14 units back and 2 up, textured
					// "Stands_<setting>".
					Plane(Go("Stands", setting, 0, 2, 14), "Stands_" + settings[i], new Vector3(60, 6, 1));
					return setting;
				}));
			}
			// Index 0 is never built and stays null; the loop fills 1 onward.
			PowerUps = new GameObject[PowerUpTrigger.sPwUpNames.Length];
			for (int p = 1; p < PowerUps.Length; p++)
			{
				// Declared inside the loop so each prefab's lambda keeps its own type.
				PowerUpType type = (PowerUpType)p;
				PowerUps[p] = EngineLoop.MakePrefab(() => {
					// An empty entry in sPwUpNames falls back to the enum member's name.
					GameObject pu = Go(PowerUpTrigger.sPwUpNames[(int)type] == "" ? type.ToString() : PowerUpTrigger.sPwUpNames[(int)type]);
					pu.AddComponent<SphereCollider>().radius = 0.5f;
					// pu.collider is the sphere added just above.
					pu.collider.isTrigger = true;
					Sheet(Go("Sprite", pu), "PowerUps", "Spin");
					pu.AddComponent<PowerUpTrigger>().type = type;
					return pu;
				});
			}
			// Five balls spaced 0.8 apart: b = 0 gives x = -1.6 and b = 4 gives 1.6, so the row is
			// centred on its root.
			BallRow = EngineLoop.MakePrefab(() => {
				GameObject row = Go("Hilera");
				Box(row, new Vector3(4f, 0.6f, 0.6f), Vector3.zero, true);
				row.AddComponent<Hilera>();
				for (int b = 0; b < 5; b++)
					BallObject("HileraBall", "Ball").transform.parent = row.transform;
				// GetChild(b) takes the five balls as the row's first five children, the only
				// children added here.
				for (int b = 0; b < 5; b++)
					row.transform.GetChild(b).localPosition = new Vector3(-1.6f + 0.8f * b, 0, 0);
				return row;
			});
			// The root holds the tagged arrow with its sprite, a shadow on the ground, and a
			// trajectory whose renderer starts disabled.
			Arrow = EngineLoop.MakePrefab(() => {
				GameObject root = Go("ArrowRoot");
				GameObject arrow = Go("Arrow", root);
				arrow.tag = "Arrow";
				Plane(Go("Sprite", arrow, 0, 0, 0.8f), "Arrow", new Vector3(0.3f, 0.01f, 1.5f));
				Plane(Go("Shadow", root), "ArrowShadow", new Vector3(0.3f, 0.01f, 1.5f));
				GameObject path = Go("Trajectory", root);
				Plane(path, "Trajectory", new Vector3(0.1f, 0.01f, 8f)).enabled = false;
				path.AddComponent<BallTrajectory>();
				return root;
			});
			DraggableKicker = EngineLoop.MakePrefab(() => {
				GameObject slot = Go("DraggableKickerPrefab");
				slot.AddComponent<UIDraggableKicker>().LockIcon = Go("LockIcon", slot);
				Go("Sprite (char10)", Go("DraggableKicker", slot)).AddComponent<UISprite>();
				return slot;
			});
		}

		/// <summary>
		/// Each kicker gets its own ball prefab, named Ball_&lt;kicker&gt; and tagged "Ball", which
		/// its behaviour holds.
		/// </summary>
		static void RegisterKicker(Kickers kicker)
		{
			int k = (int)kicker;
			GameObject ball = EngineLoop.MakePrefab(() => BallObject("Ball_" + kicker, "Ball"));
			Resources.Register(KickerPath + kicker, EngineLoop.MakePrefab(() => {
				GameObject go = Go(kicker.ToString());
				Sheet(go, "Kicker_" + kicker, "Idle", "Shoot").UseFirstAnimOnAwake = true;
				// The cast needs every type in the table's first column to derive from
				// KickerBehavior, or it throws InvalidCastException.
				KickerBehavior kb = (KickerBehavior)go.AddComponent((Type)kickers[k, 0]);
				kb.kickerType = (CharacterType)kickers[k, 1];
				kb.launchVoice = (AudioVoiceLibrary.Voices)kickers[k, 2];
				kb.lanzador = kicker;
				kb.ball = ball;
				// A 1.5-second end clip that sends PushKickerForward at 0.3 s and
				// EventGetNextKicker at 1.5 s.
				Anim(go, Clip("KickerEndAnim", 1.5f, 0.3f, "PushKickerForward", 1.5f, "EventGetNextKicker"));
				return go;
			}));
		}

		static GameObject BallObject(string name, string tag)
		{
			GameObject ball = Go(name);
			ball.tag = tag;
			ball.AddComponent<Rigidbody>();
			ball.AddComponent<SphereCollider>().radius = 0.11f;
			// A flat shadow quad 0.1 below the ball's centre.
			Plane(Go("Blob", ball, 0, -0.1f, 0), "BallShadow", new Vector3(0.25f, 0.01f, 0.25f));
			Ball b = ball.AddComponent<Ball>();
			b.hitFX = hitFX;
			b.destroyByFireFX = fireFX;
			b.invincibleFX = invincibleFX;
			return ball;
		}

		static GameObject Keeper(int i)
		{
			string voice = (string)keepers[i, 3];
			// Every keeper starts 2.7 along z from its parent's origin.
			GameObject go = Go((string)keepers[i, 0], null, 0, 0, 2.7f);
			go.tag = "Portero";
			CharacterType build = (CharacterType)keepers[i, 2];
			// BIG is 1.8 high, THIN 1.3, any other build 1.5; for THIN the box is 0.9 by 1.3 with
			// its centre at 0.65, so its bottom is at the origin.
			float height = build == CharacterType.BIG ? 1.8f : build == CharacterType.THIN ? 1.3f : 1.5f;
			Box(go, new Vector3(build == CharacterType.BIG ? 1.2f : 0.9f, height, 0.3f), new Vector3(0, height / 2, 0), false);
			KeeperSprite(Go("Sprite", go, 0, height / 2, 0));
			GoalKeeperBehavior gk = (GoalKeeperBehavior)go.AddComponent((Type)keepers[i, 1]);
			gk.GkType = build;
			gk.WalkingSpeed = 1.5f;
			gk.MaxDistanceX = 2f;
			gk.MaxDistanceY = 1.2f;
			gk.JumpSpeed = 8f;
			gk.JumpDelay = 0f;
			gk.Gravity = 6f;
			gk.Friction = 1f;
			// Enum.Parse throws if "<voice>_Idle" is not a Voices member, so every voice base in
			// the table needs one; jump falls back to idle and special stays unset when missing.
			gk.idleVoice = (AudioVoiceLibrary.Voices)Enum.Parse(typeof(AudioVoiceLibrary.Voices), voice + "_Idle");
			AudioVoiceLibrary.Voices jump;
			gk.jumpVoice = Enum.TryParse(voice + "_Jump", out jump) ? jump : gk.idleVoice;
			AudioVoiceLibrary.Voices special;
			if (Enum.TryParse(voice + "_Special", out special))
				gk.specialVoice = special;
			// Only subclasses get the extra prefabs; a plain GoalKeeperBehavior skips every branch
			// below.
			Buzo buzo = gk as Buzo;
			if (buzo != null)
			{
				buzo.center = new Vector2(0, 1.2f);
				buzo.size = new Vector2(1f, 0.8f);
				buzo.escupitajoPrefab1 = spits[0];
				buzo.escupitajoPrefab2 = spits[1];
				buzo.escupitajoPrefab3 = spits[2];
			}
			if (gk is Demonio)
				((Demonio)gk).FuegoPrefab = fuego;
			if (gk is Duende)
				((Duende)gk).DuendeSpritePrefab = duendeSprite;
			if (gk is Momia)
				((Momia)gk).windParticles = wind;
			return go;
		}

		/// <summary>
		/// Idle and Walk_Side loop and all others clamp; Idle_JumpSide and Idle_JumpUp stop at
		/// frame 1, so they play frames 0 and 1 only.
		/// </summary>
		static SpriteSheetAnimation KeeperSprite(GameObject go)
		{
			SpriteSheetAnimation s = Sheet(go, "Keeper", keeperAnims);
			foreach (AnimationDefinition a in s.Animations)
			{
				a.Mode = Array.IndexOf(keeperLoops, a.Name) >= 0 ? SpriteAnimMode.Loop : SpriteAnimMode.Clamp;
				if (a.Name.StartsWith("Idle_Jump"))
					a.EndFrame = 1;
			}
			return s;
		}

		static GameObject Spit(int n)
		{
			return EngineLoop.MakePrefab(() => {
				GameObject spit = Go("Escupitajo" + n);
				spit.layer = LayerMask.NameToLayer("Escupitajo");
				// A thin trigger box, 3.4 by 1.4, so it overlaps without blocking.
				Box(spit, new Vector3(3.4f, 1.4f, 0.05f), Vector3.zero, true);
				Plane(spit, "Escupitajo" + n, Vector3.one);
				return spit;
			});
		}

		/// <summary>
		/// Builds the element in row i of the elements table; its columns are cast in order to
		/// Behaviour, HitBehaviour, Speed and bool.
		/// </summary>
		static GameObject Element(int i)
		{
			GameObject go = Go((string)elements[i, 0]);
			go.tag = "TerrainElement";
			Box(go, new Vector3(0.8f, 1f, 0.6f), new Vector3(0, 0.5f, 0), false);
			SpriteSheetAnimation s = Sheet(Go("Sprite", go, 0, 0.5f, 0), "Element_" + elements[i, 0], "Walk", "Salto", "Action", "ActionIdle", "Giro", "Down");
			s.UseFirstAnimOnAwake = true;
			// Find cannot return null here, since "Down" is always in the names just passed; it
			// alone clamps, the rest loop.
			s.Animations.Find(a => a.Name == "Down").Mode = SpriteAnimMode.Clamp;
			s.onBecameVisibleTarget = go;
			TerrainElement te = go.AddComponent<TerrainElement>();
			te.behaviour = (TerrainElement.Behaviour)elements[i, 1];
			te.hitBehaviour = (TerrainElement.HitBehaviour)elements[i, 2];
			te.speed = (TerrainElement.Speed)elements[i, 3];
			te.shouldRotate = (bool)elements[i, 4];
			// Stun sends StartStun at 0 and StopStun at 2 s; Destroy sends DestroyElement at 0.5
			// s; AppearUp has no events. Anim makes Stun the default clip.
			Anim(go, Clip("Stun", 2f, 0f, "StartStun", 2f, "StopStun"), Clip("Destroy", 0.5f, 0.5f, "DestroyElement"), Clip("AppearUp", 0.5f));
			return go;
		}

		static GameObject Effect(string path, string fxName)
		{
			GameObject prefab = EngineLoop.MakePrefab(() => {
				// The object takes the path's last segment, e.g. "Prefabs/2DFX/BallHitFX" gives
				// "BallHitFX".
				GameObject fx = Go(path.Substring(path.LastIndexOf('/') + 1));
				// The sheet has the single animation fxName, so Animations[0] is that one, set to
				// play once.
				Sheet(Go("Sprite", fx), "FX_" + fxName, fxName).Animations[0].Mode = SpriteAnimMode.Clamp;
				fx.AddComponent<Fx2D>().FxName = fxName;
				return fx;
			});
			Resources.Register(path, prefab);
			return prefab;
		}

		// ---- building blocks, as the editor would set them ----

		public static GameObject Go(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
		{
			GameObject go = new GameObject(name);
			if (parent != null)
				go.transform.parent = parent.transform;
			// Set after parenting, so x, y, z are relative to the parent when there is one.
			go.transform.localPosition = new Vector3(x, y, z);
			return go;
		}

		public static Texture2D Tex(string name)
		{
			// A 4x4 texture whose only content that matters is its name.
			Texture2D tex = new Texture2D(4, 4);
			tex.name = name;
			return tex;
		}

		/// <summary>A blank quad showing a placeholder texture of that name.</summary>
		public static MeshRenderer Plane(GameObject go, string texture, Vector3 scale)
		{
			go.transform.localScale = scale;
			go.AddComponent<MeshFilter>();
			MeshRenderer r = go.AddComponent<MeshRenderer>();
			// Each quad gets its own material, so changing one renderer's texture leaves the
			// others alone.
			r.sharedMaterial = new Material(Shader.Find("Unlit/Transparent"));
			r.sharedMaterial.mainTexture = Tex(texture);
			return r;
		}

		/// <summary>A sprite sheet (a 4x4 atlas named ..._004x004) with these animations, 8 frames each.</summary>
		public static SpriteSheetAnimation Sheet(GameObject go, string atlas, params string[] anims)
		{
			// Passing the object's current scale leaves it unchanged; the texture is named atlas +
			// "_004x004".
			Plane(go, atlas + "_004x004", go.transform.localScale);
			SpriteSheetAnimation s = go.AddComponent<SpriteSheetAnimation>();
			s.AtlasList = new Material[0];
			s.Animations = new List<AnimationDefinition>();
			foreach (string a in anims)
				s.Animations.Add(new AnimationDefinition { Name = a, StartFrame = 0, EndFrame = 7, Mode = SpriteAnimMode.Loop });
			return s;
		}

		/// <summary>A clip of that length whose events (time, method, time, method...) send messages to the object.</summary>
		public static AnimationClip Clip(string name, float length, params object[] events)
		{
			AnimationClip clip = new AnimationClip();
			clip.name = name;
			clip.length = length;
			// Events are read in pairs and a trailing unpaired item is dropped. Times must be
			// passed as float literals (2f), since unboxing an int or double to float throws
			// InvalidCastException.
			for (int e = 0; e + 1 < events.Length; e += 2)
			{
				AnimationEvent ev = new AnimationEvent();
				ev.time = (float)events[e];
				ev.functionName = (string)events[e + 1];
				clip.AddEvent(ev);
			}
			return clip;
		}

		public static Animation Anim(GameObject go, params AnimationClip[] clips)
		{
			Animation anim = go.AddComponent<Animation>();
			// Nothing plays until a script asks; the first clip becomes the default for Play().
			anim.playAutomatically = false;
			foreach (AnimationClip c in clips)
				anim.AddClip(c, c.name);
			if (clips.Length > 0)
				anim.clip = clips[0];
			return anim;
		}

		public static BoxCollider Box(GameObject go, Vector3 size, Vector3 center, bool trigger)
		{
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.size = size;
			box.center = center;
			box.isTrigger = trigger;
			return box;
		}

		public static AudioClip Sound(string name)
		{
			// 22050 samples, mono, at 22050 Hz: one second of silence under the given name.
			return AudioClip.Create(name, 22050, 1, 22050, false);
		}
	}
}
