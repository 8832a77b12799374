// Stand-in for the NGUI-like UI toolkit: widgets, tweens, buttons, draggable panels and the UI camera's touch messages.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int depth;

	public float alpha {
		get { return color.a; }
		set { Color c = color; c.a = Mathf.Clamp01(value); color = c; }
	}

	/// <summary>Puts the widget on whole pixels.</summary>
	public virtual void MakePixelPerfect()
	{
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), p.z);
	}
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISpriteData
{
	public string name;
	public int width;
	public int height;
}

/// <summary>The sprite sheet a UISprite draws from: the size of each named sprite.</summary>
public class UIAtlas
{
	public List<UISpriteData> spriteList = new List<UISpriteData>();

	public UISpriteData GetSprite(string name)
	{
		foreach (UISpriteData sd in spriteList)
			if (sd.name == name) return sd;
		return null;
	}
}

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName;
	float mFill = 1f;

	public float fillAmount {
		get { return mFill; }
		set { mFill = Mathf.Clamp01(value); }
	}

	public UISpriteData GetAtlasSprite()
	{
		return atlas != null ? atlas.GetSprite(spriteName) : null;
	}

	/// <summary>Scales the sprite to its size in the atlas.</summary>
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		UISpriteData sd = GetAtlasSprite();
		if (sd != null)
			transform.localScale = new Vector3(sd.width, sd.height, 1f);
	}
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIPanel : MonoBehaviour
{
}

public class UISlider : MonoBehaviour
{
	float mValue = 1f;

	public float value {
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}
}

public enum UITweenStyle { Once, Loop, PingPong }

/// <summary>Moves a factor from 0 to 1 (or back) over duration seconds, one step each Update, and samples it.</summary>
public abstract class UITweener : MonoBehaviour
{
	public delegate void OnFinished(UITweener tween);

	public UITweenStyle style = UITweenStyle.Once;
	public float duration = 1f;
	public float delay;
	public bool ignoreTimeScale = true;
	public int tweenGroup;
	public GameObject eventReceiver;
	public string callWhenFinished;
	public OnFinished onFinished;

	float mFactor;
	bool mForward = true;
	float mDelayLeft = -1f;

	public float tweenFactor {
		get { return mFactor; }
		set { mFactor = Mathf.Clamp01(value); }
	}

	/// <summary>True while the tween runs (or would run) towards 1.</summary>
	public bool isForward { get { return mForward; } }

	public void Play(bool forward)
	{
		mForward = forward;
		mDelayLeft = -1f;
		enabled = true;
	}

	/// <summary>Plays towards the other end: back when shown, forward when hidden, and reverses one on its way.</summary>
	public void Toggle()
	{
		mForward = mFactor <= 0f ? true : mFactor >= 1f ? false : !mForward;
		enabled = true;
	}

	/// <summary>Goes back to the start of the current direction.</summary>
	public void Reset()
	{
		mFactor = mForward ? 0f : 1f;
		mDelayLeft = -1f;
		Sample(mFactor, false);
	}

	public void Sample(float factor, bool isFinished)
	{
		float v = Mathf.Clamp01(factor);
		if (style == UITweenStyle.PingPong && !isFinished && factor > 1f) v = 2f - factor;
		OnUpdate(v, isFinished);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	protected void Update()
	{
		float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (mDelayLeft < 0f) mDelayLeft = delay;
		if (mDelayLeft > 0f) {
			mDelayLeft -= delta;
			if (mDelayLeft > 0f) return;
			mDelayLeft = 0f;
		}
		float step = duration > 0f ? delta / duration : 1f;
		mFactor += mForward ? step : -step;
		if (style == UITweenStyle.Loop) {
			if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
			if (mFactor < 0f) mFactor += 1f - Mathf.Floor(mFactor + 1f);
			Sample(mFactor, false);
		} else if (style == UITweenStyle.PingPong) {
			if (mFactor > 1f) { mFactor = 2f - mFactor; mForward = false; }
			if (mFactor < 0f) { mFactor = -mFactor; mForward = true; }
			Sample(mFactor, false);
		} else if (mFactor >= 1f || mFactor <= 0f) {
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
			mDelayLeft = -1f;
			if (onFinished != null) onFinished(this);
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
		} else {
			Sample(mFactor, false);
		}
	}

	/// <summary>Gets or adds the tween T on go and plays it forward from its start over duration.</summary>
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.style = UITweenStyle.Once;
		comp.duration = duration;
		comp.delay = 0f;
		comp.mForward = true;
		comp.mFactor = 0f;
		comp.mDelayLeft = -1f;
		comp.enabled = true;
		return comp;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localPosition = Vector3.Lerp(from, to, factor);
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localScale = Vector3.Lerp(from, to, factor);
	}

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = UITweener.Begin<TweenScale>(go, duration);
		comp.from = go.transform.localScale;
		comp.to = scale;
		if (duration <= 0f) {
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}

/// <summary>Moves, turns and scales the object from one transform's place to another's.</summary>
public class TweenTransform : UITweener
{
	public Transform from;
	public Transform to;
	Vector3 mPos, mScale;
	Quaternion mRot;
	bool mCaptured;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		if (to == null) return;
		if (!mCaptured) {
			mPos = transform.position;
			mRot = transform.rotation;
			mScale = transform.localScale;
			mCaptured = true;
		}
		transform.position = Vector3.Lerp(from != null ? from.position : mPos, to.position, factor);
		transform.rotation = Quaternion.Slerp(from != null ? from.rotation : mRot, to.rotation, factor);
		transform.localScale = Vector3.Lerp(from != null ? from.localScale : mScale, to.localScale, factor);
	}
}

/// <summary>When clicked, plays the tweens of its group on the target (and its children when asked).</summary>
public class UIPlayTween : MonoBehaviour
{
	public GameObject tweenTarget;
	public int tweenGroup;
	/// <summary>1 forward, -1 reverse, 0 toggle.</summary>
	public int playDirection = 1;
	public bool resetOnPlay;
	public bool includeChildren;
	public bool enableTargetFirst = true;
	/// <summary>1: deactivate the target once played forward, -1: once played in reverse, 0: never.</summary>
	public int disableWhenFinished;
	List<UITweener> mTweens = new List<UITweener>();

	void OnClick()
	{
		if (enabled) Play(true);
	}

	public void Play(bool forward)
	{
		GameObject go = tweenTarget != null ? tweenTarget : gameObject;
		if (!go.activeSelf) {
			if (!enableTargetFirst) return;
			NGUITools.SetActive(go, true);
		}
		UITweener[] all = includeChildren ? go.GetComponentsInChildren<UITweener>(true) : go.GetComponents<UITweener>();
		bool fw = playDirection < 0 ? !forward : forward;
		mTweens.Clear();
		foreach (UITweener tw in all) {
			if (tw.tweenGroup != tweenGroup) continue;
			mTweens.Add(tw);
			if (playDirection == 0) {
				tw.Toggle();
			} else {
				tw.Play(fw);
				if (resetOnPlay) tw.Reset();
			}
			tw.onFinished -= TweenFinished;
			tw.onFinished += TweenFinished;
		}
	}

	void TweenFinished(UITweener tween)
	{
		tween.onFinished -= TweenFinished;
		foreach (UITweener tw in mTweens)
			if (tw != null && tw.enabled) return;
		GameObject go = tweenTarget != null ? tweenTarget : gameObject;
		if ((disableWhenFinished > 0 && tween.tweenFactor >= 1f) || (disableWhenFinished < 0 && tween.tweenFactor <= 0f))
			NGUITools.SetActive(go, false);
	}
}

/// <summary>When clicked, sets the target's active state.</summary>
public class UIButtonActivate : MonoBehaviour
{
	public GameObject target;
	public bool state = true;

	void OnClick()
	{
		if (enabled && target != null) NGUITools.SetActive(target, state);
	}
}

/// <summary>Sends a message, with its argument when one is set, to a target when clicked.</summary>
public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;
	public string argument;

	void OnClick()
	{
		if (argument != null)
			target.SendMessage(functionName, argument);
		else
			target.SendMessage(functionName);
	}
}

/// <summary>A panel whose content moves with drags along the scale axes; it reports each finished drag.</summary>
public class UIDraggablePanel : MonoBehaviour
{
	public delegate void OnDragFinishedDelegate();

	public Vector3 scale = new Vector3(1f, 0f, 0f);
	public Vector3 currentMomentum = Vector3.zero;
	public OnDragFinishedDelegate onDragFinished;

	/// <summary>Moves the content with the finger: the screen delta is taken into the panel's parent space through the UI camera.</summary>
	public void Drag(Vector2 delta)
	{
		Vector3 move = new Vector3(delta.x, delta.y, 0f);
		Camera cam = UICamera.currentCamera;
		if (cam != null && transform.parent != null) {
			Vector3 from = cam.WorldToScreenPoint(transform.position);
			move = transform.parent.InverseTransformPoint(cam.ScreenToWorldPoint(from + move))
				- transform.parent.InverseTransformPoint(cam.ScreenToWorldPoint(from));
		}
		move = new Vector3(move.x * scale.x, move.y * scale.y, 0f);
		currentMomentum = move;
		transform.localPosition = transform.localPosition + move;
	}

	public void Press(bool pressed)
	{
		if (pressed) return;
		currentMomentum = Vector3.zero;
		if (onDragFinished != null) onDragFinished();
	}

	void OnDrag(Vector2 delta) { Drag(delta); }

	void OnPress(bool pressed) { Press(pressed); }
}

/// <summary>Hands the presses and drags on a piece of a draggable panel's content to that panel (the one above it when none is set).</summary>
public class UIDragPanelContents : MonoBehaviour
{
	public UIDraggablePanel draggablePanel;

	UIDraggablePanel Panel()
	{
		for (Transform t = transform; t != null && draggablePanel == null; t = t.parent)
			draggablePanel = t.GetComponent<UIDraggablePanel>();
		return draggablePanel;
	}

	void OnPress(bool pressed)
	{
		if (enabled && Panel() != null) draggablePanel.Press(pressed);
	}

	void OnDrag(Vector2 delta)
	{
		if (enabled && Panel() != null) draggablePanel.Drag(delta);
	}
}

/// <summary>Centers the draggable panel above it on one of its children: a chosen one, or the nearest after a drag.</summary>
public class UICenterOnChild : MonoBehaviour
{
	public GameObject centeredObject;
	UIDraggablePanel mPanel;

	UIDraggablePanel Panel()
	{
		if (mPanel == null)
			for (Transform t = transform; t != null && mPanel == null; t = t.parent)
				mPanel = t.GetComponent<UIDraggablePanel>();
		return mPanel;
	}

	void OnEnable()
	{
		if (Panel() != null) mPanel.onDragFinished += Recenter;
	}

	void OnDisable()
	{
		if (mPanel != null) mPanel.onDragFinished -= Recenter;
	}

	Vector3 InPanel(Transform child)
	{
		return mPanel.transform.InverseTransformPoint(child.position);
	}

	/// <summary>Moves the panel so that the child with this index stands at its center.</summary>
	public void RecenterTo(int index)
	{
		if (Panel() == null || index < 0 || index >= transform.childCount) return;
		Transform child = transform.GetChild(index);
		Vector3 c = InPanel(child);
		Vector3 p = mPanel.transform.localPosition;
		if (mPanel.scale.x != 0f) p.x = -c.x;
		if (mPanel.scale.y != 0f) p.y = -c.y;
		mPanel.transform.localPosition = p;
		mPanel.currentMomentum = Vector3.zero;
		centeredObject = child.gameObject;
	}

	void Recenter()
	{
		int best = -1;
		float bestDist = float.MaxValue;
		Vector3 p = mPanel.transform.localPosition;
		for (int i = 0; i < transform.childCount; i++) {
			Transform child = transform.GetChild(i);
			if (!child.gameObject.activeSelf) continue;
			Vector3 c = InPanel(child);
			float d = Mathf.Abs(c.x * mPanel.scale.x + p.x) + Mathf.Abs(c.y * mPanel.scale.y + p.y);
			if (d < bestDist) { bestDist = d; best = i; }
		}
		if (best >= 0) RecenterTo(best);
	}
}

/// <summary>Sends touch messages to UI objects. Tap and Drag do what a finger on the screen would.</summary>
public class UICamera : MonoBehaviour
{
	static List<UICamera> mList = new List<UICamera>();

	public static Camera currentCamera;
	public static RaycastHit lastHit;

	void Awake() { mList.Add(this); }
	void OnDestroy() { mList.Remove(this); }

	/// <summary>The camera of the UI camera that sees go (the one under the same root), else the first one, else the main camera.</summary>
	static Camera CameraFor(GameObject go)
	{
		UICamera found = null;
		mList.RemoveAll(c => c == null);
		foreach (UICamera c in mList)
			if (c.enabled && c.gameObject.activeInHierarchy && (found == null || c.transform.root == go.transform.root))
				found = c;
		Camera cam = found != null ? found.GetComponent<Camera>() : null;
		return cam != null ? cam : Camera.main;
	}

	static void Hit(GameObject go)
	{
		currentCamera = CameraFor(go);
		lastHit = new RaycastHit();
		lastHit.collider = go.GetComponent<Collider>();
		lastHit.point = go.transform.position;
	}

	/// <summary>A press and release on go: OnPress(true), OnPress(false), OnClick.</summary>
	public static void Tap(GameObject go)
	{
		Hit(go);
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>A press on from, a drag over onto and a release there: OnPress(true) and OnDrag(delta) to from,
	/// OnDrop(from) to onto, then OnPress(false) to from. The mouse position stays over onto for that frame.</summary>
	public static void Drag(GameObject from, GameObject onto)
	{
		Hit(from);
		Vector3 start = currentCamera != null ? currentCamera.WorldToScreenPoint(from.transform.position) : Vector3.zero;
		from.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		Hit(onto);
		Vector3 end = currentCamera != null ? currentCamera.WorldToScreenPoint(onto.transform.position) : Vector3.zero;
		Input.simulatedMousePosition = end;
		from.SendMessage("OnDrag", new Vector2(end.x - start.x, end.y - start.y), SendMessageOptions.DontRequireReceiver);
		onto.SendMessage("OnDrop", from, SendMessageOptions.DontRequireReceiver);
		from.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
	}
}

/// <summary>Hands the object's clicks to a delegate.</summary>
public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);

	public VoidDelegate onClick;

	void OnClick()
	{
		if (onClick != null) onClick(gameObject);
	}

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}

public static class NGUITools
{
	/// <summary>Volume of the UI's own sounds.</summary>
	public static float soundVolume = 1f;

	public static void SetActive(GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
	}

	public static void SetActiveSelf(GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
	}

	/// <summary>Destroys obj; a GameObject leaves its parent at once so that counts of children no longer see it.</summary>
	public static void Destroy(Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		Object.Destroy(obj);
	}
}

/// <summary>Clears the plugins' static state when the engine resets, as a new start of the app would.</summary>
static class PluginState
{
#pragma warning disable CA2255
	[System.Runtime.CompilerServices.ModuleInitializer]
#pragma warning restore CA2255
	internal static void Hook()
	{
		EngineLoop.Resetting += Clear;
	}

	static void Clear()
	{
		UICamera.currentCamera = null;
		UICamera.lastHit = new RaycastHit();
		NGUITools.soundVolume = 1f;
		FacebookManager.Clear();
		FacebookSession.userId = null;
		FacebookSession.permissions.Clear();
		EtceteraAndroidManager.Clear();
		EtceteraAndroid.Clear();
		Chartboost.Clear();
		Unibiller.Clear();
	}
}
