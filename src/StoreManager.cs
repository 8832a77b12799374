using UnityEngine;

/// <summary>
/// The team and kicker store of a level. The store lists the kickers (storeKickers) that can be
/// dragged into the team (the slots of kickerManager); a purchasable kicker shows its lock and is
/// bought with coins. It also loads the prefabs of the level's kickers.
/// </summary>
public class StoreManager : MonoBehaviour
{
	public UIKickerManager kickerManager;
	public UIDraggableKicker[] storeKickers = new UIDraggableKicker[0];
	public GameObject storePanel;
	public UILabel kickerName;
	public UILabel kickerPrice;
	public GameObject buyButton;
	public GameObject goPlayButton;
	public GameObject goReturnButton;
	public GameObject[] alignAssets = new GameObject[0];

	private Kickers showedKicker = Kickers.L_NONE;
	private bool active = false;

	/// <summary>
	/// Gets a value indicating whether the store is on screen.
	/// </summary>
	public bool isActive {
		get { return active; }
	}

	/// <summary>
	/// Loads the prefab of each of the level's kickers that is not loaded yet.
	/// </summary>
	public void LoadPrefabs()
	{
		LevelManager levelMgr = GameManager.Instance.levelMgr;
		for (int i = 0; i < levelMgr.kickerTypes.Length && i < levelMgr.kickers.Length; i++)
		{
			if (levelMgr.kickers[i] == null && levelMgr.kickerTypes[i] != Kickers.L_NONE)
				levelMgr.kickers[i] = LoadKicker(levelMgr.kickerTypes[i]);
		}
	}

	private GameObject LoadKicker(Kickers kicker)
	{
		return Resources.Load("Prefabs/Characters/Kickers/" + kicker.ToString(), typeof(GameObject)) as GameObject;
	}

	public void Show()
	{
		NGUITools.SetActiveSelf(storePanel, true);
		RefreshKickers();
		if (showedKicker == Kickers.L_NONE && kickerManager.kickers.Length > 0)
			showedKicker = kickerManager.kickers[0].kickerType;
		ShowKickerDesc(showedKicker);
		UpdateCoins();

		if (!active)
		{
			active = true;
			TellTutorial();
		}
	}

	public void Hide()
	{
		if (!active)
			return;

		NGUITools.SetActiveSelf(storePanel, false);
		active = false;
		TellTutorial();
	}

	private void TellTutorial()
	{
		LevelManager levelMgr = GameManager.Instance.levelMgr;
		if (levelMgr != null && levelMgr.tutorialMgr != null)
			levelMgr.tutorialMgr.StoreOnScreen();
	}

	public void ShowAlignAssets()
	{
		for (int i = 0; i < alignAssets.Length; i++)
			NGUITools.SetActiveSelf(alignAssets[i], true);
	}

	public void HideAlignAssets()
	{
		for (int i = 0; i < alignAssets.Length; i++)
			NGUITools.SetActiveSelf(alignAssets[i], false);
	}

	/// <summary>
	/// Shows the name of the kicker and, while it can be bought, its price and the buy button.
	/// </summary>
	public void ShowKickerDesc(Kickers kicker)
	{
		if (kicker == Kickers.L_NONE)
			return;

		showedKicker = kicker;
		bool purchasable = PurchasableKickers.GetKickerState(kicker) == KickerState.Purchasable;
		if (kickerName != null)
			kickerName.text = GameManager.Instance.GetLocalizedString(LocalizedID.Kicker_Chica_Pollo + (int) kicker);
		if (kickerPrice != null)
			kickerPrice.text = purchasable ? PurchasableKickers.GetKickerPrice(kicker).ToString() : string.Empty;
		NGUITools.SetActiveSelf(buyButton, purchasable);
	}

	/// <summary>
	/// Buys the kicker on show with coins, or tells the player there are too few coins.
	/// </summary>
	public void PurchaseShowedKicker()
	{
		if (showedKicker == Kickers.L_NONE || PurchasableKickers.GetKickerState(showedKicker) != KickerState.Purchasable)
			return;

		if (!PurchasableKickers.PurchaseKicker(showedKicker))
		{
			InAppPurchase.NotEnoughMoney();
			return;
		}

		RefreshKickers();
		ShowKickerDesc(showedKicker);
		UpdateCoins();

		LevelManager levelMgr = GameManager.Instance.levelMgr;
		if (showedKicker == Kickers.L_ChicaPollo && levelMgr != null && levelMgr.tutorialMgr != null)
			levelMgr.tutorialMgr.ChickenGirlPurchased();
	}

	/// <summary>
	/// Puts the kicker in the team slot of the target, for this level and the next ones.
	/// </summary>
	public void ReplaceDraggable(UIDraggableKicker target, Kickers kicker)
	{
		target.kickerType = kicker;
		if (target.thumb != null)
		{
			target.thumb.spriteName = kicker.ToString();
			target.thumb.MakePixelPerfect();
		}

		int slot = System.Array.IndexOf(kickerManager.kickers, target);
		LevelManager levelMgr = GameManager.Instance.levelMgr;
		if (slot >= 0 && levelMgr != null)
		{
			levelMgr.kickerTypes[slot] = kicker;
			levelMgr.kickers[slot] = LoadKicker(kicker);
		}
	}

	/// <summary>
	/// A kicker of the store can be dragged while it is not in the team.
	/// </summary>
	public void EnableKickerDraggability(Kickers kicker, bool enable)
	{
		for (int i = 0; i < storeKickers.Length; i++)
		{
			if (storeKickers[i].kickerType == kicker)
			{
				storeKickers[i].bDraggable = enable;
				if (storeKickers[i].thumb != null)
					storeKickers[i].thumb.alpha = enable ? 1f : 0.5f;
			}
		}
	}

	public GameObject GetChickenGirl()
	{
		for (int i = 0; i < storeKickers.Length; i++)
		{
			if (storeKickers[i].kickerType == Kickers.L_ChicaPollo)
				return storeKickers[i].gameObject;
		}
		return null;
	}

	// Locks the kickers still to buy and keeps the team's kickers from being dragged again
	private void RefreshKickers()
	{
		for (int i = 0; i < storeKickers.Length; i++)
		{
			UIDraggableKicker storeKicker = storeKickers[i];
			storeKicker.InitializeThumbnail();
			if (storeKicker.LockIcon != null)
			{
				if (PurchasableKickers.GetKickerState(storeKicker.kickerType) == KickerState.Purchasable)
					NGUITools.SetActiveSelf(storeKicker.LockIcon, true);
				else
				{
					Destroy(storeKicker.LockIcon);
					storeKicker.LockIcon = null;
				}
			}
			EnableKickerDraggability(storeKicker.kickerType, !IsInTeam(storeKicker.kickerType));
		}
	}

	private bool IsInTeam(Kickers kicker)
	{
		for (int i = 0; i < kickerManager.kickers.Length; i++)
		{
			if (kickerManager.kickers[i].kickerType == kicker)
				return true;
		}
		return false;
	}

	private void UpdateCoins()
	{
		UpdateCoinsAmmount[] labels = GetComponentsInChildren<UpdateCoinsAmmount>(true);
		for (int i = 0; i < labels.Length; i++)
			labels[i].UpdateAmmount();
	}
}
