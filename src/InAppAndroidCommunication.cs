/*
 * Adapts the Android billing plugin's static AndroidInAppPurchaseManager client to the
 * InAppServerCommunication contract. The constructor subscribes to the plugin's purchase, consume,
 * setup and product-retrieval events. A successful setup requests product details. The retrieval
 * handler then parses the inventory into InAppProduct objects, stores them in the inherited
 * mInAppProducts, raises the products-updated event and reports each purchase already held in the
 * inventory. Purchase and consume callbacks look up the product by SKU in mInAppProducts and
 * forward it through the base class's protected raisers.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

internal class InAppAndroidCommunication : InAppServerCommunication
{
    /// <summary>
    /// Products parsed from whatever inventory the client already holds at construction; null when
    /// that inventory has no products.
    /// </summary>
    private InAppProduct[] mInAppPlaceholderProducts;

    #region Public methods

    public InAppAndroidCommunication()
    {
        // The base constructor has already run by now, so a Connect it started may finish before
        // these handlers exist. This class attaches them once per instance and never removes them,
        // so each extra instance also receives every plugin event.
        AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchaseFinished;
		AndroidInAppPurchaseManager.ActionProductConsumed  += OnProductConsumed;
		AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnConnectionEstablished;		
		
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished  += OnRetrieveProductsFinished;
        mInAppPlaceholderProducts = LoadPlaceholderProducts();
    }

    private InAppProduct[] LoadPlaceholderProducts()
    {
        return ParseProducts(AndroidInAppPurchaseManager.Client.Inventory.Products);
    }

    private void OnProductPurchaseFinished(BillingResult iResult)
    {
        if(iResult.IsSuccess)
        {
			// The SKU kept in platformSpecificMeta is the lookup key; this relies on
			// mInAppProducts having been filled by a successful OnRetrieveProductsFinished first.
			InAppProduct _product = mInAppProducts.FirstOrDefault(_item => _item.platformSpecificMeta.Equals(iResult.Purchase.SKU));
            if(_product == null)
            {
                Debug.LogError("InAppAndroidCommunication: Unable to locate Purchase.sku matched product" + iResult.Purchase.SKU);
                return;
            }

            Debug.Log("Purchase received " + _product.name);
            OnProductPurchased(_product);
        }
        else
        {
            // Failures are logged only in debug builds and never for response code -1005, but
            // OnTransactionError is raised for every failure, which lets InAppController report
            // false to its caller.
            if(Debug.isDebugBuild && iResult.Response != -1005) Debug.LogError("InAppAndroidCommunication: Unable to purchase product. Message " + iResult.Message);

            OnTransactionError();
        }
    }

    private void OnProductConsumed(BillingResult iResult)
    {
        if(iResult.IsSuccess)
        {
			InAppProduct _product = mInAppProducts.FirstOrDefault(_item => _item.platformSpecificMeta.Equals(iResult.Purchase.SKU));
            if(_product == null)
            {
				Debug.LogError( "InAppAndroidCommunication: Unable to locate Purchase.sku matched product" + iResult.Purchase.SKU);
                return;
            }

            Debug.Log("Consume received " + _product.name);
            OnProductConsumed(_product);
        }
        else
        {
            // A failed consume is only logged; no error event is raised from here.
            Debug.LogError("InAppAndroidCommunication: Unable to consume product. Message " + iResult.Message);
        }
    }

    #endregion

    #region Abstract InAppServerCommunication implementation

    public override InAppProduct[] inAppPlaceholderProducts
    {
        get { return mInAppPlaceholderProducts;  }
    }

    public override ConnectionStatus connectionStatus
    {
        get
        {
            // Connected is checked first, so a client that reports both flags counts as Connected.
            if (AndroidInAppPurchaseManager.Client.IsConnected) 
            {
                return ConnectionStatus.Connected;   
            }

			if(AndroidInAppPurchaseManager.Client.IsConnectingToServiceInProcess)
			{
				return ConnectionStatus.EstablishingConnection;	
			}

            return ConnectionStatus.Disconnected;
        }
    }

    public override void Connect()
    {
        AndroidInAppPurchaseManager.Client.Connect();
    }

    public override void ReloadInventory()
    {
        // Results arrive asynchronously in OnRetrieveProductsFinished.
        AndroidInAppPurchaseManager.Client.RetrieveProducDetails();
    }
    
    public override void TryPurchaseInApp(InAppProduct iProduct)
    {
		AndroidInAppPurchaseManager.Client.Purchase(iProduct.platformSpecificMeta);
    }

    public override void TryConsumeInApp(InAppProduct iPurchasedProduct)
    {
		AndroidInAppPurchaseManager.Client.Consume(iPurchasedProduct.platformSpecificMeta);
    }

    #endregion

    #region Private methods

    private void OnConnectionEstablished(BillingResult iResult)
    {
		if(iResult.IsSuccess)
		{
			// Product details are requested only after a successful setup. On failure nothing here
			// retries, and the base class calls Connect again only when the network status changes
			// to verified.
			AndroidInAppPurchaseManager.Client.RetrieveProducDetails();
		}
		else if(Debug.isDebugBuild)
		{
			Debug.LogError("InAppAndroidCommunication: Unable to establish connection. Message " + iResult.Message);
		}
    }

    private void OnRetrieveProductsFinished(BillingResult iResult)
    {
        if(iResult.IsSuccess)
        {
            // The list is rebuilt from the client's inventory on each successful retrieval and
            // replaces the previous array as a whole.
            InAppProduct[] _productsArray = ParseProducts(AndroidInAppPurchaseManager.Client.Inventory.Products);
            mInAppProducts = _productsArray;

            OnProductsListUpdated(_productsArray);

            if(Debug.isDebugBuild)
            {
                foreach(InAppProduct _product in _productsArray) Debug.Log("Product Loaded: " + _product.name + " " + _product.platformSpecificMeta);
            }

            // Purchases already in the inventory are replayed as purchase events, so owned but
            // unconsumed items reach InAppController after each reload; a SKU with no matching
            // product ends the loop and the remaining purchases are not reported in this call.
            if(AndroidInAppPurchaseManager.Client.Inventory.Purchases != null)
            {
                foreach (GooglePurchaseTemplate _purchaseTemplate in AndroidInAppPurchaseManager.Client.Inventory.Purchases)
                {
                    InAppProduct _product = mInAppProducts.FirstOrDefault(_item => _item.platformSpecificMeta.Equals(_purchaseTemplate.SKU));
                    if(_product == null)
                    {
                        Debug.LogError("InAppAndroidCommunication: Unable to locate Purchase.sku matched product" + _purchaseTemplate.SKU);
                        return;
                    }

                    Debug.Log("Purchase received " + _product.name);
                    OnProductPurchased(_product);
                }
            }   
        }
        else
        {
            Debug.LogError("InAppAndroidCommunication: Unable to retrieve products. Message " + iResult.Message);
        }      
    }

    private InAppProduct ParseProduct(GoogleProductTemplate iProductTemplate)
    {
        InAppProduct _inAppProduct = new InAppProduct();

        _inAppProduct.name = iProductTemplate.Title;
        if (!string.IsNullOrEmpty(_inAppProduct.name))
        {
            // Strips a trailing parenthesised suffix from the store title: "Skip (Game)" splits
            // into "Skip" and "Game)" and becomes "Skip"; a title with no " (" or with two of them
            // keeps its full text.
            var _titleParts = _inAppProduct.name.Split(new [] { " (" }, System.StringSplitOptions.None);
            if(_titleParts.Length == 2) _inAppProduct.name = _titleParts[0];
        }

        _inAppProduct.platformSpecificMeta = iProductTemplate.SKU;
        
        _inAppProduct.price = iProductTemplate.Price;
        _inAppProduct.currencyCode = iProductTemplate.PriceCurrencyCode;
        // An ISO currency code is preferred; otherwise the symbol is whatever is left of the
        // localized price after removing digits, spaces, minus signs, dots and commas, so "€1,99"
        // gives "€" and "1.99 USD" gives "USD".
        if (!string.IsNullOrEmpty(iProductTemplate.PriceCurrencyCode))
        {
            _inAppProduct.currencySymbol = CurrencyCodeMapper.GetCurrencySymbol(iProductTemplate.PriceCurrencyCode);
        }
        else if(!string.IsNullOrEmpty(iProductTemplate.LocalizedPrice))
        {
            string _currencySymbol = new string(iProductTemplate.LocalizedPrice.Where(c => c != '-' 
                                                                         && c != ' '
                                                                         && c != '.'
                                                                         && c != ','
                                                                         && (c < '0' || c > '9')
                                                                         ).ToArray());

            _inAppProduct.currencySymbol = _currencySymbol;
        }

        // Every Android product is typed LevelSkip regardless of its SKU.
        _inAppProduct.inAppType = InAppProduct.InAppType.LevelSkip;

        return _inAppProduct;
    }

    private InAppProduct[] ParseProducts(List<GoogleProductTemplate> iProducts)
    {
        // Null or empty input yields null rather than an empty array, so callers must handle a
        // null product list.
        if (iProducts == null || iProducts.Count == 0)
        {
            return null;
        }

        var _inAppProducts = new List<InAppProduct>();
        foreach (var _product in iProducts)
        {
            var _parsedProduct = ParseProduct(_product);
            if (_parsedProduct != null)
            {
                _inAppProducts.Add(_parsedProduct);
            }
        }

        return _inAppProducts.ToArray();
    }

    #endregion

}
