/*
 * Stand-in for the billing plug-in that CloverPurchases calls (no store can be reached here). It
 * answers unpaid: every purchase is answered as failed, the product list comes back empty, and
 * Prime31.Utils.logObject logs what it is given.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoogleSkuInfo
{
    public string productId;
    public string price;
    public string description;

    public GoogleSkuInfo(Dictionary<string, object> dict)
    {
        productId = dict["productId"] as string;
        price = dict["price"] as string;
        description = dict["description"] as string;
    }
}

public class IAPProduct
{
    public string productId;
    public string price;
    public string description;

    public IAPProduct(GoogleSkuInfo info)
    {
        productId = info.productId;
        price = info.price;
        description = info.description;
    }
}

public static class IAP
{
    public static void init(string androidPublicKey)
    {
        Debug.Log("IAP: billing stand-in, nothing can be bought here");
    }

    public static void purchaseConsumableProduct(string productId, Action<bool, string> completionHandler)
    {
        completionHandler(false, "billing unavailable");
    }

    public static void purchaseNonconsumableProduct(string productId, Action<bool, string> completionHandler)
    {
        completionHandler(false, "billing unavailable");
    }

    public static void requestProductData(string[] iosProductIdentifiers, string[] androidSkus, Action<List<IAPProduct>> completionHandler)
    {
        completionHandler(new List<IAPProduct>());
    }
}

namespace Prime31
{
    public static class Utils
    {
        public static void logObject(object obj)
        {
            System.Collections.IEnumerable list = obj as System.Collections.IEnumerable;
            if (list == null)
            {
                Debug.Log(obj);
                return;
            }
            List<string> items = new List<string>();
            foreach (object item in list)
            {
                items.Add(item == null ? "null" : item.ToString());
            }
            Debug.Log("[" + string.Join(", ", items) + "]");
        }
    }
}
