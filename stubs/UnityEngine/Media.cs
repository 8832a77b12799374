// Stands in for the Unity engine's rendering, camera, animation, audio and particle parts (state and timing, no drawing).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader here, unlike Unity, which returns null when no shader of
		/// that name exists.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Texture : Object
	{
		internal int w = 2, h = 2;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { w = width; h = height; }
		// reads the size of PNG or JPEG data
		internal void LoadImage(byte[] b)
		{
			// Only the width and height are taken from the data, and nothing reports failure,
			// unlike Unity's LoadImage, which decodes the pixels into the texture and returns
			// whether it succeeded.
			if (b == null || b.Length < 24) return;
			if (b[0] == 0x89 && b[1] == (byte)'P') { w = BE(b, 16); h = BE(b, 20); return; }
			for (int i = 2; b[0] == 0xFF && i + 9 < b.Length && b[i] == 0xFF; i += 2 + ((b[i + 2] << 8) | b[i + 3]))
				if (b[i + 1] >= 0xC0 && b[i + 1] <= 0xC2) { h = (b[i + 5] << 8) | b[i + 6]; w = (b[i + 7] << 8) | b[i + 8]; return; }
		}
		private static int BE(byte[] b, int i) { return (b[i] << 24) | (b[i + 1] << 16) | (b[i + 2] << 8) | b[i + 3]; }
	}

	public class Material : Object
	{
		internal Shader shader;
		internal Dictionary<string, object> props = new Dictionary<string, object>();
		public Material(Shader shader) { this.shader = shader; objName = shader != null ? shader.name : ""; }
		internal override Object CloneAsset() { Material m = (Material)base.CloneAsset(); m.props = new Dictionary<string, object>(props); return m; }
		public Texture mainTexture { get { object t; return props.TryGetValue("_MainTex", out t) ? (Texture)t : null; } set { props["_MainTex"] = value; } }
		public void SetColor(string n, Color c) { props[n] = c; }
		public void SetFloat(string n, float f) { props[n] = f; }
		public void SetTextureOffset(string n, Vector2 v) { props[n + "_ST.offset"] = v; }
		public void SetTextureScale(string n, Vector2 v) { props[n + "_ST.scale"] = v; }
	}

	public class Mesh : Object
	{
		public Vector2[] uv = new Vector2[0];
		internal Bounds bounds = new Bounds(Vector3.zero, Vector3.one);
		internal override Object CloneAsset() { Mesh m = (Mesh)base.CloneAsset(); m.uv = (Vector2[])uv.Clone(); return m; }
	}

	public class MeshFilter : Component
	{
		internal Mesh sharedMesh;
		[NonSerialized] private bool own;
		// each filter gets its own copy of the mesh on first use, as the engine does
		public Mesh mesh
		{
			get { if (!own) { sharedMesh = sharedMesh != null ? (Mesh)sharedMesh.CloneAsset() : new Mesh(); own = true; } return sharedMesh; }
			set { sharedMesh = value; own = true; }
		}
	}

	public class Renderer : Component
	{
		internal bool enabledFlag = true;
		public Material sharedMaterial;
		[NonSerialized] private bool own;
		[NonSerialized] internal bool visible;
		public bool enabled { get { return enabledFlag; } set { enabledFlag = value; } }
		// each renderer gets its own copy of its material on first use, as the engine does
		public Material material
		{
			get
			{
				if (!own && sharedMaterial != null) { sharedMaterial = (Material)sharedMaterial.CloneAsset(); sharedMaterial.name += " (Instance)"; own = true; }
				return sharedMaterial;
			}
			set { sharedMaterial = value; own = true; }
		}
		public bool isVisible { get { return visible; } }
		internal Bounds bounds
		{
			get
			{
				MeshFilter f = GetComponent<MeshFilter>();
				Bounds l = f != null && f.sharedMesh != null ? f.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one);
				return Collider.World(transform, l);
			}
		}

		// OnBecameVisible / OnBecameInvisible when a renderer enters or leaves the view of an enabled camera
		internal static void UpdateVisibility()
		{
			List<Camera> cams = Camera.Enabled();
			foreach (Component c in Engine.Components.ToArray())
			{
				Renderer r = c as Renderer;
				if (r == null || r.destroyed) continue;
				bool now = r.enabledFlag && r.go.activeInHierarchy && cams.Exists(cam => cam.Sees(r.bounds, r.go.layer));
				if (now == r.visible) continue;
				r.visible = now;
				Engine.Message(r.go, now ? "OnBecameVisible" : "OnBecameInvisible", null);
			}
		}
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }

	// a simple perspective (or orthographic) camera looking along its forward axis over the whole screen
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, orthographicSize = 5f;
		public bool orthographic;
		public int cullingMask = -1;
		public static Camera main
		{
			get { foreach (Camera c in Enabled()) if (c.go.tag == "MainCamera") return c; return null; }
		}
		internal static List<Camera> Enabled()
		{
			List<Camera> l = new List<Camera>();
			foreach (Component c in Engine.Components) { Camera k = c as Camera; if (k != null && k.onEnabled && !k.destroyed) l.Add(k); }
			return l;
		}
		private float HalfH(float z) { return orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }
		private Vector3 ToViewport(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float hh = HalfH(l.z), hw = hh * Screen.width / Screen.height;
			return hh == 0 ? new Vector3(0.5f, 0.5f, l.z) : new Vector3(0.5f + l.x / (2f * hw), 0.5f + l.y / (2f * hh), l.z);
		}
		private Vector3 FromViewport(Vector3 v)
		{
			float hh = HalfH(v.z), hw = hh * Screen.width / Screen.height;
			return transform.position + transform.rotation * new Vector3((v.x - 0.5f) * 2f * hw, (v.y - 0.5f) * 2f * hh, v.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p) { Vector3 v = ToViewport(p); return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z); }
		public Vector3 ScreenToWorldPoint(Vector3 s) { return FromViewport(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z)); }
		public Ray ScreenPointToRay(Vector3 s)
		{
			Vector3 o = ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane));
			return new Ray(o, orthographic ? transform.forward : o - transform.position);
		}
		internal bool Sees(Bounds b, int layer)
		{
			if ((cullingMask & (1 << layer)) == 0) return false;
			float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
			bool front = false;
			for (int i = 0; i < 9; i++)
			{
				Vector3 v = ToViewport(i == 8 ? b.center : b.center + Collider.Corner(b.extents, i));
				if (v.z < nearClipPlane || v.z > farClipPlane) continue;
				front = true;
				x0 = Math.Min(x0, v.x); x1 = Math.Max(x1, v.x); y0 = Math.Min(y0, v.y); y1 = Math.Max(y1, v.y);
			}
			return front && x1 >= 0 && x0 <= 1 && y1 >= 0 && y0 <= 1;
		}
	}

	public sealed class AnimationEvent
	{
		public float time;
		public string functionName;
	}

	public class AnimationClip : Object
	{
		public float length;
		internal List<AnimationEvent> events = new List<AnimationEvent>();
		public void AddEvent(AnimationEvent e) { events.Add(e); }
	}

	public class AnimationState
	{
		internal AnimationClip clip;
		internal float time;
		internal bool enabled;
		public float speed = 1f;
	}

	// clips play once from the start (from the end when the speed is negative); their events call methods on the object's scripts
	public class Animation : Behaviour
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
		internal List<KeyValuePair<string, AnimationClip>> clips = new List<KeyValuePair<string, AnimationClip>>();
		[NonSerialized] private Dictionary<string, AnimationState> states;

		private Dictionary<string, AnimationState> States()
		{
			if (states != null) return states;
			states = new Dictionary<string, AnimationState>();
			if (clip != null) states[clip.name] = new AnimationState { clip = clip };
			foreach (KeyValuePair<string, AnimationClip> c in clips) states[c.Key] = new AnimationState { clip = c.Value };
			return states;
		}
		public AnimationState this[string name] { get { AnimationState s; return States().TryGetValue(name, out s) ? s : null; } }
		public void AddClip(AnimationClip c, string name) { clips.Add(new KeyValuePair<string, AnimationClip>(name, c)); States()[name] = new AnimationState { clip = c }; }
		public bool isPlaying { get { foreach (AnimationState s in States().Values) if (s.enabled) return true; return false; } }
		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string name)
		{
			AnimationState s = this[name];
			if (s == null) { Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!"); return false; }
			foreach (AnimationState o in States().Values) if (o != s) { o.enabled = false; o.time = 0; }
			if (!s.enabled) { s.enabled = true; s.time = s.speed < 0 ? s.clip.length : 0; Fire(s, s.time, s.time, true); }
			return true;
		}
		public void Stop() { foreach (AnimationState s in States().Values) { s.enabled = false; s.time = 0; } }

		internal override void AfterClone(Component source) { clips = new List<KeyValuePair<string, AnimationClip>>(((Animation)source).clips); }
		internal override void EngineEnable() { if (playAutomatically && clip != null) Play(); }
		internal override void EngineDisable() { Stop(); }
		internal override void EngineTick(float dt)
		{
			foreach (AnimationState s in new List<AnimationState>(States().Values))
			{
				if (!s.enabled) continue;
				float from = s.time, len = s.clip.length;
				s.time = Mathf.Clamp(from + dt * s.speed, 0, len);
				Fire(s, from, s.time, false);
				if (s.speed >= 0 ? s.time >= len : s.time <= 0) { s.enabled = false; s.time = 0; }
			}
		}
		private void Fire(AnimationState s, float from, float to, bool inclusive)
		{
			foreach (AnimationEvent e in s.clip.events.ToArray())
			{
				bool hit = s.speed >= 0 ? (e.time > from || (inclusive && e.time == from)) && e.time <= to : (e.time < from || (inclusive && e.time == from)) && e.time >= to;
				if (hit && !destroyed && go.activeInHierarchy) go.SendMessage(e.functionName);
			}
		}
	}

	public class Animator : Behaviour
	{
		[NonSerialized] private Dictionary<string, int> parameters = new Dictionary<string, int>();
		/// <summary>
		/// The value is only stored and nothing here reads it, so no animation state changes,
		/// unlike Unity's Animator, which drives its state machine from its parameters.
		/// </summary>
		public void SetInteger(string n, int v) { parameters[n] = v; }
	}

	public class AudioClip : Object
	{
		public float length;
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			// The channels and stream arguments are ignored in this stub, and only the name and
			// the length in seconds are set, unlike Unity, which uses them to shape the clip's
			// data.
			return new AudioClip { objName = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0 };
		}
	}

	// a source plays its clip in real time, whatever the time scale, and plays on activation when it has a clip
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1f, maxDistance = 500f;
		public bool loop;
		private float vol = 1f;
		public float volume { get { return vol; } set { vol = Mathf.Clamp01(value); } }
		[NonSerialized] private bool playing, paused;
		[NonSerialized] private float t;
		public bool isPlaying { get { return playing && !paused; } }
		public void Play()
		{
			if (!enabledFlag || go == null || !go.activeInHierarchy) { Debug.LogWarning("Can not play a disabled audio source"); return; }
			if (clip != null) { playing = true; paused = false; t = 0; }
		}
		public void Stop() { playing = paused = false; t = 0; }
		public void Pause() { if (playing) paused = true; }
		internal override void EngineEnable() { if (clip != null && !playing) Play(); }
		internal override void EngineDisable() { Stop(); }
		internal override void EngineTick(float dt)
		{
			if (!playing || paused || clip == null) return;
			t += Time.unscaledDeltaTime * Math.Abs(pitch);
			if (t < clip.length) return;
			if (loop && clip.length > 0) t %= clip.length; else Stop();
		}
	}

	// plays on activation and stops after its duration and lifetime
	public class ParticleSystem : Component
	{
		public float startLifetime = 5f;
		internal float duration = 5f;
		[NonSerialized] private bool playing;
		[NonSerialized] private float t;
		public void Play() { playing = true; t = 0; }
		internal override void EngineEnable() { Play(); }
		internal override void EngineTick(float dt)
		{
			if (playing && (t += dt) >= duration + startLifetime) playing = false;
		}
	}

	public static class Gizmos
	{
		public static Color color;
		/// <summary>
		/// These draw calls do nothing here, while Unity draws gizmos in the Scene view.
		/// </summary>
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}
}
