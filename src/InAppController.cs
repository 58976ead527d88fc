/*
 * Drives a level-skip purchase over the platform communication object created in Initialize, which
 * must run before any purchase attempt. A request buys the first loaded product and records an
 * OngoingInAppPurchase holding the caller's callback. The purchase event triggers consumption, and
 * a successful consume reports true to the stored callback. A transaction error reports false and
 * clears the record.
 */
using System.Linq;
using UnityEngine;


public static class InAppController
{
    private static InAppServerCommunication mInAppServerCommunication;
    private static OngoingInAppPurchase mOngoingInAppPurchase;

    public static void Initialize()
    {
        mInAppServerCommunication = InAppServerCommunication.Create();
        mInAppServerCommunication.ProductPurchaseReceived += OnInAppPurchaseReceived;
        mInAppServerCommunication.ProductConsumeReceived += OnInAppConsumeReceived;
        mInAppServerCommunication.TransactionError += OnInAppTransactionError;
    }

    public static void TryPurchaseLevelSkip(System.Action<bool> OnCompletionCallback = null)
    {
        // Without a verified network, or while the billing client is disconnected, the request is
        // dropped without calling the callback; EstablishingConnection is let through.
        if(!Assets.Scripts.Network.NetworkController.isNetworkVerified || mInAppServerCommunication.connectionStatus == InAppServerCommunication.ConnectionStatus.Disconnected)
        {
            return;
        }

        // Only logged: the new record below replaces the old one together with its callback.
        if(mOngoingInAppPurchase != null)
        {
            Debug.Log("InAppController: New InApp Purchase requested while there is already inApp purchase in progress.");
        }

        // Always the first product of the last retrieved list; inAppProducts must already have
        // been set by a retrieval.
        InAppProduct _product = mInAppServerCommunication.inAppProducts.FirstOrDefault();
        if(_product == null)
        {
            Debug.LogError("InAppController: Unable to get inApp product. No Products where loaded.");
            return;
        }

        mOngoingInAppPurchase = new OngoingInAppPurchase(OnCompletionCallback);
        mInAppServerCommunication.TryPurchaseInApp(_product);
    }

    private static void OnInAppTransactionError()
    {
        if(mOngoingInAppPurchase != null)
        {
            if(mOngoingInAppPurchase.completionCallback != null) mOngoingInAppPurchase.completionCallback(false);
            mOngoingInAppPurchase = null;
        }
    }

    private static void OnInAppPurchaseReceived(InAppProduct iAppProduct)
    {
        // Purchases replayed from the inventory while no request is in progress are not consumed
        // here.
        if(mOngoingInAppPurchase == null)
        {
            Debug.LogError("InAppController: OnInAppPurchaseReceived while no active mOngoingInAppPurchase exist.");
            return;
        }

        mInAppServerCommunication.TryConsumeInApp(iAppProduct);
    }

    private static void OnInAppConsumeReceived(InAppProduct iAppProduct)
    {
        if (mOngoingInAppPurchase == null)
        {
            Debug.LogError("InAppController: OnInAppConsumeReceived while no active mOngoingInAppPurchase exist.");
            return;
        }

        // The record is left in place after success; only a transaction error clears it.
        if (mOngoingInAppPurchase.completionCallback != null) mOngoingInAppPurchase.completionCallback(true);
    }

    private class OngoingInAppPurchase
    {
        public System.Action<bool> completionCallback;
        public float startTime;

        public OngoingInAppPurchase(System.Action<bool> iCompletionCallback)
        {
            completionCallback = iCompletionCallback;
            startTime = Time.realtimeSinceStartup;
        }
    }
}
