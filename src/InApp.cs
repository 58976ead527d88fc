/*
 * Keeps the product IDs, registers each one with the Android purchase client, and holds one
 * callback per product ID for purchase results. Awake runs the singleton setup, and Start looks up
 * the GameController.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class InApp :Singleton<InApp>
{
    public delegate void PurchaseAction(string v, bool didSucceed);

    public static string PURCHASE_SKIP = "purchaseskip";

    string[] androidSkus = new string[]
    {
        PURCHASE_SKIP
    };

    string[] iosProductIds = new string[]
    {
        PURCHASE_SKIP
    };

    string[] crossProductIds;
    GameController gameController;

    private Dictionary<string, PurchaseAction> purchaseEvent = new Dictionary<string, PurchaseAction>();


    public override void AfterInitInstance()
    {
        // The Android SKU array becomes the shared list, and every ID in it is added to the
        // purchase client, so a product sold here has to appear in androidSkus.
        crossProductIds = androidSkus;
        foreach (string productId in crossProductIds)
        {
            AndroidInAppPurchaseManager.Client.AddProduct(productId);
        }
    }

    void Awake()
    {
        InitInstance();
    }

    void Start()
    {
        gameController = FindObjectOfType<GameController>();
    }

    /// <summary>
    /// Registers or replaces the callback for a product: calling again with the same ID overwrites
    /// the earlier callback instead of adding a second one.
    /// </summary>
    public void AddCallbackForPurchace(string productId, PurchaseAction PurchaseAction)
    {
        if (!purchaseEvent.ContainsKey(productId))
        {
            purchaseEvent.Add(productId, PurchaseAction);
        }
        else
        {
            purchaseEvent[productId] = PurchaseAction;
        }
    }
    public void PurchaceConsumable(string productId, PurchaseAction purchaseAction = null, bool isShowDialog = true)
    {
    }
    public void Restore()
    {
        bool didStoreResolve = false;

        if (didStoreResolve)
        {
            Singleton<GUIController>.Instance.WrongPopUp.ShowPopUp(null, "RESTORE_SUCCEEDED");
        }
        else
        {
            Singleton<GUIController>.Instance.WrongPopUp.ShowPopUp(null, "RESTORE_FAILED");
        }
    }

    /// <summary>
    /// A callback passed in takes precedence. Otherwise the callback registered for the product ID
    /// runs, and if none is registered the result goes nowhere.
    /// </summary>
    private void OnMakePurchase(string productID, bool didSucceed, PurchaseAction purchaseAction = null)
    {
        if (purchaseAction == null)
        {
            if (purchaseEvent.TryGetValue(productID, out purchaseAction))
                purchaseAction(productID, didSucceed);
        }
        else
        {
            purchaseAction(productID, didSucceed);
        }
    }
}
