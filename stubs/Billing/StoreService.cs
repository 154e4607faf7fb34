// Stand-in for the platform store (billing plugin): connects when the network is reachable, lists
// the products asked for with a price, and answers every purchase unpaid. Only a test's own call
// (SetPaidForTest) makes a purchase paid. Its state is the store account's, so it survives
// Player.Reset (an app restart); ResetForTest clears it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Billing
{
    public static class StoreService
    {
        // Price by the id's last segment (the ids of the game data's candy shop).
        private static readonly Dictionary<string, string> prices = new Dictionary<string, string>
        {
            { "price2000", "$1.99" },
            { "price10000", "$9.99" },
            { "price30000", "$29.99" },
        };

        private static readonly HashSet<string> paidForTest = new HashSet<string>();
        private static readonly HashSet<string> owned = new HashSet<string>();

        // Paid purchases not yet finished by the game.
        public static List<string> PendingPurchases { get; } = new List<string>();

        public static void Connect(Action<bool> onConnected)
        {
            Device.Later.Run(2, () => onConnected(Application.internetReachability != NetworkReachability.NotReachable));
        }

        public static void QueryProducts(IEnumerable<string> ids, Action<List<StoreProduct>> onResult)
        {
            var products = new List<StoreProduct>();
            foreach (string id in ids)
                products.Add(new StoreProduct { Id = id, Price = prices[id.Substring(id.LastIndexOf('.') + 1)] });
            Device.Later.Run(1, () => onResult(products));
        }

        public static void Purchase(string id, Action<PurchaseResult> onResult)
        {
            bool paid = paidForTest.Contains(id);
            if (paid)
            {
                owned.Add(id);
                PendingPurchases.Add(id);
            }
            Device.Later.Run(2, () => onResult(paid ? PurchaseResult.Paid : PurchaseResult.Unpaid));
        }

        public static void FinishPurchase(string id)
        {
            PendingPurchases.Remove(id);
        }

        // True for products bought paid on this account.
        public static bool IsOwned(string id)
        {
            return owned.Contains(id);
        }

        public static void SetPaidForTest(string id)
        {
            paidForTest.Add(id);
        }

        public static void AddPendingForTest(string id)
        {
            owned.Add(id);
            PendingPurchases.Add(id);
        }

        public static void ResetForTest()
        {
            paidForTest.Clear();
            owned.Clear();
            PendingPurchases.Clear();
        }
    }
}
