// Stand-in for Unity's in-app purchasing (the app stores' billing service, not available on this
// machine): every purchase answers unpaid, unless a test's own call marked it paid.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum PurchaseFailureReason { PaymentDeclined }

    public static class UnityPurchasing
    {
        static readonly Dictionary<string, string> paid = new Dictionary<string, string>();

        /// <summary>For a test only: the next purchase of productId is paid, with this receipt.</summary>
        public static void MarkPaid(string productId, string receipt) { paid[productId] = receipt; }

        /// <summary>Buys productId: purchased gets the receipt of a paid purchase, failed the reason of an unpaid one.</summary>
        public static void InitiatePurchase(string productId, Action<string> purchased, Action<PurchaseFailureReason> failed)
        {
            if (paid.Remove(productId, out string receipt)) purchased(receipt);
            else failed(PurchaseFailureReason.PaymentDeclined);
        }
    }
}
