using System;
using System.Collections.Generic;
using UnityEngine;

public class InAppPurchase : NetCom
{
    // Enum of different type of stores provided on this application
    public enum EStoreType
    {
        APP_STORE = 1,
        GOOGLE_PLAY,
        FACEBOOK,
        GOOGLE_WALLET,
        WP8_STORE
    }

    // Usually we'll use this, but for flexibility add more types here when new purchaseable products are created
    public enum EProductType
    {
        INVALID = 1,
        
        C100,
        C250,
        C600,
        C1500,
        C5000,

		C200 =  (int)1002,
		C500,
		C1200,
		C3000,
		C10000
    }

    // Returned error when a product purchase fails
    public enum EPurchaseResult
    {
        ERROR_BEFORE_SEND = -1,
        ERROR_AFTER_SEND = -2,
        NO_CONNECTION = -3,
        CANCELLED = -4,
        SUCCESS = 0
    }

    static DUICallBack uiPurchaseCallback = null;

    // Gui callback for purchase product response

    // Gui can also check status at Initialize() or PurchaseItem() response
    public delegate void DUICallBack(EPurchaseResult result, EProductType productType, string description);

    private static Dictionary<EProductType, string> purchasableItems = new Dictionary<EProductType, string>();

    public static bool initialized = false;
    
    // Perform inital SDK initialization
    public static bool Initialize()
    {
        if (initialized)
        {
            return true;
        }

        if (HasInternetConnection())
        {
            Unibiller.onBillerReady += onBillerReady;
            Unibiller.onPurchaseCancelled += onCancelled;
            Unibiller.onPurchaseFailed += onFailed;
            Unibiller.onPurchaseComplete += onPurchased;

            Unibiller.Initialise(null);

            return true;
        }
        else
        {
            return false;
        }
    }

    public static bool PurchaseItem(EProductType product)
    {
        Initialize();

        if (HasInternetConnection())
        {
            try
            {
                string id = string.Empty;
                // find the correct id for the products from the purchasable items array    
                PurchasableItem[] allItems = Unibiller.AllPurchasableItems;
                for (int i = 0; i < allItems.Length; i++)
                {
                    string itemId = allItems[i].Id.Substring(allItems[i].Id.LastIndexOf(".") + 1);
                    if (itemId.ToUpper() == Enum.GetName(typeof(EProductType), product))
                    {
                        id = allItems[i].Id;
                        break;
                    }
                }

                Unibiller.initiatePurchase(id, string.Empty);

                return true;
            }
            catch (Exception e)
            {
                OnErrorPurchasingItem(EPurchaseResult.ERROR_BEFORE_SEND, product, e.Message);
                return false;
            }
        }
        else
        {
            OnErrorPurchasingItem(EPurchaseResult.NO_CONNECTION, product, "No Internet Connection");
            return false;
        }
    }


    public static void OnPurchasedItem(EProductType product)
    {
        GameManager.Instance.AddCoins(GetCoinsByProduct(product));
        GameManager.Instance.SaveData(true);

        UICallback(EPurchaseResult.SUCCESS, product, null);

        Dictionary<string, string> articleParams = new Dictionary<string, string>();
        articleParams.Add("Product Type", product.ToString());

        string strFromWhere = string.Empty;
        if (Application.loadedLevelName == "MainMenu")
        {
            strFromWhere = "Main Menu";
        }
        else
        {
            strFromWhere = (GameManager.Instance.levelMgr.LevelStarted) ? "Level Briefing" : "While Playing";
        }
        articleParams.Add("From", strFromWhere);


        FlurryAgent.LogEvent("Billing", articleParams);
    }

    public static int GetCoinsByProduct(EProductType product)
    {
        int ret = 0;
        switch (product)
        {
			case EProductType.C100:
				ret = 100;
				break;
			case EProductType.C250:
				ret = 250;
				break;
			case EProductType.C600:
				ret = 600;
				break;
			case EProductType.C1500:
				ret = 1500;
				break;
			case EProductType.C5000:
				ret = 5000;
                break;


			case EProductType.C200:
				ret = 200;
				break;
			case EProductType.C500:
				ret = 500;
				break;
			case EProductType.C1200:
				ret = 1200;
				break;
			case EProductType.C3000:
				ret = 3000;
				break;
			case EProductType.C10000:
				ret = 10000;
                break;

        }
        return ret;
    }

    public static void OnErrorPurchasingItem(EPurchaseResult errorType, EProductType product, string description)
    {
        UICallback(errorType, product, description);
    }
    
	/// <summary>
	/// Returns a dictionary of strings that contains the title
	/// and price of the available product purchasable items
	/// </summary>
	/// <returns>The purchasable items.</returns>
    public static Dictionary<EProductType, string> GetPurchasableItems()
    {
		if (initialized){
			if (Application.platform == RuntimePlatform.IPhonePlayer ||
				Application.platform == RuntimePlatform.Android ||
				Application.isEditor) {
				//product ids and prices are cached and updated only on the very first launch of the title
				if (purchasableItems.Count == 0){
					#if UNITY_EDITOR || UNITY_ANDROID || UNITY_IPHONE
					PurchasableItem[] allItems = Unibiller.AllPurchasableItems;
					bool atLeastOneValid = false;
					Dictionary<EProductType, string> newPurchasables = new Dictionary<EProductType, string>();

					foreach (PurchasableItem item in allItems)
					{
						if ((item.localizedPriceString == null || item.localizedPriceString == string.Empty) && !Application.isEditor)
							continue;

						string itemId = item.Id.Substring(item.Id.LastIndexOf(".") + 1);
						EProductType productType = (EProductType) Enum.Parse(typeof(EProductType), itemId.ToUpper(), true);

						newPurchasables.Add(productType, item.localizedPriceString);
						atLeastOneValid = true;
					}

					if (atLeastOneValid)
						purchasableItems = newPurchasables;
					#endif
				}
			}
		}

		return purchasableItems;
    }

    public static void RegisterUICallback(DUICallBack uiCallback)
    {
        uiPurchaseCallback = uiCallback;
    }

    static void UICallback(EPurchaseResult result, EProductType productType, string description)
    {
        if (uiPurchaseCallback != null)
        {
            uiPurchaseCallback(result, productType, description);
        }
    }

    static void onBillerReady(UnibillState state)
    {
        if (state == UnibillState.SUCCESS || state == UnibillState.SUCCESS_WITH_ERRORS)
        {
            initialized = true;
        }
    }

    static void onPurchased(PurchasableItem item)
    {
        string itemId = item.Id.Substring(item.Id.LastIndexOf(".") + 1);
        EProductType productType = (EProductType)Enum.Parse(typeof(EProductType), itemId.ToUpper(), true);
        Debug.Log("Logging: OnPurchasedItem(): " + productType);

        OnPurchasedItem(productType);
    }

    static void onCancelled(PurchasableItem item)
    {
        string itemId = item.Id.Substring(item.Id.LastIndexOf(".") + 1);
        EProductType productType = (EProductType)Enum.Parse(typeof(EProductType), itemId.ToUpper(), true);
        string description = string.Empty;
        if (Application.platform == RuntimePlatform.Android)
        {
            description = "Unibill Cancelled Google Play Buying Product: " + item.Id;
        }
        else
        {
            description = "Unibill Cancelled App Store Buying Product: " + item.Id;
        }
        OnErrorPurchasingItem(EPurchaseResult.CANCELLED, productType, description);
    }

    static void onFailed(PurchasableItem item)
    {
        string itemId = item.Id.Substring(item.Id.LastIndexOf(".") + 1);
        EProductType productType = (EProductType)Enum.Parse(typeof(EProductType), itemId.ToUpper(), true);
        string description = string.Empty;
        if (Application.platform == RuntimePlatform.Android)
        {
            description = "Unibill Error Google Play Buying Product: " + item.Id;
        }
        else
        {
            description = "Unibill Error App Store Buying Product: " + item.Id;
        }
        OnErrorPurchasingItem(EPurchaseResult.ERROR_AFTER_SEND, productType, description);
    }

    public static void NotEnoughMoney()
    {
        EtceteraAndroid.showAlert(
            GameManager.Instance.GetLocalizedString(LocalizedID.NotMoney_Title),
            GameManager.Instance.GetLocalizedString(LocalizedID.NotMoney_Desc),
            GameManager.Instance.GetLocalizedString(LocalizedID.Continue));
    }
}
