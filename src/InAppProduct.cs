/*
 * Plain data holder for one store product: display name, store SKU in platformSpecificMeta, price,
 * currency and purchase type.
 */
using UnityEngine;

public class InAppProduct
{
    public enum InAppType
    {
        Undefined,
        LevelSkip
    }

    public string name;
    public string platformSpecificMeta;

    public float price;
    public string currencyCode;
    public string currencySymbol;

    public InAppType inAppType; 
}
