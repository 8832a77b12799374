// Stands in for the Unity engine's platform side: Application and scene loading, Screen, Input, PlayerPrefs, Resources, WWW, Handheld, the Android bridge.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXWebPlayer = 3, WindowsWebPlayer = 5, IPhonePlayer = 8, Android = 11 }
	public enum SystemLanguage { English = 10, German = 15, Portuguese = 28, Spanish = 34 }

	public class AsyncOperation : YieldInstruction
	{
		internal string scene;
		internal bool additive, done;
		/// <summary>
		/// The load code never reads this flag, so a load set to false still completes, unlike
		/// Unity, which holds the load at 0.9 until the flag is set true.
		/// </summary>
		public bool allowSceneActivation = true;
		public bool isDone { get { return done; } }
		public float progress { get { return done ? 1f : 0.9f; } }
	}

	public static class Application
	{
		public static string loadedLevelName = "";
		/// <summary>
		/// Always reports Android whatever the host, and isEditor always reports false, unlike
		/// Unity, which reports the platform the player actually runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isEditor { get { return false; } }
		public static SystemLanguage systemLanguage
		{
			get
			{
				// Reads only the LANG environment variable and knows just four languages, so any
				// other setting gives English, unlike Unity, which asks the operating system and
				// reports many more languages.
				string lang = Environment.GetEnvironmentVariable("LANG") ?? "";
				if (lang.StartsWith("es")) return SystemLanguage.Spanish;
				if (lang.StartsWith("pt")) return SystemLanguage.Portuguese;
				if (lang.StartsWith("de")) return SystemLanguage.German;
				return SystemLanguage.English;
			}
		}
		public static string persistentDataPath
		{
			get
			{
				string p = Environment.GetEnvironmentVariable("PLAYER_DATA_PATH");
				if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "game-player");
				Directory.CreateDirectory(p);
				return p;
			}
		}

		// the load happens at the end of the current frame
		private static AsyncOperation Request(string name, bool additive)
		{
			AsyncOperation op = new AsyncOperation { scene = name, additive = additive };
			Engine.PendingLoad = op;
			return op;
		}
		public static void LoadLevel(string name) { Request(name, false); }
		public static void LoadLevelAdditive(string name) { Request(name, true); }
		public static AsyncOperation LoadLevelAsync(string name) { return Request(name, false); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Request(name, true); }
		internal static void DoLoad()
		{
			AsyncOperation op = Engine.PendingLoad;
			Engine.PendingLoad = null;
			if (!op.additive)
			{
				foreach (GameObject go in Engine.Objects.ToArray())
					if (!go.destroyed && go.tr.parentTr == null && !go.keepOnLoad) Engine.DestroyNow(go);
				loadedLevelName = op.scene;
			}
			if (EngineLoop.SceneBuilder != null) EngineLoop.Batch(() => EngineLoop.SceneBuilder(op.scene));
			else Debug.LogError("Level '" + op.scene + "' couldn't be loaded");
			op.done = true;
		}

		/// <summary>
		/// Only sends OnApplicationQuit to the scene and keeps running, unlike Unity, which then
		/// closes the player.
		/// </summary>
		public static void Quit() { Engine.Broadcast("OnApplicationQuit"); }
		// the start program's "app goes to the background / comes back"
		public static void SendPause(bool paused) { Engine.Broadcast("OnApplicationPause", paused, true); }
		/// <summary>
		/// Only prints the address and opens no browser, unlike Unity.
		/// </summary>
		public static void OpenURL(string url) { EngineLoop.Print("LINK: " + url); }
		public static void ExternalCall(string functionName, params object[] args) { EngineLoop.Print("EXTERNAL: " + functionName + "(" + string.Join(", ", args) + ")"); }
		// writes a placeholder picture, as the screen is not drawn
		public static void CaptureScreenshot(string filename)
		{
			string path = Path.IsPathRooted(filename) ? filename : Path.Combine(persistentDataPath, filename);
			File.WriteAllBytes(path, PlaceholderPng());
		}
		// a 1x1 grey PNG
		internal static byte[] PlaceholderPng()
		{
			return Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVQI12NoaGgAAAMEAYFL09IQAAAAAElFTkSuQmCC");
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 800 by 480 in this stub, unlike Unity, which reports the real display size.
		/// </summary>
		public static int width { get { return 800; } }
		public static int height { get { return 480; } }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
		public Touch(int fingerId, Vector2 position, Vector2 deltaPosition, TouchPhase phase)
		{
			this.fingerId = fingerId; this.position = position; this.deltaPosition = deltaPosition; this.phase = phase;
		}
	}

	public enum KeyCode { None = 0, Escape = 27, A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z }

	// the start program sets the simulated touches, keys and mouse position before a frame; they are cleared after it
	public static class Input
	{
		public static List<Touch> SimulatedTouches = new List<Touch>();
		public static List<KeyCode> SimulatedKeys = new List<KeyCode>();
		public static Vector3? simulatedMousePosition;
		private static Touch[] current = new Touch[0];
		private static List<KeyCode> keys = new List<KeyCode>();
		private static Vector3 mouse;

		internal static void BeginFrame()
		{
			current = SimulatedTouches.ToArray();
			keys = new List<KeyCode>(SimulatedKeys);
			if (simulatedMousePosition.HasValue) mouse = simulatedMousePosition.Value;
			else if (current.Length > 0) mouse = current[0].position;
		}
		internal static void Clear()
		{
			current = new Touch[0]; keys.Clear();
			SimulatedTouches.Clear(); SimulatedKeys.Clear(); simulatedMousePosition = null;
		}
		public static Touch[] touches { get { return (Touch[])current.Clone(); } }
		public static int touchCount { get { return current.Length; } }
		public static Touch GetTouch(int i) { return current[i]; }
		// a position set between frames counts at once
		public static Vector3 mousePosition { get { return simulatedMousePosition ?? mouse; } }
		public static bool GetKeyDown(KeyCode k) { return keys.Contains(k); }
	}

	// kept as lines "type<TAB>key<TAB>value" in a file under persistentDataPath
	public static class PlayerPrefs
	{
		internal static Dictionary<string, object> cache;
		private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }
		private static Dictionary<string, object> Data
		{
			get
			{
				if (cache != null) return cache;
				cache = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath))
					{
						string[] p = line.Split('\t');
						if (p.Length != 3) continue;
						string key = Unescape(p[1]), v = Unescape(p[2]);
						cache[key] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture) : (object)v;
					}
				return cache;
			}
		}
		private static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		private static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
				char c = s[++i];
				b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return b.ToString();
		}
		public static void Save()
		{
			StringBuilder b = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in Data)
			{
				string v = Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				b.Append(kv.Value is int ? "i" : "s").Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
			}
			File.WriteAllText(FilePath, b.ToString());
		}
		/// <summary>
		/// Every set writes the whole file at once, unlike Unity, which keeps changes in memory
		/// until Save or quit.
		/// </summary>
		private static void Set(string key, object v) { Data[key] = v; Save(); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int dflt) { object v; return Data.TryGetValue(key, out v) && v is int ? (int)v : dflt; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string dflt) { object v; return Data.TryGetValue(key, out v) && v is string ? (string)v : dflt; }
	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type) { ScriptableObject o = (ScriptableObject)Activator.CreateInstance(type, true); Engine.Call(o, "OnEnable"); return o; }
	}

	// a registry of the prefabs and assets the start program makes, plus data files Resources/<path>.json for scriptable objects
	public static class Resources
	{
		internal static Dictionary<string, Object> Registry = new Dictionary<string, Object>();
		public static void Register(string path, Object asset) { Registry[path] = asset; }
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type type)
		{
			Object o;
			if (Registry.TryGetValue(path, out o)) return o != null && type.IsInstanceOfType(o) ? o : null;
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
			if (!File.Exists(file)) return null;
			o = FromJson(File.ReadAllText(file));
			if (o == null) return null;
			o.name = Path.GetFileName(path);
			Registry[path] = o;
			return type.IsInstanceOfType(o) ? o : null;
		}
		/// <summary>
		/// Hands back an operation that is already done and frees nothing, unlike Unity, which
		/// unloads assets nothing refers to.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { done = true }; }

		private static Object FromJson(string text)
		{
			using (JsonDocument doc = JsonDocument.Parse(text))
			{
				JsonElement root = doc.RootElement;
				Type t = Engine.FindType(root.GetProperty("$type").GetString());
				if (t == null || !typeof(ScriptableObject).IsAssignableFrom(t)) return null;
				ScriptableObject so = ScriptableObject.CreateInstance(t);
				foreach (JsonProperty p in root.EnumerateObject())
				{
					FieldInfo f = t.GetField(p.Name, BindingFlags.Instance | BindingFlags.Public);
					if (f != null) f.SetValue(so, Value(p.Value, f.FieldType));
				}
				return so;
			}
		}
		private static object Value(JsonElement e, Type t)
		{
			if (e.ValueKind == JsonValueKind.Null) return null;
			if (t.IsArray)
			{
				Type et = t.GetElementType();
				Array a = Array.CreateInstance(et, e.GetArrayLength());
				int i = 0;
				foreach (JsonElement x in e.EnumerateArray()) a.SetValue(Value(x, et), i++);
				return a;
			}
			if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
			if (t.IsEnum) return e.ValueKind == JsonValueKind.Number ? Enum.ToObject(t, e.GetInt32()) : Enum.Parse(t, e.GetString());
			if (t == typeof(bool)) return e.GetBoolean();
			return Convert.ChangeType(e.GetDouble(), t, CultureInfo.InvariantCulture);
		}
	}

	public sealed class WWWForm
	{
		private StringBuilder body = new StringBuilder();
		public void AddField(string name, string value) { if (body.Length > 0) body.Append('&'); body.Append(WWW.EscapeURL(name)).Append('=').Append(WWW.EscapeURL(value)); }
		public byte[] data { get { return Encoding.UTF8.GetBytes(body.ToString()); } }
	}

	// real HTTP; a coroutine that yields it resumes once the answer is in
	public sealed class WWW
	{
		private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
		private readonly System.Threading.Tasks.Task<HttpResponseMessage> task;
		private byte[] body;
		private string err;
		private bool finished;
		private readonly string url;

		public WWW(string url) : this(url, null) { }
		public WWW(string url, byte[] postData)
		{
			this.url = url;
			HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (postData != null)
			{
				req.Content = new ByteArrayContent(postData);
				req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
			}
			try { task = client.SendAsync(req); }
			catch (Exception e) { err = e.Message; finished = true; }
		}
		internal void WaitDone()
		{
			if (finished) return;
			finished = true;
			try
			{
				HttpResponseMessage r = task.GetAwaiter().GetResult();
				body = r.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
				if (!r.IsSuccessStatusCode) err = (int)r.StatusCode + " " + r.ReasonPhrase;
			}
			catch (Exception e) { err = e.InnerException != null ? e.InnerException.Message : e.Message; }
		}
		public string error { get { WaitDone(); return err; } }
		private byte[] bytes { get { WaitDone(); return body ?? new byte[0]; } }
		public string text { get { WaitDone(); return body == null ? "" : Encoding.UTF8.GetString(body); } }
		public Texture2D texture { get { Texture2D t = new Texture2D(2, 2); t.LoadImage(bytes); t.name = url; return t; } }
		public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }
		public static string UnEscapeURL(string s) { return System.Net.WebUtility.UrlDecode(s); }
	}

	public enum FullScreenMovieControlMode { CancelOnInput = 2 }
	public enum FullScreenMovieScalingMode { AspectFit = 1 }

	public static class Handheld
	{
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			// Prints the path and returns at once without playing anything, unlike Unity, which
			// shows the video on the device.
			EngineLoop.Print("VIDEO: " + path);
			return true;
		}
	}

	// the Java bridge: strings and hash maps keep their values, and each call prints one line, as there is no Java side
	public class AndroidJavaObject : IDisposable
	{
		private static readonly Dictionary<IntPtr, AndroidJavaObject> live = new Dictionary<IntPtr, AndroidJavaObject>();
		private static int nextRaw;
		private readonly IntPtr raw = new IntPtr(++nextRaw);
		private readonly string className;
		private readonly object[] args;
		internal SortedDictionary<string, string> map = new SortedDictionary<string, string>();
		public AndroidJavaObject(string className, params object[] args) { this.className = className; this.args = args; live[raw] = this; }
		internal static AndroidJavaObject Of(IntPtr p) { AndroidJavaObject o; return live.TryGetValue(p, out o) ? o : null; }
		public override string ToString()
		{
			if (className == "java.lang.String") return Convert.ToString(args[0], CultureInfo.InvariantCulture);
			if (className == "java.util.HashMap") { List<string> l = new List<string>(); foreach (KeyValuePair<string, string> kv in map) l.Add(kv.Key + "=" + kv.Value); return "{" + string.Join(", ", l) + "}"; }
			return className;
		}
		public void CallStatic(string method, params object[] a)
		{
			EngineLoop.Print("ANDROID: " + className + "." + method + "(" + string.Join(", ", Array.ConvertAll(a, x => Convert.ToString(x, CultureInfo.InvariantCulture))) + ")");
		}
		public T GetStatic<T>(string field) { return (T)(object)new AndroidJavaObject(className + "." + field); }
		public IntPtr GetRawObject() { return raw; }
		public IntPtr GetRawClass() { return raw; }
		public void Dispose() { live.Remove(raw); }
	}
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
	public struct jvalue { public IntPtr l; }
	public static class AndroidJNIHelper
	{
		private static readonly List<string> methods = new List<string>();
		internal static string Name(IntPtr id) { return methods[(int)id - 1]; }
		/// <summary>
		/// Ignores the class and the signature and only records the name, so the returned number
		/// just indexes the recorded names, unlike JNI, which looks the method up on the Java
		/// class.
		/// </summary>
		public static IntPtr GetMethodID(IntPtr clazz, string name, string signature) { methods.Add(name); return new IntPtr(methods.Count); }
		public static jvalue[] CreateJNIArgArray(object[] args)
		{
			return Array.ConvertAll(args, a => new jvalue { l = a is AndroidJavaObject ? ((AndroidJavaObject)a).GetRawObject() : IntPtr.Zero });
		}
	}
	public static class AndroidJNI
	{
		// only a hash map's put is called
		public static IntPtr CallObjectMethod(IntPtr obj, IntPtr method, jvalue[] args)
		{
			AndroidJavaObject o = AndroidJavaObject.Of(obj);
			if (o != null && AndroidJNIHelper.Name(method) == "put" && args.Length == 2) o.map[Convert.ToString(AndroidJavaObject.Of(args[0].l))] = Convert.ToString(AndroidJavaObject.Of(args[1].l));
			return IntPtr.Zero;
		}
	}

}
