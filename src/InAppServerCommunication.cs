/*
 * Defines the platform-neutral billing contract and its event plumbing. Subclasses implement
 * connection, inventory, purchase and consume calls and report results through the protected On…
 * raisers, which fire the public events only when they have subscribers. The base constructor also
 * subscribes to NetworkController and connects whenever the network becomes verified while
 * disconnected.
 */
using UnityEngine;
using Assets.Scripts.Network;
using System;

public abstract class InAppServerCommunication 
{
    public enum ConnectionStatus
    {
        Disconnected,
        EstablishingConnection,
        Connected
    }

    /// <summary>
    /// Returns the Android implementation for Android and for any platform other than iPhone,
    /// editor included; iPhone gets null after an error log.
    /// </summary>
    public static InAppServerCommunication Create()
    {
        if(ApplicationUtils.platform == RuntimePlatform.Android)
        {
            return new InAppAndroidCommunication();
        }
        else if(ApplicationUtils.platform == RuntimePlatform.IPhonePlayer)
        {
            Debug.LogError("IOS InApp Server Communication is not implemented!");
            return null;
        }
        else
        {
            return new InAppAndroidCommunication();
        }
    }

    /// <summary>
    /// Written by subclasses when a product list is retrieved; null until then.
    /// </summary>
    protected InAppProduct[] mInAppProducts;

    public abstract InAppProduct[] inAppPlaceholderProducts{get;}
    public abstract ConnectionStatus connectionStatus {get;}
    public abstract void Connect();
    public abstract void ReloadInventory();
    public abstract void TryPurchaseInApp(InAppProduct iProduct);
    public abstract void TryConsumeInApp(InAppProduct iPurchasedProduct);
    public virtual void RestorePurchases(){}

    public event Action<InAppProduct[]> ProductsListUpdated;
    public event Action<InAppProduct> ProductPurchaseReceived;
    public event Action<InAppProduct> ProductConsumeReceived;
    public event Action TransactionError;
    public InAppProduct[] inAppProducts
    {
        get{return mInAppProducts;}
    }

    public InAppServerCommunication()
    {
        // NetworkController.Initialize must have run first, since networkState reads its verifier.
        // This runs before the subclass constructor body, so connectionStatus and Connect
        // overrides must work before the subclass has set itself up.
        NetworkController.networkStatusChanged += OnNetworkStatusChanged;
        OnNetworkStatusChanged(NetworkController.networkState);
    }

    protected void OnProductsListUpdated(InAppProduct[] iAppProducts)
    {
        if(ProductsListUpdated != null) 
        {
            ProductsListUpdated(iAppProducts);
        }
    }

    protected void OnProductPurchased(InAppProduct iAppProduct)
    {
        if(ProductPurchaseReceived!= null) 
        {
            ProductPurchaseReceived(iAppProduct);
        }
    }

    protected void OnProductConsumed(InAppProduct iAppProduct)
    {
        if(ProductConsumeReceived != null) 
        {
            ProductConsumeReceived(iAppProduct);
        }
    }

    protected void OnTransactionError()
    {
        if(TransactionError != null)
        {
            TransactionError();
        }
    }

    private void OnNetworkStatusChanged(InternetReachabilityVerifier.Status iStatus)
    {
        // Only a change to NetVerified matters; losing the network does not disconnect billing.
        if(iStatus != InternetReachabilityVerifier.Status.NetVerified)
        {
            return;
        }

        // Skipped while already connected or connecting, so repeated verified notifications do not
        // start a second connection.
        if(connectionStatus == ConnectionStatus.Disconnected)
        {
            Connect();
        }
    }
}
