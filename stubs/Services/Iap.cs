// Stand-in for the app store (in-app purchases): sells nothing for money unless a test sets AnswerPaid; prices unknown unless a test puts them in Prices.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Iap
{
    public class ProductInfo
    {
        public string CurrencyCode;
        public decimal Price;
    }

    public static bool AnswerPaid;
    public static readonly Dictionary<string, ProductInfo> Prices = new Dictionary<string, ProductInfo>();

    public static ProductInfo GetProductInfo(string id)
    {
        ProductInfo info;
        return Prices.TryGetValue(id, out info) ? info : null;
    }

    public static void Purchase(string id, Action<bool> paid)
    {
        Debug.Log("IAP: purchase " + id + (AnswerPaid ? " paid" : " unpaid"));
        paid(AnswerPaid);
    }

    public static void Restore(Action<string> restored)
    {
        Debug.Log("IAP: restore, nothing bought");
    }
}
