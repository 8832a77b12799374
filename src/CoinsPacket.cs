/*
 * A store tile for one coin pack. In Start, an active double-coins promotion moves productType up
 * by 1000 and doubles the shown amount, so C100 (2) becomes C200 (1002). Releasing a press buys
 * the product, unless a drag happened since the last press.
 */
using UnityEngine;

public class CoinsPacket : MonoBehaviour
{
    public StoreCoinsManager storeCoinsManager;
    public int ammount;
    public UILabel priceLabel;
    public UILabel ammountLabel;
    public GameObject promoLabel;

    public InAppPurchase.EProductType productType;

    private bool dragging;

    void Start()
    {
        if (NotificationsManager.doubleBoughtCoins)
        {
            productType += 1000;
            ammount *= 2;
        }
        
        promoLabel.SetActive(NotificationsManager.doubleBoughtCoins);
        ammountLabel.text = ammount.ToString();
        
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnDrag()
    {
        dragging = true;
    }

    void OnPress(bool isPressed)
    {
        if (!isPressed)
        {
            if (!dragging)
            {
                storeCoinsManager.Purchase(productType);
            }

            // Cleared on each release so the next press starts fresh.
            dragging = false;
        }
    }
}
