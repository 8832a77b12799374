/*
 * Manages one slot in the kicker line-up that can hold a draggable kicker. A press shows the
 * kicker's description in the store. A drag moves the kicker under the pointer. On release over
 * another slot that is aligned, switchable and holds a different kicker type, Replace runs.
 * Replace swaps the two slots when this slot is aligned, or asks the store to place this type in
 * the target otherwise. Any other release snaps the kicker back. All slots share one StoreManager
 * found on the first Start.
 */
using UnityEngine;
using System.Collections;

public class UIDraggableKicker : MonoBehaviour 
{
	/// <summary>
	/// Static, so the scene search in Start happens once for all instances.
	/// </summary>
	private static StoreManager storeManager = null;
	public GameObject LockIcon;
	private Transform _tDraggableKicker;
	public Transform  tDraggableKicker
	{
		get
		{	
			// Lazily finds the child named "DraggableKicker". Unity's null check also treats a
			// destroyed child as missing and searches again.
			if(_tDraggableKicker == null)
				_tDraggableKicker = transform.Find("DraggableKicker");
			return _tDraggableKicker;
		}
		set
		{
			_tDraggableKicker = value;
		}
	}
	
	private bool dragging;
	public bool isSwitchable = true;
	
	/// <summary>
	/// Marks a slot that is part of the line-up. Only aligned targets accept a drop, and an aligned
	/// source swaps instead of replacing.
	/// </summary>
	public bool bAligned;
	public Kickers kickerType = Kickers.L_NONE;
	
	private UIDraggableKicker targetKicker;
	public bool bDraggable = true;
	public UISprite thumb;
    
	
	// Use this for initialization
	void Start () 
	{
		if (!storeManager) 
			storeManager = FindObjectOfType(typeof(StoreManager)) as StoreManager;
		
		// Relies on tDraggableKicker being present, because the thumbnail is looked up under it.
		InitializeThumbnail();
	}
	
	public void InitializeThumbnail()
	{
		if(thumb == null)
		{
			thumb = (tDraggableKicker.FindChild("Sprite (char10)")).GetComponent<UISprite>();
			thumb.spriteName = kickerType.ToString();
			thumb.MakePixelPerfect();
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	private void OnPress( bool isPressed ) 
	{
		if(tDraggableKicker)
		{
			if(!isPressed)
			{
				// dragging is set only by OnDrag, so a plain tap never triggers a replace or
				// reset.
				if(dragging)
				{	
					//GET THE GAME OBJECT
					if (UICamera.lastHit.collider != null)
						targetKicker = UICamera.lastHit.collider.gameObject.GetComponent<UIDraggableKicker>();
					

					if(targetKicker)
					{
						// Dropping onto a slot that already holds the same type only snaps back.
						if(targetKicker.bAligned && targetKicker.isSwitchable && targetKicker.kickerType != kickerType)
						{
							if(thumb)
								thumb.depth = 16;
							
							Replace();
						}
						else
						{
							Reset();
						}
						targetKicker = null;
					}
					else
					{
						Reset();
					}
				}
			}

			if (isPressed)
			{
				storeManager.ShowKickerDesc(kickerType);

				// The thumbnail is found again on each press because a swap may have moved a
				// different kicker under this slot.
				if(tDraggableKicker)
					thumb = (tDraggableKicker.FindChild("Sprite (char10)")).GetComponent<UISprite>();
   
				//VIDEO TUTORIAL LEVEL 5
				if (kickerType == Kickers.L_ChicaPollo && GameManager.Instance.levelMgr != null && GameManager.Instance.levelMgr.tutorialMgr != null)
				{
					GameManager.Instance.levelMgr.tutorialMgr.ChickenGirlSelected();
				}
			}
		}	
	}

	public static bool IsStandard(Kickers kType)
	{
		return kType == Kickers.L_STANDAR || 
			   kType == Kickers.L_Standard_2 || 
			   kType == Kickers.L_Standard_3 || 
			   kType == Kickers.L_Standard_4;
	}
	
	private void SwitchKickers()
	{
		// Swaps both the kicker child transforms and their types between the two slots,
		// re-parenting each to its new slot at the local origin.
		Transform 		tempDraggableKicker = targetKicker.tDraggableKicker;
		Kickers 		tempType = targetKicker.kickerType;
		
		targetKicker.tDraggableKicker = this.tDraggableKicker;		
		this.tDraggableKicker.parent = targetKicker.transform;
		this.tDraggableKicker.localPosition = Vector3.zero;
		targetKicker.kickerType = this.kickerType;
		
		this.tDraggableKicker = tempDraggableKicker;
		tempDraggableKicker.parent = transform;
		tempDraggableKicker.localPosition = Vector3.zero;
		this.kickerType = tempType;
	}

	private bool IsAlignedTwice()
	{
		// Only standard kickers can appear twice. This is true when kickerManager.kickers contains
		// this type at least two times.
		if (!IsStandard(kickerType))
			return false;

		bool found = false;
		for (int i = 0; i < storeManager.kickerManager.kickers.Length; i++)
		{
			if (storeManager.kickerManager.kickers[i].kickerType == kickerType)
			{
				if (found)
					return true;
				found = true;
			}
		}
		return false;
	}

	private void Replace()
	{
		if(bAligned)
		{
			SwitchKickers();
		}
		else
		{
			// The target's old type becomes draggable in the store again, unless it is a standard
			// kicker that still occupies another line-up slot.
			if (!targetKicker.IsAlignedTwice())
			{
				storeManager.EnableKickerDraggability(targetKicker.kickerType, true);
			}
			storeManager.ReplaceDraggable(targetKicker, kickerType);
			storeManager.EnableKickerDraggability(kickerType, false);
			Reset();
		}

		// Restarts ResetSprite on the target only if it is active, because coroutines cannot start
		// on an inactive object.
		if (targetKicker.gameObject.activeInHierarchy)
		{
			targetKicker.StopAllCoroutines();
			targetKicker.StartCoroutine("ResetSprite");
		}
	}
	
	public bool AssignKicker(Transform kicker)
	{
		// Fills only an empty slot and returns false when the slot already holds a kicker. The new
		// kicker is re-parented, centered and given unit scale.
		if(tDraggableKicker == null)
		{
			kicker.parent = transform;
			kicker.localPosition = Vector3.zero;
			kicker.localScale = Vector3.one;
			tDraggableKicker = kicker;
			if(targetKicker)
				targetKicker.StartCoroutine("ResetSprite");
			storeManager.EnableKickerDraggability(kickerType, true);
			return true;
		}
		return false;
	}
	
	private void Reset()
	{
		tDraggableKicker.localPosition = Vector3.zero;
		dragging = false;
	}
	
	private void OnDrag( Vector2 delta )
	{
		if(!bDraggable)
			return;
		// Dragging is blocked in the scene named "MainMenu" and on slots that have a lock icon.
		if(Application.loadedLevelName == "MainMenu")
			return;
		if(LockIcon)
			return;
		
		dragging = true;
		
		if(tDraggableKicker)
		{
			// Moves the kicker to the world point under the current mouse position seen through
			// the UI camera. The thumbnail is raised to depth 25 so it draws above the other
			// slots.
			tDraggableKicker.position = UICamera.currentCamera.camera.ScreenToWorldPoint(Input.mousePosition);
			
			if(thumb)
				thumb.depth = 25;
		}
	}
	
	private void OnDestroy()
	{
		if(thumb)
			thumb.depth = 3;
		if(LockIcon)
			Destroy(LockIcon.gameObject);
	}
	
	/// <summary>
	/// Turns the referenced slot's object off for one frame and back on, so it redraws with its new
	/// contents.
	/// </summary>
	private IEnumerator ResetSprite()
	{
		if(targetKicker)
		{
			if(targetKicker.tDraggableKicker)
			{
				NGUITools.SetActiveSelf(targetKicker.gameObject, false);
				yield return new WaitForEndOfFrame();
				NGUITools.SetActiveSelf(targetKicker.gameObject, true);
			}
		}
		
		yield return null;
	}
}
