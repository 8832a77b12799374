using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine;

namespace Player
{
	/// <summary>
	/// One run of the game: resets the engine, registers the prefabs and assets, loads the first scene and carries out
	/// the start program's commands (wait, tap, drag, send, swipe, key, alert, load, show, background, quit).
	/// </summary>
	public class Session
	{
		static List<KeyValuePair<FieldInfo, object>> initial;
		readonly StringBuilder output = new StringBuilder();

		public bool Quit { get; private set; }

		public Session(int seed = 1)
		{
			EngineLoop.Reset();
			EngineLoop.Print = line => output.AppendLine(line);
			EngineLoop.SceneBuilder = Scenes.Build;
			UnityEngine.Random.seed = seed;
			FreshStatics();
			Prefabs.RegisterAll();
			MenuAssets.RegisterAll();
			Application.loadedLevelName = Scenes.First;
			EngineLoop.Batch(() => Scenes.Build(Scenes.First));
		}

		/// <summary>
		/// A new Session is a new start of the app, as a new process would be: the first one notes the game's static fields
		/// as their type initializers leave them; later ones put those values back and start the GameManager singleton afresh
		/// (its fields as its constructor leaves them, then its bootstrap from the PlayerPrefs file). A type initializer
		/// runs once per process, so invoking it again would do nothing.
		/// </summary>
		static void FreshStatics()
		{
			const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			if (initial == null)
			{
				// the GameManager's bootstrap (in its type initializer) changes other types' fields, so it comes last
				initial = new List<KeyValuePair<FieldInfo, object>>();
				List<Type> types = new List<Type>(typeof(GameManager).Assembly.GetTypes());
				types.Remove(typeof(GameManager));
				types.Add(typeof(GameManager));
				foreach (Type t in types)
				{
					if (t.ContainsGenericParameters)
						continue;
					RuntimeHelpers.RunClassConstructor(t.TypeHandle);
					foreach (FieldInfo f in t.GetFields(all | BindingFlags.Static))
						if (!f.IsInitOnly && !f.IsLiteral)
							initial.Add(new KeyValuePair<FieldInfo, object>(f, Copy(f.GetValue(null))));
				}
				return;
			}
			foreach (KeyValuePair<FieldInfo, object> kv in initial)
				kv.Key.SetValue(null, Copy(kv.Value));
			object fresh = Activator.CreateInstance(typeof(GameManager), true);
			foreach (FieldInfo f in typeof(GameManager).GetFields(all | BindingFlags.Instance))
				f.SetValue(GameManager.Instance, f.GetValue(fresh));
			typeof(GameManager).GetMethod("Start", all | BindingFlags.Instance).Invoke(GameManager.Instance, null);
		}

		/// <summary>A copy of arrays and collections, so that the noted first values stay as they were.</summary>
		static object Copy(object v)
		{
			if (v is Array)
				return ((Array)v).Clone();
			if (v is IDictionary)
			{
				IDictionary d = (IDictionary)Activator.CreateInstance(v.GetType());
				foreach (DictionaryEntry e in (IDictionary)v)
					d.Add(e.Key, e.Value);
				return d;
			}
			if (v is IList)
			{
				IList l = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in (IList)v)
					l.Add(e);
				return l;
			}
			return v;
		}

		/// <summary>Runs command lines and returns all that was printed meanwhile (and since the last call).</summary>
		public string Run(params string[] commands)
		{
			foreach (string c in commands)
			{
				if (Quit)
					break;
				try { Command(c.Trim()); }
				catch (Exception e) { output.AppendLine("EXCEPTION: " + e.GetType().Name + ": " + e.Message); }
			}
			string s = output.ToString();
			output.Clear();
			return s;
		}

		void Command(string line)
		{
			if (line.Length == 0 || line.StartsWith("#"))
				return;
			string[] a = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			GameObject go;
			switch (a[0])
			{
				case "wait":
					EngineLoop.Run(a.Length > 1 ? Number(a[1]) : 1f);
					return;
				case "tap":
					if ((go = Need(a, 1)) != null) { UICamera.Tap(go); EngineLoop.Frame(); }
					return;
				case "drag":
					GameObject onto;
					if ((go = Need(a, 1)) != null && (onto = Need(a, 2)) != null) { UICamera.Drag(go, onto); EngineLoop.Frame(); }
					return;
				case "send":
					if ((go = Need(a, 1)) != null && a.Length > 2) { go.SendMessage(a[2], SendMessageOptions.RequireReceiver); EngineLoop.Frame(); }
					return;
				case "swipe":
					Swipe(a.Length > 1 ? Number(a[1]) : 0f, a.Length > 2 ? Number(a[2]) : 0f);
					return;
				case "key":
					KeyCode k;
					if (a.Length > 1 && Enum.TryParse(a[1], true, out k)) { Input.SimulatedKeys.Add(k); EngineLoop.Frame(); }
					else output.AppendLine("ERROR: no key " + (a.Length > 1 ? a[1] : ""));
					return;
				case "alert":
					string button = line.Substring(5).Trim();
					if (EtceteraAndroid.AnswerAlert(button)) EngineLoop.Frame();
					else output.AppendLine("ERROR: no open alert with the button " + button);
					return;
				case "load":
					if (a.Length < 2)
						return;
					// as a level button does, the level's number becomes the current level
					int level;
					if (a[1].StartsWith("Lvl_") && int.TryParse(a[1].Substring(4), out level))
						GameManager.Instance.CurrentLevel = level;
					Application.LoadLevel(a[1]);
					EngineLoop.Frame();
					return;
				case "background":
					// the app goes to the background and comes back
					Application.SendPause(true);
					EngineLoop.Frame();
					Application.SendPause(false);
					EngineLoop.Frame();
					return;
				case "show":
					Show();
					return;
				case "quit":
					Application.Quit();
					Quit = true;
					return;
				default:
					output.AppendLine("ERROR: unknown command " + a[0]);
					return;
			}
		}

		static float Number(string s)
		{
			return float.Parse(s, CultureInfo.InvariantCulture);
		}

		GameObject Need(string[] a, int i)
		{
			if (a.Length <= i) { output.AppendLine("ERROR: " + a[0] + " needs an object name"); return null; }
			GameObject go = Find(a[i]);
			if (go == null) output.AppendLine("ERROR: no active object " + a[i]);
			return go;
		}

		/// <summary>The first active object of that name, or of that path a/b/c (each part the parent of the next).</summary>
		public static GameObject Find(string path)
		{
			string[] parts = path.Split('/');
			foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>())
			{
				Transform t = go.transform;
				int i = parts.Length - 1;
				while (i >= 0 && t != null && t.name == parts[i]) { t = t.parent; i--; }
				if (i < 0)
					return go;
			}
			return null;
		}

		/// <summary>A finger that begins on the ball the level uses, moves dx, dy pixels and lifts.</summary>
		void Swipe(float dx, float dy)
		{
			GameObject ball = null;
			if (GameManager.Instance.levelMgr != null)
				ball = GameManager.Instance.levelMgr.currentBall;
			if (ball == null || !ball.activeInHierarchy)
			{
				Ball b = UnityEngine.Object.FindObjectOfType<Ball>();
				ball = b != null ? b.gameObject : null;
			}
			if (ball == null || Camera.main == null) { output.AppendLine("ERROR: no ball to swipe"); return; }
			Vector3 p = Camera.main.WorldToScreenPoint(ball.transform.position);
			Vector2 start = new Vector2(p.x, p.y), end = start + new Vector2(dx, dy);
			Input.SimulatedTouches.Add(new Touch(0, start, Vector2.zero, TouchPhase.Began));
			EngineLoop.Frame();
			Input.SimulatedTouches.Add(new Touch(0, end, end - start, TouchPhase.Moved));
			EngineLoop.Frame();
			Input.SimulatedTouches.Add(new Touch(0, end, Vector2.zero, TouchPhase.Ended));
			EngineLoop.Frame();
		}

		/// <summary>Prints the scene, the active labels, coins, level, and in a level the goals and time left.</summary>
		void Show()
		{
			output.AppendLine("scene: " + Application.loadedLevelName);
			UILabel[] labels = UnityEngine.Object.FindObjectsOfType<UILabel>();
			Dictionary<string, int> count = new Dictionary<string, int>();
			foreach (UILabel l in labels)
				count[l.name] = count.ContainsKey(l.name) ? count[l.name] + 1 : 1;
			foreach (UILabel l in labels)
			{
				// the level buttons' labels are shown a page at a time below
				if (!l.enabled || l.transform.parent != null && l.transform.parent.GetComponent<LoadLevelButton>() != null)
					continue;
				string name = count[l.name] > 1 && l.transform.parent != null ? l.transform.parent.name + "/" + l.name : l.name;
				output.AppendLine(name + ": " + l.text.Replace("\n", " "));
			}
			MainMenuScene.Show(output);
			GameManager gm = GameManager.Instance;
			output.AppendLine("coins: " + gm.PlayerInventory.data.coins);
			output.AppendLine("level: " + gm.CurrentLevel);
			LevelManager lm = gm.levelMgr;
			if (lm != null)
			{
				output.AppendLine("goals: " + lm.GoalCount);
				output.AppendLine("time left: " + lm.LevelTime.ToString("0.0", CultureInfo.InvariantCulture));
				if (lm.LevelFinished)
					output.AppendLine("medal: " + lm.BestMedalAchieved);
				if (lm.currentKicker != null)
				{
					Texture outfit = lm.currentKicker.renderer.material.mainTexture;
					output.AppendLine("kicker: " + lm.currentKicker.lanzador + ", texture " + (outfit != null ? outfit.name : "-"));
				}
				LevelScene.Show(output);
			}
			foreach (AdsManager ads in UnityEngine.Object.FindObjectsOfType<AdsManager>())
				foreach (GameObject board in ads.adsObjects)
				{
					Texture t = board.renderer.material.mainTexture;
					output.AppendLine(board.name + ": " + (t != null ? t.name : "none"));
				}
		}
	}
}
