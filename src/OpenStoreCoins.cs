/*
 * Opens the coin store only when the device is online. Start turns off both store tweens when
 * there is no connection, and otherwise initializes in-app purchases. On release the button checks
 * again. It re-enables the tweens when online, or shows an Android alert when they are still off.
 * It then initializes the first StoreCoinsManager under the store tween's target.
 */
using UnityEngine;

public class OpenStoreCoins : MonoBehaviour {
	public UIPlayTween storeCoins;
	public UIPlayTween panelFrom;

	// Use this for initialization
	void Start () {
        if(!NetCom.HasInternetConnection())
        {
            if (storeCoins!= null) storeCoins.enabled = false;
            if (panelFrom != null) panelFrom.enabled = false;
        }
        else
            InAppPurchase.Initialize();
	}

	void OnPress(bool pressed)
	{
		if(!pressed)
		{ 
            if (NetCom.HasInternetConnection())
            {
                if (storeCoins != null) storeCoins.enabled = true;
                if (panelFrom != null) panelFrom.enabled = true;
                InAppPurchase.Initialize();
            }
            else if (storeCoins == null || !storeCoins.enabled)
            {
                EtceteraAndroid.showAlert(GameManager.Instance.GetLocalizedString(LocalizedID.Store),
                                          GameManager.Instance.GetLocalizedString(LocalizedID.NotInternetConnection),
                                          GameManager.Instance.GetLocalizedString(LocalizedID.Continue));
            }
            if (storeCoins != null)
            {
                // Passing true also searches inactive children, because the store panel may still
                // be hidden.
                StoreCoinsManager[] scm = storeCoins.tweenTarget.GetComponentsInChildren<StoreCoinsManager>(true);
                if (scm.Length > 0)
                    scm[0].Initialize();
            }
		}		 
	}

	// Update is called once per frame
	void Update () {
	}
}
